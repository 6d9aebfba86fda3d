/*
 * Plays a zombie's sounds. Each On method hands its clip to Play, which picks a random marker for
 * that clip, stops the earlier voice kept in _voice and then plays the new one. Ready clears that
 * voice first.
 */
using UnityEngine;

/// <summary>
/// A zombie's sounds, played through SoundMgr.
/// </summary>
public class ZombieSound : MonoBehaviour
{
	public AudioClip audioBeginning;
	public AudioClip audioAttacked;
	public AudioClip audioAttackedHit;
	public AudioClip audioBeShot;
	public AudioClip audioDamagedBoomerExplode;
	public AudioClip audioKickBeHit;
	public AudioClip audioBeDamaged;
	public AudioClip audioDied;

	/// <summary>
	/// The zombie's last voice. It is passed by ref to SoundMgr.StopSound, so that call can read or
	/// replace it.
	/// </summary>
	private SoundMarker _voice;

	public void Ready()
	{
		// With this cleared, the first sound after Ready has no earlier voice to stop.
		_voice = null;
	}

	public void OnBeginning() { Play(audioBeginning); }
	public void OnAttacked() { Play(audioAttacked); }
	public void OnAttackedHit() { Play(audioAttackedHit); }
	public void OnBeShot() { Play(audioBeShot); }
	public void OnDamagedBoomerExplode() { Play(audioDamagedBoomerExplode); }
	public void OnKickBeHit() { Play(audioKickBeHit); }
	public void OnBeDamaged() { Play(audioBeDamaged); }
	public void OnDied() { Play(audioDied); }

	/// <summary>
	/// The zombie's voice: a new sound stops the one it played before.
	/// </summary>
	protected void Play(AudioClip clip)
	{
		SoundMarker marker = SoundMgr.RandomSoundMarker(clip);
		SoundMgr.StopSound(marker, gameObject, ref _voice);
		SoundMgr.PlaySound(gameObject, marker);
	}
}
