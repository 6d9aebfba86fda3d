using System;
using System.Text;
using UnityEngine;
using Newtonsoft.Json;

/// <summary>
/// The screens' way to the sign-in service: sign-in, cloud save and achievements are handed on to the
/// platform's IPlaySaver, scores and the service's own screens to the active Social platform.
/// </summary>
public class GameSigner : MonoBehaviour
{
	private IPlaySaver _playSaver;

	public bool authenticated { get { return null != _playSaver && _playSaver.authenticated; } }

	/// <summary>
	/// Game Center on iOS; Google Play Games on Android and in the editor.
	/// </summary>
	public void Ready()
	{
#if UNITY_IPHONE && !UNITY_EDITOR
		_playSaver = PlaySaverGameCenter.Create(this);
#else
		_playSaver = PlaySaverGPGS.Create(this);
#endif
	}

	public void SignIn(Action<bool> callback)
	{
		_playSaver.SignIn(callback);
	}

	public void SignOut()
	{
		_playSaver.SignOut();
	}

	public void TrySynchronizeWithCloud(Action<GameDataResponseBody> callback)
	{
		_playSaver.TrySynchronizeWithCloud(callback);
	}

	public void TryForceSaveLocalToCloud(Action<GameDataResponseBody> callback)
	{
		_playSaver.TryForceSaveLocalToCloud(callback);
	}

	public void TryForceLoadCloudToLocal(Action<GameDataResponseBody> callback)
	{
		_playSaver.TryForceLoadCloudToLocal(callback);
	}

	public void ReportProgress(string achievementID, double progress, Action<bool> callback)
	{
		_playSaver.ReportProgress(achievementID, progress, callback);
	}

	/// <summary>
	/// Sent only when signed in; the callback may be null.
	/// </summary>
	public void ReportScore(long score, string leaderboardID, Action<bool> callback)
	{
		if (authenticated)
		{
			Social.ReportScore(score, leaderboardID, callback);
		}
	}

	public void ShowAchievementsUI()
	{
		Social.ShowAchievementsUI();
	}

	public void ShowLeaderboardUI()
	{
		Social.ShowLeaderboardUI();
	}

	/// <summary>
	/// This device's session record, as the cloud keeps it.
	/// </summary>
	public static string SessionToJsonString()
	{
		SessionData sessionData = new SessionData();
		sessionData.sessionID = Singleton<GameMgr>.Instance.sgMgr.sessionID;
		return JsonConvert.SerializeObject(sessionData);
	}

	/// <summary>
	/// The local save as JSON with the time of this sync (Unix seconds, given out as lastSyncTime) under
	/// "LastSyncTime", AES256-encrypted; null when it cannot be made.
	/// </summary>
	public static byte[] LocalGameDataToEncryptedByte(out long lastSyncTime)
	{
		lastSyncTime = GHelper.GetUnixTimestampWithUtc();
		try
		{
			var dic = Singleton<GameMgr>.Instance.sgMgr.LocalToDictionary();
			dic["LastSyncTime"] = lastSyncTime;
			return AES256.Encrypt(Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(dic)));
		}
		catch (Exception)
		{
			return null;
		}
	}
}
