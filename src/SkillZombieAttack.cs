using UnityEngine;

/// <summary>
/// A zombie's attack box: while it acts, it hurts the hero it touches.
/// </summary>
public class SkillZombieAttack : SkillCommand
{
	public override void OnTriggerEnter(Collider c)
	{
		if (GHelper.CollideZombieAttack(this, c))
		{
			OnHitCmd();
		}
	}
}
