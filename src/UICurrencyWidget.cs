/*
 * Shows a currency amount. OnChangedCurrency writes the final value at once, and CountCoroutine,
 * while running, rolls a second counter toward it in quarter steps every 0.05 s.
 */
using UnityEngine;
using System.Collections;

public class UICurrencyWidget : MonoBehaviour {
	
	public UILabel labelCurrency;
	
	long countCurrency;
	long countingCurrency;
	
	void Start() {
		this.labelCurrency.text = GHelper.TryStringFormat( "{0}", this.countCurrency);
	}
	
	public IEnumerator CountCoroutine() {
		while( true) {
			var gapCount = this.countCurrency - this.countingCurrency;
			if ( gapCount == 0) {
				yield return null;
				continue;
			} else {
				// Ceil for gains and floor for losses give a step of at least one unit toward the
				// target. A gap of 10 steps by 3, then by 2 on the remaining gap of 7.
				this.countingCurrency += (0 < gapCount) ? Mathf.CeilToInt( 0.25F * gapCount) : Mathf.FloorToInt( 0.25F * gapCount);
				
				this.labelCurrency.text = GHelper.TryStringFormat( "{0}", this.countingCurrency);
				
				yield return new WaitForSeconds( 0.05f);
			}
		}
	}
	
	public void OnChangedCurrency(long thatCurrency) {
		this.countCurrency = thatCurrency;
		this.labelCurrency.text = GHelper.TryStringFormat( "{0}", this.countCurrency);
	}
}
