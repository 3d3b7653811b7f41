/*
 * Drives a clickable mountain that swells with each poke and then bursts. Clicks raise _charge and
 * restart a short timer. When the timer expires, or the charge passes _maxCharge, PopCoroutine
 * emits a particle burst sized by the charge and resets the charge to zero. Every frame, Update
 * turns the current charge into a squash-and-wiggle scale, and at random intervals it starts a
 * small charge by itself. _chargeCoroutine and _popCoroutine act as busy flags shared by all three
 * paths.
 */
using System.Collections;
using DG.Tweening;
using Temple;
using Temple.Extensions;
using UnityEngine;

public class DiamondMountainPoke : MonoBehaviour
{
    [SerializeField]
    private Interactable[] _interactables;

    [SerializeField]
    private Transform _wiggleTransform;

    [SerializeField]
    private Transform _diamondSpot;

    [SerializeField]
    private Transform _diamondTransform;

    [SerializeField]
    private Vector3 _diamondRotateSpeed;

    private Vector3 _wiggleTransformStartScale;
    
    [SerializeField]
    private Vector3 _popPunch;
    
    [SerializeField]
    private Vector3 _wiggleScale;
    
    [SerializeField]
    private int _maxCharge = 10;

    private int _charge;

    [SerializeField]
    private Vector2 _wiggleSpeed;

    [SerializeField]
    private AnimationCurve _particleCountCurve;
    
    [SerializeField]
    private ParticleSystem _particleSystem;

    private ParticleSystem.EmissionModule _emission;

    [SerializeField]
    private float _chargeDuration = 1f;

    [SerializeField]
    private int _particleCount = 500;

    /// <summary>
    /// Token that tags this object's DOTween tweens so PopCoroutine can kill only its own.
    /// </summary>
    private Object _tweenID;
    
    private Coroutine _chargeCoroutine;
    private Coroutine _popCoroutine;

    [SerializeField]
    private string _chargeSound;

    [SerializeField]
    private string _popSound;

    [SerializeField]
    private string _confettiSound;

    private AudioItem _chargeSoundAudioItem;

    [SerializeField]
    private Vector2 _randomlyTriggerTimeRange = new Vector2(30f, 180f);
    
    private float _randomlyTriggerTime;


    private void Awake()
    {
        _emission = _particleSystem.emission;
        _tweenID = new Object();

        _wiggleTransformStartScale = _wiggleTransform.localScale;
    }
    
    private void Start()
    {
        _chargeSoundAudioItem = AudioController.GetAudioItem(_chargeSound);
        // The charge sound starts at base pitch; OnClick raises it with each poke.
        _chargeSoundAudioItem.subItems[0].PitchShift = 0f;
    }

    private void OnEnable()
    {
        foreach (Interactable interactable in _interactables)
        {
            // Only interactables clickable at enable time are subscribed, and OnDisable applies
            // the same test when unsubscribing.
            if (interactable.IsClickable())
            {
                interactable.OnClicked += OnClick;
            }
        }

        _randomlyTriggerTime = Time.time + _randomlyTriggerTimeRange.RandomRange();
    }

    private void OnDisable()
    {
        foreach (Interactable interactable in _interactables)
        {
            if (interactable != null && interactable.IsClickable())
            {
                interactable.OnClicked -= OnClick;
            }
        }
    }

    private void OnClick()
    {
        // Clicks during a pop are ignored; otherwise any pending charge timer is cancelled, so
        // each poke restarts the full _chargeDuration wait.
        if (_popCoroutine != null) return;
        if (_chargeCoroutine != null)
        {
            StopCoroutine(_chargeCoroutine);
            _chargeCoroutine = null;
        }

        _randomlyTriggerTime = Time.time + _randomlyTriggerTimeRange.RandomRange();

        _charge++;
        // Pitch climbs one step per poke: the third poke plays at shift 2.
        _chargeSoundAudioItem.subItems[0].PitchShift = _charge - 1;
        
        AudioController.Play(_chargeSound, _wiggleTransform.position);
        
        // Up to _maxCharge pokes keep charging; the next one pops at once, e.g. the eleventh click
        // with a max of 10.
        if (_charge <= _maxCharge)
        {
            _chargeCoroutine = StartCoroutine(ChargeCoroutine());
        }
        else
        {
            _popCoroutine = StartCoroutine(PopCoroutine());
        }
    }
    
    private void Update()
    {
        // A charge of 5 of 10 gives 0.5, so the squash adds (0.375, -0.05, 0.375) and the wiggle
        // amplitude is half of _wiggleScale; at zero charge the target is the start scale.
        float chargeProgress = (float)_charge / _maxCharge;

        float sineSpeed = _wiggleSpeed.Progress(chargeProgress);
        Vector3 wiggleScale = _wiggleScale * chargeProgress;
        Vector3 chargedScale = _wiggleTransformStartScale + new Vector3(0.75f, -0.1f, 0.75f) * chargeProgress;
        
        // Lerping at 3 × deltaTime eases toward the target instead of snapping, which also smooths
        // the return after a pop resets the charge.
        _wiggleTransform.localScale = Vector3.Lerp(
            _wiggleTransform.localScale,
            chargedScale + (Mathf.Sin(Time.time * sineSpeed) * wiggleScale) + (wiggleScale / 2), 3f * Time.deltaTime);

        if (Time.time > _randomlyTriggerTime)
        {
            // While busy, the deadline stays in the past, so this check repeats each frame until
            // both coroutines finish.
            if (_popCoroutine != null || _chargeCoroutine != null) return;
            _charge = 2;
            _chargeCoroutine = StartCoroutine(ChargeCoroutine());
            _randomlyTriggerTime = Time.time + _randomlyTriggerTimeRange.RandomRange();
        }
    }
    
    private void LateUpdate()
    {
        _diamondTransform.position = _diamondSpot.position;
        _diamondTransform.Rotate(_diamondRotateSpeed * Time.deltaTime);
    }

    private IEnumerator ChargeCoroutine()
    {
        // Waits on game time rather than a frame count, then hands over to the pop and clears its
        // own handle.
        float popTime = Time.time + _chargeDuration;
        while (Time.time < popTime)
        {
            yield return new WaitForEndOfFrame();
        }

        _popCoroutine = StartCoroutine(PopCoroutine());
        _chargeCoroutine = null;
    }

    private IEnumerator PopCoroutine()
    {
        // A pop started with no charge still counts as one for the burst size.
        if(_charge == 0) _charge = 1;

        var burst = _emission.GetBurst(0);
        var chargeProgress = (float)_charge / _maxCharge;
        // The burst follows the curve: with _particleCount 500 and a curve value of 0.4, the burst
        // is 200 particles.
        burst.count = _particleCountCurve.Evaluate(chargeProgress) * _particleCount;
        _emission.SetBurst(0, burst);

        yield return new WaitForEndOfFrame();

        // Completing earlier tweens first keeps them from overriding the reset to the start scale.
        DOTween.Kill(_tweenID, true);
        yield return _wiggleTransform.DOScale(_wiggleTransformStartScale, 0.1f).SetId(_tweenID).WaitForCompletion();
        
        AudioController.Play(_popSound, _particleSystem.transform.position);
        _particleSystem.Play();

        yield return _wiggleTransform.DOPunchScale(_popPunch, 0.5f, 10).SetId(_tweenID).WaitForCompletion();
        
        AudioController.Play(_confettiSound, _particleSystem.transform.position + Vector3.up);
        
        // Clearing _popCoroutine last lets clicks and the random trigger act again.
        _charge = 0;
        _popCoroutine = null;
    }
}
