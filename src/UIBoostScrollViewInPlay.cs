using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// One icon per boost type, kept in buffDic; a repeated buff of the same type rebinds the existing
/// icon.
/// </summary>
public class UIBoostScrollViewInPlay : MonoBehaviour {
	public GameObject boostItem = null;
	public UIGrid grid		 = null;
	
	private Dictionary<HeroBuffTypes, UIBoostItemInPlay> buffDic = new Dictionary<HeroBuffTypes, UIBoostItemInPlay>();
	
	public void Ready (HeroPropertyCache hpc) {
		// 등록된 Buff를 처리한다.
		hpc.heroBuff.ForEach( (Buff buff) => {
			// Buffs present before subscribing are added without repositioning each one; the
			// layout is updated once below.
			AddBuffIcon( buff);
		});
		// 새로운 Buff가 추가되면 매개변수로 Buff를 받는다.
		hpc.heroBuff.onAdded += OnAddedBuff;
		
		// Add to ParentView (grid Update).
		this.grid.Reposition();
		
		// Reposition of ScrollView.
		GetComponent<UIScrollView>().ResetPosition();
	}
	
	public void OnAddedBuff(Buff buff) {
		if (true == AddBuffIcon( buff)) {
			// Add to ParentView (grid Update).
			this.grid.Reposition();
			
			// Reposition of ScrollView.
			GetComponent<UIScrollView>().ResetPosition();
		}
	}
	
	/// <summary>
	/// Returns true only when a new icon was created, so the caller repositions only then. Types
	/// outside the four shown get no icon.
	/// </summary>
	private bool AddBuffIcon(Buff buff) {
		UIBoostItemInPlay uiBoostItem = null;
		if ( this.buffDic.TryGetValue( buff.e, out uiBoostItem)) {
			uiBoostItem.Ready( buff, this);
			return false;
		} else {
			if ( buff.e == HeroBuffTypes.eExHP ||
				 buff.e == HeroBuffTypes.eGear ||
				 buff.e == HeroBuffTypes.eExMagazine ||
				 buff.e == HeroBuffTypes.ePowerSkull)
			{
				int idx = this.grid.transform.childCount;
				
				GameObject go = Instantiate( this.boostItem, Vector3.zero, Quaternion.identity);
				go.transform.SetParent( this.grid.transform);
				// Placed at the next cell by hand so it sits right before Reposition runs.
				go.transform.localPosition = new Vector3(idx * this.grid.cellWidth, 0, 0);
				go.transform.localScale = Vector3.one;
				
				uiBoostItem = go.GetComponent<UIBoostItemInPlay>();
				uiBoostItem.Ready( buff, this);
				
				this.buffDic.Add( buff.e, uiBoostItem);
				return true;
			}
		}
		return false;
	}
	
	public void RemoveBuff(UIBoostItemInPlay boostItem) {
		if ( this.buffDic.ContainsKey( boostItem.buff.e)) {
			this.buffDic.Remove(boostItem.buff.e);
			this.grid.RemoveChild( boostItem.transform);
			
			// Add to ParentView (grid Update).
			this.grid.Reposition();
			
			// Reposition of ScrollView은 HUD가 활성화 된 순서로 차곡차곡 쌓이기 때문에
			// Effect, Health는 한번만 처리되므로 굳이 처리하고 있지 않음 지금은.
			
			boostItem.gameObject.SetActive( false);
			Destroy( boostItem.gameObject);
		}
	}
}
