/*
 * Drives the pre-stage ready panel. OnEnable fills the mission rows, stamina cost and weapon
 * stickers for the current stage, starts looping star tweens, and offers auto-play once three of
 * the stage's missions are complete. OnDisable kills those tweens. The start handlers run
 * TryStageStart before launching the scene. An action counter passes from the recommended weapon
 * to the equipped-weapon elements.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;

public class UIReadyPanel : MonoBehaviour {
	public UIWeaponPanelElement[] weaponElements;
	public UIRecommendWeaponElement recommendWeapon;
	public UIMissionField[] missionFields;
	public UILabel labelStaminaAmt;
	public GameObject goBtnAutoPlay;
	public GameObject goDisableBtnAutoPlay;

	/// <summary>
	/// Holds the looping star sequences from BeginDesignMissionStar so that OnDisable can kill
	/// them.
	/// </summary>
	private List<Sequence> tweeningSequences = new List<Sequence>();

	void OnEnable() {
		UIRootMain root = GetComponentInParent<UIRootMain>();
		root.uiBottomMenu.MenuDown();
		// The registered delegate sends "OnClick" to the ready button.
		root.navi.Push(gameObject.GetInstanceID(), null, delegate {
			root.goBtnReady.SendMessage("OnClick");
		});

		StageProperty spty = Singleton<GameMgr>.Instance.dataMgr.GetStagePropertyByID(Singleton<GameMgr>.Instance.sgMgr.currentStageID);
		SettingMissionFields(missionFields, spty);

		// Counts the stage's completed missions. Three or more shows the auto-play button; for
		// example, two of three shows the disabled one instead.
		int counter = 0;
		for(int i = 0; i < spty.missionIDs.Count; i++) {
			if(Singleton<GameMgr>.Instance.sgMgr.IsCompletionMission(spty.missionIDs[i])) {
				counter++;
			}
		}
		if(3 <= counter) {
			goBtnAutoPlay.SetActive(true);
			goDisableBtnAutoPlay.SetActive(false);
		}
		else {
			goBtnAutoPlay.SetActive(false);
			goDisableBtnAutoPlay.SetActive(true);
		}

		BeginDesignMissionStar();
		SettingStamina();
		// The action count starts at 0 and gains one for each recommended-weapon sticker or lock
		// shown. The result then goes to SettingEquippedWeapons.
		int thatActionCount = SettingRecommendWeapon(0);
		thatActionCount = UICharacterPanel.SettingEquippedWeapons(weaponElements, thatActionCount);
	}
	void OnDisable() {
		if(weaponElements != null) {
			foreach(UIWeaponPanelElement element in weaponElements) {
				element.sticker.DOKill();
			}
		}

		recommendWeapon.stickerEquippable.DOKill();
		recommendWeapon.stickerPurchasable.DOKill();
		// Only sequences still playing are killed. The list is then cleared so the next OnEnable
		// does not add to stale entries.
		foreach(Sequence t in tweeningSequences) {
			if(t.IsPlaying()) {
				t.Kill();
			}
		}
		tweeningSequences.Clear();
	}
	public static void SettingMissionFields(UIMissionField[] missionFields, StageProperty spty){
		if(Singleton<GameMgr>.Instance.sgMgr == null) { return; }
		if(spty == null) { return; }

		// Each field's missionID is reset first. A field with no matching mission index, or whose
		// mission data is missing, keeps 0 and shows the empty "?" state. For example, three
		// fields and two missions leave the third field empty.
		for(int i = 0; i < missionFields.Length; i++) {
			UIMissionField curOne = missionFields[i];
			curOne.missionID = 0;

			if(spty.missionIDs.Count <= i) {
				SetMissionFieldToEmpty(curOne);
			}
			else {
				MissionData md = Singleton<GameMgr>.Instance.dataMgr.GetMissionData(spty.missionIDs[i]);
				if(md == null) {
					SetMissionFieldToEmpty(curOne);
				}
				else {
					curOne.missionID = spty.missionIDs[i];
					SetMissionField(curOne, md);
				}
			}
		}
	}
	void BeginDesignMissionStar() {
		for(int i = 0; i < missionFields.Length; i++) {
			UIMissionField uimf = missionFields[i];
			// Only completed missions have an active star, so only those wobble.
			if(uimf.spriteStar.gameObject.activeSelf) {
				float intervalTime = 0.165f;
				Sequence sq = DOTween.Sequence();
				// Each loop rotates to +15° in 0.165s, to −15° in 0.33s and back to 0 in 0.165s,
				// then holds for 1s, about 1.66s in all. SetLoops(-1) repeats it without end.
				sq.Append(uimf.spriteStar.transform.DORotate(Vector3.forward * 15f, intervalTime));
				sq.Append(uimf.spriteStar.transform.DORotate(Vector3.forward * -15f, intervalTime * 2));
				sq.Append(uimf.spriteStar.transform.DORotate(Vector3.zero, intervalTime));
				sq.Append(uimf.spriteStar.transform.DORotate(Vector3.zero, 1f));
				sq.SetLoops(-1);
				tweeningSequences.Add(sq);
			}
		}
	}
	public static void SetMissionField(UIMissionField mf, MissionData missionData) {
		// The star object is active only when the mission is completed.
		mf.spriteStar.gameObject.SetActive(Singleton<GameMgr>.Instance.sgMgr.IsCompletionMission(missionData.missionID));
		// An earlier SetMissionFieldToEmpty disabled the sprite itself.
		mf.spriteStar.enabled = true;

		mf.labelMissionName.text = StageMissionFactory.CreateContent(missionData.missionID);
		mf.spriteHardCurrency.enabled = false;
		mf.spriteSoftCurrency.enabled = false;
		mf.labelQty.text = string.Empty;

		// Only the first reward is shown. Its item's properties choose the hard or soft currency
		// icon.
		if(0 < missionData.rewards.Count) {
			ItemData id = Singleton<GameMgr>.Instance.dataMgr.GetItemDataByID<ItemData>(missionData.rewards[0].itemID);
			mf.spriteHardCurrency.enabled = id.HasProperty(GameEnums.eHardCurrency);
			mf.spriteSoftCurrency.enabled = id.HasProperty(GameEnums.eSoftCurrency);

			mf.labelQty.text = GHelper.TryStringFormat("{0}", missionData.rewards[0].qty.GetValue());
		}
	}
	public static void SetMissionFieldToEmpty(UIMissionField mf) {
		// This disables the sprite component, not its GameObject.
		mf.spriteStar.enabled = false;
		mf.labelMissionName.text = "?";
		mf.spriteHardCurrency.enabled = false;
		mf.spriteSoftCurrency.enabled = false;
		mf.labelQty.text = string.Empty;
	}
	/// <summary>
	/// Takes an action count and returns it, raised by one when a lock or sticker is shown.
	/// </summary>
	public int SettingRecommendWeapon(int thatActionCount){
		int actionCount = thatActionCount;
		if(Singleton<GameMgr>.Instance.sgMgr == null) { return actionCount; }

		StageProperty spty = Singleton<GameMgr>.Instance.dataMgr.GetStagePropertyByID(Singleton<GameMgr>.Instance.sgMgr.currentStageID);

		// A non-positive recommendWeaponID clears the weapon name and image and hides the lock and
		// both stickers.
		if(spty.recommendWeaponID <= 0) {
			recommendWeapon.spriteWeapon.spriteName = string.Empty;
			recommendWeapon.labelWeapon.text = string.Empty;
			recommendWeapon.spriteLocked.gameObject.SetActive(false);
			recommendWeapon.stickerPurchasable.spriteSticker.gameObject.SetActive(false);
			recommendWeapon.stickerEquippable.spriteSticker.gameObject.SetActive(false);
		}
		else {
			WeaponRangeData rdp = Singleton<GameMgr>.Instance.dataMgr.GetItemDataByID<WeaponRangeData>(spty.recommendWeaponID);
			recommendWeapon.labelWeapon.text = Singleton<GameMgr>.Instance.dataMgr.GetLang(rdp.nk);
			// Free aspect lets MakePixelPerfect apply the sprite's native size. Switching to
			// BasedOnHeight and setting the height to 160 then scales the width to keep that
			// ratio.
			recommendWeapon.spriteWeapon.type = UIBasicSprite.Type.Simple;
			recommendWeapon.spriteWeapon.keepAspectRatio = UIWidget.AspectRatioSource.Free;
			recommendWeapon.spriteWeapon.spriteName = rdp.img;
			recommendWeapon.spriteWeapon.MakePixelPerfect();
			recommendWeapon.spriteWeapon.keepAspectRatio = UIWidget.AspectRatioSource.BasedOnHeight;
			recommendWeapon.spriteWeapon.height = 160;
			recommendWeapon.spriteLocked.gameObject.SetActive(false);
			recommendWeapon.stickerPurchasable.spriteSticker.gameObject.SetActive(false);
			recommendWeapon.stickerEquippable.spriteSticker.gameObject.SetActive(false);
			recommendWeapon.labelLv.text = GHelper.TryStringFormat("{0}", spty.recommendLv);

			InvItem ii = Singleton<GameMgr>.Instance.sgMgr.FindInvItemByID(spty.recommendWeaponID);
			// Branches in order: not owned and needing more stars than completed missions gives
			// the lock (for example, reqStar 5 with 3 completed); not owned gives purchasable;
			// owned but not equipped gives equippable. Owned and equipped shows nothing and leaves
			// the count unchanged.
			if(ii == null && rdp.reqStar > Singleton<GameMgr>.Instance.sgMgr.CountCompletionMission()) {
				recommendWeapon.spriteLocked.gameObject.SetActive(true);
				recommendWeapon.labelStar.text = GHelper.TryStringFormat("{0}", rdp.reqStar);
				actionCount++;
			}
			else if(ii == null) {
				recommendWeapon.stickerPurchasable.spriteSticker.gameObject.SetActive(true);
				recommendWeapon.stickerPurchasable.DOTweenSticker(actionCount);
				actionCount++;
			}
			else if(ii != null && !Singleton<GameMgr>.Instance.sgMgr.IsEquipped(ii.sk)) {
				recommendWeapon.stickerEquippable.spriteSticker.gameObject.SetActive(true);
				recommendWeapon.stickerEquippable.DOTweenSticker(actionCount);
				actionCount++;
			}
			return actionCount;
		}
		return actionCount;
	}
	public void SettingStamina() {
		StageProperty stp = Singleton<GameMgr>.Instance.dataMgr.GetStagePropertyByID(Singleton<GameMgr>.Instance.sgMgr.currentStageID);
		// The cost is shown with a leading minus, for example "-5".
		if(stp != null) labelStaminaAmt.text = GHelper.TryStringFormat("-{0}", stp.stamina);
	}
	public bool TryStageStart(out StageProperty spty, out int consumeStamina) {
		// Expired items are removed first, before the time-limited item below is checked.
		Singleton<GameMgr>.Instance.sgMgr.TryRemoveExpirationItems();

		spty = Singleton<GameMgr>.Instance.dataMgr.GetStagePropertyByID(Singleton<GameMgr>.Instance.sgMgr.currentStageID);
		consumeStamina = 0;

		bool result = true;
		{
			InvItem foundUStimeLimitItem = Singleton<GameMgr>.Instance.sgMgr.FindInvItemByID(Singleton<GameMgr>.Instance.dataMgr.cachedStaminaULItemID);
			// An owned item whose euts is still after the current UTC timestamp lets the stage
			// start with consumeStamina left at 0.
			if (foundUStimeLimitItem != null && foundUStimeLimitItem.euts > GHelper.GetUnixTimestampWithUtc()) {
			}
			else if(Singleton<GameMgr>.Instance.sgMgr.stamina < spty.stamina) {
				UIRootMain root = GetComponentInParent<UIRootMain>();
				root.commonPopup.Open("POPUP_NEED_FOOD", null);
				// Confirming the popup opens the shop at the stamina category. The method returns
				// false, so the stage is not started.
				root.commonPopup.onConfirm += delegate {
					root.shopPanel.OpenByCategory(root.shopPanel.STR_STAMINA_TYPE);
				};
				result = false;
			}
			else {
				consumeStamina = spty.stamina;
			}
		}

		return result;
	}
	public void OnClickDisableAutoStart() {
		UIRootMain root = GetComponentInParent<UIRootMain>();
		root.commonPopup.Open("POPUP_AUTOPLAY_START_DISABLE", null);
	}
	public void OnClickAutoStart() {
		StageProperty spty = null;
		int consumeStamina = 0;
		bool result = TryStageStart(out spty, out consumeStamina);
		if(result) {
			// These arguments match OnClickStart except the last one, which is true here.
			Singleton<GameMgr>.Instance.TryPlayStage(spty.sceneName, consumeStamina, false, true);
			UIRootMain root = GetComponentInParent<UIRootMain>();
			root.wallPanel.LockPanel();
		}
	}
	public void OnClickStart() {
		StageProperty spty = null;
		int consumeStamina = 0;
		bool result = TryStageStart(out spty, out consumeStamina);
		if(result) {
			Sequence s = DOTween.Sequence();
			// Pulses the stamina label: it shrinks to 0.7, swells to 1.5 and settles at 1 over
			// 0.45s.
			s.Append(labelStaminaAmt.transform.DOScale(0.7f, 0.2f).SetEase(Ease.OutCirc));
			s.Append(labelStaminaAmt.transform.DOScale(1.5f, 0.15f).SetEase(Ease.InCirc));
			s.Append(labelStaminaAmt.transform.DOScale(1, 0.1f).SetEase(Ease.OutCirc));

			Singleton<GameMgr>.Instance.TryPlayStage(spty.sceneName, consumeStamina, false, false);
			UIRootMain root = GetComponentInParent<UIRootMain>();
			root.wallPanel.LockPanel();
		}
	}
	public void OnClickPowerUp() {
		UIRootMain root = GetComponentInParent<UIRootMain>();
		root.powerupPanel.GoToPowerUpWithBoost();
	}
	public void OnChangedLang() {
		// Passes 0 as the action count and discards the result; only the text is refreshed.
		UICharacterPanel.SettingEquippedWeapons(weaponElements, 0);

		StageProperty spty = Singleton<GameMgr>.Instance.dataMgr.GetStagePropertyByID(Singleton<GameMgr>.Instance.sgMgr.currentStageID);
		SettingMissionFields(missionFields, spty);
	}
}
