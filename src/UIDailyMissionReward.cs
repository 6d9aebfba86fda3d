/*
 * Shows the reward of the mission returned by the mission manager's GetDailyMissionComplete, along
 * with a button, check box or in-progress label that matches its status.
 * OnEnableDailyMissionReward fills the view and subscribes to the mission's complete and paid
 * events, which re-run ChangedBtnStatus. If no such mission exists, it returns before subscribing
 * and leaves the view unchanged.
 */
using UnityEngine;

public class UIDailyMissionReward : MonoBehaviour {
  public UISprite spriteRewardIcon;
  public UILabel labelRewardQty;

  public GameObject goGotBtn;
  public GameObject goCheckBox;
  public UILabel labelInProgress;

  private DailyMission missionDaily;

  public void OnDisable() {
    // The field is null when enabling found no mission, and then there is nothing to unsubscribe.
    if (missionDaily != null) {
      missionDaily.onComplete -= OnCompleteDailyMission;
      missionDaily.onPaid -= OnPaidDailyMissionReward;
    }
  }

  public void OnEnableDailyMissionReward() {
    missionDaily = Singleton<GameMgr>.Instance.missionMgr.GetDailyMissionComplete();
    if (missionDaily == null) {
      return;
    }

    ItemData itemData = Singleton<GameMgr>.Instance.dataMgr.GetItemDataByID<ItemData>(missionDaily.cachedRewardID);
    spriteRewardIcon.spriteName = itemData.img;
    labelRewardQty.text = GHelper.TryStringFormat("x {0}", missionDaily.cachedRewardQty);

    missionDaily.onComplete += OnCompleteDailyMission;
    missionDaily.onPaid += OnPaidDailyMissionReward;

    ChangedBtnStatus();
  }

  private void ChangedBtnStatus() {
    if (missionDaily.HasStatus(MissionStatus.ePaid)) {
      goGotBtn.SetActive(false);
      goCheckBox.SetActive(true);
      labelInProgress.gameObject.SetActive(false);
    }
    else if (missionDaily.HasStatus(MissionStatus.eComplete)) {
      goGotBtn.SetActive(true);
      goCheckBox.SetActive(false);
      labelInProgress.gameObject.SetActive(false);
    }
    else {
      goGotBtn.SetActive(false);
      goCheckBox.SetActive(false);
      labelInProgress.gameObject.SetActive(true);
    }
  }

  void OnCompleteDailyMission(int missionID) {
    ChangedBtnStatus();
  }

  void OnPaidDailyMissionReward(int missionID) {
    ChangedBtnStatus();
  }

  public void OnBtnGetClick () {
    // Looks the mission up again instead of using the stored field. After attempting payment, it
    // asks the root to try an interstitial ad.
    DailyMission missionDaily = Singleton<GameMgr>.Instance.missionMgr.GetDailyMissionComplete();
    if (missionDaily == null) {
      return;
    }

    Singleton<GameMgr>.Instance.missionMgr.TryPayDailyMission(missionDaily);
    UIRootMain root = GetComponentInParent<UIRootMain>();
    root.TryShowInterstitialAd();
  }
}
