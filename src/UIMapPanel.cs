/*
 * Shows the stage map. On enable it lowers the bottom menu, registers with the navigation stack
 * and, a frame later, opens the episode holding the current stage. Episode clicks hand the
 * button's index to the child UIStageScrollView. Stage clicks store the item, show its story text
 * and make it the current stage, and OnBtnSelect moves on to the ready screen when HasStageACL
 * allows it.
 */
using UnityEngine;
using System.Collections;

public class UIMapPanel : MonoBehaviour
{
	public UILabel				labelStageStory;
	public UIButton[]			buttonEpisodes;

	//---------------------------------- MonoBehaviour Methods ----------------------------------//
	private void OnEnable()
	{
		UIRootMain uiRootMain					= GetComponentInParent<UIRootMain>();
		uiRootMain.uiBottomMenu.MenuDown();
		uiRootMain.navi.Push(gameObject.GetInstanceID(), null,	() =>
		{
			uiRootMain.goBtnMap.SendMessage("OnClick");
		});

		StartCoroutine(SelectEpisode());
	}

	IEnumerator SelectEpisode()
	{
		// The one-frame wait comes before the current stage is read; with no save manager, no
		// episode is opened.
		yield return null;

		if(null != Singleton<GameMgr>.Instance.sgMgr)
		{
			StageProperty spty					= Singleton<GameMgr>.Instance.dataMgr.GetStagePropertyByID(Singleton<GameMgr>.Instance.sgMgr.currentStageID);
			int episodeIndex					= spty.epIndex;

			// epIndex is used directly as an index into buttonEpisodes.
			buttonEpisodes[episodeIndex].gameObject.SendMessage("OnClick");
		}
	}
	//---------------------------------- MonoBehaviour Methods ----------------------------------//


	public void OnBtnSelect()
	{
		// Nothing happens without the save manager or when HasStageACL is false for the current
		// stage.
		if(null == Singleton<GameMgr>.Instance.sgMgr)
		{
			return;
		}

		if(false == Singleton<GameMgr>.Instance.sgMgr.HasStageACL(Singleton<GameMgr>.Instance.sgMgr.currentStageID))
		{
			return;
		}

		UIRootMain uiRootMain					= GetComponentInParent<UIRootMain>();
		uiRootMain.goBtnReady.SendMessage("OnClick");
	}

	public void OnClickStageItem(object sender, System.EventArgs args)
	{
		UIStageItem stageItem					= sender as UIStageItem;
		if(null == stageItem)
		{
			return;
		}

		selectedStageItem						= stageItem;
		OnChangedLang();

		if(null != Singleton<GameMgr>.Instance.sgMgr)
		{
			Singleton<GameMgr>.Instance.sgMgr.SetCurrentStageID(stageItem.spty.stageID);
		}
	}

	public void OnClickEpisode(GameObject sender)
	{
		UIButton button							= sender.GetComponent<UIButton>();
		// A sender that is not among buttonEpisodes falls back to episode 0.
		int episodeIndex						= 0;
		for(int i = 0; i < buttonEpisodes.Length; ++i)
		{
			if(button == buttonEpisodes[i])
			{
				episodeIndex					= i;
			}
		}
		UIStageScrollView stageSV				= GetComponentInChildren<UIStageScrollView>();
		stageSV.SettingStagePanel(episodeIndex);
	}

	private UIStageItem		selectedStageItem;

	public void OnChangedLang()
	{
		if(null != selectedStageItem)
		{
			labelStageStory.text			= Singleton<GameMgr>.Instance.dataMgr.GetLangWithOutLog(selectedStageItem.spty.storyKey);
		}
	}
}
