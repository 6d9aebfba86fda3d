using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// The menu's popup: a title and a content from the popup table and the language pack, an OK button
/// (confirm) and a close button. The listeners added after an Open hear that close only: they are cleared
/// before they run, so they may open the next popup.
/// </summary>
public class UICommonPopupPanel : MonoBehaviour
{
	public event Action onClose;
	public event Action onConfirm;
	/// <summary>After onClose or onConfirm.</summary>
	public event Action onFinish;
	/// <summary>With onConfirm.</summary>
	public event Action onOK;

	public UILabel labelTitle;
	public UILabel labelContent;
	public GameObject goReward;
	public UISprite spriteReward;
	public UILabel labelReward;

	public CommonPopupState popupState { get; private set; }

	public bool Open(string popupKey)
	{
		var dataMgr = Singleton<GameMgr>.Instance.dataMgr;
		PopupTableData popupData = dataMgr.GetPopupTableData(popupKey);
		return (null != popupData) && Open(popupKey, dataMgr.GetLang(popupData.titleKey), dataMgr.GetLang(popupData.contentKey));
	}

	/// <summary>
	/// As Open(popupKey), then onOpen fills in what the popup shows besides its texts.
	/// </summary>
	public bool Open(string popupKey, Func<bool> onOpen)
	{
		if (false == Open(popupKey))
		{
			return false;
		}
		if (null != onOpen)
		{
			onOpen();
		}
		return true;
	}

	/// <summary>
	/// False while another popup is open.
	/// </summary>
	public bool Open(string popupKey, string title, string content)
	{
		if (CommonPopupState.eNone != popupState)
		{
			return false;
		}
		popupState = CommonPopupState.eOpening;
		labelTitle.text = title;
		labelContent.text = content;
		goReward.SetActive(false);
		gameObject.SetActive(true);
		NavigationRig navi = GetComponentInParent<NavigationRig>();
		navi.Push(gameObject.GetInstanceID(), () => Close(false, false), null);
		return true;
	}

	/// <summary>
	/// Shows the reward that the popup tells of: its currency and amount.
	/// </summary>
	public bool WhenReward(int qty, GameEnums currencyType)
	{
		goReward.SetActive(true);
		spriteReward.spriteName = Singleton<GameMgr>.Instance.dataMgr.GetItemDataByID<ItemData>(GameEnums.eHardCurrency == currencyType ? 2 : 1).img;
		labelReward.text = GHelper.TryStringFormat("x {0}", qty);
		return true;
	}

	/// <summary>
	/// Shows content with the seconds left in it, and closes the popup when they run out.
	/// </summary>
	public IEnumerator CoroutineCountDown(int seconds, string content)
	{
		for (int left = seconds; 0 < left; --left)
		{
			labelContent.text = GHelper.TryStringFormat(content, left);
			yield return new WaitForSecondsRealtime(1f);
			if (CommonPopupState.eOpening != popupState)
			{
				yield break;
			}
		}
		Close(false, true);
	}

	public void OnClickOK()
	{
		Close(true, true);
	}

	public void OnClickClose()
	{
		Close(false, true);
	}

	private void Close(bool isConfirm, bool byButton)
	{
		if (CommonPopupState.eOpening != popupState)
		{
			return;
		}
		popupState = CommonPopupState.eQuitting;
		if (byButton)
		{
			GetComponentInParent<NavigationRig>().OnIgnoreBack();
		}
		gameObject.SetActive(false);
		Action close = onClose, confirm = onConfirm, finish = onFinish, ok = onOK;
		onClose = onConfirm = onFinish = onOK = null;
		popupState = CommonPopupState.eNone;
		if (isConfirm)
		{
			if (null != confirm) confirm();
			if (null != ok) ok();
		}
		else if (null != close)
		{
			close();
		}
		if (null != finish)
		{
			finish();
		}
	}
}
