using UnityEngine;

/// <summary>
/// Turns a body into a ragdoll: the Animator stops and the bones' rigidbodies take over, pushed by the
/// last hit.
/// </summary>
public class RagdollHelper : MonoBehaviour
{
	public Animator anim;
	public Rigidbody[] bones;

	public void Ready()
	{
		SetRagdolled(false, false);
	}

	/// <summary>
	/// isRagdoll stops the animation; isPhysics lets the bones fall.
	/// </summary>
	public void SetRagdolled(bool isRagdoll, bool isPhysics)
	{
		anim.enabled = !isRagdoll;
		foreach (Rigidbody bone in bones)
		{
			bone.isKinematic = !isPhysics;
		}
	}

	public void AddForce(float force, Vector3 impactPos, Vector3 impactDir)
	{
		if (0f >= force)
		{
			return;
		}
		foreach (Rigidbody bone in bones)
		{
			bone.AddForce(impactDir.normalized * force, ForceMode.Impulse);
		}
	}
}
