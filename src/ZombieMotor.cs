using DG.Tweening;
using UnityEngine;

/// <summary>
/// Moves a zombie through its CharacterController: walking forward or backward at its speed, falling
/// under gravity, and pushed by hits as much as its kind takes.
/// </summary>
public class ZombieMotor : MonoBehaviour
{
	private CharacterController _ctrl;
	private float _velocity;
	private float _kbMeleeRate;
	private float _kbRangeRate;
	private float _velY;
	private Tweener _tweener;

	public bool isGrounded { get { return _ctrl.isGrounded; } }

	void Awake()
	{
		_ctrl = GetComponent<CharacterController>();
	}

	public void Ready(float velocity, float kbMeleeRate, float kbRangeRate)
	{
		_velocity = velocity;
		_kbMeleeRate = kbMeleeRate;
		_kbRangeRate = kbRangeRate;
		_velY = 0f;
	}

	public void MoveForward(float deltaTime)
	{
		_ctrl.Move(transform.forward * _velocity * deltaTime);
	}

	public void MoveBackward(float deltaTime)
	{
		_ctrl.Move(-transform.forward * _velocity * deltaTime);
	}

	/// <summary>
	/// A push along x from a hit; melee and ranged pushes are scaled by the kind's rates.
	/// </summary>
	public void KnockBack(float force, float dirX, bool isMelee)
	{
		float dist = force * (isMelee ? _kbMeleeRate : _kbRangeRate);
		if (0f >= dist || false == enabled)
		{
			return;
		}
		StopWithTweener();
		float from = transform.position.x;
		_tweener = DOTween.To((float x) => { _ctrl.Move(new Vector3(x - transform.position.x, 0f, 0f)); }, from, from + dist * GHelper.CheckSign(dirX), 0.2f).SetEase(Ease.OutQuad);
	}

	public void StopWithTweener()
	{
		if (null != _tweener)
		{
			_tweener.Kill();
			_tweener = null;
		}
	}

	void Update()
	{
		_velY = _ctrl.isGrounded ? 0f : _velY + Physics.gravity.y * Time.deltaTime;
		_ctrl.Move(new Vector3(0f, _velY * Time.deltaTime, 0f));
	}
}
