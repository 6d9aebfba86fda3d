/*
 * Keeps the local save in step with Google Play Games saved-game slots, using "session.eci" for
 * session JSON and "gundead_save.eci" for the encrypted play data. The cloudStatus bit set records
 * which asynchronous step is in flight. The public sync entry points refuse to start while any bit
 * is set, and each step sets its bit before queueing work and clears it in its completion
 * delegate. Reads and writes run through ToTaskQueue into LoadGameData and SaveGameData. These
 * check connectivity, open the slot for network-only access, then read or commit bytes and wrap
 * the result in a GameDataResponseBody. Create must run first, because Init activates the platform
 * with saved games enabled.
 */
using System;
using System.Text;
using UnityEngine;
using UnityEngine.Events;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;
using Newtonsoft.Json;

/// <summary>
/// Each value is a separate bit, so the steps combine in cloudStatus and are cleared one by one;
/// eSyncNone (0) is the only idle value.
/// </summary>
public enum CloudSyncStatus
{
	eSyncNone = 0,
	eSyncSessionCheck = 1 << 0,
	eSyncNewSession = 1 << 1,
	eSyncSave = 1 << 2,
	eSyncLoad = 1 << 3,
}

public class PlaySaverGPGS : TaskDispatcher, IPlaySaver
{
	/// <summary>
	/// Changed only through InStatus and RmStatus after Init resets it; any nonzero value makes the
	/// three sync entry points answer ErrorSynchronizing.
	/// </summary>
	public CloudSyncStatus cloudStatus { get; private set; }

	//--------------------------------------------------------------------//
	// Create
	//--------------------------------------------------------------------//

    public static PlaySaverGPGS Create(GameSigner thatGameSigner)
	{
		// The component lives on its own new GameObject, parented under the signer's transform so
		// it sits in the signer's hierarchy.
		var newGo = new GameObject();
		var playSaver = newGo.AddComponent< PlaySaverGPGS >();
		newGo.transform.SetParent( thatGameSigner.transform );

		// Init runs only after AddComponent has returned the component, so the status reset and
		// the platform activation happen once per created saver.
		playSaver.Init();

		return playSaver;
	}

	private void Init()
	{
		this.cloudStatus = CloudSyncStatus.eSyncNone;

        // Saved games must be enabled in the configuration before InitializeInstance and Activate,
        // or the SavedGame client used below cannot be used.
        PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder().EnableSavedGames().Build();
		PlayGamesPlatform.InitializeInstance(config);
		PlayGamesPlatform.Activate();        
	}

	/// <summary>
	/// True if any bit of the argument is set; for example, eSyncSave | eSyncLoad gives true while
	/// either a save or a load is running.
	/// </summary>
	public bool HasStatus( CloudSyncStatus status ) { return CloudSyncStatus.eSyncNone != (this.cloudStatus & status); }
	private void InStatus( CloudSyncStatus status ) { this.cloudStatus |= status; }
	private void RmStatus( CloudSyncStatus status ) { this.cloudStatus &= ~status; }

	//--------------------------------------------------------------------//
	// methods
	//--------------------------------------------------------------------//

	public bool authenticated { get { return PlayGamesPlatform.Instance.IsAuthenticated(); } }

	public void SignIn( Action<bool> callback )
	{
		// Goes through Unity's Social API, which Activate pointed at Play Games.
		Social.localUser.Authenticate( callback );
	}
	
	public void SignOut()
	{
		if( this.authenticated ) PlayGamesPlatform.Instance.SignOut();
	}

	public void ReportProgress( string achievementID, double progress, Action<bool> callback )
	{
		// When not signed in, the service is never called and the callback gets false at once.
		if( this.authenticated ) PlayGamesPlatform.Instance.ReportProgress( achievementID, progress, callback );
		else if( null != callback ) callback( false );
	}

	/// <summary>
	/// Shows at most 5 slots with delete allowed and creation disabled; the callback gets only the
	/// converted UI status with null data, and the chosen metadata is dropped.
	/// </summary>
	public void ShowGameData( Action<GameDataResponseBody> callback )
	{
	    uint maxNumToDisplay = 5;
	    bool allowCreateNew = false;
	    bool allowDelete = true;

	    var savedGameClient = PlayGamesPlatform.Instance.SavedGame;
	    savedGameClient.ShowSelectSavedGameUI( "Select saved game", maxNumToDisplay, allowCreateNew, allowDelete, 
        (SelectUIStatus status, ISavedGameMetadata game) => {
            var res = GameDataResponseBody.Body( GPGSStatusConverter.ConvertTo( status ), null );
			if( null != callback ) callback(res);
        });
	}

	public void TrySynchronizeWithCloud( Action<GameDataResponseBody> callback )
	{
		// Guard against overlapping syncs. The recursive call further down passes it, because the
		// session-check and new-session bits are both cleared before it runs.
		if( CloudSyncStatus.eSyncNone != this.cloudStatus ) { if( null != callback ) callback( GameDataResponseBody.ErrorSynchronizing() ); return; }

		// Set before queueing the session read, so any sync request made while the read is pending
		// is rejected.
		this.InStatus( CloudSyncStatus.eSyncSessionCheck );

		// CheckSyncSystemSession returned
		Action<GameDataResponseBody> onCheckedSyncSystemSession = delegate(GameDataResponseBody body) {
			{
				// Cleared first so that the early failure return, the new-session path and the
				// recursive retry all see the bit removed.
				this.RmStatus( CloudSyncStatus.eSyncSessionCheck );

				// A failed session read goes straight to the caller; nothing is written or loaded.
				if( body.status != GameDataResponseStatus.SuccessLoadSave ) { if( null != callback ) callback(body); return; }

				// Data is nothing
				// SaveNewSession
				if( null == body.resData || 0 >= body.resData.Length ) 
				{ 
					// An empty or missing session slot is filled with a fresh session. If the
					// write succeeds, the whole sync restarts from the session check; if it fails,
					// the write's body is returned.
					TrySaveNewSessionDataToCloud(delegate(GameDataResponseBody body2) {
						if( body2.status != GameDataResponseStatus.SuccessLoadSave ) {
							if( null != callback ) callback(body2); 
						} else {
							TrySynchronizeWithCloud( callback );
						}
					});
					return;
				}

				SessionData syncSession = null;
				// Bytes are decoded as UTF-8 JSON. On a parse failure the payload length is logged
				// and syncSession becomes null, which leads to the load branch below.
				try {
					string jsonString = Encoding.UTF8.GetString(body.resData);
					syncSession = JsonConvert.DeserializeObject<SessionData>(jsonString);
				} catch (Exception) {
					Singleton<GameMgr>.Instance.gaMgr.LogEvent( "UserStats", "ExceptionSessionData", Singleton<GameMgr>.Instance.sgMgr.GetShortUserID(), body.resData.Length );
					syncSession = null;
				}

				// A missing, unreadable or different session ID means local data is not uploaded;
				// the cloud save is fetched and handed to the caller instead.
				if( null == syncSession || Singleton<GameMgr>.Instance.sgMgr.sessionID != syncSession.sessionID )
				{
					this.InStatus( CloudSyncStatus.eSyncLoad );

					// SaveCloudToLocal
					this.ToTaskQueue<string, Action<GameDataResponseBody>>( LoadGameData, "gundead_save.eci", this.BindTaskAction<GameDataResponseBody>(delegate(GameDataResponseBody body3) {
		                this.RmStatus( CloudSyncStatus.eSyncLoad );

		                // A successful load is relabelled Conflicted, and its resData carries the
		                // cloud bytes, so the caller chooses between cloud and local data. A
		                // failed load passes through with its own status.
		                if( body3.status == GameDataResponseStatus.SuccessLoadSave ) body3.SetStatus( GameDataResponseStatus.Conflicted );
		                if( null != callback ) callback( body3 );
		            }));
				}
				else
				{
					// The session matches this device's sessionID, so local data is uploaded.
					this.ToTaskQueue<Action<GameDataResponseBody>>( this.TrySaveLocalToCloud, callback );
				}
			}
		};

		// 1. CheckSyncSystemSession
		this.ToTaskQueue<string, Action<GameDataResponseBody>>( LoadGameData, "session.eci", onCheckedSyncSystemSession );
	}

	public void TryForceSaveLocalToCloud( Action<GameDataResponseBody> callback )
	{
		// The force paths set no bit of their own until TrySaveNewSessionDataToCloud does, so this
		// check alone guards them.
		if( CloudSyncStatus.eSyncNone != this.cloudStatus ) { if( null != callback ) callback( GameDataResponseBody.ErrorSynchronizing() ); return; }

		// Save New Session
		this.TrySaveNewSessionDataToCloud(delegate(GameDataResponseBody resBody) {
			// A failed session write stops here, before local data is uploaded.
			if( resBody.status != GameDataResponseStatus.SuccessLoadSave ) {
				if( null != callback ) callback( resBody ); 
			} else {
                // Called directly rather than through the task queue; it queues its own
                // SaveGameData call.
                TrySaveLocalToCloud(callback);
			}
		});
	}

	public void TryForceLoadCloudToLocal( Action<GameDataResponseBody> callback )
	{
		if( CloudSyncStatus.eSyncNone != this.cloudStatus ) { if( null != callback ) callback( GameDataResponseBody.ErrorSynchronizing() ); return; }

		// The session slot is rewritten before loading; if that write fails, nothing is loaded and
		// local data stays as it is.
		TrySaveNewSessionDataToCloud(delegate(GameDataResponseBody body) {
			if( body.status != GameDataResponseStatus.SuccessLoadSave ) {
				if( null != callback ) callback( body ); 
				return;
			}

			// The load bit stays set until the read completes, blocking other syncs meanwhile.
			this.InStatus( CloudSyncStatus.eSyncLoad );

            // SaveCloudToLocal
			this.ToTaskQueue<string, Action<GameDataResponseBody>>( LoadGameData, "gundead_save.eci", this.BindTaskAction<GameDataResponseBody>(delegate(GameDataResponseBody body2) {
                this.RmStatus( CloudSyncStatus.eSyncLoad );

                // A failed read leaves local data untouched.
                if( body2.status != GameDataResponseStatus.SuccessLoadSave ) {
					if( null != callback ) callback( body2 ); 
					return;
				}

				// Setting
				if( null != body2.resData && 0 < body2.resData.Length ) {
		            string stringDecrypted = string.Empty;
		            try {
		                // If decryption or decoding fails, the event is logged with the byte count
		                // and InternalError is reported; local data is not changed.
		                byte[] byteDecrypted = AES256.Decrypt( body2.resData );
		                stringDecrypted = Encoding.UTF8.GetString(byteDecrypted);
		            } catch (Exception) {
		                Singleton<GameMgr>.Instance.gaMgr.LogEvent( "UserStats", "ExceptionPlayData", Singleton<GameMgr>.Instance.sgMgr.GetShortUserID(), body2.resData.Length );
		                if( null != callback ) callback( GameDataResponseBody.Body( GameDataResponseStatus.InternalError, null ) );
		                return;
		            }
		
					// The decrypted JSON replaces the in-memory save through FromJson and is then
					// written locally; an empty string skips both steps.
					if( !string.IsNullOrEmpty(stringDecrypted) ) {
						Singleton<GameMgr>.Instance.sgMgr.FromJson( stringDecrypted );
						Singleton<GameMgr>.Instance.sgMgr.SaveToLocal();
					}
				}

				// The caller gets the original read body, still holding the encrypted resData.
				if( null != callback ) callback( body2 );
			}));
		});
	}

    //--------------------------------------------------------------------//
    // Private Methods
    //--------------------------------------------------------------------//

    private void OpenSavedGame(string thatName, Action<SavedGameRequestStatus, ISavedGameMetadata> callback)
    {
        var savedGameClient = PlayGamesPlatform.Instance.SavedGame;
        
        // Reads come from the network only, and conflicts are resolved automatically with the
        // UseUnmerged strategy.
        savedGameClient.OpenWithAutomaticConflictResolution(thatName, DataSource.ReadNetworkOnly,
            ConflictResolutionStrategy.UseUnmerged, callback);
    }
    
    /// <summary>
    /// Adapts the GPGS read result: the status is converted and the read bytes are passed on as
    /// resData.
    /// </summary>
    private Action<SavedGameRequestStatus, byte[]> HandlerSavedGameDataRead(Action<GameDataResponseBody> callback)
    {
        return (status, data) => {
            var res = GameDataResponseBody.Body( GPGSStatusConverter.ConvertTo( status ), data  );
			if( null != callback ) callback(res);
	   	};
    }

    /// <summary>
    /// Adapts the GPGS commit result: only the converted status is passed on, with null data.
    /// </summary>
    private Action<SavedGameRequestStatus, ISavedGameMetadata> HandlerSavedGameWritten(Action<GameDataResponseBody> callback)
    {
        return (status, game) => {
            var res = GameDataResponseBody.Body( GPGSStatusConverter.ConvertTo( status ), null );
			if( null != callback ) callback(res);
	   	};
    }

    //--------------------------------------------------------------------//
    // 실질적 데이터 처리
    //--------------------------------------------------------------------//

    public void LoadGameData(string thatName, Action<GameDataResponseBody> callback)
    {
        // With no connection, the call reports ErrorTimeOut without touching GPGS.
        Singleton<GameMgr>.Instance.netMgr.IsInternetConnection(delegate(bool success) {
            if( !success ) {
                if( null != callback ) callback( GameDataResponseBody.ErrorTimeOut() );
                return;
            }

	        this.OpenSavedGame(thatName, (status, game) => {
	            // Every open failure is reported as ErrorTimeOut, whatever its status;
	            // SaveGameData instead converts the real status.
	            if( SavedGameRequestStatus.Success != status ) {
	                if( null != callback ) callback( GameDataResponseBody.ErrorTimeOut() );
	            } else {
		            var savedGameClient = PlayGamesPlatform.Instance.SavedGame;
	                savedGameClient.ReadBinaryData(game, this.HandlerSavedGameDataRead(callback));	
	            }
			});
        });
    }

    public void SaveGameData(string thatName, byte[] savedData, long playedTime, Action<GameDataResponseBody> callback)
    {
        // The same connectivity gate as LoadGameData.
        Singleton<GameMgr>.Instance.netMgr.IsInternetConnection(delegate(bool success) {
            if( !success ) {
                if( null != callback ) callback( GameDataResponseBody.ErrorTimeOut() );
                return;
            }

            this.OpenSavedGame(thatName, (status, game) => {
                if( SavedGameRequestStatus.Success != status ) {
                	// The actual open status is converted and passed to the caller.
                	var res = GameDataResponseBody.Body( GPGSStatusConverter.ConvertTo( status ), null  );
			        if( null != callback ) callback( res );
                } else {
	                // playedTime is read as seconds; 3600 becomes a played time of one hour. The
	                // description is the slot name plus the local time.
	                SavedGameMetadataUpdate.Builder builder = new SavedGameMetadataUpdate.Builder();

	                // 몇 가지 집계를 위해, 일단 총 플레이 시간만 업데이트 해준다.
	                TimeSpan totalPlayedTime = TimeSpan.FromSeconds(Convert.ToDouble(playedTime));
	                builder = builder
	                    .WithUpdatedPlayedTime(totalPlayedTime)
	                    .WithUpdatedDescription(thatName + " : " + DateTime.Now);
	                SavedGameMetadataUpdate updatedMetadata = builder.Build();

		            var savedGameClient = PlayGamesPlatform.Instance.SavedGame;
					// The bytes and the metadata are committed together; the result reaches the
					// caller through HandlerSavedGameWritten.
					savedGameClient.CommitUpdate(game, updatedMetadata, savedData, this.HandlerSavedGameWritten(callback));
                }
            });
        });
    }

    //--------------------------------------------------------------------//
    // Save??
    //--------------------------------------------------------------------//

    private void TrySaveNewSessionDataToCloud( Action<GameDataResponseBody> callback )
    {
        // No status guard here; the callers check cloudStatus before reaching this point.
        this.InStatus( CloudSyncStatus.eSyncNewSession );

		string jsonString = GameSigner.SessionToJsonString();
        byte[] byteSession = Encoding.UTF8.GetBytes(jsonString);

		// Writes the session JSON to "session.eci". The Unix timestamp goes in the playedTime
		// argument, so this slot's played-time metadata holds that timestamp in seconds. The bit
		// is cleared before the callback, so a callback that starts another sync is not rejected.
		this.ToTaskQueue<string, byte[], long, Action<GameDataResponseBody>>( this.SaveGameData, "session.eci", byteSession, GHelper.GetUnixTimestampWithUtc(), this.BindTaskAction<GameDataResponseBody>(delegate(GameDataResponseBody gdrb) {
        	this.RmStatus( CloudSyncStatus.eSyncNewSession );
        	callback(gdrb);
        }));
    }

    private void TrySaveLocalToCloud( Action<GameDataResponseBody> callback )
    {
        // The save bit is set before encryption, so each exit below must clear it.
        this.InStatus( CloudSyncStatus.eSyncSave );

        long lastSyncTime = 0;
		// lastSyncTime comes back with the encrypted bytes and is stored only if the upload
		// succeeds.
		byte[] byteEncrypted = GameSigner.LocalGameDataToEncryptedByte( out lastSyncTime );
		// Null bytes mean local data could not be prepared. The bit is cleared before reporting
		// ErrorToJson, so later syncs are not blocked.
		if( null == byteEncrypted ) { this.RmStatus( CloudSyncStatus.eSyncSave ); if( null != callback ) callback( GameDataResponseBody.ErrorToJson() ); return; }

		// The played-time metadata for this slot is the save manager's playedTime.
		this.ToTaskQueue<string, byte[], long, Action<GameDataResponseBody>>( this.SaveGameData, "gundead_save.eci", byteEncrypted, Singleton<GameMgr>.Instance.sgMgr.playedTime, this.BindTaskAction<GameDataResponseBody>(delegate(GameDataResponseBody body) {
	        this.RmStatus( CloudSyncStatus.eSyncSave );

	        // A failed upload leaves the previous last-sync time in place.
	        if( body.status == GameDataResponseStatus.SuccessLoadSave ) {
	            Singleton<GameMgr>.Instance.sgMgr.SetLastSyncTime( lastSyncTime );
	        }

	        if( null != callback ) callback( body );
	    }));
    }
}
