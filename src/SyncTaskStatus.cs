/*
 * Sync task states use distinct bits 1, 2, 4 and 8, with zero meaning none.
 */
using UnityEngine;

using GoogleMobileAds.Api;

public enum SyncTaskStatus
{
    eSyncNone = 0x00,
    eSyncSessionCheck = 0x01,
    eSyncNewSession = 0x02,

    eSyncSave = 0x04,
    eSyncLoad = 0x08,
}
