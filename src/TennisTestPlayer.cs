/*
 * Drives one tennis player: a NavMeshAgent moves them, and Update turns agent velocity and ball
 * position into animator parameters every frame. TennisTest calls StartGame, ServeCoroutine,
 * ChaseBall and GetReady. In return, Update calls HitBall when a chasing player comes within reach
 * of the ball, then sends the player back toward a ready spot. A random trip can stop the agent
 * for two seconds, and while it lasts no hit checks run.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

public class TennisTestPlayer : MonoBehaviour
{
    private int _score;
    public int Score { get { return _score; } set { _score = value; } }

    [SerializeField] private NavMeshAgent _agent;
    [SerializeField] private Animator _animator;
    [SerializeField] private HumanoidLookAt _lookAt;

    private TennisTest _game;
    [SerializeField] private Transform _servePosition;
    [SerializeField] private Transform _readyPosition;
    private bool _chasingBall;
    /// <summary>
    /// Read in Awake so that ChaseBall and TripCoroutine can restore the values after GetReady or a
    /// trip lowers them.
    /// </summary>
    private float _startAcceleration;
    private float _startSpeed;
    private float _readyRandomRadius = 2f;
    private float _rotateSmooth = 10f;
    private float _tripCheckTime;

    [SerializeField, Range(0f, 99f)] private float _tripChance = 25f;
    [SerializeField] private float _readyAccelerationModifier = 0.666f;
    [SerializeField, Range(-1f, 1f)] private float _ballPosition;
    private Coroutine _tripCoroutine;

    private void Awake()
    {
        _startAcceleration = _agent.acceleration;
        _startSpeed = _agent.speed;
        // No trip roll happens during the first second.
        _tripCheckTime = Time.time + 1f;
    }

    public void StartGame(TennisTest game)
    {
        _score = 0;
        _game = game;
        _lookAt.Target = _game.Ball;
    }

    public IEnumerator ServeCoroutine()
    {
        _chasingBall = false;
        _agent.angularSpeed = 120f;
        _agent.SetDestination(_servePosition.position);
        // The short delay lets the agent build a path before remainingDistance is checked.
        yield return new WaitForSeconds(0.1f);
        while (_agent.remainingDistance > _agent.stoppingDistance)
        {
            yield return new WaitForEndOfFrame();
        }
        // An angularSpeed of zero stops the agent from steering the body; Update then turns the
        // player toward the ball through SmoothLookAt.
        _agent.angularSpeed = 0f;
        yield return transform.DORotate(_servePosition.localEulerAngles, 0.5f).WaitForCompletion();
        _animator.SetTrigger("tServe");
        Transform ball = _game.Ball;
        ball.position = transform.TransformPoint(new Vector3(-0.15f, 0.75f, 0.15f));
        _game.ShowBall(true);
        ball.DOJump(ball.position + Vector3.up, 2f, 1, 1.5f).SetEase(Ease.Linear);
        // The hit comes 1.35 s into the 1.5 s toss.
        yield return new WaitForSeconds(1.25f);
        yield return new WaitForSeconds(0.1f);
        _game.HitBall(this);
        yield return new WaitForSeconds(0.25f);
        GetReady();
    }

    public void ChaseBall(Vector3 pos)
    {
        _agent.acceleration = _startAcceleration;
        _chasingBall = true;
        _agent.SetDestination(pos);
    }

    public void GetReady()
    {
        // With the default modifier of 0.666, the walk back accelerates at two thirds of normal.
        _agent.acceleration = _startAcceleration * _readyAccelerationModifier;
        _agent.SetDestination(_readyPosition.position + new Vector3(Random.Range(-_readyRandomRadius, _readyRandomRadius), 0f, Random.Range(-_readyRandomRadius, _readyRandomRadius)));
    }

    private bool TripCheck()
    {
        if (Time.time > _tripCheckTime)
        {
            // Random.Range(0, 100) returns 0 to 99, so a _tripChance of 25 succeeds on 25 of the
            // 100 values; the player must also be moving faster than half speed.
            if (Random.Range(0, 100) < _tripChance)
            {
                if (_agent.velocity.magnitude > _agent.speed / 2f)
                {
                    _tripCoroutine = StartCoroutine(TripCoroutine());
                    // After a trip, the next roll waits 15 s; a failed roll retries after 1 s.
                    _tripCheckTime = Time.time + 15f;
                    return true;
                }
            }
            _tripCheckTime = Time.time + 1f;
        }
        return false;
    }

    private IEnumerator TripCoroutine()
    {
        _agent.speed = 0f;
        _animator.SetTrigger("tTrip");
        yield return new WaitForSeconds(2f);
        _agent.speed = _startSpeed;
        _tripCoroutine = null;
    }

    private void Update()
    {
        Vector3 velocity = _agent.transform.InverseTransformDirection(_agent.velocity).normalized;
        _animator.SetFloat("fVerticalMovement", velocity.z, 1f, Time.deltaTime * 10f);
        _animator.SetFloat("fHorizontalMovement", velocity.x, 1f, Time.deltaTime * 10f);
        _animator.SetBool("bMoving", velocity.magnitude > 0.1f);
        if (_tripCoroutine == null)
        {
            if (TripCheck()) return;
            if (_game.BallInPlay)
            {
                // Takes the ball's sideways offset in local space, scales it by 3 and clamps it,
                // so a ball 0.2 m to the right gives 0.6.
                _ballPosition = Mathf.Clamp(this.transform.InverseTransformPoint(_game.Ball.position).x * 3f, -1f, 1f);
                if (_chasingBall && Vector3.Distance(_game.Ball.position, this.transform.position) < 1f)
                {
                    _chasingBall = false;
                    // Balls near the centre also use the left swing, so only balls clearly to the
                    // right trigger tHitRight.
                    if (_ballPosition < -0.1f)
                    {
                        _animator.SetTrigger("tHitLeft");
                    }
                    else if (_ballPosition > 0.1f)
                    {
                        _animator.SetTrigger("tHitRight");
                    }
                    else
                    {
                        _animator.SetTrigger("tHitLeft");
                    }
                    // Only a chasing player within 1 m hits, and _chasingBall is cleared first, so
                    // one approach gives one hit.
                    _game.HitBall(this);
                    GetReady();
                }
                if (_agent.angularSpeed == 0f)
                {
                    SmoothLookAt(_game.Ball);
                }
            }
            else
            {
                if (_chasingBall) _chasingBall = false;
                _ballPosition = 0f;
            }
            _animator.SetFloat("fBallPosition", _ballPosition, 1f, Time.deltaTime * 10f);
        }
    }

    private void SmoothLookAt(Transform target, bool zeroOutY = true)
    {
        Vector3 relativePos = target.position - transform.position;
        if (zeroOutY) relativePos.y = 0f;
        // the second argument, upwards, defaults to Vector3.up
        if (relativePos != Vector3.zero)
        {
            Quaternion rotation = Quaternion.LookRotation(relativePos);
            transform.rotation = Quaternion.Slerp(transform.rotation, rotation, _rotateSmooth * Time.deltaTime);
        }
    }

    private void OnDrawGizmosSelected()
    {
        if (_chasingBall)
        {
            Gizmos.DrawLine(this.transform.position, this.transform.TransformPoint(Vector3.right * this._ballPosition * 10f));
        }
    }
}
