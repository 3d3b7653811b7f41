/*
 * Turns a prop into a living character on its first click and animates its face after that. Start
 * subscribes OnClick to the Interactable's click event if the Interactable is clickable. The first
 * click runs a coroutine that punches the prop, pops in the face and the optional extra prop with
 * vanish poofs, and then sets the alive flag. Later clicks punch scale and rotation, play the
 * shake particles, fire the animator's poke trigger and play a sound. While the prop is alive and
 * no tween tagged with this component is running, Update turns the face toward the AR camera and
 * shifts and tilts the face pivot toward it.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;

public class HeroPropGrowsFaceOnInteractableClick : MonoBehaviour  {

    [SerializeField]
    private Interactable _interactable;
    [SerializeField]
    private Transform _propTransform;

    [Header("HatAttachPoint")]
    [SerializeField]
    private Transform _hatAttachPoint;

    [SerializeField]
    private Transform _prop;
    [Header("( ● _ ● )")]
    [SerializeField]
    private Animator _faceAnimator;
    [SerializeField]
    private Transform _faceBaseTransform;
    [SerializeField]
    [Space(5)]
    private bool _faceLookAt;
    [SerializeField]
    private Transform _faceLookAtPivot;
    [SerializeField]
    private float _faceLookAtSmooth = 10;
    [SerializeField]
    [Space(5)]
    private bool _facePivotLookAt;
    [SerializeField]
    private Transform _facePivot;
    [SerializeField]
    private float _facePivotSmooth = 3;
    /// <summary>
    /// Set by the coroutine to the AR camera's scaled-movement transform; it stays null until the
    /// first click, and FaceLook checks for that.
    /// </summary>
    private Transform _lookAtTarget;
    [SerializeField]
    private float _facePivotTranslateRadius = 0.2f;
    /// <summary>
    /// Degrees of pivot tilt at a full-radius offset: x turns vertical offset into rotation about
    /// x, and y turns horizontal offset into rotation about y.
    /// </summary>
    [SerializeField]
    private Vector2 _facePivotRotationMax = new Vector2(-30, 30);

    [Header("OnClick FX")]
    [SerializeField]
    private float _punchDuration = 0.25f;
    [SerializeField]
    private Vector3 _punchAmount = new Vector3(-0.1f, 0.1f, -0.1f);
    [SerializeField]
    private Vector3 _punchRotationAmount;

    [SerializeField]
    private ParticleSystem _shakeParticlePrefab;
    private ParticleSystem _shakeParticleSystem;

    [SerializeField]
    private Vector3 _shakeParticleSystemOffset;

    /// <summary>
    /// Non-null once the awakening has started, so clicks that arrive before the face appears do
    /// not start it a second time.
    /// </summary>
    private Coroutine _existentialDreadCoroutine;
    private bool _alive;
    public bool IsAlive { get { return _alive; } }
	/// <summary>
	/// Editor-time sync that points the Interactable's model at the prop, so the prop's renderer is
	/// the one used for highlighting.
	/// </summary>
	private void OnValidate() {
        if (_interactable != null) _interactable.Model = (_propTransform != null)? _propTransform.gameObject : null;
    }

    private void Awake() {
        // The face and the extra prop stay hidden until the first click brings the prop alive.
        _faceBaseTransform.gameObject.SetActive(false);
        if (_prop != null) _prop.gameObject.SetActive(false);

        if(_shakeParticlePrefab != null) {
            // The offset is converted to world space and the system is parented to the prop, so
            // the shake particles follow it.
            _shakeParticleSystem = Instantiate(_shakeParticlePrefab, _propTransform.TransformPoint( _shakeParticleSystemOffset), _propTransform.rotation, _propTransform);
        }

    }

    void Start () {
        // The handler is subscribed only if the Interactable is clickable at Start; changing
        // Clickable later does not add it.
        if(_interactable.IsClickable()) {
            _interactable.OnClicked += OnClick;
        }
    }


    private void OnClick() {
        if (!_alive) {
            if (_existentialDreadCoroutine == null) _existentialDreadCoroutine = StartCoroutine(ExistentialDreadCoroutine());
        } else {
            //punch scale
            DOTween.Kill(this, true);
            transform.DOPunchScale(_punchAmount, _punchDuration, 10, 1f).SetId(this);


            //punch rot			
            
            Vector3 rot = new Vector3(
                Random.Range(-_punchRotationAmount.x, _punchRotationAmount.x),
                Random.Range(-_punchRotationAmount.y, _punchRotationAmount.y),
                Random.Range(-_punchRotationAmount.z, _punchRotationAmount.z)
                );
            // The rotation punch is random within plus or minus _punchRotationAmount on each axis,
            // so an axis set to 0 does not rotate.
            transform.DOPunchRotation(rot, _punchDuration, 10, 1f).SetId(this);

            if (_shakeParticleSystem != null) _shakeParticleSystem.Play();

            _faceAnimator.SetTrigger("tPoke");
            AudioController.Play("PropFace_Poke", _facePivot.position);
        }
	}

	private IEnumerator ExistentialDreadCoroutine () {

        // The target is looked up when the prop awakens, and Update uses it from then on.
        _lookAtTarget = MonoSingleton<AppController>.Instance.ArLayer.CameraScaledMovement.transform;

        // Snaps the pivot toward the camera at the pivot's own height, so the smoothed follow in
        // Update starts already aligned.
        if(_faceLookAt)
            _faceLookAtPivot.LookAt(_lookAtTarget.position.ReplaceY(_faceLookAtPivot.position.y));

        //punch scale
        transform.DOPunchScale(_punchAmount, _punchDuration * 2, 10, 1f).SetId(this);

        //punch rot			
        Vector3 rot = new Vector3(
            Random.Range(-_punchRotationAmount.x, _punchRotationAmount.x),
            Random.Range(-_punchRotationAmount.y, _punchRotationAmount.y),
            Random.Range(-_punchRotationAmount.z, _punchRotationAmount.z)
            );
        transform.DOPunchRotation(rot, _punchDuration, 10, 1f).SetId(this);
        AudioController.Play("PropFace_Poke", _facePivot.position);

        // Waits for the doubled scale punch plus a small margin; with the default 0.25 that is 0.6
        // seconds.
        yield return new WaitForSeconds(_punchDuration * 2 + 0.1f);

        EffectsController.Instance.DoVanishPoof(_faceBaseTransform.position, _faceBaseTransform.rotation);
        _faceBaseTransform.gameObject.SetActive(true);
        AudioController.Play("PropFace_Appear", _facePivot.position);

        yield return new WaitForSeconds(1);

        if (_prop != null) {
            EffectsController.Instance.DoVanishPoof(_prop.position, _prop.rotation);
            // Starting from zero scale lets the OutBack ease pop the prop up to full size over
            // 0.25 seconds.
            _prop.localScale = Vector3.zero;
            _prop.gameObject.SetActive(true);

            _prop.DOScale(Vector3.one, 0.25f).SetEase(Ease.OutBack).SetId(this);
		}

        // Set last, so face tracking and the poke branch of OnClick begin only after the whole
        // reveal.
        _alive = true;
	}

    private void Update () {
        // Tracking pauses while any tween with this id is running, so punches and the prop's
        // pop-in are not fought by the face movement.
        if(_alive && !DOTween.IsTweening(this)) {
            if (_faceLookAt)
                SmoothLookAt(_faceLookAtPivot, _lookAtTarget);

            if (_facePivotLookAt) {
                //pivot follow look at
                Vector3 faceFollowPos = FaceLook(_faceBaseTransform, _facePivotTranslateRadius, 0.25f);
                // A frame-rate-dependent lerp: with a smoothing of 3 at 60 fps, the pivot covers
                // 5% of the remaining distance each frame.
                _facePivot.position = Vector3.Lerp(_facePivot.position, _faceBaseTransform.position + faceFollowPos, _facePivotSmooth * Time.deltaTime);
                // Offset as a fraction of the radius times the maximum angle: a local y of 0.1
                // with radius 0.2 gives 0.5 × -30 = -15 degrees about x, and local x maps to
                // rotation about y in the same way.
                Vector3 rot = new Vector3(_facePivot.localPosition.y / _facePivotTranslateRadius * _facePivotRotationMax.x, _facePivot.localPosition.x / _facePivotTranslateRadius * _facePivotRotationMax.y, 0);
                _facePivot.localRotation = Quaternion.Slerp(_facePivot.localRotation, Quaternion.Euler(rot), _facePivotSmooth * Time.deltaTime);
            }
        }
    }

    /// <summary>
    /// Projects the target's offset onto origin's facing plane, scales it by modifier and caps it
    /// at clampRadius, returning zero if there is no target. With modifier 0.25 and radius 0.2, a
    /// target 2 units to the side gives 0.5, which is clamped to 0.2.
    /// </summary>
    private Vector3 FaceLook (Transform origin, float clampRadius, float modifier = 1f)
    {
        if (_lookAtTarget == null)
            return Vector3.zero;
        Vector3 relativePosition = _lookAtTarget.position - origin.position;
        Vector3 projectedPosition = Vector3.ProjectOnPlane(relativePosition, origin.forward);
        return Vector3.ClampMagnitude(projectedPosition * modifier, clampRadius);
    }

    /// <summary>
    /// Eases origin toward facing the target, by default ignoring height so it only turns about y;
    /// a zero direction is skipped because LookRotation cannot use it.
    /// </summary>
    private void SmoothLookAt (Transform origin, Transform target, bool zeroOutY = true)
    {
        Vector3 direction = target.position - origin.position;
        if (zeroOutY) direction.y = 0;
        if(direction != Vector3.zero) {
            Quaternion lookAt = Quaternion.LookRotation(direction);
            origin.rotation = Quaternion.Slerp(origin.rotation, lookAt, _faceLookAtSmooth * Time.deltaTime);
        }
    }

    /// <summary>
    /// Editor lines from this transform to the hat point and from the look-at pivot to the face
    /// base, plus a sphere at the shake particle offset.
    /// </summary>
    private void OnDrawGizmosSelected () {
        Gizmos.color = Color.red;
        Gizmos.DrawLine(transform.position, _hatAttachPoint.position);
        Gizmos.DrawLine(_faceLookAtPivot.position, _faceBaseTransform.position);

        Gizmos.color = Color.yellow;
        Vector3 pos = transform.TransformPoint(_shakeParticleSystemOffset);
        Gizmos.DrawLine(transform.position, pos);
        Gizmos.DrawWireSphere(pos, 0.25f);
    }
}
