/*
 * Stages a two-player softball loop in which one player pitches, the other bats, and the roles
 * swap after every turn until someone reaches _scoreToWin hits. NewGame stores each player's
 * animator controller, assigns roles through SwitchRoles and starts PlayBallCoroutine. That
 * coroutine walks both players into place with their NavMesh agents, then repeats pitch, swing and
 * hit-or-strike until three strikes. The ball, bat, trail and scoreboard are shared between turns,
 * and _ballTween holds the current flight so it can be killed or awaited. EndGame puts back the
 * stored controllers and re-enables the agents.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Temple.Extensions;
using DG.Tweening;
using UnityEngine.AI;


public class SoftballTest : MonoBehaviour
{
    [System.Serializable]
    public class SoftballPlayer
    {
        [SerializeField] private Transform _transform;
        public Transform Transform => _transform;
        [SerializeField] private NavMeshAgent _agent;
        public NavMeshAgent Agent => _agent;
        [SerializeField] private Animator _animator;
        public Animator Animator => _animator;
        public int Score { get; set; }
        [SerializeField] private Transform _hand;
        public Transform Hand => _hand;
    }

    /// <summary>
    /// Swapped onto both players when roles are assigned, replacing their own controllers until
    /// EndGame restores them.
    /// </summary>
    [SerializeField] private RuntimeAnimatorController _softballAnimatorController;

    [SerializeField] private SoftballPlayer _playerA;
    private RuntimeAnimatorController _playerAOriginalAnimatorController;
    [SerializeField] private SoftballPlayer _playerB;
    private RuntimeAnimatorController _playerBOriginalAnimatorController;

    [Header("Batter")]
    [SerializeField] private Transform _batterSpot;
    [SerializeField] private Transform _batterTarget;
    private SoftballPlayer _batter;

    [Header("Pitcher")]
    [SerializeField] private Transform _pitcherSpot;
    [SerializeField] private Transform _pitcherTarget;
    private SoftballPlayer _pitcher;

    [Header("Ball")]
    [SerializeField] private Transform _ball;
    public Transform Ball => _ball;
    [SerializeField] private GameObject _ballGraphic;
    [SerializeField] private TrailRenderer _ballTrail;
    [SerializeField] private ParticleSystem _ballHitFX;
    [SerializeField] private ParticleSystem _ballVanishFX;

    [Header("Bat")]
    [SerializeField] private Transform _bat;
    /// <summary>
    /// Local offset and rotation that seat the bat in the batter's hand after it is reparented.
    /// </summary>
    private Vector3 _batOffset = new Vector3(0.047f, 0.035f, 0.013f);
    private Vector3 _batRotation = new Vector3(-175.13f, 2.702f, -0.052f);

    [Header("UI Stuff")]
    [SerializeField] private Text _scoreLabel;
    [SerializeField] private Image[] _strikeIcons;

    [Header("Sofubarru")]
    [SerializeField] private int _scoreToWin = 3;
    [SerializeField] private float _batterTargetRadius = 10f;
    private Coroutine _softballGameCoroutine;
    [SerializeField] private Vector2 _batterSwingTimeRange = new Vector2(0.15f, 0.666f);
    /// <summary>
    /// Window along the batter spot's local z axis in which a swing connects; PlayBallCoroutine
    /// tests the ball against it.
    /// </summary>
    [SerializeField] private Vector2 _batterHitRange = new Vector2(-0.1f, 2f);
    [SerializeField] private Vector2 _batterBallSpeedRange = new Vector2(15f, 20f);
    [SerializeField] private Vector2 _pitcherBallSpeedRange = new Vector2(10f, 15f);
    private Tween _ballTween;
    private int _strikes;

    private void Start()
    {
        NewGame();
    }

    private void NewGame()
    {
        Debug.Log("Softball: New game.");
        // Captures the controllers before SwitchRoles replaces them, because EndGame needs them to
        // restore the players.
        _playerAOriginalAnimatorController = _playerA.Animator.runtimeAnimatorController;
        _playerBOriginalAnimatorController = _playerB.Animator.runtimeAnimatorController;
        _playerA.Score = _playerB.Score = 0;
        SwitchRoles();
        // Stops any running turn so two game loops never drive the same players.
        if (_softballGameCoroutine != null)
        {
            StopCoroutine(_softballGameCoroutine);
        }
        _softballGameCoroutine = StartCoroutine(PlayBallCoroutine());
    }

    private void EndGame()
    {
        Debug.Log("Softball: End game.");
        if (_softballGameCoroutine != null)
        {
            StopCoroutine(_softballGameCoroutine);
        }
        _softballGameCoroutine = null;
        // Kill(true) completes the tween first, so the ball ends at its landing point instead of
        // freezing mid-flight.
        _ballTween.Kill(true);
        ShowBall(false, true);
        _bat.gameObject.SetActive(false);
        _playerA.Animator.runtimeAnimatorController = _playerAOriginalAnimatorController;
        _playerA.Agent.enabled = true;
        _playerB.Animator.runtimeAnimatorController = _playerBOriginalAnimatorController;
        _playerB.Agent.enabled = true;
    }

    private void SwitchRoles()
    {
        _ballTrail.enabled = false;
        ShowBall(false, false);
        _bat.gameObject.SetActive(false);
        // Only the first call picks at random, and the swap below then flips that pick, so every
        // later call simply alternates pitcher and batter.
        if (_pitcher == null) _pitcher = Random.Range(0, 2) == 1 ? _playerA : _playerB;
        if (_pitcher == _playerA)
        {
            _pitcher = _playerB;
            _batter = _playerA;
        }
        else
        {
            _pitcher = _playerA;
            _batter = _playerB;
        }
        // Pitcher stuff
        _pitcher.Animator.runtimeAnimatorController = _softballAnimatorController;
        _pitcher.Animator.SetBool("bBatter", false);
        // Batter stuff
        _bat.SetParent(_batter.Hand);
        _bat.localPosition = _batOffset;
        _bat.localEulerAngles = _batRotation;
        _batter.Animator.runtimeAnimatorController = _softballAnimatorController;
        _batter.Animator.SetBool("bBatter", true);
        // Strikes belong to one batting turn, so they reset with each role swap.
        _strikes = 0;
        UpdateScoreboard();
    }

    private void GrabBall()
    {
        _ball.SetParent(_pitcher.Hand);
        // A zero local position puts the ball in the pitcher's hand; eulerAngles here is the world
        // rotation.
        _ball.localPosition = _ball.eulerAngles = Vector3.zero;
        ShowBall(true, true);
    }

    public void ShowBall(bool show, bool fx = true)
    {
        // Returns early when the graphic already matches, so the vanish effect plays only when a
        // visible ball is hidden.
        if (_ballGraphic.activeInHierarchy == show) return;
        _ballGraphic.SetActive(show);
        if (!show && fx)
        {
            _ballVanishFX.Play();
        }
    }

    private IEnumerator GetIntoPosition(SoftballPlayer player, Transform target)
    {
        player.Agent.enabled = true;
        // Waiting a frame after enabling the agent, and again after SetDestination, gives it time
        // to compute a path so remainingDistance reflects the new target.
        yield return new WaitForEndOfFrame();
        player.Agent.SetDestination(target.position);
        yield return new WaitForEndOfFrame();
        while (player.Agent.remainingDistance > player.Agent.stoppingDistance)
        {
            // Agent velocity in the player's local space drives the blend parameters, and
            // normalizing keeps them in -1..1; walking straight ahead gives z 1 and x 0.
            Vector3 velocity = player.Transform.InverseTransformDirection(player.Agent.velocity).normalized;
            player.Animator.SetFloat("fVerticalMovement", velocity.z, 1f, Time.deltaTime * 10f);
            player.Animator.SetFloat("fHorizontalMovement", velocity.x, 1f, Time.deltaTime * 10f);
            player.Animator.SetBool("bMoving", velocity.magnitude > 0.1f);
            yield return new WaitForEndOfFrame();
        }
        // Whichever player arrives hands the ball to the pitcher and shows the bat.
        GrabBall();
        _bat.gameObject.SetActive(true);
        // The agent is switched off so it stops moving the transform while the animations and the
        // rotate tween take over.
        player.Agent.enabled = false;
        player.Animator.SetFloat("fVerticalMovement", 0f);
        player.Animator.SetFloat("fHorizontalMovement", 0f);
        player.Animator.SetBool("bMoving", false);
        // SetSpeedBased turns 180 into a speed of 180 degrees per second, so a 90 degree turn
        // takes half a second.
        yield return player.Transform.DORotate(target.eulerAngles, 180f).SetSpeedBased().WaitForCompletion();
    }

    private IEnumerator PlayBallCoroutine()
    {
        Debug.Log("Move into position");
        Coroutine movepitcher = StartCoroutine(GetIntoPosition(_pitcher, _pitcherSpot));
        Coroutine moveBatter = StartCoroutine(GetIntoPosition(_batter, _batterSpot));
        // Both moves run in parallel, and the turn waits until both have finished.
        yield return movepitcher;
        yield return moveBatter;
        Debug.Log("PURAY BARRU");
        bool batterScoredThisTurn = false;
        while (_strikes < 3)
        {
            yield return new WaitForSeconds(Random.Range(1f, 3f));
            _pitcher.Animator.SetTrigger("tPitcherWindup");
            yield return new WaitForSeconds(Random.Range(0.25f, 0.75f));
            _pitcher.Animator.SetTrigger("tPitcherThrow");
            yield return new WaitForSeconds(0.2f);
            _ballTrail.enabled = true;
            _ball.SetParent(this.transform);
            Vector3 pos = _pitcherTarget.position;
            float dist = Vector3.Distance(_pitcherSpot.position, pos);
            // Flight time is distance over a random speed, so a 12 m pitch at 12 m/s takes 1 s.
            float time = dist / _pitcherBallSpeedRange.RandomRange();
            _ballTween = _ball.DOJump(pos, Random.Range(0.5f, 1f), 1, time).SetEase(Ease.Linear);
            yield return new WaitForSeconds(_batterSwingTimeRange.RandomRange());
            _batter.Animator.SetTrigger("tBatterSwing");
            yield return new WaitForSeconds(0.15f);
            // Measures how deep the ball sits in front of the batter spot 0.15 s after the swing
            // trigger; with the default range -0.1..2, a depth of 0.5 is a hit and a depth of 3 is
            // a strike.
            dist = _batterSpot.InverseTransformPoint(_ball.position).z;
            if (dist > _batterHitRange.x && dist < _batterHitRange.y)
            {
                _ballHitFX.Play();
                // Kill(false) leaves the ball where it is, so the hit tween starts from the ball's
                // current position.
                _ballTween.Kill(false);
                // Picks a landing point at random within a square of half-width
                // _batterTargetRadius around the batter target.
                pos = _batterTarget.position + 
                    new Vector3(Random.Range(-_batterTargetRadius, _batterTargetRadius), 0f, Random.Range(-_batterTargetRadius, _batterTargetRadius));
                dist = Vector3.Distance(_ball.position, pos);
                time = dist / _batterBallSpeedRange.RandomRange();
                _ballTween = _ball.DOJump(pos, Random.Range(1f, 4f), 1, time).SetEase(Ease.Linear).OnComplete(() =>
                {
                    ShowBall(false);
                });
                yield return new WaitForSeconds(0.5f);
                batterScoredThisTurn = true;
                _batter.Score++;
                UpdateScoreboard();
                // A win holds the celebration for five seconds, then EndGame stops this game
                // coroutine and restores the players.
                if (_batter.Score >= _scoreToWin)
                {
                    Debug.Log($"{_batter.Transform.gameObject.name} won!");
                    _batter.Animator.SetTrigger("tWinner");
                    _pitcher.Animator.SetTrigger("tLoser");
                    yield return new WaitForSeconds(5f);
                    EndGame();
                }
                else
                {
                    _batter.Animator.SetTrigger("tFistPump");
                    _pitcher.Animator.SetTrigger("tLoser");
                    yield return new WaitForSeconds(2f);
                    _pitcher.Animator.SetTrigger("tReset");
                    _batter.Animator.SetTrigger("tReset");
                }
            }
            else
            {
                _strikes++;
                UpdateScoreboard();
            }
            // Waits for the current flight, either the missed pitch or the batted ball, before the
            // ball goes back to the pitcher.
            yield return _ballTween.WaitForCompletion();
            _ballTrail.enabled = false;
            // A missed pitch is still visible when it lands, so it vanishes here; a batted ball is
            // already hidden by its OnComplete callback.
            if (_ballGraphic.activeInHierarchy)
            {
                _ballVanishFX.Play();
                yield return new WaitForEndOfFrame();
            }
            GrabBall();
            yield return new WaitForSeconds(1f);
        }
        _pitcher.Animator.SetTrigger("tFistPump");
        if (batterScoredThisTurn)
        {
            _batter.Animator.SetTrigger("tShrug");
        }
        else
        {
            _batter.Animator.SetTrigger("tLoser");
        }
        yield return new WaitForSeconds(3f);
        _pitcher.Animator.SetTrigger("tReset");
        _batter.Animator.SetTrigger("tReset");
        SwitchRoles();
        // Each turn ends by starting a fresh coroutine and storing it, so EndGame and NewGame can
        // still stop the loop that is running.
        _softballGameCoroutine = StartCoroutine(PlayBallCoroutine());
    }

    private void UpdateScoreboard()
    {
        _scoreLabel.text = $"{_playerA.Score} : {_playerB.Score}";
        for (int i = 0; i < _strikeIcons.Length; i++)
        {
            // Shows one icon per strike, so with two strikes icons 0 and 1 are on and the rest are
            // off.
            _strikeIcons[i].enabled = i < _strikes;
        }
    }

    private void OnDrawGizmos()
    {
        if (_batterTarget != null)
        {
            Gizmos.color = Color.red;
            Gizmos.DrawWireSphere(_batterTarget.position, _batterTargetRadius);
        }
        if (_pitcherTarget != null)
        {
            Gizmos.color = Color.blue;
            Gizmos.DrawWireSphere(_pitcherTarget.position, 0.5f);
        }
    }
}
