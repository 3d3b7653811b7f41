/*
 * A UFO that hovers above a grab point and follows it with a smoothed, overshooting, tilting,
 * spinning motion, fading in and out with DOTween sequences. Start caches per-renderer material
 * instances at zero alpha, hides the shadow and disables the component. Grab enables the component
 * and runs a fade-in. Release runs a fade-out whose last step disables the component again. While
 * enabled, SetPosition moves the target, Update chases it, and LateUpdate keeps the beam end above
 * the grab point. Both sequences use this object as their tween ID, so each new Grab or Release
 * kills the one before it.
 */
using UnityEngine;
using DG.Tweening;

public class UFO : MonoBehaviour
{
    [SerializeField] private Shadow _shadow;
    /// <summary>
    /// Captured in Start. The shadow grows back to this scale during Grab.
    /// </summary>
    private Vector3 _shadowScale;

    [SerializeField]
    [Header("UFO Stuff")]
    private Animator _animator;

    [SerializeField] private Transform _hoverTransform;
    [SerializeField] private Transform _tiltTransform;
    private Quaternion _tiltRotation;
    [SerializeField] private Transform _spinTransform;

    [SerializeField]
    [Header("Beam Stuff")]
    private Transform _beamBot;
    [SerializeField] private ParticleSystem _beamActivateParticleSystem;
    [SerializeField] private Renderer _beamRenderer;
    [SerializeField] private Color _validColor;
    [SerializeField] private Color _invalidColor;

    [SerializeField]
    [Header("Fade in/out")]
    private Renderer[] _renderers;
    [SerializeField] private ParticleSystem _exhaustParticleSystem;
    private ParticleSystem.EmissionModule _exhaustEmissionModule;

    /// <summary>
    /// Only one sequence runs at a time. Grab and Release both kill tweens tagged with this object
    /// before building a new sequence.
    /// </summary>
    private Sequence sequence;

    private float _tiltSmooth = 3f;
    [SerializeField] private float _spinSpeed = 40f;

    [SerializeField] private float _moveSmooth = 10f;
    [SerializeField] private float _deltaSmooth = 5f;
    [SerializeField] private float _deltaMagnitudeClamp = 12f;

    [SerializeField][Header("Sinus wave hovering")] private float _hoverHeight = 3f;
    [SerializeField] private float _hoverSinFreq = 3f;
    [SerializeField] private float _hoverSinAmp = 0.3f;

    [SerializeField] private float _beamAboveFloor = 1f;
    [SerializeField] private float _fadeDuration = 0.3f;

    [SerializeField] private float _fadeHeightMax = 3f;
    /// <summary>
    /// Extra height added to the hover offset. Grab sets it to _fadeHeightMax and the fade-in
    /// tweens it to 0, so the UFO drops into place.
    /// </summary>
    private float _fadeHeight = 1f;
    private Material[] _materials;
    private Material _beamMaterial;
    private bool _grabbing = false;
    private bool _aboveValidTarget = false;
    private Vector3 _grabPosition;
    private Vector3 _ufoTargetPosition;
    /// <summary>
    /// A lagging copy of the target position. The gap between it and the target drives the
    /// overshoot and tilt.
    /// </summary>
    private Vector3 _ufoFakePosition;
    private Vector3 _tiltVelocity;
    
    private AudioObject _audioObject;

    void Start()
    {
        _exhaustEmissionModule = _exhaustParticleSystem.emission;
        _materials = new Material[_renderers.Length];
        for (int i = 0; i < _renderers.Length; i++)
        {
            // Renderer.material returns an instance for this renderer, so alpha fades affect only
            // this UFO.
            _materials[i] = _renderers[i].material;
            _materials[i].SetFloat("_Alpha", 0f);
        }

        _beamMaterial = _beamRenderer.material;
        // _aboveValidTarget starts false, so this call writes the valid colour into the beam
        // material.
        AboveValidTarget(true);

        _shadowScale = _shadow.transform.localScale;
        _shadow.gameObject.SetActive(false);

        EnableExhaust(false);

        // Stays disabled until Grab. Disabling also triggers OnDisable, which stops the shadow
        // from sticking to the ground.
        this.enabled = false;
    }

    public void SetPosition(Vector3 pos)
    {
        _grabPosition = pos;
        // With the default _hoverHeight of 3, a grab at y 0 puts the target at y 3.
        _ufoTargetPosition = pos + Vector3.up * _hoverHeight;
    }

    private void UpdateHoverPosition()
    {
        // The offset is the fade height plus a sine bob. With the defaults, amplitude 0.3 at 3
        // radians per second, a fully faded-in UFO bobs between local y -0.3 and 0.3.
        var y = _fadeHeight + (Mathf.Sin(Time.time * _hoverSinFreq) * _hoverSinAmp);
        _hoverTransform.localPosition = new Vector3(0f, y, 0f);
    }

    void Update()
    {
        UpdateHoverPosition();
        
        //move towards and float around _ufoTargetPosition
        _ufoFakePosition = Vector3.Lerp(_ufoFakePosition, _ufoTargetPosition, _deltaSmooth * Time.deltaTime);
        // The goal overshoots the target by the fake position's lag, clamped to
        // _deltaMagnitudeClamp. If the target jumps 20 units ahead, the goal is at most 12 units
        // past it, and it settles as the fake position catches up.
        var pos = _ufoTargetPosition + Vector3.ClampMagnitude(_ufoTargetPosition - _ufoFakePosition, _deltaMagnitudeClamp);
        // The smoothed gap between the goal and the current position serves as the velocity for
        // tilting.
        _tiltVelocity = Vector3.Lerp(_tiltVelocity, pos - this.transform.position, 10f * Time.deltaTime);
        
        this.transform.position = Vector3.Lerp(this.transform.position, pos, _moveSmooth * Time.deltaTime);

        //tilt towards velocity
        if(_grabbing)
        {
            // The velocity is scaled by 3 against a reference of 2, so a smoothed gap of about
            // 0.67 units gives a 45 degree tilt.
            _tiltRotation = TiltRotationTowardsVelocity(transform.rotation, Vector3.up, _tiltVelocity * 3f, 2f);
        }
        else
        {
            _tiltRotation = Quaternion.identity;
        }
        // Slerping at _tiltSmooth eases toward the new tilt instead of snapping, including the
        // return to level after release.
        _tiltTransform.rotation = Quaternion.Slerp(_tiltTransform.rotation, _tiltRotation, Time.deltaTime * _tiltSmooth);

        // The shadow is re-grounded only while it is visible.
        if(_shadow.gameObject.activeInHierarchy)
        {
            _shadow.FixToGround();
        }

        //spin
        _spinTransform.Rotate(Vector3.up, _spinSpeed * Time.deltaTime);

    }

    void LateUpdate()
    {
        //beam bot
        _beamBot.rotation = this.transform.rotation;
        // The beam end follows the grab point, not the UFO. Setting it in LateUpdate applies it
        // after this frame's Update movement.
        _beamBot.position = _grabPosition + Vector3.up * _beamAboveFloor;
    }

    void OnEnable()
    {
        _shadow.StickToGround(true);
    }

    void OnDisable()
    {
        _shadow.StickToGround(false);
    }

    #region Control

    public void Grab(Interactable interactable, Vector3 grabPosition)
    {
        // Enabling first starts Update and, through OnEnable, makes the shadow stick to the
        // ground.
        this.enabled = true;
        AudioController.Play("sci_ufo_loop_move", transform);

        this._fadeHeight = _fadeHeightMax;
        SetPosition(grabPosition);
        // The transform and the fake position both snap to the hover point, so there is no swoop
        // from the old position and the overshoot starts at zero.
        this.transform.position = this._ufoFakePosition = grabPosition + Vector3.up * _hoverHeight;
        UpdateHoverPosition();
        _shadow.FixToGround();
        _shadow.transform.localScale = Vector3.zero;
        _shadow.gameObject.SetActive(true);

        // Killing without completing leaves any interrupted fade values where they stopped.
        DOTween.Kill(this,false);
        sequence = DOTween.Sequence();
        sequence.SetId(this);

        //fade in
        sequence.Append(DOVirtual.Float(_fadeHeightMax, 0f, _fadeDuration * 2f, (float x) => { _fadeHeight = x; }).SetEase(Ease.OutBack));
        // The shadow grows over twice the fade duration, alongside the height tween. The materials
        // reach full alpha in a single fade duration.
        sequence.Join(_shadow.transform.DOScale(_shadowScale, _fadeDuration * 2f).SetEase(Ease.OutBack));
        for (int i = 0; i < _materials.Length; i++)
        {
            sequence.Join(_materials[i].DOFloat(1, "_Alpha", _fadeDuration));
        }

        // The exhaust starts only after every joined tween finishes, at 2 × _fadeDuration, which
        // is 0.6 s by default.
        sequence.AppendCallback(() => EnableExhaust(true));

        this._grabbing = true;
        EnableBeam(true);
    }

    public void Release()
    {
        // Stops any unfinished fade-in before fading out.
        DOTween.Kill(this, false);

        this._grabbing = false;
        EnableBeam(false);

        AudioController.Stop("sci_ufo_loop_move", 0.5f);

        sequence = DOTween.Sequence();
        sequence.SetId(this);

        //fade out
        sequence.Join(transform.DOMoveY(transform.position.y + _fadeHeightMax, _fadeDuration * 2f).SetEase(Ease.InBack));
        // The shadow is deactivated only once its shrink completes.
        sequence.Join(_shadow.transform.DOScale(0f, _fadeDuration * 2f).SetEase(Ease.InBack).OnComplete(() => _shadow.gameObject.SetActive(false)));

        // The exhaust stops and the materials begin fading at _fadeDuration, halfway through the
        // rise, so both finish together. With defaults that is from 0.3 s to 0.6 s.
        sequence.InsertCallback(_fadeDuration, () => EnableExhaust(false));
        for (int i = 0; i < _materials.Length; i++)
        {
            sequence.Insert(_fadeDuration, _materials[i].DOFloat(0, "_Alpha", _fadeDuration));
        }

        // The final step disables the component, which stops Update and LateUpdate and, through
        // OnDisable, releases the shadow.
        sequence.AppendCallback(() => this.enabled = false);
    }

    private void EnableExhaust(bool active)
    {
        _exhaustEmissionModule.enabled = active;
    }

    /// <summary>
    /// Plays or stops the activation particles when they are assigned, sets the animator flag, and
    /// plays the pickup or let-go sound.
    /// </summary>
    private void EnableBeam(bool enabled, bool tween = true)
    {
        if (_beamActivateParticleSystem != null)
        {
            if (enabled)
                _beamActivateParticleSystem.Play();
            else
                _beamActivateParticleSystem.Stop();
        }
        _animator.SetBool("bBeamEnabled", enabled);
        AudioController.Play(enabled ? "sci_ufo_pickup" : "sci_ufo_let_go", transform);
    }

    #endregion

    /// <summary>
    /// Rotates cleanRotation about the axis perpendicular to referenceUp and dir by
    /// atan(percentage) in degrees. A percentage of 1 gives 45 degrees, 0 gives none, and larger
    /// values approach 90.
    /// </summary>
    public static Quaternion TiltRotationTowardsDirection(Quaternion cleanRotation, Vector3 referenceUp, Vector3 dir, float percentage)
    {
        var axis = Vector3.Cross(referenceUp, dir);
        var angle = Mathf.Atan(percentage) * Mathf.Rad2Deg;
        return Quaternion.AngleAxis(angle, axis) * cleanRotation;
    }

    public static Quaternion TiltRotationTowardsVelocity(Quaternion cleanRotation, Vector3 referenceUp, Vector3 vel, float velMagFor45Degree)
    {
        // A velocity whose magnitude equals velMagFor45Degree tilts by exactly 45 degrees.
        return TiltRotationTowardsDirection(cleanRotation, referenceUp, vel, vel.magnitude / velMagFor45Degree);
    }

    public void AboveValidTarget(bool value)
    {
        // The material is written only when the value actually changes.
        if (_aboveValidTarget != value)
        {
            _aboveValidTarget = value;
            _beamMaterial.SetColor("_Color", value ? _validColor : _invalidColor);
        }
    }
}
