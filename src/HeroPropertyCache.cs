using System;
using UnityEngine;

/// <summary>
/// The hero's parts, wired on its prefab, with the hero's property and level, and the moments of its life
/// that the stage listens to.
/// </summary>
public class HeroPropertyCache : MonoBehaviour
{
	public HeroBehaviour beh;
	public KeyCommander keyCommander;
	public HeroAutoPlay autoPlay;
	public SkillCommander skillCommander;
	public MeleeWeapon meleeWpn;
	public Holster holster;
	public HeroBuff heroBuff;
	public Health health;
	public HeroMotor motor;
	public RagdollHelper ragdollHelper;
	public HeroStateMachine stateMachine;
	public HeroEFX efx;
	public HeroSound hs;
	public Animator anim;
	public CharacterController ctrl;
	public DamageCollider colliderDamage;
	public Collider colliderLanding;

	public HeroProperty prop { get; set; }
	public HeroLv lv { get; set; }

	public event Action<HeroPropertyCache> onReady = (hpc) => { };
	public event Action<HeroPropertyCache> onFire = (hpc) => { };
	public event Action<HeroPropertyCache> onThrow = (hpc) => { };
	public event Action<HeroPropertyCache> onDie = (hpc) => { };
	public event Action<HeroPropertyCache> onRevive = (hpc) => { };

	public void OnReady() { onReady(this); }
	public void OnFire() { onFire(this); }
	public void OnThrow() { onThrow(this); }
	public void OnDie() { onDie(this); }
	public void OnRevive() { onRevive(this); }
}
