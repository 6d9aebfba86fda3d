/*
 * When a collider tagged MonsterExistence enters this trigger, its parent zombie gets OnBeginning,
 * if alive and zs is present.
 */
using UnityEngine;


public class HeroBeginningBox : MonoBehaviour {

	void OnTriggerEnter(Collider c) {
		if(c.CompareTag("MonsterExistence")) {
			ZombiePropertyCache zpc
				= c.transform.parent.GetComponent<ZombiePropertyCache>();
			if(false == zpc.health.IsDead()
				&& null != zpc.zs) {
				zpc.zs.OnBeginning();
			}
		}
	}
}
