/*
 * Plays the hero's one-shot particle effects: each method starts one of the five particle systems
 * held in the public fields below.
 */
using UnityEngine;

/// <summary>
/// The hero's effects.
/// </summary>
public class HeroEFX : MonoBehaviour
{
	public ParticleSystem efxKick;
	public ParticleSystem efxJump;
	public ParticleSystem efxJumped;
	public ParticleSystem efxRevival;
	public ParticleSystem efxDamage;

	public void OnEffectKick() { efxKick.Play(); }
	public void OnEffectJump() { efxJump.Play(); }
	public void OnEffectJumped() { efxJumped.Play(); }
	public void OnEffectRevival() { efxRevival.Play(); }
	public void OnEffectDamage() { efxDamage.Play(); }
}
