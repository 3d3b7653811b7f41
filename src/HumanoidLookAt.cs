/*
 * Each IK pass, eases the animator's look-at weight toward 1 while Target is set and toward 0
 * otherwise. It also moves the look position at a capped speed toward the target, or toward a
 * point one unit ahead of the head, plus a small random offset. That offset is re-rolled after a
 * random delay. Target is assigned from outside through the property.
 */
using Temple.Extensions;
using UnityEngine;

/// <summary>
/// Sets npc look at depending on its GazeTarget
/// </summary>
public class HumanoidLookAt : MonoBehaviour
{
    /// <summary>
    /// Animator handling animation blending and IK for lookat
    /// </summary>
    [SerializeField] private Animator _animator;

    /// <summary>
    /// Transform on head bone
    /// </summary>
    [SerializeField] private Transform _headJoint;

    public Transform Head { get { return _headJoint; } }

    /// <summary>
    /// Target to look at
    /// </summary>
    public Transform Target { get; set; }

    /// <summary>
    /// World space position currently looking at
    /// </summary>
    private Vector3 _lookAtPosition;

    /// <summary>
    /// IK weight
    /// </summary>
    private float _lookAtWeight;

    /// <summary>
    /// Offset to lookAt point
    /// </summary>
    private Vector3 _lookAtOffset;

    /// <summary>
    /// Time for next offset
    /// </summary>
    private float _lookAtOffsetTime;

    /// <summary>
    /// Lerp factor per second. At 60 fps a value of 2 closes about 3.3% of the remaining weight gap
    /// each frame.
    /// </summary>
    [SerializeField] private float _weightSmooth = 2;
    /// <summary>
    /// Maximum distance the look position moves per second, passed to MoveTowards.
    /// </summary>
    [SerializeField] private float _lookAtPositionSmooth = 2;
    [SerializeField, Range(0, 1)] private float _bodyWeight = 0.05f;
    [SerializeField, Range(0, 1)] private float _headWeight = 0.333f;
    [SerializeField, Range(0, 1)] private float _eyesWeight = 1;
    [SerializeField, Range(0, 1)] private float _clampWeight = 0.5f;

    /// <summary>
    /// Per-axis values given to RandomRange when picking the jitter offset.
    /// </summary>
    private Vector3 _lookAtOffsetRange = new Vector3(0.1f, 0.1f, 0.1f);
    private Vector2 _lookAtOffsetTimeRange = new Vector2(0.1f, 5);

    private void Awake()
    {
        // Starts one unit in front of the head so the first IK frames do not swing in from the
        // origin.
        _lookAtPosition = _headJoint.position + transform.forward;
    }

    private void OnAnimatorIK()
    {
        //Smooth weight
        _lookAtWeight = Mathf.Lerp(_lookAtWeight, (Target != null ? 1 : 0), Time.deltaTime * _weightSmooth);

        //Set ik weight
        _animator.SetLookAtWeight(_lookAtWeight, _bodyWeight, _headWeight, _eyesWeight, _clampWeight);

        //Set look position
        _lookAtPosition = Vector3.MoveTowards(
                            _lookAtPosition, 
                            (Target != null ? Target.position : _headJoint.position + transform.forward) + _lookAtOffset,
                            _lookAtPositionSmooth * Time.deltaTime);
        // The position is set on every pass even at low weight, so it is already close when a
        // Target appears.
        _animator.SetLookAtPosition(_lookAtPosition);

        //New random offset target
        if (Time.time > _lookAtOffsetTime)
        {
            // Schedules the next re-roll between 0.1 and 5 seconds ahead, using the range's
            // RandomRange.
            _lookAtOffsetTime = Time.time + _lookAtOffsetTimeRange.RandomRange();
            _lookAtOffset = new Vector3(
                                _lookAtOffsetRange.x.RandomRange(),
                                _lookAtOffsetRange.y.RandomRange(),
                                _lookAtOffsetRange.z.RandomRange());
        }
    }

    private void OnDrawGizmos()
    {
        if(Target != null)
        {
            Gizmos.color = Color.yellow;
            // Editor-only line from the head to the current smoothed look point.
            Gizmos.DrawLine(_headJoint.position, _lookAtPosition);
        }
    }

    private void Reset()
    {
        _animator = GetComponent<Animator>();
        // Editor Reset hook that finds the head bone by the child name "SK_Head".
        _headJoint = transform.FindChildRecursive("SK_Head");
    }
}
