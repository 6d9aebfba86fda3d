/*
 * Grapple hitbox for a zombie skill: when it touches a collider tagged "PlayerDamage", it asks the
 * hero's behaviour to start a grapple and, if accepted, sets the zombie's grapple animation flag.
 */
using UnityEngine;

public class SkillBiterGrappleTry : SkillCommand
{
	public	int		releaseCnt = 10;		// 탈출할 수 있는 누르는 횟수
	public	float	getDist = 1.0f;

	#region override

	public override void OnTriggerEnter( Collider c )
	{
		if( c.CompareTag("PlayerDamage") ) {
			var heroCache = c.transform.parent.GetComponent<HeroPropertyCache>();
			var zpc = this.transform.parent.parent.GetComponent<ZombiePropertyCache>();
			
			if( heroCache.beh.TryGrapple( zpc, getDist, releaseCnt) ){
				zpc.anim.SetBool( ZombieAIBase.hashIsGrapple, true );
			}
		}
	}

	#endregion
}
