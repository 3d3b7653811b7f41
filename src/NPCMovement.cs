/*
 * Moves an NPC over the NavMesh toward a spot or an activity's entry point and feeds its local
 * velocity to the animator. GoToDestination and GoToActivity start travel. Update watches for
 * arrival and calls DestinationReached, which reports ActivityReached if an activity target is set
 * and SpotReached otherwise. Pause, Stop and Idle halt the agent and kill tweens tagged with this
 * component; Resume restarts travel to the stored target. Running uses the settings speed and
 * drops to half speed once within ten times the stopping distance. Footsteps sound as each foot
 * becomes grounded. Setup must be called first.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.AI;

public class NPCMovement : MonoBehaviour
{
	[SerializeField] private NavMeshAgent _agent;
	[SerializeField] private float _wanderRadius;

	[Header("Footsteps")]
	[SerializeField] private bool _footstepsEnabled = false;
	[SerializeField] private bool _footstepsOnlyWhileMoving;
	[SerializeField] private bool _leftFootGrounded;
	[SerializeField] private bool _rightFootGrounded;
	private Transform _leftFoot;
	private Transform _rightFoot;

	public NavMeshAgent Agent
	{
		get{ return _agent; }
	}

	/// <summary>
	/// Despite the name, this holds the base speed from settings; walking speed is this value times
	/// _walkSpeedModifier.
	/// </summary>
	private float _runSpeed = 3.5f;
	private static float _walkSpeedModifier = 0.5f;

	private IslandNPC _npcLogic;
	private NPCAnimator _animation;
	private NPCParticleEffects _effects;
	private NPCAudio _audio;

	private IslandActivity _activityTarget;

	private Vector3 _agentTarget;
	private bool _travelingToTarget;

	private bool _initialised;
	private bool _paused;
	private bool _running;

	/// <summary>
	/// Lower avoidancePriority wins in Unity, so travelling agents use the sibling index and
	/// stationary ones add 50 to it. Example: index 3 gives 3 while travelling and 53 at rest, so
	/// resting NPCs yield to moving ones.
	/// </summary>
	private int _baseAvoidence;

	private float _walkDistance = -1f;

	[SerializeField] private float _footDistFromFloor = 0.1f;

	public void Setup(IslandNPC npc)
	{
		_initialised = true;

		_npcLogic = npc;

		_animation = npc.Animation;
		_effects = npc.Effects;
		_audio = npc.Audio;

		float speed = npc.Settings.AgentSpeed;

		_agent.speed = speed;
		_runSpeed = speed;

		_baseAvoidence = transform.GetSiblingIndex();
		// Example: a stopping distance of 0.2 gives 2 units, inside which a running NPC slows to a
		// walk.
		_walkDistance = _agent.stoppingDistance * 10f;

		_leftFoot = npc.FootLeft;
		_rightFoot = npc.FootRight;
		_footDistFromFloor = npc.Settings.FootDistanceFromFloor;

		UpdateAvoidencePrio();
		SetRunning(false);
	}

	private void Update()
	{
		if (_paused || !_initialised || !_travelingToTarget)
		{
			_animation.UpdateMovementStatus(0f, 0f, false);
			return;
		}

		// Velocity in the agent's local space and normalized: z is forward/back and x is sideways.
		Vector3 movementVector = _agent.transform.InverseTransformDirection(_agent.velocity).normalized;

		// Walking caps the animator's blend inputs at ±0.5; running allows ±1.
		float clamper = _running ? 1f : 0.5f;

		float movementZ = Mathf.Clamp(movementVector.z, -(clamper), clamper);
		float movementX = Mathf.Clamp(movementVector.x, -(clamper), clamper);

		bool isMoving = movementVector.magnitude > 0.1f;

		_animation.UpdateMovementStatus(movementZ, movementX, isMoving);

		if (_agent.enabled)
		{
			if(_running)
				if(_agent.remainingDistance < _walkDistance)
				{
					SetRunning(false);
				}


			Vector3 agentPosition = transform.position;
			// Setting the height to the target's y makes this distance horizontal only.
			agentPosition.y = _agentTarget.y;

			float agentRemainingDistance = Vector3.Distance(agentPosition, _agentTarget);

			// An agent off the NavMesh is disabled; Resume snaps it back onto the mesh.
			if(!_agent.isOnNavMesh)
				_agent.enabled = false;

			else if (!_agent.pathPending && _agent.remainingDistance < .1f)
				DestinationReached();

			else if(agentRemainingDistance <= _agent.stoppingDistance)
			{
				// Within stopping distance, arrival counts only when the agent has no path or its
				// speed is under 0.1 (squared 0.01).
				if (!_agent.hasPath || _agent.velocity.sqrMagnitude <= .01f)
					DestinationReached();
			}

			if (_footstepsEnabled)
			{
				// With _footstepsOnlyWhileMoving set, steps play only when the normalized velocity
				// exceeds 0.1.
				if (!_footstepsOnlyWhileMoving
				  || (_footstepsEnabled && isMoving))
				{
					DoFootsteps();
				}
			}
		}
		else if (_running)
			SetRunning(false);
	}

	private void DoFootsteps()
	{
		// A foot counts as grounded when its height in the NPC's local space is below
		// _footDistFromFloor; a sound plays only on the change from lifted to grounded.
		bool leftFootState = transform.InverseTransformPoint(_leftFoot.position).y < _footDistFromFloor;
		if (leftFootState && !_leftFootGrounded)
		{
			_leftFootGrounded = true;
			_audio.FootStep();
		}
		else
			_leftFootGrounded = leftFootState;

		bool rightFootState = transform.InverseTransformPoint(_rightFoot.position).y < _footDistFromFloor;
		if (rightFootState && !_rightFootGrounded)
		{
			_rightFootGrounded = true;
			_audio.FootStep();
		}
		else
			_rightFootGrounded = rightFootState;
	}

	private void DestinationReached()
	{
		if (_running)
			SetRunning(false);

		// Travel is cleared before the callbacks, so the NPC logic can start new travel from
		// inside them.
		_travelingToTarget = false;

		if (_activityTarget != null)
		{
			_npcLogic.ActivityReached(_activityTarget);
			return;
		}

		_npcLogic.SpotReached();
	}

	private void SetRunning(bool enabled)
	{
		_running = enabled;
		_effects.SetFootPuffs(enabled);

		// Example: a base speed of 3.5 gives 3.5 when running and 1.75 when walking.
		_agent.speed = _running ? _runSpeed : _runSpeed * _walkSpeedModifier;
	}

	public void Pause()
	{
		_paused = true;
		StopMoving(false);
	}

	public void Resume()
	{
		_paused = false;

		if(_travelingToTarget)
		{
			// If the NPC is off the mesh, it snaps to the nearest NavMesh point within 3 units
			// before the agent is re-enabled.
			if (!_agent.isOnNavMesh)
				transform.position = RaycastControl.Instance.GetClosestNavmeshPosition(transform.position, 3f, true);

			_agent.enabled = true;
			_agent.SetDestination(_agentTarget);
		}

		UpdateAvoidencePrio();
	}

	public void Idle()
	{
		StopMoving(true);
	}

	public void GoToActivity(IslandActivity activity)
	{
		// Tells the previous activity that this NPC is leaving before the new target is stored.
		if(_activityTarget != null)
			_activityTarget.NPCChangedTarget(_npcLogic);

		// GoToDestination calls ResetTargets, so _activityTarget must be assigned after it, as
		// done below.
		GoToDestination(activity.NPCGetEntryPoint(_npcLogic));

		// The NPC runs to priority activities.
		if(MonoSingleton<ActivityManager>.Instance.PrioActivities.Contains(activity))
		{
			SetRunning(true);
		}

		_activityTarget = activity;
	}

	public void GoToDestination(Vector3 destination)
	{
		ResetTargets();

		_travelingToTarget = true;
		_agent.enabled = true;

		// When the object is inactive or the agent cannot path, the method returns with travel
		// flagged but with no destination set on the agent.
		if (gameObject.activeInHierarchy == false || !_agent.isActiveAndEnabled || !_agent.isOnNavMesh) return;

		_agent.SetDestination(destination);

		_agentTarget = destination;

		UpdateAvoidencePrio();
	}

	public void Stop(bool agentActive = false)
	{
		ResetTargets();
		StopMoving(agentActive);
	}

	public void ReturnAgentToPreActivity(Vector3 target)
	{
		Vector3 agentPosition = _agent.transform.position;
		agentPosition.y = target.y;

		float distance = Vector3.Distance(agentPosition, target);

		float minDistance = 0.1f;
		float maxDistance = 6f;
		// Maps horizontal distance to 0..1. Example: 3.1 units gives (3.1 - 0.1) / 6 = 0.5, so the
		// jump lasts Lerp(0.4, 1, 0.5) = 0.7 s. At 0.1 units or less the result is 0, and
		// SpotReached is called without a jump.
		float calcedDistance = (distance - minDistance) / maxDistance;
		float clampedDistance = Mathf.Clamp01(calcedDistance);

		float jumpDuration = Mathf.Lerp(0.40f, 1f, clampedDistance);

		if (clampedDistance != 0)
		{
			// Tagged with this so StopMoving's DOTween.Kill(this) cancels it; SpotReached runs
			// when the jump ends.
			_agent.transform.DOJump(target, 0.8f, 1, jumpDuration).SetId(this).AppendCallback(_npcLogic.SpotReached);
		}
		else
			_npcLogic.SpotReached();
	}

	private void StopMoving(bool agentActive)
	{
		// Kills this component's tweens without completing them, so a pending jump's SpotReached
		// callback does not run.
		DOTween.Kill(this, false);

		// ResetPath needs an active agent that is on a NavMesh.
		if (_agent.isActiveAndEnabled && _agent.isOnNavMesh)
		{
			_agent.ResetPath();
			_agent.velocity = Vector3.zero;
		}

		_agent.enabled = agentActive;

		UpdateAvoidencePrio();
		_effects.SetFootPuffs(false);
	}

	private void ResetTargets()
	{
		_agentTarget = Vector3.zero;

		_activityTarget = null;

		_travelingToTarget = false;
	}

	public Vector3 GetRandomNavPosition()
	{
		// Picks a random point in a square of ±_wanderRadius around the NPC and snaps it to the
		// NavMesh within 10 units; if no mesh point is found, the raw point is returned.
		Vector3 refRandomNavPosition = transform.position + 
			(new Vector3(Random.Range(-_wanderRadius, _wanderRadius), 0f, Random.Range(-_wanderRadius, _wanderRadius)));

		NavMeshHit refNavmesh;
		if(NavMesh.SamplePosition(refRandomNavPosition, out refNavmesh, 10f, NavMesh.AllAreas))
		{
			refRandomNavPosition = refNavmesh.position;
		}

		return refRandomNavPosition;
	}

	private void UpdateAvoidencePrio()
	{
		if (_travelingToTarget)
			_agent.avoidancePriority = _baseAvoidence;
		else
			_agent.avoidancePriority = 50 + _baseAvoidence;
	}
	private void OnDrawGizmosSelected()
	{
		Gizmos.color = Color.cyan;
		Gizmos.DrawLine(transform.position, _agentTarget);
	}
}
