/*
 * Singleton that creates the iCloud, Game Center and notification managers as children of its own
 * transform. Repeated Init calls create each manager only once, and only the iCloud manager is
 * initialized here.
 */
using UnityEngine;



using System.Runtime.Serialization.Formatters.Binary;

using System.IO;


public class IOSPiMgr : Singleton<IOSPiMgr>
{
		#region public fields

		public IOSPiCloudMgr icloudMgr {
				get;
				private set;
		}

		public IOSPiGameCenterMgr gameCenterMgr {
				get;
				private set;
		}

		public IOSPiNotificationMgr notificationMgr {
				get;
				private set;
		}

		#endregion


		public void Init ()
		{
				if (null == icloudMgr) {
						icloudMgr = IOSPiCloudMgr.Create (this.transform);
						icloudMgr.Init ();
				}

				if (null == gameCenterMgr) {
						gameCenterMgr = IOSPiGameCenterMgr.Create (this.transform);
				}

				if (null == notificationMgr) {
						notificationMgr = IOSPiNotificationMgr.Create (this.transform);
				}
		}
		
}
