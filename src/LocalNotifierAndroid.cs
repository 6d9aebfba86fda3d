using UnityEngine;

/// <summary>
/// Local notifications on Android, through the local-notification plug-in.
/// </summary>
public class LocalNotifierAndroid : LocalNotifierImpl
{
	/// <summary>
	/// Schedules the notification to arrive after delay seconds, replacing one pending under the same id.
	/// </summary>
	public void SendNotification(int id, long delay, string title, string message, Color32 bgColor, bool sound, bool vibrate, bool lights, string bigIcon)
	{
		LocalNotification.SendNotification(id, delay, title, message, bgColor, sound, vibrate, lights, bigIcon);
	}

	public void CancelNotification(int id)
	{
		LocalNotification.CancelNotification(id);
	}
}
