/*
 * Runs a two-NPC tennis match: StartRunningActivity adds an NPCTennis component to each connected
 * NPC, pairs them as opponents and starts a serve. HitBall arcs the ball with DOTween to a random
 * navigable point in the opponent's half and starts BallCoroutine, which gives the point against
 * that opponent if the ball lands before another HitBall replaces it. Score updates the UI and
 * reactions, then either starts the next serve or, at _maxScore, stops the activity, which removes
 * the components and makes it available again.
 */
using System.Collections;
using DG.Tweening;
using Temple.Extensions;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;

public class TennisActivity : IslandActivity
{
    [SerializeField] private RuntimeAnimatorController _tennisAnimController;

    /// <summary>
    /// Points needed to win, shared by all instances as a static.
    /// </summary>
    private static int _maxScore = 4;

    [Header("PlayArea Stuff")]
    [SerializeField] private ParticleSystem _confettiParticleSystem;
    [SerializeField] private Transform _tennisField;
    [SerializeField, Space(8)] private Transform _servePositionA;
    [SerializeField] private Transform _readyPositionA;
    [SerializeField] private Transform _servePositionB;
    [SerializeField] private Transform _readyPositionB;
    /// <summary>
    /// Centres of each half in _tennisField local space; with _playAreaRadius they define the
    /// landing zones.
    /// </summary>
    [SerializeField] private Vector3 _playAreaA = new Vector3(0f, 0f, -2.5f);
    [SerializeField] private Vector3 _playAreaB = new Vector3(0f, 0f, 2.5f);
    [SerializeField] private float _playAreaRadius = 3f;
    /// <summary>
    /// Flight duration in seconds picked per shot, not a speed.
    /// </summary>
    [SerializeField] private Vector2 _ballSpeed = new Vector2(1f, 1.5f);

    [Header("Ball Stuff")]
    [SerializeField] private Transform _ball;
    [SerializeField] private GameObject _ballGraphic;
    [SerializeField] private ParticleSystem _ballHitFX;
    [SerializeField] private ParticleSystem _ballVanishFX;

    [Header("UI Stuff")]
    [SerializeField] private Text _scoreLabel;
    [SerializeField] private UnityEngine.UI.Image _playerServeA;
    [SerializeField] private UnityEngine.UI.Image _playerServeB;
    
    [Header("Spectators")]
    [SerializeField] private SportSpectatorActivity _spectatorActivity;

    private NPCTennis _playerA;
    private NPCTennis _playerB;
    private NPCTennis _servingPlayer;
    private Coroutine _ballCoroutine;
    private bool _gameInProgress;

    public Transform Ball
    {
        get { return _ball; }
    }

    /// <summary>
    /// True while a shot is in flight.
    /// </summary>
    public bool BallInPlay
    {
        get { return _ballCoroutine != null; }
    }

    protected override void Awake()
    {
        // silent is true, so no poof plays when the scene loads.
        ShowBall(false, true);
        base.Awake();
    }

    /// <summary>
    /// Joining NPCs lose their agent; under two with no game the activity asks for priority, and a
    /// joiner during a running game makes NPC 0 shrug and leave. A second NPC starts the game after
    /// one second, and any NPC leaving stops a running game.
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
                else if (!_gameInProgress)
                {
                    // We have enough people, start after short delay
                    DelayedStartActivity(1);
                }
                else if (_gameInProgress)
                {
                    Debug.Log("Game already in progress!");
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
        _gameInProgress = false;
        StopAllCoroutines();
        if (_ballCoroutine != null) StopCoroutine(_ballCoroutine);
        _ballCoroutine = null;
        ShowBall(false);
        _playerA.LeaveGame();
        _playerB.LeaveGame();

        // Destroy takes effect at the end of the frame, so Score can still call Win and Lose on
        // these components right after StopActivity.
        Destroy(_playerA);
        Destroy(_playerB);

        base.StopActivity();
        SetAvailable(true);
        _spectatorActivity.SetActive(false, null);
    }

    public override void StartRunningActivity()
    {
        ActivityManager.Instance.RemovePrio(this);
        _gameInProgress = true;

        base.StartRunningActivity();

        ShowBall(false);

        // The NPC nearer ready position A becomes player A; hat slot 0 always goes to player A and
        // slot 1 to player B.
        if (Vector3.Distance(_connectedNPCs[0].transform.position, _readyPositionA.position) <
            Vector3.Distance(_connectedNPCs[1].transform.position, _readyPositionA.position))
        {
            _playerA = _connectedNPCs[0].gameObject.AddComponent<NPCTennis>();
            _playerB = _connectedNPCs[1].gameObject.AddComponent<NPCTennis>();

            _playerA.Setup(this, _connectedNPCs[0], _readyPositionA, _servePositionA, _playerB, _tennisAnimController);
            _playerB.Setup(this, _connectedNPCs[1], _readyPositionB, _servePositionB, _playerA, _tennisAnimController);

            _connectedNPCs[0].Wearables.AdjustToRequirements(Settings.HatsRequired[0]);
            _connectedNPCs[1].Wearables.AdjustToRequirements(Settings.HatsRequired[1]);
        }
        else
        {
            _playerA = _connectedNPCs[1].gameObject.AddComponent<NPCTennis>();
            _playerB = _connectedNPCs[0].gameObject.AddComponent<NPCTennis>();

            _playerA.Setup(this, _connectedNPCs[1], _readyPositionA, _servePositionA, _playerB, _tennisAnimController);
            _playerB.Setup(this, _connectedNPCs[0], _readyPositionB, _servePositionB, _playerA, _tennisAnimController);

            _connectedNPCs[0].Wearables.AdjustToRequirements(Settings.HatsRequired[1]);
            _connectedNPCs[1].Wearables.AdjustToRequirements(Settings.HatsRequired[0]);
        }

        // The integer Range excludes 2, so each player serves first with equal chance.
        _servingPlayer = Random.Range(0, 2) == 1 ? _playerA : _playerB;
        UpdateUI();
        StartCoroutine(_servingPlayer.ServeCoroutine());
        _spectatorActivity.SetActive(true, _ball);
    }

    /// <summary>
    /// Awards the point to whichever player is not loser. Example: at 3-2, a point lost by B makes
    /// it 4-2 and ends the match with A winning. Otherwise the winner cheers, the loser cries and
    /// gets ready, and _servingPlayer serves again; it is set only in StartRunningActivity.
    /// </summary>
    public void Score(NPCTennis loser)
    {
        AudioController.Play("TennisScored", transform.position+Vector3.up*2.5f);
        _confettiParticleSystem.Play();
        ShowBall(false);
        NPCTennis winner = loser == _playerA ? _playerB : _playerA;
        winner.Score++;
        UpdateUI();
        _spectatorActivity.Scored();

        if (_playerA.Score >= _maxScore || _playerB.Score >= _maxScore)
        {
            StopActivity();

            if (_playerA.Score >= _maxScore)
            {
                _playerA.Win();
                _playerB.Lose();
            }
            else
            {
                _playerA.Lose();
                _playerB.Win();
            }
        }
        else
        {
            if (loser == _playerA)
            {
                _playerB.Cheer();
                _playerA.Cry();
            }
            else
            {
                _playerA.Cheer();
                _playerB.Cry();
            }
            loser.GetReady();
            StartCoroutine(_servingPlayer.ServeCoroutine());
        }
    }

    public void ShowBall(bool show, bool silent = false)
    {
        // Sets the graphic on every call; the poof sound and effect play on any hide unless
        // silent.
        _ballGraphic.SetActive(show);

        if (!silent && !show)
        {
            AudioController.Play("VanishPoof", _ball.position);
            _ballVanishFX.Play();
        }
    }

    public void HitBall(NPCTennis hitter)
    {
        AudioController.Play("TennisHit", _ball.position);
        _ballHitFX.Play();
        // The target is always the opponent of hitter, and the landing point is drawn from that
        // opponent's half. Any earlier shot's coroutine is stopped first, so only one flight can
        // score.
        NPCTennis target = hitter == _playerA ? _playerB : _playerA;
        Vector3 pos = GetRandomNavPosition(_tennisField.TransformPoint(hitter == _playerA ? _playAreaB : _playAreaA));
        if (_ballCoroutine != null) StopCoroutine(_ballCoroutine);
        _ballCoroutine = StartCoroutine(BallCoroutine(target, pos));
    }

    private IEnumerator BallCoroutine(NPCTennis targetPlayer, Vector3 pos)
    {
        _ball.DOKill();
        targetPlayer.ChaseBall(pos);
        // The duration comes from _ballSpeed, so a flight takes 1 to 1.5 s by default, whatever
        // the distance.
        yield return _ball.DOJump(pos, Random.Range(1f, 2f), 1, _ballSpeed.RandomRange()).SetEase(Ease.InCirc).WaitForCompletion();
        yield return new WaitForSeconds(0.1f);
        // No later HitBall stopped this coroutine, so the ball landed and targetPlayer loses the
        // point; the reference is cleared first so BallInPlay reads false.
        _ballCoroutine = null;
        Score(targetPlayer);
    }

    private Vector3 GetRandomNavPosition(Vector3 pos)
    {
        // Offsets pos by up to _playAreaRadius on x and z, then snaps to the nearest NavMesh point
        // within radius plus one using area mask 8; if none is found, the raw offset point is
        // returned.
        Vector3 target = pos + new Vector3(Random.Range(-_playAreaRadius, _playAreaRadius), 0, Random.Range(-_playAreaRadius, _playAreaRadius));
        NavMeshHit hit;

        if (NavMesh.SamplePosition(target, out hit, _playAreaRadius + 1, 8))
        {
            target = hit.position;
        }

        return target;
    }

    private void UpdateUI()
    {
        // Shows player A's score first, e.g. "2 - 1", and lights only the serve marker of the
        // serving player.
        _scoreLabel.text = string.Format("{0} - {1}", _playerA.Score, _playerB.Score);
        _playerServeA.enabled = _servingPlayer == _playerA;
        _playerServeB.enabled = _servingPlayer == _playerB;
    }

    private void OnDrawGizmosSelected()
    {
        // Red marks half A and blue half B, each drawn at _playAreaRadius.
        if (_tennisField != null)
        {
            Gizmos.color = Color.red;
            Gizmos.DrawSphere(_tennisField.TransformPoint(_playAreaA), _playAreaRadius);
            Gizmos.color = Color.blue;
            Gizmos.DrawSphere(_tennisField.TransformPoint(_playAreaB), _playAreaRadius);
        }
    }
}
