/*
 * Moves the face pivot and both irises every frame toward a look target, or toward a point ahead
 * of each eye when no target is set. UpdateLookJitter refreshes a random jitter offset at random
 * intervals, and FaceLook and IrisLook both read it. Iris offsets are worked out per eye in that
 * eye's own axes and clamped to the limits Setup receives from AmigoFaceSetter. They are averaged
 * when crossing is not allowed, then eased in by SetIrisPositions.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using RR.Extensions;
using Temple.Extensions;

public class AmigoLookAt : MonoBehaviour
{
	[SerializeField] private Animator _animator;

	private Transform _lookAtTarget;

	[SerializeField] private Transform _facePivot;
	private float _facePivotSmooth = 3.5f;
	private float _facePivotTranslateRadius = .2f;
	private Vector2 _facePivotRotationMax = new Vector2(-1f, 1f);

	[SerializeField] private Transform _leftIris;
	[SerializeField] private Transform _rightIris;
	[Header("Iris LookAt")]
	[SerializeField] private bool _canCrossEyes = true;

	private float _irisSmooth = 12f;
	private Vector2 _irisClampHorizontal = new Vector2(-0.1f, 0.1f);
	[SerializeField] private Vector2 _irisClampVertical = new Vector2(-0.1f, 0.1f);
	private float _eyeModifier = 1f;

	/// <summary>
	/// Per-axis bound of the random jitter offset; idle iris looks scale it by
	/// _idleLookJitterMultiplier, so each axis can shift by up to 2 units.
	/// </summary>
	private Vector3 _lookJitter = new Vector3(0.2f, 0.2f, 0.2f);
	private Vector2 _lookJitterTimeRange = new Vector2(0.1f, 3f);
	private float _idleLookJitterMultiplier = 10f;
	private Vector3 _lookJitterOffset;
	/// <summary>
	/// Time.time at which the next jitter offset is drawn; because it starts at zero, the first
	/// Update draws one.
	/// </summary>
	private float _lookJitterTime;

	public Transform Target { set { _lookAtTarget = value; } }

	void Update()
	{
		UpdateLookJitter();
		bool followHead = false;
		Vector3 pivotLook = FaceLook(transform, _facePivotTranslateRadius, 0.25f);

		// With followHead false the pivot eases toward this object's position; the factor 3.5 *
		// deltaTime closes about 6% of the gap per frame at 60 fps.
		_facePivot.position = Vector3.Lerp(_facePivot.position, transform.position + 
			(followHead ? pivotLook : new Vector3(0, 0, 0)), 
			_facePivotSmooth * Time.deltaTime);

		Vector3 localPivot = _facePivot.localPosition;
		// Turns the pivot's offset into Euler angles. An offset of 0.2 along local y, the full
		// radius, gives -1 degree about x, and the same offset along x gives +1 degree about y.
		Vector3 targetVector = new Vector3(
				(localPivot.y * _facePivot.lossyScale.y) / _facePivotTranslateRadius * _facePivotRotationMax.x,
				(localPivot.x * _facePivot.lossyScale.x) / _facePivotTranslateRadius * _facePivotRotationMax.y,
				0
			);
	 	_facePivot.localRotation = Quaternion.Slerp(_facePivot.localRotation,
			followHead ? Quaternion.Euler(targetVector) : _facePivot.localRotation,
			_facePivotSmooth * Time.deltaTime
		);

		Vector3 leftLook = IrisLook(_leftIris.parent);
		Vector3 rightLook = IrisLook(_rightIris.parent);
		if (_canCrossEyes)
		{
			SetIrisPositions(leftLook, rightLook);
		}
		else
		{
			Vector3 middleLook = (leftLook + rightLook) / 2;
			SetIrisPositions(middleLook, middleLook);
		}
	}

	public void Setup(Vector2 irisClampHorizontal, Vector2 irisClampVertical, bool canCrossEyes)
	{
		_irisClampHorizontal = irisClampHorizontal;
		_irisClampVertical = irisClampVertical;
		_canCrossEyes = canCrossEyes;
	}

	private void UpdateLookJitter()
	{
		// The next interval comes from _lookJitterTimeRange through RandomRange, and each axis of
		// the new offset is drawn uniformly within plus or minus _lookJitter.
		if(_lookJitterTime < Time.time)
		{
			_lookJitterTime = Time.time + _lookJitterTimeRange.RandomRange();
			_lookJitterOffset = new Vector3(Random.Range(-_lookJitter.x, _lookJitter.x), 
				Random.Range(-_lookJitter.y, _lookJitter.y), 
				Random.Range(-_lookJitter.z, _lookJitter.z));
		}
	}

	private Vector3 FaceLook(Transform origin, float clampRadius, float modifier = 1f)
	{
		if(_lookAtTarget == null)
		{
			return _lookJitterOffset/10f;
		}
		Vector3 targetVector = _lookAtTarget.position - origin.position;
		// Removes the part of the target direction that lies along the origin's forward axis, then
		// scales it by modifier and caps its length at clampRadius.
		Vector3 flatVector = Vector3.ProjectOnPlane(targetVector, origin.forward);
		return Vector3.ClampMagnitude(flatVector * modifier, clampRadius);
	}

	private Vector3 IrisLook(Transform origin, float forwardMod = 2f)
	{
		Vector3 targetVector = (_lookAtTarget != null ? _lookAtTarget.position + _lookJitterOffset : 
			origin.position + origin.forward * forwardMod + _lookJitterOffset * _idleLookJitterMultiplier) - origin.position;
		// Normalising and then dividing by ten makes the vector 0.1 long. For a target directly to
		// the right, the horizontal dot product is therefore 0.1 before clamping, and the distance
		// to the target has no effect.
		Vector3 flatVector = Vector3.Normalize(targetVector)/10f;

		float _x = Mathf.Clamp(Vector3.Dot(flatVector, origin.right) * _eyeModifier, _irisClampHorizontal.x, _irisClampHorizontal.y);
		float _y = Mathf.Clamp(Vector3.Dot(flatVector, origin.up) * _eyeModifier, _irisClampVertical.x, _irisClampVertical.y);

		return new Vector3(_x, _y, 0f);
	}

	private void SetIrisPositions(Vector3 leftLook, Vector3 rightLook)
	{
		leftLook = leftLook.ReplaceZ(0);
		rightLook = rightLook.ReplaceZ(0);

		// Vector3.Lerp clamps its factor, and 12 * deltaTime moves each iris about a fifth of the
		// remaining way per frame at 60 fps.
		_leftIris.localPosition = Vector3.Lerp(_leftIris.localPosition, leftLook, _irisSmooth * Time.deltaTime);
		_rightIris.localPosition = Vector3.Lerp(_rightIris.localPosition, rightLook, _irisSmooth * Time.deltaTime);
	}
}
