/*
 * Makes an NPC wander. When the agent has no distance left to travel and no wander is running,
 * Update starts WanderCoroutine. That coroutine idles for a random time, sends the agent to a
 * random point near it that is snapped to the NavMesh, waits for arrival, and then clears its
 * handle so Update can start the next one. Every frame it also sets full speed beyond _runDistance
 * and half speed otherwise, and feeds the local movement direction to the animator. A disabled
 * agent stops the wander.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.AI;
using Temple.Extensions;

/// <summary>
/// Handles NPC navigation
/// </summary>
public class RandomNavigation : MonoBehaviour
{
    /// <summary>
    /// Used to navigate the npc around
    /// </summary>
    [SerializeField] private NavMeshAgent _agent;

    /// <summary>
    /// Animator for npc
    /// </summary>
    [SerializeField] private Animator _animator;

    /// <summary>
    /// Should the npc run?
    /// </summary>
    [SerializeField] private bool _running;

    /// <summary>
    /// Time range to idle for before starting to wander again
    /// </summary>
    [SerializeField] private Vector2 _idleTimeRange;

    /// <summary>
    /// Speed at which the npc should run
    /// </summary>
    private float _runSpeed = 3.5f;

    /// <summary>
    /// Distance between npc and target for npc to run
    /// </summary>
    [SerializeField] private float _runDistance = 10;

    /// <summary>
    /// Radius to search for a random navigation point from npc
    /// </summary>
    [SerializeField] private float _wanderRadius = 3;

    /// <summary>
    /// Navigation target
    /// </summary>
    private Vector3 _randomPosition;

    /// <summary>
    /// Coroutine handling movement
    /// </summary>
    private Coroutine _wanderCoroutine;

    /// <summary>
    /// Current movement speed
    /// </summary>
    private float _moving;

    /// <summary>
    /// Replaces the 3.5 default with the agent's configured speed, which becomes the full running
    /// speed.
    /// </summary>
    private void Awake()
    {
        //Grab orignal speed the npc should move
        _runSpeed = _agent.speed;
    }

    private void Update()
    {
        if(_agent.enabled)
        {
            //Check if we are idle and should start wandering
            if(_agent.remainingDistance <= _agent.stoppingDistance && _wanderCoroutine == null)
            {
                // The null handle check keeps more than one wander coroutine from running at once.
                _wanderCoroutine = StartCoroutine(WanderCoroutine());
            }

            //Check if npc should run
            _running = _agent.remainingDistance > _runDistance;
            // For example, an agent speed of 4 moves at 4 when more than 10 units remain, and at 2
            // otherwise.
            _agent.speed = _running ? _runSpeed : _runSpeed / 2;

            //Get directional vector
            Vector3 localVelocity = _agent.transform.InverseTransformDirection(_agent.velocity).normalized;

            if(_animator != null)
            {
                //Grab verical travel speed and convert from 0 - 2 to 0~1
                float forward = Mathf.Clamp(localVelocity.z, 0, _running ? 1 : 0.5f);
                // The direction is normalized, so forward is at most 1 when running and 0.5 when
                // walking, and backward motion clamps to 0. Damping uses a time of 1 with
                // deltaTime × 10.
                _animator.SetFloat("fVerticalMovement", forward, 1, Time.deltaTime * 10);

                //Grab sideways travel speed
                _animator.SetFloat("fHorizontalMovement", localVelocity.x, 1, Time.deltaTime * 10);

                //Turn on moving animation if npc is moving
                bool moving = Mathf.Abs(forward) > 0.1f || Mathf.Abs(localVelocity.x) > 0.1f;
                // Moving means either axis value exceeds 0.1 in magnitude.
                _animator.SetBool("bMoving", moving);
            }
        }
        else
        {
            //Stop wandering
            if(_wanderCoroutine != null)
            {
                // The handle is cleared too, so wandering resumes from Update once the agent is
                // enabled again.
                StopCoroutine(_wanderCoroutine);
                _wanderCoroutine = null;
            }
        }
    }

    /// <summary>
    /// Will move the npc to a random nav point
    /// </summary>
    private IEnumerator WanderCoroutine()
    {
        //Wait for a short time before moving
        yield return new WaitForSeconds(_idleTimeRange.RandomRange());

        //Start move
        _randomPosition = GetRandomNavPosition();
        // Stored so the gizmo can draw the current destination.
        _agent.SetDestination(_randomPosition);

        //Wait for movement to start
        yield return new WaitForSeconds(0.5f);

        //Wait for movement to end
        while (_agent.remainingDistance > _agent.stoppingDistance)
        {
            // The 0.5 second wait above keeps this check from reading the distance before the new
            // path is in place; the loop then polls once per frame until arrival.
            yield return new WaitForEndOfFrame();
        }

        //Null out current coroutine
        _wanderCoroutine = null;
    }

    /// <summary>
    /// Grabs a random position close to the npc on the navmesh
    /// </summary>
    private Vector3 GetRandomNavPosition()
    {
        //Grab random point
        Vector3 randomPoint = transform.position + new Vector3(Random.Range(-_wanderRadius, _wanderRadius), 0, Random.Range(-_wanderRadius, _wanderRadius));
        // Samples within 10 units of the random point. If sampling fails, the raw, unsnapped point
        // is returned.
        NavMeshHit navHit;

        //Make sure its on the navmesh, else grab a point that is
        if (NavMesh.SamplePosition(randomPoint, out navHit, 10, NavMesh.AllAreas))
        {
            randomPoint = navHit.position;
        }
        return randomPoint;
    }

    private void OnDrawGizmos()
    {
        if(_wanderCoroutine != null)
        {
            // Drawn only while a wander is running.
            Gizmos.DrawWireSphere(_randomPosition, 0.1f);
            Gizmos.DrawLine(transform.position, _randomPosition);
        }
    }
}
