using UnityEngine;

/// <summary>
/// The boomer's sounds, with its explosion.
/// </summary>
public class ZombieSoundBoomer : ZombieSound
{
	public AudioClip audioExploded;

	public void OnExploded() { Play(audioExploded); }
}
