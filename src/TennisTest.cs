/*
 * Referees a tennis rally between two TennisTestPlayer components and owns the shared ball.
 * NewGame picks a random server and starts that player's ServeCoroutine. Every hit calls HitBall,
 * which aims the ball into the opposite play area and restarts BallCoroutine. A ball that finishes
 * its flight without being returned ends in Score, which gives a point only to the server and
 * otherwise passes the serve to the other player.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;

public class TennisTest : MonoBehaviour
{
    [Header("PlayArea Stuff")]
    [SerializeField] private Transform _tennisField;
    [SerializeField] private Vector3 _playAreaA = new Vector3(0f, 0f, -2.5f);
    [SerializeField] private Vector3 _playAreaB = new Vector3(0f, 0f, 2.5f);
    [SerializeField] private float _playAreaRadius = 3f;
    [Header("Players")]
    [SerializeField] private TennisTestPlayer _playerA;
    [SerializeField] private TennisTestPlayer _playerB;
    private TennisTestPlayer _servingPlayer;
    [Header("Ball Stuff")]
    [SerializeField] private Transform _ball;
    public Transform Ball => _ball;
    [SerializeField] private GameObject _ballGraphic;
    [SerializeField] private ParticleSystem _ballHitFX;
    [SerializeField] private ParticleSystem _ballVanishFX;
    [Header("UI Stuff")]
    [SerializeField] private Text _scoreLabel;
    [SerializeField] private Image _playerServeA;
    [SerializeField] private Image _playerServeB;
    private Coroutine _ballCoroutine;
    /// <summary>
    /// True only while a ball flight is running; players read it to decide whether to track and hit
    /// the ball.
    /// </summary>
    public bool BallInPlay => _ballCoroutine != null;

    private void Awake()
    {
        NewGame();
    }

    private void NewGame()
    {
        Debug.Log("= NEW TENNIS GAEM! =");
        ShowBall(false);
        _servingPlayer = Random.Range(0, 2) == 1 ? _playerA : _playerB;
        _playerA.StartGame(this);
        _playerB.StartGame(this);
        UpdateUI();
        StartCoroutine(_servingPlayer.ServeCoroutine());
    }

    public void ShowBall(bool show)
    {
        _ballGraphic.SetActive(show);
        if (!show)
        {
            _ballVanishFX.Play();
        }
    }

    public void HitBall(TennisTestPlayer hitter)
    {
        _ballHitFX.Play();
        TennisTestPlayer targetPlayer = hitter == _playerA ? _playerB : _playerA;
        // A hit from player A is aimed around play area B and the reverse, with both areas placed
        // relative to the field transform.
        Vector3 pos = GetRandomNavPosition(
            _tennisField.TransformPoint(hitter == _playerA ? _playAreaB : _playAreaA));
        // Stopping the previous flight means that only a shot nobody returns ever reaches Score.
        if (_ballCoroutine != null)
        {
            StopCoroutine(_ballCoroutine);
        }
        _ballCoroutine = StartCoroutine(BallCoroutine(targetPlayer, pos));
    }

    public void Score(TennisTestPlayer loser)
    {
        ShowBall(false);
        // Points go only to the server: if A serves and B misses, A scores and serves again; if A
        // misses, nobody scores and B serves.
        if (loser != _servingPlayer)
        {
            _servingPlayer.Score++;
        }
        else
        {
            _servingPlayer = loser == _playerA ? _playerB : _playerA;
        }
        UpdateUI();
        loser.GetReady();
        StartCoroutine(_servingPlayer.ServeCoroutine());
    }

    private void UpdateUI()
    {
        _scoreLabel.text = $"{_playerA.Score} - {_playerB.Score}";
        _playerServeA.enabled = _servingPlayer == _playerA;
        _playerServeB.enabled = _servingPlayer == _playerB;
    }

    private IEnumerator BallCoroutine(TennisTestPlayer targetPlayer, Vector3 pos)
    {
        // Kills any tween still running on the ball, such as the serve toss, before the new jump
        // takes over.
        _ball.DOKill();
        targetPlayer.ChaseBall(pos);
        yield return _ball.DOJump(pos, Random.Range(1f, 2f), Random.Range(1, 3), Random.Range(1f, 1.5f))
            .SetEase(Ease.Linear).WaitForCompletion();
        yield return new WaitForSeconds(0.1f);
        _ballCoroutine = null;
        // Reaching this line means targetPlayer did not return the ball in time, so they lose the
        // rally.
        Score(targetPlayer);
    }

    private Vector3 GetRandomNavPosition(Vector3 pos)
    {
        // Adds a random offset within a square of plus or minus _playAreaRadius. NavMesh sampling
        // then snaps the point to the nearest mesh position within the radius plus 1, and the raw
        // point is kept if nothing is found.
        Vector3 navPos = pos + new Vector3(Random.Range(-_playAreaRadius, _playAreaRadius), 0f, Random.Range(-_playAreaRadius, _playAreaRadius));
        NavMeshHit navHit;
        if (NavMesh.SamplePosition(navPos, out navHit, _playAreaRadius + 1f, 8))
        {
            navPos = navHit.position;
        }
        return navPos;
    }

    private void OnDrawGizmosSelected()
    {
        if (_tennisField != null)
        {
            Gizmos.color = Color.red;
            Gizmos.DrawWireSphere(_tennisField.TransformPoint(_playAreaA), _playAreaRadius);
            Gizmos.color = Color.blue;
            Gizmos.DrawWireSphere(_tennisField.TransformPoint(_playAreaB), _playAreaRadius);
        }
    }
}
