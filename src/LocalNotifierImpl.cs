using UnityEngine;

/// <summary>
/// A platform's local notifications, as NotificationMgr schedules and cancels them by id.
/// </summary>
public interface LocalNotifierImpl
{
	void SendNotification(int id, long delay, string title, string message, Color32 bgColor, bool sound, bool vibrate, bool lights, string bigIcon);

	void CancelNotification(int id);
}
