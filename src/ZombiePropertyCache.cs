using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A zombie's parts, wired on its prefab, and the moments of its life that the stage listens to.
/// </summary>
public class ZombiePropertyCache : MonoBehaviour
{
	public ZombieProperty pty = new ZombieProperty();
	public ZombieAIBase ai;
	public Health health;
	public ZombieSound zs;
	public ZombieEFX efx;
	public ZombieMotor motor;
	public RagdollHelper ragdollHelper;
	public SkillCommander skillCommander;
	public CharacterController ctrl;
	public Animator anim;
	public Renderer mr;
	public Material matBase;
	/// <summary>The objects of its colliders, turned off when it dies.</summary>
	public List<GameObject> colliders = new List<GameObject>();
	public Transform boneHeadTr;
	public Transform boneSpineTr;
	public Transform boneRightHandTr;

	public event Action<ZombiePropertyCache> onReady = (zpc) => { };
	public event Action<ZombiePropertyCache> onDamage = (zpc) => { };
	public event Action<ZombiePropertyCache> onDie = (zpc) => { };

	public void OnReady() { onReady(this); }
	public void OnDamage() { onDamage(this); }
	public void OnDie() { onDie(this); }
}
