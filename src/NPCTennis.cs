/*
 * Plays one side of a tennis match for an NPC. It swaps in a tennis animator controller, then
 * serves, chases the ball, returns to a ready spot and faces the opponent. Setup stores the
 * agent's acceleration, angular speed and speed, plus the original controller, so LeaveGame can
 * restore them. ServeCoroutine waits on the NPC's spot-reached callback at the serve spot, then
 * animates the toss and calls TennisActivity.HitBall. An agent angular speed of zero marks the
 * phases where Update turns the NPC toward the opponent itself.
 */
using System.Collections;
using UnityEngine;
using DG.Tweening;

public class NPCTennis : MonoBehaviour
{
	public int Score { get { return _score; } set { _score = value; } }

	/// <summary>
	/// Moves to the ready position use this fraction of the original acceleration, for example 8 ×
	/// 0.666 ≈ 5.3.
	/// </summary>
	[SerializeField] private float _readyAccelerationModifier = 0.666f;
	private int _score;

	private IslandNPC _npc;
	private RuntimeAnimatorController _startAnimController;

	private TennisActivity _game;

	private Transform _servePosition, _readyPosition;
	private NPCTennis _otherPlayer;

	private bool _chasingBall;

	private float _startAcceleration, _startAngular, _startSpeed;
	private float _ballPosition;

	private float _rotateSmooth = 10f;

	public void Setup(TennisActivity tennis, IslandNPC npc, Transform readyPosition, Transform servePosition, NPCTennis otherPlayer, RuntimeAnimatorController animControll)
	{
		_game = tennis;
		_npc = npc;

		_readyPosition = readyPosition;
		_servePosition = servePosition;
		_otherPlayer = otherPlayer;

		_startAcceleration = _npc.Movement.Agent.acceleration;
		_startAngular = _npc.Movement.Agent.angularSpeed;
		_startSpeed = _npc.Movement.Agent.speed;
		_startAnimController = _npc.Animation.Animator.runtimeAnimatorController;

		_npc.Animation.LookAt.SetTarget(_game.Ball);

		// Agent turning is switched off so that SmoothLookAt in Update controls facing.
		_npc.Movement.Agent.angularSpeed = 0f;
		_npc.Movement.Agent.enabled = true;

		_npc.Animation.Animator.runtimeAnimatorController = animControll;
	}

	public void LeaveGame()
	{
		// Kills tweens tagged with this, such as the serve rotation.
		DOTween.Kill(this);

		_npc.OnSpotReachedForActivity = null;
		_npc.Animation.Animator.runtimeAnimatorController = _startAnimController;
		_npc.Movement.Agent.acceleration = _startAcceleration;
		_npc.Movement.Agent.angularSpeed = _startAngular;
		_npc.Movement.Agent.speed = _startSpeed;
	}

	public IEnumerator ServeCoroutine()
	{
		DOTween.Kill(this);

		_chasingBall = false;
		_npc.Movement.Agent.angularSpeed = 120f;

		bool spotReached = false;
		// The callback sets a local flag, and the loop below checks it once per frame.
		_npc.OnSpotReachedForActivity += () => { spotReached = true; };
		_npc.GoToSpot(_servePosition.position);

		while (!spotReached)
			yield return null;

		// Assigning null removes every handler on this delegate, not only the one added above.
		_npc.OnSpotReachedForActivity = null;

		// With agent rotation off, DORotate and then Update take over facing.
		_npc.Movement.Agent.angularSpeed = 0f;

		yield return transform.DORotate(_servePosition.eulerAngles, 1f).SetId(this).WaitForCompletion();

		_npc.Animation.Animator.SetTrigger("tServe");

		// Stops tweens on the ball before it is moved into the toss position.
		_game.Ball.DOKill(false);
		// Places the ball at a fixed offset in the NPC's local space: slightly left, 0.75 up and
		// slightly forward.
		_game.Ball.position = transform.TransformPoint(new Vector3(-.15f, 0.75f, 0.15f));

		_game.ShowBall(true, false);

		// The toss lasts 1.5 s, but the hit comes at 1.35 s, before the toss finishes.
		_game.Ball.DOJump(_game.Ball.position + Vector3.up, 2f, 1, 1.5f).SetId(_game.Ball).SetEase(Ease.Linear);
		yield return new WaitForSeconds(1.35f);

		_game.HitBall(this);
		yield return new WaitForSeconds(.25f);

		GetReady();
	}

	public void ChaseBall(Vector3 pos)
	{
		// Restores the full acceleration that GetReady lowered.
		_npc.Movement.Agent.acceleration = _startAcceleration;
		_chasingBall = true;
		_npc.GoToSpot(pos);
	}

	public void GetReady()
	{
		_npc.Movement.Agent.acceleration = _startAcceleration * _readyAccelerationModifier;
		_npc.GoToSpot(_readyPosition.position);
	}

	private void Update()
	{
		if (_game.BallInPlay)
		{
			if (_chasingBall)
			{
				// The ball's sideways offset in local space is scaled by 10 and clamped; for
				// example, 0.05 to the right gives 0.5, and anything beyond 0.1 gives ±1.
				_ballPosition = Mathf.Clamp(transform.InverseTransformPoint(_game.Ball.position).x * 10, -1f, 1f);

				// Getting within 1 unit of the ball counts as a return: the hit animation plays,
				// HitBall is called and the NPC heads back to ready.
				if (Vector3.Distance(_game.Ball.position, transform.position) < 1f)
				{
					_chasingBall = false;

					// Offsets within ±0.1 fall through to the left-hand hit.
					if (_ballPosition < -0.1f)
						_npc.Animation.Animator.SetTrigger("tHitLeft");
					else if (_ballPosition > 0.1f)
						_npc.Animation.Animator.SetTrigger("tHitRight");
					else
						_npc.Animation.Animator.SetTrigger("tHitLeft");

					_game.HitBall(this);
					GetReady();
				}
			}
			else
				_ballPosition = 0f;

			if (_npc.Movement.Agent.angularSpeed == 0f)
			{
				SmoothLookAt(_otherPlayer.transform);
			}
		}
		else
		{
			if (_chasingBall)
				_chasingBall = false;

			if (_ballPosition != 0f)
				_ballPosition = 0f;
		}

		// Damped over 0.1 s so the blend value eases rather than jumping.
		_npc.Animation.Animator.SetFloat("fBallPosition", _ballPosition, 0.1f, Time.deltaTime);
	}

	public void Win()
	{
		_npc.Animation.Winning();
	}

	public void Lose()
	{
		_npc.Animation.Losing();
	}

	public void Cheer()
	{
		_npc.Animation.Cheer();
	}

	public void Cry()
	{
		_npc.Animation.Sad();
	}

	private void SmoothLookAt(Transform target, bool zeroOutY = true)
	{
		// zeroOutY limits the turn to the Y axis; a zero direction is skipped because LookRotation
		// needs a nonzero vector.
		Vector3 direction = target.position - transform.position;

		if (zeroOutY)
			direction.y = 0;

		if (direction != Vector3.zero)
		{
			Quaternion lookRotation = Quaternion.LookRotation(direction);
			// A Slerp factor of 10 × deltaTime, about 0.17 at 60 fps, closes part of the remaining
			// angle each frame.
			transform.rotation = Quaternion.Slerp(transform.rotation, lookRotation, _rotateSmooth * Time.deltaTime);
		}
	}

	private void OnDrawGizmosSelected()
	{
		if (_chasingBall)
		{
			Gizmos.DrawLine(transform.position, _npc.Movement.Agent.destination);
			Gizmos.DrawWireSphere(_npc.Movement.Agent.destination, .1f);
		}
	}
}
