using UnityEngine;

/// <summary>
/// A spike barrier: its attack boxes hit what runs into it, and a hit body is thrown about as a ragdoll.
/// </summary>
public class BarrierSpikeBehaviour : MonoBehaviour
{
	public BarrierAttack[] attacks;
	public RagdollHelper ragdollHelper;

	void Awake()
	{
		foreach (BarrierAttack attack in attacks)
		{
			attack.bsb = this;
		}
	}

	/// <summary>
	/// The barrier goes ragdoll for time seconds from the hit at pos.
	/// </summary>
	public void SetRagdoll(Vector3 pos, float time)
	{
		ragdollHelper.SetRagdolled(true, true);
		ragdollHelper.AddForce(1f, pos, transform.position - pos);
		DG.Tweening.DOVirtual.DelayedCall(time, () => ragdollHelper.SetRagdolled(false, false));
	}
}
