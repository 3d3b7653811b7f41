/*
 * Loops a small nudge animation while enabled. The transform moves and rotates out by fixed
 * offsets over _inTime, then returns to its rest pose over _outTime, and the cycle repeats. The
 * rest pose is captured once in Awake, and each OnEnable resets the transform to it and rebuilds
 * the sequence, so a loop cut off by disabling leaves no drift.
 */
using System;
using UnityEngine;
using DG.Tweening;

public class PolaroidArrowAnimator : MonoBehaviour
{
    #region Serializable
    [SerializeField]
    private Vector2 _positionOffset;

    [SerializeField]
    private float _rotationOffset;

    [SerializeField]
    [Space]
    private float _maxDelay;

    [SerializeField]
    private float _inTime;

    [SerializeField]
    private float _outTime;

    [SerializeField]
    [Space]
    private Ease inEase;

    [SerializeField]
    private Ease outEase;
    #endregion

    #region Private Members
    private Vector3 startPosition;
    private Vector3 startRotation;
    private Sequence _sequence;
    #endregion

    #region MonoBehaviour Members

    private void Awake()
    {
        startPosition = transform.localPosition;
        startRotation = transform.localEulerAngles;
    }

    private void OnEnable()
    {
        transform.localPosition = startPosition;
        transform.localEulerAngles = startRotation;

        KillSequence();
        _sequence = DOTween.Sequence();
        _sequence.SetId(GetInstanceID());

        // Delays the first cycle by a random 0 to _maxDelay seconds, so arrows enabled at the same
        // moment start at different times.
        _sequence.SetDelay(UnityEngine.Random.Range(0f, _maxDelay));
        _sequence.Append(transform.DOLocalMove(startPosition + (Vector3)_positionOffset, _inTime).SetEase(inEase));
        _sequence.Join(transform.DOLocalRotate(startRotation + Vector3.forward * _rotationOffset, _inTime).SetEase(inEase));
        _sequence.Append(transform.DOLocalMove(startPosition, _outTime).SetEase(outEase));
        _sequence.Join(transform.DOLocalRotate(startRotation, _outTime).SetEase(outEase));

        _sequence.OnComplete(() =>
        {
            // Passing false skips the delay when rewinding, so only the first cycle is delayed and
            // later cycles run back to back.
            _sequence.Rewind(false);
            Animate();
        });
    }

    private void Animate()
    {
        _sequence.Play();
    }

    private void OnDisable()
    {
        KillSequence();
    }

    #endregion

    #region Private Members
    private void KillSequence()
    {
        if (_sequence != null)
        {
            _sequence.Kill();
            _sequence = null;
        }
    }
    #endregion
}
