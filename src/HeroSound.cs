/*
 * Plays the hero's kick, death, damage and heal sounds, each through the shared Play helper below.
 */
using UnityEngine;

/// <summary>
/// The hero's sounds, played through SoundMgr.
/// </summary>
public class HeroSound : MonoBehaviour
{
	public AudioClip audioKick;
	public AudioClip audioDeath;
	public AudioClip audioDamaged;
	public AudioClip audioHealed;

	public void OnKick() { Play(audioKick); }
	public void OnDeath() { Play(audioDeath); }
	public void OnDamaged() { Play(audioDamaged); }
	public void OnHealed() { Play(audioHealed); }

	/// <summary>
	/// Looks up the clip through GameMgr's SoundMgr and hands what FindSourceCopy returns to
	/// SoundMgr.PlaySound with this GameObject.
	/// </summary>
	private void Play(AudioClip clip)
	{
		SoundMgr.PlaySound(gameObject, Singleton<GameMgr>.Instance.soundMgr.FindSourceCopy(clip));
	}
}
