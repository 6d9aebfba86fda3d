using System;
using UnityEngine;

/// <summary>
/// Hit points of the hero or a zombie: a hit takes from them (none while invincible or dead), a heal adds
/// up to the maximum, and reaching 0 dies once.
/// </summary>
public class Health : MonoBehaviour
{
	/// <summary>The health and the change: negative for damage, positive for a heal.</summary>
	public event Action<Health, int> onChanged = (health, amt) => { };
	public event Action onDie = () => { };

	public int maxHealthAmt { get; private set; }
	public int healthAmt { get; private set; }
	public bool isDead { get; set; }
	public bool isInvincible { get; set; }
	public BeHitParams beHitParams { get; private set; }

	public void Ready(int hp)
	{
		maxHealthAmt = hp;
		healthAmt = hp;
		isDead = false;
		isInvincible = false;
		beHitParams = new BeHitParams();
	}

	public bool IsDead()
	{
		return isDead;
	}

	public void OnBeHit(BeHitParams thatBeHitParams)
	{
		if (isDead || isInvincible)
		{
			return;
		}
		beHitParams = thatBeHitParams;
		int damage = Mathf.Clamp(thatBeHitParams.dmgAmt, 0, healthAmt);
		healthAmt -= damage;
		// Dead already while the change is told, so the killing hit's listeners know it killed.
		isDead = 0 >= healthAmt;
		onChanged(this, -damage);
		if (isDead)
		{
			onDie();
		}
	}

	public void Heal(int amt)
	{
		int healed = Mathf.Clamp(amt, 0, maxHealthAmt - healthAmt);
		if (isDead || 0 >= healed)
		{
			return;
		}
		healthAmt += healed;
		onChanged(this, healed);
	}
}
