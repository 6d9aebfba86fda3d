/*
 * Drives the in-play grenade button and its remaining-count label. Ready finds the ThrowGrenade
 * skill, subscribes to its throw and refill events and shows the count. It also forwards the
 * button's press and release to the hero's grenade key handlers. Each throw or refill updates the
 * label and plays a pop animation. When the count reaches zero, the button hides once that
 * animation ends.
 */
using UnityEngine;

public class UIBtnGrenade : MonoBehaviour {
	
	public UIEventTrigger trigger;
	public UILabel labelQty;

	private DG.Tweening.Sequence scaleSequence = null;
	
	public void Ready (HeroPropertyCache hpc) {
		
		SkillThrowGrenade throwSkill = hpc.skillCommander.GetSkillCommand<SkillThrowGrenade>( "ThrowGrenade");
		// If no ThrowGrenade skill exists, the label keeps its prefab text, but the button is
		// still shown and wired.
		if ( null != throwSkill) {
			throwSkill.onBeginCmd += OnThrow;
			throwSkill.onRefill += OnRefill;
			labelQty.text = GHelper.TryStringFormat("{0}", throwSkill.throwCount);
		}
		
		gameObject.SetActive( true);
		
		trigger.onPress.Add( new EventDelegate( hpc.beh.OnKeyDownGrenade));
		trigger.onRelease.Add( new EventDelegate( hpc.beh.OnKeyUpGrenade));
	}
	
	public void OnThrow(SkillCommand sc) {
		SkillThrowGrenade throwSkill = sc as SkillThrowGrenade;
		if (null == throwSkill) {
			return;
		}
		labelQty.text = GHelper.TryStringFormat("{0}", throwSkill.throwCount);
		ThrowNumberAction( throwSkill);
	}
	
	/// <summary>
	/// The button is reactivated first because it may have been hidden when the count reached zero.
	/// </summary>
	public void OnRefill( SkillCommand sc) {
		gameObject.SetActive( true);
		SkillThrowGrenade throwSkill = sc as SkillThrowGrenade;
		labelQty.text = GHelper.TryStringFormat("{0}", throwSkill.throwCount);
		ThrowNumberAction( throwSkill);
	}

	/// <summary>
	/// A pop that is still running is killed before a new one starts, so two sequences never scale
	/// the label together.
	/// </summary>
	private void ThrowNumberAction(SkillThrowGrenade throwSkill) {
		if ( this.scaleSequence != null &&
			 DG.Tweening.TweenExtensions.IsComplete( this.scaleSequence) == false) {
			DG.Tweening.TweenExtensions.Kill( this.scaleSequence);
		}
		this.scaleSequence = DG.Tweening.DOTween.Sequence();
		// The label scales up to 3x in 0.3 s, then bounces back to 1x in 0.3 s.
		DG.Tweening.TweenSettingsExtensions.Append( this.scaleSequence, DG.Tweening.TweenSettingsExtensions.SetEase( DG.Tweening.ShortcutExtensions.DOScale( this.labelQty.transform, 3F, 0.3F), DG.Tweening.Ease.InCirc));
		DG.Tweening.TweenSettingsExtensions.Append( this.scaleSequence, DG.Tweening.TweenSettingsExtensions.SetEase( DG.Tweening.ShortcutExtensions.DOScale( this.labelQty.transform, 1F, 0.3F), DG.Tweening.Ease.OutBounce));
		// At zero grenades, the button is hidden only after the pop finishes, so the last change
		// stays visible.
		if( 0 >= throwSkill.throwCount) {
			DG.Tweening.TweenSettingsExtensions.OnComplete( this.scaleSequence, ()=>{
				gameObject.SetActive( false);
			});
		}
	}
}
