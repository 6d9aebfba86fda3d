/*
 * Explosion skill for a zombie. If the zombie is already dead, a pooled head prop is spawned at
 * the head bone with the zombie's maximum health and registered with the parent manager. Otherwise
 * the zombie is hit for its full maximum health as suicide damage. Either way it then plays the
 * explosion sound when the sound component is a boomer one and triggers the camera action. Trigger
 * contacts are handed to GHelper.CollideBoomerExplosion.
 */
using UnityEngine;

public class SkillBoomerExplosion : SkillCommand
{
	public	GameObject prefabBoomerHead;
	public	float 	zombieDamageFactor = 0.75f;
	public	float 	ragdollForce = 30.0f;
	
	#region override

	public override void ActionSkill()
	{	
		base.ActionSkill();
		var zpc = this.transform.parent.parent.GetComponent<ZombiePropertyCache>();

		// Head
		if( zpc.health.IsDead() ) {
			var goHead = Singleton<GameMgr>.Instance.reuseMgr.Use(prefabBoomerHead, zpc.boneHeadTr.position, Quaternion.identity);
	        var boomerHead =  goHead.GetComponent<BoomerHead>();
	        boomerHead.Ready();
	        boomerHead.SetBoomerHealthAmt( zpc.health.maxHealthAmt );
	        var headRigidbody = goHead.GetComponent<Rigidbody>();
			GHelper.ActionDropPropItem(headRigidbody, 1.5f);

			Singleton<GameMgr>.Instance.parentMgr.OnCreatedBoomerHead( boomerHead );
		} else {
			var bhp = new BeHitParams();
			bhp.dmgOwner1 = GameEnums.eDamageOwnerSuicide;
			bhp.dmgAmt = zpc.health.maxHealthAmt;
			bhp.force = -1.0f;
			bhp.impactPos = Vector3.zero;
			bhp.impactDir = Vector3.zero;

			zpc.health.OnBeHit( bhp );
		}

		// Sound
		var zsBoomer = zpc.zs as ZombieSoundBoomer;
		if( null != zsBoomer ) zsBoomer.OnExploded();

		// Camera
		Singleton<GameMgr>.Instance.cameraMgr.DoAction( GameEnums.eActionCameraBoomerAttaked );
	}

	public override void OnTriggerEnter( Collider c )
	{
		GHelper.CollideBoomerExplosion(this, c);
	}

	#endregion
}
