using System;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// Moves the hero along x through its CharacterController: walking, jumping under gravity, a dash, and
/// the push of hits (ignored while ignoreKnockbackCnt is above 0).
/// </summary>
public class HeroMotor : MonoBehaviour
{
	public event Action onJump = () => { };
	public event Action onJumped = () => { };

	public float velRun { get; private set; }
	public int ignoreKnockbackCnt { get; private set; }

	private CharacterController _ctrl;
	private int _moveDir;
	private float _velY;
	private float[] _jumpHeights = new float[2];
	private int _jumpCount;
	private Tweener _tweener;

	void Awake()
	{
		_ctrl = GetComponent<CharacterController>();
	}

	public void Ready(float thatVelRun, float kbMeleeRate, float kbRangeRate)
	{
		velRun = thatVelRun;
		_moveDir = 0;
		_velY = 0f;
		_jumpCount = 0;
		ignoreKnockbackCnt = 0;
	}

	public void SetJumpHeight(float jump1Height, float jump2Height)
	{
		_jumpHeights[0] = jump1Height;
		_jumpHeights[1] = jump2Height;
	}

	public void SetIgnoreKnockbackCnt(int count)
	{
		ignoreKnockbackCnt = Math.Max(0, count);
	}

	/// <summary>
	/// Faces dir (-1 or 1) and walks that way in this frame; the key that holds it calls it each frame.
	/// </summary>
	public void TryMove(int dir)
	{
		_moveDir = dir;
		transform.rotation = Quaternion.Euler(0f, 90f * dir, 0f);
	}

	public void TryMoveStop()
	{
		_moveDir = 0;
	}

	public bool IsJumping()
	{
		return 0 < _jumpCount;
	}

	/// <summary>
	/// A jump from the ground, or a second one in the air.
	/// </summary>
	public bool TryJump()
	{
		if (_jumpCount >= _jumpHeights.Length)
		{
			return false;
		}
		_velY = (float)Math.Sqrt(2f * -Physics.gravity.y * _jumpHeights[_jumpCount]);
		++_jumpCount;
		onJump();
		return true;
	}

	public void TryDash(float dist, float time, int dir)
	{
		TweenerStop();
		transform.rotation = Quaternion.Euler(0f, 90f * dir, 0f);
		float from = transform.position.x;
		_tweener = DOTween.To((float x) => { _ctrl.Move(new Vector3(x - transform.position.x, 0f, 0f)); }, from, from + dist * dir, time).SetEase(Ease.OutQuad);
	}

	/// <summary>
	/// A push along x, scaled as the motor's owner takes it.
	/// </summary>
	public void KnockBack(float force, float dirX, float time)
	{
		if (0 < ignoreKnockbackCnt || 0f >= force)
		{
			return;
		}
		TweenerStop();
		float from = transform.position.x;
		_tweener = DOTween.To((float x) => { _ctrl.Move(new Vector3(x - transform.position.x, 0f, 0f)); }, from, from + force * GHelper.CheckSign(dirX), time).SetEase(Ease.OutQuad);
	}

	public void TweenerStop()
	{
		if (null != _tweener)
		{
			_tweener.Kill();
			_tweener = null;
		}
	}

	public void StopWithTweener()
	{
		TweenerStop();
		TryMoveStop();
	}

	void Update()
	{
		_velY += Physics.gravity.y * Time.deltaTime;
		_ctrl.Move(new Vector3(_moveDir * velRun * Time.deltaTime, _velY * Time.deltaTime, 0f));
		_moveDir = 0;
		if (_ctrl.isGrounded && 0f > _velY)
		{
			_velY = 0f;
			if (0 < _jumpCount)
			{
				_jumpCount = 0;
				onJumped();
			}
		}
	}
}
