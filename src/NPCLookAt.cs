/*
 * Aims an NPC's head and eyes through the Animator's IK look-at. Update picks a target each frame,
 * and OnAnimatorIK eases the aim toward it. While the NPC is idle or heading to an activity, the
 * AR camera becomes the target when it is within 10 units. Otherwise a random nearby lookable from
 * DataManager is picked every 0.5 to 2 seconds. Entering camera range turns the body toward the
 * user with a DOTween rotation and may trigger a wave, at most once per 15 seconds. Setup must run
 * first, since Update and OnAnimatorIK use the references it stores.
 */
using UnityEngine;
using DG.Tweening;

public class NPCLookAt : MonoBehaviour
{
	private IslandNPC _npc;
	private NPCAnimator _npcAnimator;
	private Animator _animator;

	/// <summary>
	/// The most the aim direction may change per second in Vector3.MoveTowards; it is static, so
	/// every instance shares it.
	/// </summary>
	private static float _headTurnSpeed = 1.1f;

	private Transform _target;

	/// <summary>
	/// _lookAtDir is the smoothed direction fed to IK, and _lookAtTargetDir is the direction it is
	/// moving toward.
	/// </summary>
	private Vector3 _lookAtDir;
	private Vector3 _lookAtTargetDir;

	private bool _lockLookAt;
	/// <summary>
	/// Set while the camera is within 10 units, so the greeting fires once on entry rather than
	/// every frame.
	/// </summary>
	private bool _inRange;

	private float _lastTime;
	[SerializeField, Range(0f, 1f)] private float _bodyWeight = 0.05f;
	[Range(0f, 1f), SerializeField] private float _headWeight = 0.4f;
	[SerializeField, Range(0f, 1f)] private float _eyesWeight = 1f;
	[Range(0f, 1f), SerializeField] private float _clampWeight = 0.5f;

	/// <summary>
	/// Starting at -15 lets the first encounter wave: at Time.time 2, 2 - (-15) = 17 is greater
	/// than 15.
	/// </summary>
	private float _previousWaveTime = -15f;

	/// <summary>
	/// Seconds until the next random target is picked; it is re-rolled after each pick.
	/// </summary>
	private float _nextLookAtTime = 1.4f;

	public void Setup(IslandNPC npc, Animator animator, NPCAnimator npcAnimator)
	{
		_npc = npc;
		_animator = animator;
		_npcAnimator = npcAnimator;

		// Starting both directions at the body's forward keeps the first IK frame from snapping.
		_lookAtDir = transform.forward;
		_lookAtTargetDir = transform.forward;
	}

	public void Lock(bool value) { _lockLookAt = value; }

	private void Update()
	{
		if (_lockLookAt) return;
		// Only the Idle and GoToActivity states pick targets here; in any other state the current
		// target stays as set from outside, for example by NPCTennis.
		if (_npc.CurrentState != IslandNPC.State.Idle) { 
			if (_npc.CurrentState != IslandNPC.State.GoToActivity)
				return; 
		}
		if (AppController.Instance.ArLayer == null)
			return;

		float distanceToCamera = Vector3.Distance(transform.position, AppController.Instance.ArLayer.CameraScaledMovement.transform.position);

		if(distanceToCamera < 10)
		{
			if (!_inRange)
			{
				// Example: with the last wave at 100 s and re-entry at 110 s, 10 > 15 is false, so
				// the NPC turns without waving.
				bool canWave = ((Time.time - _previousWaveTime) > 15f);

				LookAtUser(canWave);
				_inRange = true;
			}

			Transform cameraTarget = AppController.Instance.ArLayer.CameraScaledMovement.transform;
			// Reassigned every frame while in range, so it replaces any random target picked
			// earlier.
			SetTarget(cameraTarget);
		}
		else
		{
			// Only the camera target is cleared; any other target stays until the timer picks a
			// new one.
			if(_target == AppController.Instance.ArLayer.CameraScaledMovement.transform)
				_target = null;

			_inRange = false;

			// Moving beyond 50 units resets the wave cooldown, so the next approach may wave at
			// once.
			if (distanceToCamera > 50f)
				_previousWaveTime = -15f;

			if (Time.time - _lastTime > _nextLookAtTime)
			{
				LookAtRandomTarget();

				_nextLookAtTime = Random.Range(.5f, 2f);
				_lastTime = Time.time;
			}
		}
	}

	private void LookAtRandomTarget()
	{
		// Fills DataManager's shared SearchResults and SearchAmount with lookables within 15 units
		// of the head; they are read right after this call.
		MonoSingleton<DataManager>.Instance.SearchLookables(_npc.HeadJoint.position, 15f);

		if (MonoSingleton<DataManager>.Instance.SearchAmount == 0)
		{
			SetTarget(null);
			return;
		}

		Transform randomTransform = MonoSingleton<DataManager>.Instance.SearchResults[Random.Range(0, MonoSingleton<DataManager>.Instance.SearchAmount)].transform;

		// Re-rolls while the pick is the NPC's own head, as long as more than one result exists.
		while(randomTransform == _npc.HeadJoint.transform 
			&& MonoSingleton<DataManager>.Instance.SearchAmount > 1)
		{
			Collider randomCollider = MonoSingleton<DataManager>.Instance.SearchResults[Random.Range(0,
				MonoSingleton<DataManager>.Instance.SearchAmount)];

			if(randomCollider != null)
				randomTransform = randomCollider.transform;
		}

		// A pick that is still the head means nothing else can be looked at.
		if (randomTransform == _npc.HeadJoint.transform)
		{
			SetTarget(null);
			return;
		}

		SetTarget(randomTransform);
	}

	public void LookAtUser(bool wave)
	{
		// Pauses the NPC for 1.5 s while it turns toward the user.
		_npc.Pause(1.5f);

		Transform cameraTransform = AppController.Instance.ArLayer.CameraScaledMovement.transform;
		LookAt(cameraTransform, wave);
	}

	public void LookAtNPC(IslandNPC npc, bool wave)
	{
		LookAt(npc.transform, wave);
	}

	private void LookAt(Transform target, bool wave)
	{
		SetTarget(target);

		// Turns the whole body around Y only, over 0.25 s after a random 0.05 to 0.1 s delay; the
		// wave and the cooldown stamp happen only when the turn completes.
		_npc.transform.DOLookAt(target.position, 0.25f, AxisConstraint.Y).SetDelay(Random.Range(0.05f, 0.1f))
			.OnComplete(() => {
				if (wave)
				{
					_npcAnimator.Wave();
					_previousWaveTime = Time.time;
				}
			});
	}

	public void SetTarget(Transform target)
	{
		_target = target;
	}

	private void OnAnimatorIK()
	{
		if(_target != null)
		{
			_lookAtTargetDir = (_target.position - _npc.HeadJoint.position).normalized;

			// A dot product below 0.3 means the target is more than about 72.5 degrees from the
			// body's forward, so the target is dropped instead of twisting the head that far.
			if (Vector3.Dot(transform.forward, _lookAtTargetDir) < .3f)
			{
				_lookAtTargetDir = transform.forward;
				_target = null;
			}
		}
		else
			_lookAtTargetDir = transform.forward;


		// Example: at 60 fps the direction moves at most 1.1/60, about 0.018, per frame, so a
		// 90-degree swing (chord about 1.41) takes roughly 1.3 s.
		_lookAtDir = Vector3.MoveTowards(_lookAtDir, _lookAtTargetDir, _headTurnSpeed * Time.deltaTime);
		
		// Overall weight is 1, the per-part weights come from the inspector, and the clamp weight
		// limits how far the look can rotate.
		_animator.SetLookAtWeight(1f, _bodyWeight, _headWeight, _eyesWeight, _clampWeight);

		_animator.SetLookAtPosition(GetCurrentLookAt());
	}

	private Vector3 GetCurrentLookAt()
	{
		// A point along the smoothed direction, at most one unit from the head.
		return _npc.HeadJoint.position + _lookAtDir;
	}

	private void OnDrawGizmos()
	{
		// Yellow shows the line to the target, green shows the target direction at half a unit,
		// and red shows the smoothed aim IK actually uses.
		if(_target != null)
		{
			Gizmos.color = Color.yellow;
			Gizmos.DrawLine(_npc.HeadJoint.position, _target.transform.position);

			Gizmos.color = Color.green;
			Vector3 lookAtDir = (_target.transform.position - _npc.HeadJoint.position);
			Gizmos.DrawLine(_npc.HeadJoint.position, _npc.HeadJoint.position + (lookAtDir.normalized * 0.5f));
		}

		Gizmos.color = Color.red;
		Gizmos.DrawLine(_npc.HeadJoint.position, GetCurrentLookAt());
	}
}
