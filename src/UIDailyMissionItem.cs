/*
 * Shows one daily mission row: its text, its progress, its reward icon and a button chosen by the
 * mission's status. OnEnableByReady must be called first, because it stores the mission, fills the
 * row and subscribes to the mission's complete and paid events, which OnDisable removes again.
 * Those events only re-run ChangedBtnStatus, so they do not refresh the progress text. The get
 * button pays the reward through the mission manager, and the start button jumps to the screen
 * where the mission can be advanced.
 */
using UnityEngine;
using DG.Tweening;
using DG.Tweening.Core;

public class UIDailyMissionItem : MonoBehaviour {
  private DailyMission missionDaily;

  public UILabel labelContent;
  public UILabel labelProgress;
  public UIProgressBar progressBar;
  public UISprite iconReward;
  public UILabel labelRewardQty;

  public GameObject goStartBtn;
  public UILabel labelStart;
  public GameObject goGotBtn;
  public UILabel labelGotText;
  public GameObject goCheckBox;

  void OnDisable() {
    missionDaily.onComplete -= OnCompleteDailyMission;
    missionDaily.onPaid -= OnPaidDailyMissionReward;
  }

  public void OnEnableByReady(DailyMission thatMissionDaily) {
    missionDaily = thatMissionDaily;

    OnChangedLang();

    labelProgress.text = GHelper.TryStringFormat("{0}/{1}", thatMissionDaily.cachedSDM.currentValue, thatMissionDaily.cachedSDM.targetValue);

    // The bar animates from 0 to the completion ratio, with a duration scaled by that ratio; for
    // example, 3/5 fills to 0.6 over 0.9 seconds. OutBack overshoots slightly before settling.
    float rawRate = (thatMissionDaily.cachedSDM.currentValue * 1f / thatMissionDaily.cachedSDM.targetValue);
    DOTween.To(delegate(float d) { progressBar.value = d; }, 0f, rawRate, rawRate * 1.5f).SetEase(Ease.OutBack);
    ItemData itemData = Singleton<GameMgr>.Instance.dataMgr.GetItemDataByID<ItemData>(thatMissionDaily.cachedRewardID);
    iconReward.spriteName = itemData.img;
    labelRewardQty.text = GHelper.TryStringFormat("{0}", thatMissionDaily.cachedRewardQty);

    missionDaily.onComplete += OnCompleteDailyMission;
    missionDaily.onPaid += OnPaidDailyMissionReward;

    ChangedBtnStatus();
  }

  /// <summary>
  /// Paid is checked before complete, so a paid mission shows only the check box even if it is also
  /// marked complete.
  /// </summary>
  private void ChangedBtnStatus() {
    if (missionDaily.HasStatus(MissionStatus.ePaid)) {
      goGotBtn.SetActive(false);
      goCheckBox.SetActive(true);
      goStartBtn.SetActive(false);
    }
    else if (missionDaily.HasStatus(MissionStatus.eComplete)) {
      goGotBtn.SetActive(true);
      goCheckBox.SetActive(false);
      goStartBtn.SetActive(false);
    }
    else {
      goGotBtn.SetActive(false);
      goCheckBox.SetActive(false);
      goStartBtn.SetActive(true);
    }
  }

  void OnCompleteDailyMission(int missionID) {
    ChangedBtnStatus();
  }

  void OnPaidDailyMissionReward(int missionID) {
    ChangedBtnStatus();
  }

  public void OnChangedLang() {
    labelContent.text = missionDaily.GetContent();
    // Each localized text is looked up using the label's GameObject name as the key.
    labelGotText.text = Singleton<GameMgr>.Instance.dataMgr.GetLang(labelGotText.gameObject.name);
    labelStart.text = Singleton<GameMgr>.Instance.dataMgr.GetLang(labelStart.gameObject.name);
  }

  public void OnBtnGetClick () {
    if (missionDaily == null) {
      return;
    }

    var itemData = Singleton<GameMgr>.Instance.dataMgr.GetItemDataByID<ItemData>(missionDaily.cachedRewardID);
    if (itemData == null) {
      return;
    }

    // 회복인 경우 스테미너가 다 차있는 경우에는 획득을 할 수 없어야 된다.
    if (itemData.HasProperty(GameEnums.eStaminaRF) == true) {
      
      HeroLv lv = Singleton<GameMgr>.Instance.dataMgr.GetHeroLv(Singleton<GameMgr>.Instance.sgMgr.heroLv);
      // Max stamina is the level's base plus the saved extra, for example 30 + 5 = 35. With 35 or
      // more held, a popup opens and the reward is not claimed.
      int staminaMax = lv.stamina + Singleton<GameMgr>.Instance.sgMgr.staminaEx;
      if (staminaMax <= Singleton<GameMgr>.Instance.sgMgr.stamina) {
        var root = GetComponentInParent<UIRootMain>();
        root.commonPopup.Open("POPUP_FOOD_FULL");
        return;
      }
    }

    Singleton<GameMgr>.Instance.missionMgr.TryPayDailyMission(missionDaily);
  }

  public void OnBtnStartClick () {
    if (missionDaily == null) {
      return;
    }
    
    MissionDailyData data = missionDaily.missionDailyData;
    UIRootMain root = GetComponentInParent<UIRootMain>();

    // Mission types not listed here do nothing.
    switch (data.missionType) {
      case GameEnums.eMissionDailyKillZombie:
      case GameEnums.eMissionDailyClearStage:
      case GameEnums.eMissionDailyCollectSoftCurrency:
        root.goBtnMap.SendMessage("OnClick");
      break;
      case GameEnums.eMissionDailyUpgradeWeapon:
        root.goBtnWeapon.SendMessage("OnClick");
      break;
      case GameEnums.eMissionDailyUpgradeBoost:
        root.powerupPanel.GoToPowerUpWithBoost();
      break;
      case GameEnums.eMissionDailyUpgradeDropItem:
        root.powerupPanel.GoToPowerUpWithDropItem();
      break;
      case GameEnums.eMissionDailyUseBoost:
        root.goBtnMap.SendMessage("OnClick");
      break;
    }
  }
}
