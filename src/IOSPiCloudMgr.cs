/*
 * Bridges Unity to native iCloud key-value functions. Writes and sync go straight to native code,
 * while native replies arrive through the private On* methods, which parse them and push the
 * handling onto the TaskDispatcher queue. A key request is matched to its callback by a fresh GUID
 * kept in requestCallbacks. status holds support flags as a bit set that Init and OnInitialize
 * consult and update.
 */
using System;

using System.Collections.Generic;

using System.Runtime.InteropServices;

using UnityEngine;

using MiniJSON;

public class IOSPiCloudMgr : TaskDispatcher
{
		#region Native DLL Imports

		/// <summary>
		/// "__Internal" binds to functions statically linked into the iOS build.
		/// </summary>
		[DllImport ("__Internal")]
		private static extern void IOSPiCloudMgr_Initialize ();
		
		
		[DllImport ("__Internal")]
		private static extern void IOSPiCloudMgr_SetString (string key,string val);
		
		[DllImport ("__Internal")]
		private static extern void IOSPiCloudMgr_SetDouble (string key,float val);
		
		[DllImport ("__Internal")]
		private static extern void IOSPiCloudMgr_RequestDataForKey(string key,string cbID);

		[DllImport ("__Internal")]
		private static extern void IOSPiCloudMgr_Synchroize ();
		
		#endregion

		#region EVENT AND PROPERTIES

		/// <summary>
		/// Both events start with an empty handler, so invoking them works with no subscribers.
		/// </summary>
		public event Action<bool> onInitialize = (a)=>{};

		public event Action onStoreDidChange = ()=>{};

		public IOSPiCloudStatus status {
				get;
				private set;
		}

		#endregion

		public static IOSPiCloudMgr Create (Transform parent)
		{
				GameObject thatManager = new GameObject ();
				thatManager.name = "IOSPiCloudMgr";

				if (null != parent) {
						thatManager.transform.SetParent (parent);
				}

				return thatManager.AddComponent<IOSPiCloudMgr> ();

		}

		/// <summary>
		/// Tests whether any bit of thatStatus is present in status.
		/// </summary>
		public bool HasStatus (IOSPiCloudStatus thatStatus)
		{
				return IOSPiCloudStatus.eOCloudNone != (status & thatStatus);
		}

		public void InStatus (IOSPiCloudStatus thatStatus)
		{
				this.status |= thatStatus;
		}

		public void RmStatus (IOSPiCloudStatus thatStatus)
		{
				this.status &= ~thatStatus;
		}


		/// <summary>
		/// 初始化icloud
		/// </summary>
		public void Init ()
		{
				// Native initialization runs again unless support was already recorded, so an
				// earlier eOCloudNotSupported result does not block a retry.
				if (!HasStatus (IOSPiCloudStatus.eOCloudSupported)) {
						IOSPiCloudMgr_Initialize ();
				}
		}

		/// <summary>
		/// 设置字符串，value为字符串
		/// </summary>
		/// <param name="key">Key.</param>
		/// <param name="val">Value.</param>
		public void SetString (string key,string val)
		{
				IOSPiCloudMgr_SetString (key, val);
		}

		/// <summary>
		/// 设置字符串，value为浮点
		/// </summary>
		/// <param name="key">Key.</param>
		/// <param name="val">Value.</param>
		public void SetFloat (string key,float val)
		{
				IOSPiCloudMgr_SetDouble (key, val);
		}

		/// <summary>
		/// 同步更改
		/// </summary>
		public void Synchronize ()
		{
				IOSPiCloudMgr_Synchroize ();
		}

		/// <summary>
		/// 根据键，查询数据是否存在
		/// </summary>
		/// <param name="key">Key.</param>
		/// <param name="callback">返回字符串，如果没有数据，则返回为空串</param>
		public void RequestDataForKey (string key,Action<string> callback)
		{
				// The GUID keys the callback until OnRequestDataForKey receives the same cbID.
				// Registering inside the queued task keeps every access to requestCallbacks inside
				// queued tasks.
				ToTaskQueue (delegate {
						string cbID = Guid.NewGuid ().ToString ();
						requestCallbacks.Add (cbID, callback);
						IOSPiCloudMgr_RequestDataForKey (key, cbID);
				});
		}

		#region callback

		private void OnInitialize (string thatYesorno)
		{
				bool yesorno = false;

				// Text that does not parse as true leaves yesorno false, which records
				// eOCloudNotSupported.
				bool.TryParse (thatYesorno, out yesorno);

				ToTaskQueue (delegate {

						if (yesorno) {  
								InStatus (IOSPiCloudStatus.eOCloudSupported);
						} else {
								InStatus (IOSPiCloudStatus.eOCloudNotSupported);
						}
						
						if (null != onInitialize) {
								onInitialize.Invoke (yesorno);
						}
				});
		}

		private void OnStoreDidChange ()
		{
				ToTaskQueue (delegate {
						if (null != onStoreDidChange) {
								onStoreDidChange.Invoke ();
						}
				});

		}

		private Dictionary<string,Action<string>> requestCallbacks = new Dictionary<string, Action<string>> ();

		private void OnRequestDataForKey (string jsonString)
		{
				var dict = Json.Deserialize (jsonString) as Dictionary<string,System.Object>;

				// The reply JSON must carry cbID and key. content is optional and becomes an empty
				// string when absent, which is the empty result the callback is documented to get.
				string cbID = string.Format ("{0}", dict ["cbID"]);
				string key = string.Format ("{0}", dict ["key"]);
				string content = string.Empty;
				System.Object tConObj = null;
				if (dict.TryGetValue ("content", out tConObj)) {
						content = string.Format ("{0}", tConObj);
				}

				ToTaskQueue (delegate {

						Action<string> callback = null;


						// The entry is removed before the callback runs, so a repeated reply for
						// the same cbID finds nothing, and unknown ids are ignored.
						if (requestCallbacks.TryGetValue (cbID, out callback)) {
								requestCallbacks.Remove (cbID);
								if (null != callback) {
										callback (content);
								}
								
						}
				});

		}
		#endregion


}
