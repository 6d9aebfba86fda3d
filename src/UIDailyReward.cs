/*
 * Drives the daily attendance reward strip: a row of day frames, a today box with a claim button,
 * and a last frame that points to the next high-grade reward. OnEnableByReady plays a staggered
 * pop-in animation and fills the frames from the mission manager's cached attendance save and the
 * data manager's attendance table. When a claim through OnClickTodayReward succeeds, everything is
 * refilled. afterDay keeps the day offset shown in the last frame so that OnChangedLang can
 * reformat it in a new language.
 */
using UnityEngine;
using DG.Tweening;

[System.Serializable]
public class UIRewardFrame {
  public GameObject goRoot;
  public UILabel labelDay;
  public UISprite spriteRewardIcon;
  public UILabel labelRewardQty;
}

public class UIDailyReward : MonoBehaviour {
  //  이전 날짜들은 퀘스트 마크가 아닌 실제 보상을 보여줘야 된다.
  private const string SPRITE_NAME_QUEST_MARK = "NewUI_QuestionMark";

  public GameObject goTodayRoot;
  public UISprite spriteTodayIcon;
  public UILabel labelTodayQty;
  public UILabel labelTodayProgress;
  public GameObject goTodayGotBtn;
  public GameObject goTodayCheckBox;

  public UIRewardFrame[] arRewardFrame;

  public Color prevColorTint;
  public Color highColorTint;
  public Color nextColorTint;

  private int afterDay;

  public void OnEnableByReady() {
    SequenceAction();
    SettingUIRewardFrame();
  }

  /// <summary>
  /// Frames pop in 0.03 s apart in array order, and the today box starts after the last one; with
  /// eight frames, it starts at 0.24 s. The frame at index 1 also has its sprite fill from 0 to 1
  /// over 1.2 s.
  /// </summary>
  private void SequenceAction() {
    Sequence sequence = DOTween.Sequence();
    sequence.Append(DOVirtual.DelayedCall(0.01f, delegate () { }));

    int idx = 0;
    for (idx = 0; idx < arRewardFrame.Length; ++idx) {
      GameObject go = arRewardFrame[idx].goRoot;
      Transform tr = go.transform;
      tr.localScale = Vector3.zero;
      sequence.Insert(0.03f * idx, tr.DOScale(1.0f, 0.6f).SetEase(Ease.OutBack));

      if (idx == 1) {
        UISprite sprite = go.GetComponent<UISprite>();
        if (null != sprite) {
          sequence.Insert(0.03f * idx, DOTween.To(delegate (float d) { sprite.fillAmount= d; }, 0f, 1.0f, 1.2f));
        }
      }
    }

    goTodayRoot.transform.localScale = Vector3.zero;
    sequence.Insert(0.03f * idx, goTodayRoot.transform.DOScale(1.0f, 0.6f).SetEase(Ease.OutBack));
  }

  private void SettingUIRewardFrame() {
    SavedAttendanceMission sam = Singleton<GameMgr>.Instance.missionMgr.cachedSAM;

    // The last frame is skipped here and filled by the search below. Frame i shows day
    // sam.day-1+i, so frame 0 is yesterday and frame 1 is today.
    for (int i = 0; i < arRewardFrame.Length-1; ++i) {
      UIRewardFrame rewardFrame = arRewardFrame[i];
      int day = sam.day-1 + i;
      int index = Singleton<GameMgr>.Instance.dataMgr.DayToDailyAttendanceIndex(day);

      DailyAttendance dailyAttendance = Singleton<GameMgr>.Instance.dataMgr.GetDailyAttendanceByIndex(index);

      // The reward is revealed for past days, for any day whose grade is above 1, and for today
      // once it is paid. All other days show the question mark.
      bool isView = false;
      if (sam.day > day) {
        isView = true;
      }
      else if (1 < dailyAttendance.grade) {
        isView = true;
      }
      else if (day == sam.day && sam.status.Has(MissionStatus.ePaid) == true) {
        isView = true;
      }

      // For example, with sam.day 5, days 4 and 5 get prevColorTint, day 6 with grade 2 gets
      // highColorTint, and day 7 with grade 1 gets nextColorTint.
      Color colorTint;
      if (sam.day >= day) {
        colorTint = prevColorTint;
      }
      else if (1 < dailyAttendance.grade) {
        colorTint = highColorTint;
      }
      else {
        colorTint = nextColorTint;
      }
      SettingRewardFrameElement(rewardFrame, dailyAttendance, 
        day, isView, colorTint);
    }

    // Scans forward from tomorrow for the first day whose attendance has a grade above 1. It
    // writes that day into the frame at index 7 with its distance in days; for example, day 9 seen
    // from day 5 shows 4 through the localized format.
    for (int i = sam.day+1; true; ++i) {
      int index = Singleton<GameMgr>.Instance.dataMgr.DayToDailyAttendanceIndex(i);
      DailyAttendance dailyAttendance = Singleton<GameMgr>.Instance.dataMgr.GetDailyAttendanceByIndex(index);
      
      if (dailyAttendance != null && 1 < dailyAttendance.grade) {
        ItemData itemData = Singleton<GameMgr>.Instance.dataMgr.GetItemDataByID<ItemData>(dailyAttendance.rewardID);
        string format = Singleton<GameMgr>.Instance.dataMgr.GetLang("LabelAfterNumber");
        UIRewardFrame rewardFrame = arRewardFrame[7];// 배열에서 마지막 칸에 해당되는 UIRewardFrame을 셋팅한다.
        afterDay = (i - sam.day);
        rewardFrame.labelDay.text = GHelper.TryStringFormat(format, (i - sam.day));
        rewardFrame.spriteRewardIcon.spriteName = itemData.img;
        rewardFrame.labelRewardQty.text = GHelper.TryStringFormat("x {0}", dailyAttendance.rewardQty);
        break;
      }
    }

    int todayIndex = Singleton<GameMgr>.Instance.dataMgr.DayToDailyAttendanceIndex(sam.day);
    DailyAttendance todayAttendance = Singleton<GameMgr>.Instance.dataMgr.GetDailyAttendanceByIndex(todayIndex);
    
    // Today's icon is revealed once paid or when today is high grade. The button state then
    // follows paid first, then complete, then in progress.
    if (sam.status.Has(MissionStatus.ePaid) == true || 1 < todayAttendance.grade) {
      ItemData itemData = Singleton<GameMgr>.Instance.dataMgr.GetItemDataByID<ItemData>(todayAttendance.rewardID);
      spriteTodayIcon.spriteName = itemData.img;
      labelTodayQty.text = GHelper.TryStringFormat("x {0}", todayAttendance.rewardQty);
    }
    else {
      spriteTodayIcon.spriteName = SPRITE_NAME_QUEST_MARK;
      labelTodayQty.text = string.Empty;
    }

    if (sam.status.Has(MissionStatus.ePaid) == true) {
      labelTodayProgress.gameObject.SetActive(false);
      goTodayGotBtn.SetActive(false);
      goTodayCheckBox.SetActive(true);
    }
    else if (sam.status.Has(MissionStatus.eComplete) == true) {
      labelTodayProgress.gameObject.SetActive(false);
      goTodayGotBtn.SetActive(true);
      goTodayCheckBox.SetActive(false);
    }
    else {
      labelTodayProgress.gameObject.SetActive(true);
      goTodayGotBtn.SetActive(false);
      goTodayCheckBox.SetActive(false);
    }
  }
 
  private void SettingRewardFrameElement(UIRewardFrame uiRewardFrame, DailyAttendance dailyAttendance, 
 int day, bool isView, Color colorTint) {
    // The day number is still shown when the reward is hidden or the table has no entry.
    if (dailyAttendance == null || isView == false) {// 최초 Day 이전에 출석체크 리워드를 확인하는 경우 기본 적으로 표시 되어야 할 것들
      uiRewardFrame.labelDay.text = GHelper.TryStringFormat("{0}", day);
      uiRewardFrame.spriteRewardIcon.spriteName = SPRITE_NAME_QUEST_MARK;
      uiRewardFrame.labelRewardQty.text = string.Empty;
    }
    else {
      ItemData itemData = Singleton<GameMgr>.Instance.dataMgr.GetItemDataByID<ItemData>(dailyAttendance.rewardID);

      uiRewardFrame.labelDay.text = GHelper.TryStringFormat("{0}", day);
      uiRewardFrame.spriteRewardIcon.spriteName = itemData.img;
      uiRewardFrame.labelRewardQty.text = GHelper.TryStringFormat("x {0}", dailyAttendance.rewardQty);
    }

    uiRewardFrame.labelDay.color = colorTint;
    // The tint goes to both the day label and the frame root's sprite.
    UISprite spriteTint = uiRewardFrame.goRoot.GetComponent<UISprite>();
    spriteTint.color = colorTint;
  }

  public void OnClickTodayReward() {
    if (Singleton<GameMgr>.Instance.missionMgr.TryPayTodayAttendanceReward() == true) {
      // The icon pops back in from zero scale, and the whole strip is refilled so that today shows
      // its paid state.
      spriteTodayIcon.transform.localScale = Vector3.zero;
      spriteTodayIcon.transform.DOScale(1.0f, 0.6f).SetEase(Ease.OutBack);
      SettingUIRewardFrame();

      UIRootMain root = GetComponentInParent<UIRootMain>();
      root.TryShowInterstitialAd();
    }
  }

  public void OnChangedLang() {
                string format = Singleton<GameMgr>.Instance.dataMgr.GetLang("LabelAfterNumber");
         UIRewardFrame rewardFrame = arRewardFrame[7];// 배열에서 마지막 칸에 해당되는 UIRewardFrame을 셋팅한다.
        rewardFrame.labelDay.text = GHelper.TryStringFormat(format,afterDay);
  }
  
}
