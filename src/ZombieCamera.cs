/*
 * Spawns a random zombie model under this object, fixes the camera to the model's head bone, and
 * then wanders the rigidbody between random points inside the FreeArea box collider under
 * "CameraZone". Each leg is one DOTween sequence: idle trigger, turn toward the target, one second
 * pause, walk trigger, then a straight move in x and z. Its completion builds the next leg, so the
 * loop runs until the sequence is killed.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using DG.Tweening;

public class ZombieCamera : MonoBehaviour
{
	public GameObject[] prefabZombieModel;
	public RuntimeAnimatorController animCntl;
	private Animator anim;
	private Rigidbody rigid;
	private Vector3 _walkDir;
	public Transform[] cameraPoints;
	public Camera myCamera;
	private List<Transform> waypoints = new List<Transform>();
	public float moveVelocity = 0.3f;
	public float turnTime = 0.1f;
	private Sequence seq;
	private Vector3 min;
	private Vector3 max;


	public static readonly int stateIdle = Animator.StringToHash("Base Layer.Idle");
	public static readonly int stateWalk = Animator.StringToHash("Base Layer.Walk");
	public static readonly int triggerIdle = Animator.StringToHash("TriggerIdle");
	public static readonly int triggerWalk = Animator.StringToHash("TriggerWalk");

	public AudioClip[] audioClips;

	private void OnEnable() {
		// Starts again the wander loop that OnDisable stopped.
		if(seq != null)
			FreeMovementRecursive();
	}

	private void OnDisable() {

		// Stops the wander loop so it does not keep driving the rigidbody while disabled; seq stays
		// set so that OnEnable starts it again.
		if(seq != null)
			seq.Kill();
	}

	void Start()
	{
		// With no models nothing is set up, so anim and rigid stay null and no wandering starts.
		if (null == prefabZombieModel || 0 >= prefabZombieModel.Length) {
			return;
		}

		GameObject model = GameObject.Instantiate(prefabZombieModel[MT19937.Range(0, prefabZombieModel.Length)]);
		model.transform.SetParent(transform);
		model.transform.localPosition = Vector3.zero;
		model.transform.localScale = Vector3.one;
		model.transform.localRotation = Quaternion.identity;

		anim = model.GetComponent<Animator>();
		// Root motion is off because position and rotation come only from the rigidbody tweens.
		anim.applyRootMotion = false;
		anim.runtimeAnimatorController = animCntl;

		int index = MT19937.Range(0, cameraPoints.Length);
		index = 0;

		Transform head = anim.GetBoneTransform(HumanBodyBones.Head);
		// Parenting to the head makes the view follow the animated head movement.
		myCamera.transform.SetParent(head);
		myCamera.transform.localRotation = cameraPoints[index].localRotation;
		myCamera.transform.localPosition = cameraPoints[index].localPosition;

		SkinnedMeshRenderer[] renderers = model.GetComponentsInChildren<SkinnedMeshRenderer>();
		foreach(SkinnedMeshRenderer r in renderers) {
			r.useLightProbes = true;
		}

		rigid = GetComponent<Rigidbody>();

		anim.Play(stateWalk);

		BeFreeToMove();
	}

	private void BeFreeToMove()
	{
		GameObject zone = GameObject.Find("CameraZone");
		// If the zone or its FreeArea is missing, seq stays null and OnEnable has nothing to
		// restart.
		if (null == zone) {
			return;
		}

		Transform t = zone.transform.Find("Colliders/FreeArea");
		if (null == t) {
			return;
		}

		BoxCollider c = t.GetComponent<BoxCollider>();
		min = c.bounds.min;
		max = c.bounds.max;

		// The object starts at a random point before the first leg.
		transform.position = SearchNextPoint();

		FreeMovementRecursive();
	}

	private void FreeMovementRecursive()
	{
		var p= SearchNextPoint();

		// Killing the old sequence first keeps a single loop driving the rigidbody; each call only
		// builds a sequence and returns, so the chain does not grow the call stack.
		if (null != seq) {
			seq.Kill();
			seq = null;
		}

		seq = DOTween.Sequence();

		seq.AppendCallback( () => {
			anim.SetTrigger(triggerIdle);
		});

		Quaternion rot = Quaternion.LookRotation(p - transform.position);
		// The turn duration is the length of the normalized euler vector over 0.07: about 14.3 s
		// for any non-zero rotation and 0 when all angles are zero.
		seq.Append( rigid.DORotate( rot.eulerAngles, rot.eulerAngles.normalized.magnitude / 0.07f ) );

		seq.AppendInterval(1f);

		seq.AppendCallback( () => {
			anim.SetTrigger(triggerWalk);
		});

		// Walk time is distance over 0.09, so 0.9 units takes 10 s; x and z are joined so the path
		// is straight, and y is never tweened even though the distance includes it.
		float dist = Vector3.Distance(transform.position, p);

		seq.Append( rigid.DOMoveX(p.x, dist / 0.09f) );
		seq.Join( rigid.DOMoveZ(p.z, dist / 0.09f) );

		seq.OnComplete( () => {
			FreeMovementRecursive();
		} );
	}

	private Vector3 SearchNextPoint()
	{
		Vector3 v = new Vector3();
		v.x = MT19937.Range(min.x, max.x);
		// Targets always sit at height 0.3, with x and z uniform within the box bounds.
		v.y = 0.3f;
		v.z = MT19937.Range(min.z, max.z);
		return v;
	}

	private void MoveWaypoint()
	{
		GameObject zone = GameObject.Find("CameraZone");
		if (null != zone) {
			Transform wayRoot = zone.transform.Find("Waypoints");
			foreach (Transform tr in wayRoot) {
				waypoints.Add(tr);
			}

			waypoints.Sort( (Transform a, Transform b) => string.Compare(a.gameObject.name, b.gameObject.name) );

			transform.position = waypoints[0].position;

			seq = DOTween.Sequence();
			seq.SetLoops(-1, LoopType.Restart);

			for (int i = 0; i < waypoints.Count - 1; ++i) {
				Sequence step = DOTween.Sequence();
				step.Append( rigid.DORotate( Quaternion.LookRotation(waypoints[i + 1].position - waypoints[i].position).eulerAngles, turnTime ) );

				float dist = Vector3.Distance(waypoints[i].position, waypoints[i + 1].position);

				step.Append( rigid.DOMoveX(waypoints[i + 1].position.x, dist / moveVelocity) );
				step.Join( rigid.DOMoveZ(waypoints[i + 1].position.z, dist / moveVelocity) );
				seq.Append( step );
			}

			for (int i = waypoints.Count - 1; i > 0; --i) {
				Sequence step = DOTween.Sequence();
				step.Append( rigid.DORotate( Quaternion.LookRotation(waypoints[i - 1].position - waypoints[i].position).eulerAngles, turnTime ) );

				float dist = Vector3.Distance(waypoints[i].position, waypoints[i - 1].position);

				step.Append( rigid.DOMoveX(waypoints[i - 1].position.x, dist / moveVelocity) );
				step.Join( rigid.DOMoveZ(waypoints[i - 1].position.z, dist / moveVelocity) );
				seq.Append( step );
			}
		}

		Vector3 randPos = new Vector3(MT19937.Range(-1f, 1f), 0f, MT19937.Range(-1f, 1f));
		randPos = randPos.normalized;
		rigid.MoveRotation(Quaternion.LookRotation(randPos, Vector3.zero));

		anim.Play(stateWalk);
	}
}
