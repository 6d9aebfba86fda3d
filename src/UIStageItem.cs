/*
 * Displays one stage tile. Ready fills the labels, icon, lock state and mission stars from a
 * StageProperty and the saved progress. A received OnClick message is forwarded as
 * onClickStageItem, and the tile of the current stage clicks itself a frame after Ready.
 */
using UnityEngine;
using System.Collections;
using System;
public class UIStageItem : MonoBehaviour
{
    public UIButton button;
    public UILabel labelStageNum;
    public UILabel labelStageName;
    public UILabel labelStageType;
    public UISprite spriteStageTypeIcon;
    public UISprite spriteLocked;
    public UISprite[] spriteStars;


    public StageProperty spty
    {
        get;
        private set;
    }


    public void Ready(StageProperty thatSpty)
    {
        this.spty = thatSpty;
        OnChangedLang();
        // The icon takes its sprite's native size first and is then set to height 200, with the
        // width following the aspect ratio.
        spriteStageTypeIcon.type = UIBasicSprite.Type.Simple;
        spriteStageTypeIcon.keepAspectRatio = UIWidget.AspectRatioSource.Free;
        spriteStageTypeIcon.spriteName = this.spty.linkStageTyPty.iconName;
        spriteStageTypeIcon.MakePixelPerfect();
        spriteStageTypeIcon.keepAspectRatio = UIWidget.AspectRatioSource.BasedOnHeight;
        spriteStageTypeIcon.height = 200;

        var stageACL = Singleton<GameMgr>.Instance.sgMgr.GetStageACL(this.spty.stageID);

        labelStageNum.text = UIStageItem.StrStageID(spty.stageID);

        this.button.enabled = true;
        this.spriteLocked.gameObject.SetActive(false);

        // A stage with no saved ACL stays locked and its button is disabled.
        if (null == stageACL)
        {
            this.button.enabled = false;
            this.spriteLocked.gameObject.SetActive(true);
        }
        else if (Singleton<GameMgr>.Instance.resultMgr.openedStageID == spty.stageID
            && (stageACL.failureCount <= 0 && stageACL.successCount <= 0 ))
        {
            // new 스테이지
            Singleton<GameMgr>.Instance.resultMgr.ResetOpenedStageID();
            this.spriteLocked.gameObject.SetActive(true);
            GHelper.BeginUITweener(this.spriteLocked.gameObject);
        }

        // One star per mission, lit when that mission is complete. With 2 missions and 3 stars,
        // the third star always stays off.
        for (int i = 0; i < spriteStars.Length; ++i)
        {
            spriteStars[i].enabled = false;
            if (this.spty.missionIDs.Count <= i)
            {
                continue;
            }
            if (Singleton<GameMgr>.Instance.sgMgr.IsCompletionMission(this.spty.missionIDs[i]))
            {
                spriteStars[i].enabled = true;
            }
        }

        if (this.spty.stageID == Singleton<GameMgr>.Instance.sgMgr.currentStageID)
        {
            // 선택된 스테이지가 바뀌면 Select 상태로..
            StartCoroutine(SelectDelay());
        }
    }


    private IEnumerator SelectDelay()
    {
        yield return null;
        this.gameObject.SendMessage("OnClick");
    }


    /// <summary>
    /// Splits the ID into thousands and tens, for example 1020 gives "1-2" and 12345 gives "12-34";
    /// the last digit is dropped.
    /// </summary>
    public static string StrStageID(int stageID)
    {
        return GHelper.TryStringFormat("{0}-{1}", stageID / 1000, (stageID % 1000) / 10);
    }


    /// <summary>
    /// An empty delegate by default, so OnClick can raise the event without a null check.
    /// </summary>
    public event EventHandler<EventArgs> onClickStageItem = delegate { };
    private void OnClick()
    {
        onClickStageItem(this, EventArgs.Empty);
    }

    private void OnChangedLang()
    {
        labelStageName.text = Singleton<GameMgr>.Instance.dataMgr.GetLangWithOutLog(spty.titleKey);
        labelStageType.text = Singleton<GameMgr>.Instance.dataMgr.GetLangWithOutLog(spty.linkStageTyPty.typeName);
    }
}
