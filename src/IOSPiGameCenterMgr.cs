/*
 * Bridges Game Center authentication and achievement reporting to native code. Each request stores
 * its callback under a new GUID in one shared callbacks dictionary and passes that id to the
 * native call. The two result handlers parse the JSON reply, look up the id, remove it and invoke
 * the callback with the success flag, all inside queued tasks.
 */
using System;

using System.Collections.Generic;

using System.Runtime.InteropServices;

using UnityEngine;

using MiniJSON;

public class IOSPiGameCenterMgr: TaskDispatcher
{

		#region Native DLL Imports

		[DllImport ("__Internal")]
		private static extern void IOSPiGameCenterMgr_ReportAchievement (string achievementID, double progress, bool showsCompletionBanner,string callbackID);

		[DllImport ("__Internal")]
		private static extern void IOSPiGameCenterMgr_Authenticate (string callbackID);

		#endregion


		/// <summary>
		/// Both request kinds share this map, so a reply is matched only by cbID, not by which
		/// method issued it.
		/// </summary>
		private Dictionary<string,Action<bool>> callbacks = new Dictionary<string, Action<bool>> ();


		public static IOSPiGameCenterMgr Create (Transform parent)
		{
				GameObject thatManager = new GameObject ();
				thatManager.name = "IOSPiGameCenterMgr";

				if (null != parent) {
						thatManager.transform.SetParent (parent);
				}

				return thatManager.AddComponent<IOSPiGameCenterMgr> ();

		}

		public void Authenticate (Action<bool> callback)
		{
				ToTaskQueue (delegate {
						//本地处理
						string cbID = Guid.NewGuid ().ToString ();
						callbacks.Add (cbID, callback);
						IOSPiGameCenterMgr_Authenticate (cbID); 
				});	
		}

		public void OnAuthenticationResult (string jsonString)
		{
				var dict = Json.Deserialize (jsonString) as Dictionary<string,object>;

				// The reply must contain cbID and success. Success text that does not parse as
				// true yields false.
				string callbackID = string.Format ("{0}", dict ["cbID"]);
				string sSucc = string.Format ("{0}", dict ["success"]);

				bool success = false;
				bool.TryParse (sSucc, out success);


				ToTaskQueue (delegate {
						Action<bool> callback = null;
						// An unknown or already answered id ends the task without calling
						// anything.
						if (!callbacks.TryGetValue (callbackID, out callback)) {
								return;
						}
						
						callbacks.Remove (callbackID);

						if (null != callback) {
								callback.Invoke (success);
						}
				});


		}

		public void ReportAchievement(string achievementID,double progress,bool showsCompletionBanner,Action<bool> callback)
		{
				ToTaskQueue (delegate {
								//本地处理
								string cbID = Guid.NewGuid ().ToString ();
								// As in Authenticate, registering the callback and making the
								// native call happen together in one queued task.
								callbacks.Add (cbID, callback);
								IOSPiGameCenterMgr_ReportAchievement (achievementID, progress, showsCompletionBanner, cbID); 
				});	
		}

		public void OnReportAchievementResult(string jsonString)
		{
				var dict = Json.Deserialize (jsonString) as Dictionary<string,object>;
								
				string callbackID = string.Format ("{0}", dict ["cbID"]);
				string sSucc = string.Format ("{0}", dict ["success"]);
								
				bool success = false;
				bool.TryParse (sSucc, out success);
								
								
				ToTaskQueue (delegate {
						Action<bool> callback = null;
						if (!callbacks.TryGetValue (callbackID, out callback)) {
								return;
						}
										
						callbacks.Remove (callbackID);
										
						if (null != callback) {
								callback.Invoke (success);
						}
				});
								
								
		}

		
}
