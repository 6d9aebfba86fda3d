using UnityEngine;

/// <summary>
/// The collider that hits land on ("PlayerDamage"); while ignored, it takes none.
/// </summary>
public class DamageCollider : MonoBehaviour
{
	public void SetIgnore(bool ignore)
	{
		GetComponent<Collider>().enabled = !ignore;
	}
}
