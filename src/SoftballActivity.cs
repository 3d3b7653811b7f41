/*
 * Runs a two-NPC softball game: StartRunningActivity wraps the first two connected NPCs in
 * SoftballPlayer objects, assigns pitcher and batter through SwitchRoles and starts
 * PlayBallCoroutine. That coroutine walks both players to their spots, then pitches until the
 * batter has three strikes, scoring each ball whose depth at the batter spot falls inside
 * _batterHitRange, before swapping roles and restarting itself. Roles, strikes, the ball tween and
 * the game flag are shared between the coroutine, the scoreboard and StopActivity, which halts
 * every coroutine and restores the mitt and both players. A SportSpectatorActivity is switched on
 * with the ball as its focus and told about each score.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using Temple.Extensions;

public class SoftballActivity : IslandActivity
{
    /// <summary>
    /// A batter whose score reaches this value ends the whole activity; with the default of 3, a
    /// batter's third hit wins.
    /// </summary>
    [Header("Sofubarru")]
    [SerializeField] private int _scoreToWin = 3;

    /// <summary>
    /// Half-width of the square around _batterTarget where hit balls land; x and z are offset
    /// independently, so the corners lie farther out than this value.
    /// </summary>
    [SerializeField] private float _batterTargetRadius = 10;
    /// <summary>
    /// Delay in seconds, picked per pitch, from the ball's release to the swing trigger.
    /// </summary>
    [SerializeField] private Vector2 _batterSwingTimeRange = new Vector2(0.15f, 0.666f);
    /// <summary>
    /// Open interval on the ball's local z relative to _batterSpot, sampled 0.15 s after the swing,
    /// that counts as a hit.
    /// </summary>
    [SerializeField] private Vector2 _batterHitRange = new Vector2(-0.1f, 2f);

    /// <summary>
    /// Speeds in units per second; a flight's duration is its distance divided by a value picked
    /// from the matching range.
    /// </summary>
    [SerializeField] private Vector2 _batterBallSpeedRange = new Vector2(15, 20);
    [SerializeField] private Vector2 _pitcherBallSpeedRange = new Vector2(10, 15);

    [SerializeField] private bool _showStrikeIcons = true;

    private bool _gameInProgress;
    [SerializeField] private RuntimeAnimatorController _softballAnimatorController;
    [SerializeField] private SoftballPlayer _playerA;
    [SerializeField] private SoftballPlayer _playerB;
    [SerializeField] private SportSpectatorActivity _spectatorActivity;
    [SerializeField] private ParticleSystem _confettiParticleSystem;

    [Header("Batter")] [SerializeField] private Transform _batterSpot;
    [SerializeField] private Transform _batterTarget;
    private SoftballPlayer _batter;

    [Header("Pitcher")]
    [SerializeField] private Transform _pitcherSpot;
    [SerializeField] private Transform _pitcherTarget;
    private SoftballPlayer _pitcher;

    [Header("Ball")]
    [SerializeField] private Transform _ball;
    [SerializeField] private GameObject _ballGraphic;
    [SerializeField] private TrailRenderer _ballTrail;
    [SerializeField] private ParticleSystem _ballHitFX;
    [SerializeField] private ParticleSystem _ballVanishFX;

    [Header("Mitt")]
    [SerializeField] private Transform _pitcherMitt;
    /// <summary>
    /// Captured in Awake so StopActivity can put the mitt back where the scene placed it.
    /// </summary>
    private Vector3 _pitcherMittStartPosition;
    private Quaternion _pitcherMittStartRotation;

    [Header("UI Stuff")]
    [SerializeField] private Text _scoreLabelA;
    [SerializeField] private Text _scoreLabelB;
    [SerializeField] private GameObject _strikeIconHolder;
    [SerializeField] private Image[] _strikeIcons;

    private Coroutine _softballGameCoroutine;
    private Tween _ballTween;

    /// <summary>
    /// Strikes of the current batter; reset only by SwitchRoles and read by UpdateScoreboard for
    /// the icons.
    /// </summary>
    private int _strikes;

    public Transform Ball
    {
        get { return _ball; }
    }

    protected override void Awake()
    {
        // Hides the ball without the vanish effect or sound, and records the mitt pose before it
        // is ever reparented to a pitcher.
        ShowBall(false, false);
        _pitcherMittStartPosition = _pitcherMitt.position;
        _pitcherMittStartRotation = _pitcherMitt.rotation;
        _strikeIconHolder.SetActive(false);
        base.Awake();
    }

    public override void StartRunningActivity()
    {
        _gameInProgress = true;
        // With both players present, the game no longer asks ActivityManager for priority.
        ActivityManager.Instance.RemovePrio(this);
        base.StartRunningActivity();
        _spectatorActivity.SetActive(true, _ball);

        AudioController.Play("SoftballOrgan", _pitcherSpot.TransformPoint(Vector3.up * 3));

        // Player A always wraps connected NPC 0 and player B NPC 1; SwitchRoles relies on this
        // pairing when choosing hats.
        _playerA = new SoftballPlayer(_connectedNPCs[0], _softballAnimatorController);
        _playerB = new SoftballPlayer(_connectedNPCs[1], _softballAnimatorController);

        // Pre-assigns the pitcher that SwitchRoles will swap away from. Example: if A stands 3
        // units from the pitcher spot and 8 from the batter spot, _pitcher becomes B, SwitchRoles
        // flips it, and A pitches first.
        if (Vector3.Distance(_playerA.Transform.position, _pitcherSpot.position) <
            Vector3.Distance(_playerA.Transform.position, _batterSpot.position))
        {
            _pitcher = _playerB;
        }
        else
        {
            _pitcher = _playerA;
        }

        UpdateScoreboard();
        if (_showStrikeIcons) _strikeIconHolder.SetActive(true);
        SwitchRoles();

        // Only when a game coroutine has been started before are all coroutines stopped, so two
        // PlayBallCoroutine loops do not run together.
        if(_softballGameCoroutine != null) StopAllCoroutines();
        _softballGameCoroutine = StartCoroutine(PlayBallCoroutine());
    }

    /// <summary>
    /// Swaps pitcher and batter, moves the mitt to the new pitcher's hand, hides that pitcher's
    /// left hand, dresses both NPCs and clears the strikes.
    /// </summary>
    private void SwitchRoles()
    {
        _ballTrail.enabled = false;
        ShowBall(false, false);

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

        // The mitt is parented to the hand's parent rather than the hand itself, then matched to
        // the hand's pose, and the real left hand is scaled to zero so only the mitt shows.
        _pitcherMitt.parent = _pitcher.LeftHand.parent;
        _pitcherMitt.position = _pitcher.LeftHand.position;
        _pitcherMitt.rotation = _pitcher.LeftHand.rotation;
        _pitcher.LeftHand.localScale = Vector3.zero;
        _batter.LeftHand.localScale = Vector3.one;

        _connectedNPCs[0].Wearables.RevertBack();
        // Hat requirement slots: NPC 0 uses slot 0 when pitching and 1 when batting, NPC 1 uses
        // slot 2 when pitching and 3 when batting.
        _connectedNPCs[0].Wearables.AdjustToRequirements(Settings.HatsRequired[_playerA == _pitcher ? 0 : 1]);

        _connectedNPCs[1].Wearables.RevertBack();
        _connectedNPCs[1].Wearables.AdjustToRequirements(Settings.HatsRequired[_playerB == _pitcher ? 2 : 3]);

        _pitcher.Animation.Animator.SetBool("bBatter", false);
        _batter.Animation.Animator.SetBool("bBatter", true);

        // A new batter starts with no strikes; the scoreboard refresh also turns the strike icons
        // off.
        _strikes = 0;
        UpdateScoreboard();
    }

    /// <summary>
    /// Attaches the ball to the pitcher's right hand at zero local position; the chained assignment
    /// sets localPosition first and then the world eulerAngles to zero.
    /// </summary>
    private void GrabBall()
    {
        _ball.parent = _pitcher.RightHand;
        _ball.eulerAngles = _ball.localPosition = Vector3.zero;
        ShowBall(true);
    }

    public void ShowBall(bool show, bool fx = true)
    {
        // Returns early when the graphic already has the requested state, so hiding an already
        // hidden ball plays no poof; the effect and sound only play on a change from visible to
        // hidden with fx true.
        if (_ballGraphic.activeInHierarchy == show) return;

        _ballGraphic.SetActive(show);

        if (!show && fx)
        {
            _ballVanishFX.Play();
            AudioController.Play("VanishPoof", _ball.position);
        }
    }

    /// <summary>
    /// Walks a player to a target with the NavMeshAgent, then turns the agent off and finishes with
    /// a short DOTween hop and rotation so the player ends exactly on the target's position and
    /// facing.
    /// </summary>
    private IEnumerator GetIntoPosition(SoftballPlayer player, Transform target)
    {
        player.Agent.enabled = true;
        // The agent gets a frame after being enabled before a destination is set.
        yield return new WaitForEndOfFrame();
        player.Movement.GoToDestination(target.position);
        // The one-second wait lets the agent get under way before remainingDistance is polled
        // against the 0.1 stopping distance set by SoftballPlayer.
        yield return new WaitForSeconds(1);
        while (player.Agent.remainingDistance > player.Agent.stoppingDistance) yield return new WaitForEndOfFrame();
        // Disabled so the agent does not fight the tweens that follow.
        player.Agent.enabled = false;

        yield return new WaitForEndOfFrame();
        player.Transform.DOJump(target.position, 0.25f, 1, 0.5f);
        // Jump and rotation both last 0.5 s; the coroutine waits on the rotation only.
        yield return player.Transform.DORotate(target.eulerAngles, 0.5f).WaitForCompletion();
    }

    private IEnumerator PlayBallCoroutine()
    {
        // Both players walk at once; the pitcher picks up the ball as soon as they arrive, even
        // while the batter is still walking.
        Coroutine movepitcher = StartCoroutine(GetIntoPosition(_pitcher, _pitcherSpot));
        Coroutine moveBatter = StartCoroutine(GetIntoPosition(_batter, _batterSpot));
        yield return movepitcher;

        GrabBall();

        yield return moveBatter;

        yield return new WaitForSeconds(1);

        bool batterScoredThisTurn = false;

        // One pass per pitch. A hit ends the turn only if it wins the game; otherwise only the
        // third strike does.
        while (_strikes < 3)
        {
            yield return new WaitForSeconds(Random.Range(1f, 3f));
            _pitcher.Animation.Animator.SetTrigger("tPitcherWindup");

            yield return new WaitForSeconds(Random.Range(0.25f, 0.75f));
            _pitcher.Animation.Animator.SetTrigger("tPitcherThrow");
            AudioController.Play("SoftballThrow", _pitcher.Transform.position);

            yield return new WaitForSeconds(0.2f);
            _ballTrail.enabled = true;
            // Reparenting to the activity frees the ball from the pitcher's hand so the tween
            // moves it in world space.
            _ball.parent = transform;

            Vector3 pos = _pitcherTarget.position;
            float dist = Vector3.Distance(_pitcherSpot.position, pos);
            // Example: 12 units to the target at a picked speed of 12 gives a 1 s flight.
            float time = dist / _pitcherBallSpeedRange.RandomRange();
            _ballTween = _ball.DOJump(pos, Random.Range(0.5f, 1f), 1, time).SetEase(Ease.InCirc);
            // The hit check runs 0.15 s after the swing, so between 0.3 s and about 0.82 s after
            // release with the default swing range.
            yield return new WaitForSeconds(_batterSwingTimeRange.RandomRange());
            _batter.Animation.Animator.SetTrigger("tBatterSwing");
            AudioController.Play("SoftballSwing", _batter.Transform.position);

            yield return new WaitForSeconds(0.15f);
            // dist is reused for the ball's depth along the batter spot's forward axis. With the
            // default range, a z of 1.0 is a hit and 2.5 or -0.2 is a strike.
            dist = _batterSpot.InverseTransformPoint(_ball.position).z;
            if (dist > _batterHitRange.x && dist < _batterHitRange.y)
            {
                _ballHitFX.Play();
                AudioController.Play("SoftballHit", _ball.position);
                // The pitch tween is killed so the hit jump starts from wherever the ball is now.
                _ballTween.Kill();
                pos = _batterTarget.position + new Vector3(Random.Range(-_batterTargetRadius, _batterTargetRadius), 0, Random.Range(-_batterTargetRadius, _batterTargetRadius));
                dist = Vector3.Distance(_ball.position, pos);
                time = dist / _batterBallSpeedRange.RandomRange();
                // The hit ball vanishes with its effect when it lands.
                _ballTween = _ball.DOJump(pos, Random.Range(1f, 4f), 1, time).SetEase(Ease.InCirc).OnComplete(()=>{ShowBall(false); });

                yield return new WaitForSeconds(0.5f);

                batterScoredThisTurn = true;
                _batter.Score++;
                _confettiParticleSystem.Play();

                AudioController.Play("SoftballScored", _pitcherSpot.TransformPoint(Vector3.up*3));
                AudioController.Play("ConfettiPop", _confettiParticleSystem.transform.position);

                UpdateScoreboard();
                _spectatorActivity.Scored();

                // Reaching _scoreToWin ends everything: after the five-second celebration,
                // StopActivity stops all coroutines on this object, this one included.
                if (_batter.Score >= _scoreToWin)
                {
                    _batter.Animation.Winning();
                    _pitcher.Animation.Losing();
                    yield return new WaitForSeconds(5);
                    StopActivity();
                }
                else
                {
                    _batter.Animation.FistPump();
                    _pitcher.Animation.Losing();
                    yield return new WaitForSeconds(3);
                    _pitcher.Animation.Animator.SetTrigger("tReset");
                    _batter.Animation.Animator.SetTrigger("tReset");
                }
            }
            else
            {
                // A miss counts a strike, and the pitch tween is left to finish at the pitcher
                // target.
                _strikes++;
                UpdateScoreboard();
            }

            // Waits on whichever tween is current: the pitch after a strike, or the hit flight
            // after a score.
            yield return _ballTween.WaitForCompletion();

            _ballTrail.enabled = false;
            // After a strike the ball is still visible at the target and is hidden here; after a
            // hit, OnComplete has already hidden it.
            if (_ballGraphic.activeInHierarchy)
            {
                ShowBall(false);
                // Hiding here and re-showing in GrabBall fall on separate frames.
                yield return new WaitForEndOfFrame();
            }
            GrabBall();
            yield return new WaitForSeconds(1);
        }

        // Three strikes end the turn: spectators cheer, the pitcher celebrates, and the batter
        // shrugs if they scored at least once this turn or plays the losing animation if not.
        _spectatorActivity.Scored();
        _pitcher.Animation.FistPump();
        
        if (batterScoredThisTurn)
        {
            _batter.Animation.Shrug();
        }
        else
        {
            _batter.Animation.Losing();
        }

        yield return new WaitForSeconds(3);
        _pitcher.Animation.Animator.SetTrigger("tReset");
        _batter.Animation.Animator.SetTrigger("tReset");

        // Roles swap and a fresh coroutine replaces the stored reference; this one ends right
        // after starting it.
        SwitchRoles();
        _softballGameCoroutine = StartCoroutine(PlayBallCoroutine());
    }

    private void UpdateScoreboard()
    {
        // Icon c is shown while c is below _strikes; with two strikes, icons 0 and 1 are on and
        // the rest are off.
        _scoreLabelA.text = _playerA.Score.ToString();
        _scoreLabelB.text = _playerB.Score.ToString();
        for (int c = 0; c < _strikeIcons.Length; c++)
        {
            _strikeIcons[c].enabled = c < _strikes;
        }
    }

    private void OnDrawGizmosSelected()
    {
        // Red shows the landing spread around _batterTarget and blue marks the pitch target.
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

    protected override void OnDrawGizmos()
    {
        Gizmos.DrawIcon(transform.TransformPoint(Vector3.up * 2.5f), "SoftballActivity Icon.png");
    }

    /// <summary>
    /// While the activity is available, a joining NPC has its agent switched off. With under two
    /// NPCs and no game, the activity asks for priority; if a game is running, connected NPC 0
    /// shrugs and is detached and the joiner's agent comes back on. With two or more and no game,
    /// the game starts after a one-second delay. Any NPC leaving stops a running game before the
    /// base handling.
    /// </summary>
    protected override void UpdateBehaviour(IslandNPC npc, bool added)
    {
        if (_currentPhase != Phase.Unavailable)
        {
            if (added)
            {
                npc.Movement.Agent.enabled = false;

                if (_connectedNPCs.Count < 2)
                {
                    if (!_gameInProgress)
                    {
                        ActivityManager.Instance.AddPrio(this);
                    }
                    else
                    {
                        _connectedNPCs[0].Animation.Shrug();
                        _connectedNPCs[0].Attachment.DisconnectFromAttachment(false);
                        npc.Movement.Agent.enabled = true;
                    }
                }
                else
                {
                    if (!_gameInProgress)
                    {
                        DelayedStartActivity(1);
                    }
                }
            }
            else
            {
                if (_gameInProgress) StopActivity();
                base.UpdateBehaviour(npc, added);
            }
        }
        else
        {
            base.UpdateBehaviour(npc, added);
        }
    }

    protected override void StopActivity()
    {
        AudioController.Stop("SoftballOrgan");
        // Coroutines stop first, so PlayBallCoroutine cannot move the ball or players after the
        // reset below.
        StopAllCoroutines();
        _softballGameCoroutine = null;
        // Kill(true) completes the tween, so a hit tween's OnComplete hides the ball and the
        // following ShowBall does nothing.
        _ballTween?.Kill(true);

        ShowBall(false);

        _pitcherMitt.parent = transform;
        _pitcherMitt.position = _pitcherMittStartPosition;
        _pitcherMitt.rotation = _pitcherMittStartRotation;

        // Each player gets back their stopping distance, animator controller and left-hand scale.
        _playerA.Quit();
        _playerB.Quit();

        _strikeIconHolder.SetActive(false);
        _gameInProgress = false;
        base.StopActivity();
        SetAvailable(true);
        _spectatorActivity.SetActive(false, null);
    }

    [System.Serializable]
    public class SoftballPlayer
    {
        [SerializeField] private Transform _transform;
        [SerializeField] private NPCMovement _movement;
        [SerializeField] private NavMeshAgent _agent;
        private float _agentOriginalStoppingDistance;

        [SerializeField] private NPCAnimator _animation;
        private RuntimeAnimatorController _animatorOriginalAC;

        [SerializeField] private Transform _rightHand;
        [SerializeField] private Transform _leftHand;

        public SoftballPlayer(IslandNPC npc, RuntimeAnimatorController softballAnimatorController)
        {
            _transform = npc.transform;
            _movement = npc.Movement;
            _agent = npc.Movement.Agent;
            _agentOriginalStoppingDistance = _agent.stoppingDistance;
            // A tight stopping distance makes GetIntoPosition walk the NPC right up to its spot
            // before the final hop.
            _agent.stoppingDistance = 0.1f;

            _animation = npc.Animation;
            _animatorOriginalAC = _animation.Animator.runtimeAnimatorController;
            _animation.Animator.runtimeAnimatorController = softballAnimatorController;

            _rightHand = npc.HandRight;
            _leftHand = npc.HandLeft;
            Score = 0;
        }

        public Transform Transform
        {
            get { return _transform; }
        }

        public NPCMovement Movement
        {
            get { return _movement; }
        }

        public NavMeshAgent Agent
        {
            get { return _agent; }
        }

        public NPCAnimator Animation
        {
            get { return _animation; }
        }

        public int Score { get; set; }

        public Transform RightHand
        {
            get { return _rightHand; }
        }

        public Transform LeftHand
        {
            get { return _leftHand; }
        }

        public void Quit()
        {
            _agent.stoppingDistance = _agentOriginalStoppingDistance;
            _animation.Animator.runtimeAnimatorController = _animatorOriginalAC;
            // Shows the left hand again, which SwitchRoles scaled to zero while this player
            // pitched.
            _leftHand.localScale = Vector3.one;
        }
    }
}
