/*
 * Runs an endless loop that picks a random speaker, animates them as talking, and turns every
 * other speaker into a listener aimed at the talker's head. OnEnable seeds each speaker and starts
 * TalkCoroutine, and OnDisable stops it, so toggling the component restarts the meeting.
 * SetNextSpeaker moves the shared speech bubble and reparents the speech object onto the chosen
 * head, so both follow whoever spoke last.
 */
using System.Collections;
using UnityEngine;
using DG.Tweening;
using Temple.Extensions;

public class AAMeetingTest : MonoBehaviour
{
    [System.Serializable]
    public class Speaker
    {
        [SerializeField] private HumanoidLookAt _lookAt;
        public HumanoidLookAt LookAt => _lookAt;
        [SerializeField] private Animator _animator;
        public Animator Animator => _animator;
        public int Sober { get; set; }
    }

    [SerializeField] private Speaker[] _speakers;
    private Speaker _currentSpeaker;
    private Coroutine _talkCoroutine;
    [SerializeField] private Transform _speechThingy;
    [SerializeField] private Transform _speechBubble;
    [SerializeField] private bool _sitting = false;
    [SerializeField] private Vector2 _speakTimeRange = new Vector2(1f, 5f);

    private void OnEnable()
    {
        foreach (var s in _speakers)
        {
            // Integer Random.Range excludes the maximum, so Sober lands between 1 and 9.
            s.Sober = Random.Range(1, 10);
            s.Animator.SetBool("bSitting", _sitting);
        }
        _talkCoroutine = StartCoroutine(TalkCoroutine());
    }

    private void OnDisable()
    {
        if (_talkCoroutine != null)
        {
            StopCoroutine(_talkCoroutine);
        }
        _talkCoroutine = null;
    }

    private IEnumerator TalkCoroutine()
    {
        Debug.Log("= NEW AA MEETING ==");
        while (true)
        {
            SetNextSpeaker();
            // Holds the current speaker for a duration taken from _speakTimeRange through the
            // RandomRange extension.
            yield return new WaitForSeconds(_speakTimeRange.RandomRange());
            yield return new WaitForEndOfFrame();
        }
    }

    private void SetNextSpeaker()
    {
        // Any speaker can be drawn, including the one already talking; an empty array makes this
        // index lookup throw.
        _currentSpeaker = _speakers[Random.Range(0, _speakers.Length)];
        _currentSpeaker.Animator.SetBool("bTalking", true);
        _currentSpeaker.Animator.SetBool("bListening", false);
        _speechBubble.position = _currentSpeaker.LookAt.Head.TransformPoint(new Vector3(0f, 0.15f, 0f));
        // From() reverses the tween, so the bubble grows from zero up to its current scale.
        _speechBubble.DOScale(Vector3.zero, 0.35f).SetEase(Ease.OutBack).From();
        _speechThingy.position = _currentSpeaker.LookAt.Head.TransformPoint(new Vector3(0f, 0.15f, 0.35f));
        _speechThingy.parent = _currentSpeaker.LookAt.Head;
        _speechThingy.localEulerAngles = new Vector3(0f, -90f, 0f);
        for (int i = 0; i < _speakers.Length; i++)
        {
            if (_speakers[i] != _currentSpeaker)
            {
                _speakers[i].LookAt.Target = _currentSpeaker.LookAt.Head;
                _speakers[i].Animator.SetBool("bListening", true);
                _speakers[i].Animator.SetBool("bTalking", false);
            }
        }
    }
}
