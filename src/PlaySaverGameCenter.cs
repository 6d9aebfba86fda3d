/*
 * Gives iOS the same saver interface: Game Center handles sign-in and achievements, and iCloud
 * key-value storage holds the keys "session.eci" (session JSON) and "gundead_save.eci" (encrypted
 * save data as Base64). There is no in-flight status here. Each sync entry point instead checks
 * that icloudMgr reports iCloud support and otherwise answers ErrorTimeOut. Reads arrive through
 * asynchronous RequestDataForKey callbacks. Writes are SetString calls followed by Synchronize,
 * and success is reported without waiting for any result from Synchronize.
 */
using System;
using System.Text;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using Newtonsoft.Json;

public class PlaySaverGameCenter : IPlaySaver
{
	public bool authenticated { get { return Social.localUser.authenticated; } }

	//--------------------------------------------------------------------//
	// Create
	//--------------------------------------------------------------------//

    public static PlaySaverGameCenter Create(GameSigner thatGameSigner)
	{
		// IOSPiMgr is initialized before the saver exists, so its Game Center and iCloud managers
		// are set up for the calls below.
		Singleton<IOSPiMgr>.Instance.Init();
		PlaySaverGameCenter playSaver = new PlaySaverGameCenter();
		return playSaver;
	}

	//--------------------------------------------------------------------//
	// methods
	//--------------------------------------------------------------------//

	public void SignIn( Action<bool> callback )
	{
        Singleton<IOSPiMgr>.Instance.gameCenterMgr.Authenticate(callback);
	}

	/// <summary>
	/// Has no effect for this backend.
	/// </summary>
	public void SignOut()
	{
	}

	public void ReportProgress( string achievementID, double progress, Action<bool> callback )
	{
        // Reports only when signed in and the Game Center manager exists; otherwise the callback
        // gets false.
        if( this.authenticated && null != Singleton<IOSPiMgr>.Instance.gameCenterMgr ) {
            Singleton<IOSPiMgr>.Instance.gameCenterMgr.ReportAchievement(achievementID, progress, true, callback);    
        } else if( null != callback ) {
            callback( false );
        }
	}

	public void ShowGameData( Action<GameDataResponseBody> callback )
    {
        // The saved-game picker has no counterpart here, so the call always answers ErrorTimeOut.
        callback( GameDataResponseBody.ErrorTimeOut() );
    }

	public void TrySynchronizeWithCloud( Action<GameDataResponseBody> callback )
	{
		if( !Singleton<IOSPiMgr>.Instance.icloudMgr.HasStatus( IOSPiCloudStatus.eOCloudSupported ) ){ if( null != callback ) callback( GameDataResponseBody.ErrorTimeOut() ); return; }

        Singleton<IOSPiMgr>.Instance.icloudMgr.RequestDataForKey( "session.eci", delegate(string body) {
			// An empty session key is filled with the local session and synchronized, and the sync
			// is then run again through icloudMgr's task queue instead of directly.
			if( string.IsNullOrEmpty(body) ) {
				string jsonString = GameSigner.SessionToJsonString();
				Singleton<IOSPiMgr>.Instance.icloudMgr.SetString( "session.eci", jsonString );
				Singleton<IOSPiMgr>.Instance.icloudMgr.Synchronize();
				Singleton<IOSPiMgr>.Instance.icloudMgr.ToTaskQueue( delegate()
				{
					this.TrySynchronizeWithCloud(callback);	
				});
				return;
			}

			// A null result from deserialization takes the conflict branch below, as does a
			// session ID that differs from the local one.
			var syncSession = JsonConvert.DeserializeObject<SessionData>( body );

            if( null == syncSession || Singleton<GameMgr>.Instance.sgMgr.sessionID != syncSession.sessionID )
            {
            	Singleton<IOSPiMgr>.Instance.icloudMgr.RequestDataForKey( "gundead_save.eci", delegate(string body2) {
					// A missing save under a mismatched session is reported as ErrorTimeOut.
					if( string.IsNullOrEmpty(body2) ) { if( null != callback ) callback( GameDataResponseBody.ErrorTimeOut() ); return; }

					if( null != callback ) {
						// Base64 decoding runs only when a callback exists; the still-encrypted
						// bytes are returned as Conflicted so the caller can choose.
						var byteEncrypted = Convert.FromBase64String(body2);
						var res = GameDataResponseBody.Body( GameDataResponseStatus.Conflicted, byteEncrypted );
						callback(res);
					}
				});  
            }
            else
            {
                // The session matches, so local data is uploaded.
                this.TrySaveLocalToCloud( callback );
            }
		});
	}

	public void TryForceSaveLocalToCloud( Action<GameDataResponseBody> callback )
	{
		if( !Singleton<IOSPiMgr>.Instance.icloudMgr.HasStatus( IOSPiCloudStatus.eOCloudSupported ) ){ if( null != callback ) callback( GameDataResponseBody.ErrorTimeOut() ); return; }
		
        // The session key is set without its own Synchronize; TrySaveLocalToCloud calls
        // Synchronize after it sets the save key.
        var jsonString = GameSigner.SessionToJsonString();
		Singleton<IOSPiMgr>.Instance.icloudMgr.SetString( "session.eci", jsonString );
		this.TrySaveLocalToCloud( callback );
	}

	public void TryForceLoadCloudToLocal( Action<GameDataResponseBody> callback )
	{
		if( !Singleton<IOSPiMgr>.Instance.icloudMgr.HasStatus( IOSPiCloudStatus.eOCloudSupported ) ){ if( null != callback ) callback( GameDataResponseBody.ErrorTimeOut() ); return; }

		// SaveCloudToLocal
		Singleton<IOSPiMgr>.Instance.icloudMgr.RequestDataForKey( "gundead_save.eci", delegate(string body) {
			if( string.IsNullOrEmpty(body) ) { if( null != callback ) callback( GameDataResponseBody.ErrorTimeOut() ); return; }

			// Setting
            string stringDecrypted = string.Empty;
            // Base64 decoding, decryption and UTF-8 decoding all sit in one try block. A failure
            // logs once here and leaves the string empty, so the check below logs a second event
            // and reports InternalError.
            try {
                var byteEncrypted = Convert.FromBase64String(body);
                byte[] byteDecrypted = AES256.Decrypt(byteEncrypted);
                stringDecrypted = Encoding.UTF8.GetString(byteDecrypted);
            } catch (Exception) {
                Singleton<GameMgr>.Instance.gaMgr.LogEvent( "UserStats", "ExceptionPlayData", Singleton<GameMgr>.Instance.sgMgr.GetShortUserID(), body.Length );
            }

            if( string.IsNullOrEmpty(stringDecrypted) ) {
                Singleton<GameMgr>.Instance.gaMgr.LogEvent( "UserStats", "ExceptionPlayData", Singleton<GameMgr>.Instance.sgMgr.GetShortUserID(), body.Length );
                if( null != callback ) callback( GameDataResponseBody.Body( GameDataResponseStatus.InternalError, null ) );
                return;
            }
            
            // The cloud JSON replaces the in-memory save and is written locally. The session key
            // is then rewritten and synchronized before success is reported with no data.
            Singleton<GameMgr>.Instance.sgMgr.FromJson( stringDecrypted );
            Singleton<GameMgr>.Instance.sgMgr.SaveToLocal();
			
			var jsonString = GameSigner.SessionToJsonString();
			Singleton<IOSPiMgr>.Instance.icloudMgr.SetString( "session.eci", jsonString );
			Singleton<IOSPiMgr>.Instance.icloudMgr.Synchronize();

			if( null != callback ) callback( GameDataResponseBody.Body( GameDataResponseStatus.SuccessLoadSave, null ) );
	    }); 
	}

	//--------------------------------------------------------------------//
	// Private Methods
	//--------------------------------------------------------------------//

	private void TrySaveLocalToCloud( Action<GameDataResponseBody> callback )
	{
		long lastSyncTime = 0;
		// Null bytes mean local data could not be prepared; ErrorToJson is reported and nothing is
		// written.
		byte[] byteEncrypted = GameSigner.LocalGameDataToEncryptedByte( out lastSyncTime );
		if( null == byteEncrypted ) { if( null != callback ) callback( GameDataResponseBody.ErrorToJson() ); return; }

		// The key-value store holds strings, so the encrypted bytes are stored as Base64.
		var stringBase64 = Convert.ToBase64String(byteEncrypted);
		Singleton<IOSPiMgr>.Instance.icloudMgr.SetString( "gundead_save.eci", stringBase64 );
		Singleton<IOSPiMgr>.Instance.icloudMgr.Synchronize();

		// The last-sync time is recorded right after Synchronize is called, with no check on its
		// outcome.
		Singleton<GameMgr>.Instance.sgMgr.SetLastSyncTime( lastSyncTime );

		if( null != callback ) callback( GameDataResponseBody.Body( GameDataResponseStatus.SuccessLoadSave, null ) );
	}
}
