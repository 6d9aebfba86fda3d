using UnityEngine;

/// <summary>
/// One hit: who dealt it (the damage owner, and the weapon kind or second owner), how much, whether it was
/// critical or pierced, and the push it gives.
/// </summary>
public class BeHitParams
{
	public GameEnums dmgOwner1;
	public GameEnums dmgOwner2;
	public int dmgAmt;
	public bool isCritical;
	public bool isPenetration;
	/// <summary>The push of the hit; 0 or less gives none.</summary>
	public float force;
	public Vector3 impactPos;
	public Vector3 impactDir;
}
