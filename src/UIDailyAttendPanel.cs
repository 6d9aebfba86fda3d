/*
 * Opens the daily attendance screen. OnEnable hides the top menu's daily alarm, collapses the
 * bottom menu and registers a back action that re-clicks the daily button. It then readies the
 * reward, mission list and mission-reward children and clears the temporary daily alarm status.
 */
using UnityEngine;

public class UIDailyAttendPanel : MonoBehaviour {
  public UIDailyReward dailyReward;
  public UIDailyMissionScrollView dailyMissionScrollView;
  public UIDailyMissionReward dailyMissionReward;

  private void OnDisable() {
    UIRootMain root = GetComponentInParent<UIRootMain>();
    if (null != root && null != root.uiTopMenu) {
      root.uiTopMenu.UpdateDailyAlarm(true);
    }

    // This step is skipped while the application quits, when the GameMgr singleton may already be
    // gone.
    if (false == Singleton<GameMgr>.isQuitting && null != Singleton<GameMgr>.Instance) {
      Singleton<GameMgr>.Instance.slMgr.RemTempStatus(TempStatus.eTempHasAlarmDaily);
    }
  }
  void OnEnable () {
    UIRootMain root = GetComponentInParent<UIRootMain>();
    root.uiTopMenu.UpdateDailyAlarm(false);
    root.uiBottomMenu.MenuDown();
    root.navi.Push(gameObject.GetInstanceID(), null, () => {
      root.goBtnDailyAttend.SendMessage("OnClick");
    });

    dailyReward.OnEnableByReady();
    dailyMissionScrollView.OnEnableDailyMissionItems();
    dailyMissionReward.OnEnableDailyMissionReward();
    Singleton<GameMgr>.Instance.slMgr.RemTempStatus(TempStatus.eTempHasAlarmDaily);
  }
}
