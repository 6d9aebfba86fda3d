/*
 * Wraps native local-notification scheduling and cancellation. Create makes a named child object
 * that carries the component, and each public method passes its arguments straight to the native
 * functions.
 */
using System.Runtime.InteropServices;

using UnityEngine;


public class IOSPiNotificationMgr : MonoBehaviour
{
		#region Native DLL Imports

		[DllImport ("__Internal")]
		private static extern void IOSPiNotificationMgr_ScheduleNotification (string alrmID,//识别标示
		                                                                      int time,//倒计时
		                                                                      string message,//提示
		                                                                      int badges,//徽章数
		                                                                      bool sound,//是否显示提示
		                                                                      string soundName,  //警示音频
		                                                                      string notiData);  //通知传递数据

		[DllImport ("__Internal")]
		private static extern void IOSPiNotificationMgr_CancelNotificationById (string id);

		[DllImport ("__Internal")]
		private static extern void IOSPiNotificationMgr_CancelAllNotifications ();

		#endregion


		/// <summary>
		/// parent may be null, which leaves the new object at the scene root.
		/// </summary>
		public static IOSPiNotificationMgr Create (Transform parent)
		{
				GameObject thatManager = new GameObject ();
				thatManager.name = "IOSPiNotificationMgr";
				
				if (null != parent) {
						thatManager.transform.SetParent (parent);
				}
				
				return thatManager.AddComponent<IOSPiNotificationMgr> ();
				
		}

		public void ScheduleNotification (
			string alarmID, 
			int delay, 
			string message, 
			int badges, 
			bool sound, 
			string soundName,
			string notiData)
		{
				// Every schedule first goes through the native cancel for the same alarmID, so
				// scheduling an id again cancels under that id before adding the new notification.
				CancelNotificationById (alarmID);
				IOSPiNotificationMgr_ScheduleNotification (alarmID, delay, message, badges, sound, soundName, notiData);
		}

		/// <summary>
		/// The id given here has to match the alarmID used when scheduling.
		/// </summary>
		public void CancelNotificationById (string alarmID)
		{
				IOSPiNotificationMgr_CancelNotificationById (alarmID);
		}

		public void CancelAllLocalNotifications ()
		{
				IOSPiNotificationMgr_CancelAllNotifications ();
		}
}
