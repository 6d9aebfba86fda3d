using UnityEngine;

/// <summary>
/// A gun model's parts and effects: the muzzle, the grip, the muzzle flash, the ejected shell and the gun's
/// sounds.
/// </summary>
public class GunEFX : MonoBehaviour
{
	public Transform trMuzzle;
	public Transform trGrab;
	public Quaternion grabRotation;
	public ParticleSystem efxMuzzleLight;
	public GameObject prefabShell;
	public AudioClip audioMount;
	public AudioClip audioTrigger;
	public AudioClip audioFire;
	public AudioClip audioBwBolt;
	public AudioClip audioFwBolt;
	public AudioClip audioRemoveMag;
	public AudioClip audioInsertMag;
	public AudioClip audioLoad;

	public void MakeEfxMuzzleLight(Quaternion rotation)
	{
		efxMuzzleLight.transform.rotation = rotation;
		efxMuzzleLight.Play();
	}

	/// <summary>
	/// A shell from the pool, flying out of the gun.
	/// </summary>
	public void MakeShell()
	{
		GameObject goShell = Singleton<GameMgr>.Instance.reuseMgr.Use(prefabShell, transform.position, transform.rotation);
		goShell.transform.SetParent(Singleton<GameMgr>.Instance.parentMgr.etcParent);
		GHelper.ActionDropPropItem(goShell.GetComponent<Rigidbody>(), 1f);
	}

	public void MakeSoundMount() { Play(audioMount); }
	public void MakeSoundTrigger() { Play(audioTrigger); }
	public void MakeSoundFire() { Play(audioFire); }
	public void MakeSoundBwBolt() { Play(audioBwBolt); }
	public void MakeSoundFwBolt() { Play(audioFwBolt); }
	public void MakeSoundRemoveMag() { Play(audioRemoveMag); }
	public void MakeSoundInsertMag() { Play(audioInsertMag); }
	public void MakeSoundLoad() { Play(audioLoad); }

	private void Play(AudioClip clip)
	{
		SoundMgr.PlaySound(gameObject, Singleton<GameMgr>.Instance.soundMgr.FindSourceCopy(clip));
	}
}
