/*
 * Applies a face preset to the face's sprite renderers and masks and hands its look limits to
 * AmigoLookAt. On enable it picks a preset at random and runs SetupFace. SetupFace pauses the
 * Animator, writes sprites and local positions, hides the base renderer, restores the Animator and
 * finally sets up eye tracking. Right-side parts reuse the left-side positions through MirrorX.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using RR.Extensions;

/// <summary>
/// 1) Only SpriteRenderer and transform settings. NO I/O.
/// 2) Setters set actual values, NOT what they want the end result to be
/// </summary>
public class AmigoFaceSetter : MonoBehaviour
{
	[SerializeField] private Animator _animator;
	[SerializeField] private RuntimeAnimatorController _animatorController;
	[SerializeField] private AmigoLookAt _lookAt;

	[Header("SpriteRenderer Refs")]
	[SerializeField] private SpriteRenderer _leftEyebrow;
	[SerializeField] private SpriteRenderer _leftEye;
	[SerializeField] private SpriteMask _leftEyeMask;
	[SerializeField] private SpriteRenderer _leftIris;
	[SerializeField] private SpriteRenderer _leftBlush;
    [Space]
	[SerializeField] private SpriteRenderer _rightEyebrow;
	[SerializeField] private SpriteRenderer _rightEye;
	[SerializeField] private SpriteMask _rightEyeMask;
	[SerializeField] private SpriteRenderer _rightIris;
	[SerializeField] private SpriteRenderer _rightBlush;
    [Space]
	[SerializeField] private SpriteRenderer _nose;
	[SerializeField] private SpriteRenderer _mouth;
	[SerializeField] private SpriteRenderer _base;

	[Header("FaceConfigs")]
	[SerializeField] private AmigoFaceConfiguration[] _faceConfigs;
	private AmigoFaceConfiguration _currentFace;

	void OnEnable()
	{
		// Random.Range with int arguments excludes the upper bound, so with four presets the index
		// is 0, 1, 2 or 3.
		SetupFace(_faceConfigs[Random.Range(0, _faceConfigs.Length)]);
	}

	private void SetupFace(AmigoFaceConfiguration f)
	{
		// Applying the preset that is already shown does nothing, so re-enabling with the same
		// pick does not restart the Animator.
		if (f == _currentFace)
		{
			return;
		}
		_currentFace = f;
		// The Animator is disabled and has no controller while the parts change; assigning the
		// controller again at the end makes it start over from its default state on top of the new
		// sprites.
		_animator.enabled = false;
		_animator.runtimeAnimatorController = null;
		Sprite eyeSprite = f.LeftEyeSprite;
		// Each eye mask takes the same sprite as its eye, so the masked area has the eye's shape.
		_leftEyeMask.sprite = eyeSprite;
		_leftEye.sprite = eyeSprite;
		eyeSprite = f.RightEyeSprite;
		_rightEyeMask.sprite = eyeSprite;
		_rightEye.sprite = eyeSprite;
		_leftEye.transform.localPosition = f.EyePosition;
		_rightEye.transform.localPosition = f.EyePosition.MirrorX();
		_rightEye.enabled = _leftEye.enabled = f.EyesEnabled;

		_leftIris.sprite = f.LeftIrisSprite;
		_rightIris.sprite = f.RightIrisSprite;
		_leftBlush.sprite = f.LeftBlushSprite;
		_rightBlush.sprite = f.RightBlushSprite;
		_leftBlush.transform.localPosition = f.BlushPosition;
		_rightBlush.transform.localPosition = f.BlushPosition.MirrorX();
		_leftEyebrow.sprite = f.LeftEyeBrowSprite;
		_rightEyebrow.sprite = f.RightEyeBrowSprite;
		_leftEyebrow.transform.localPosition = f.EyeBrowPosition;
		_rightEyebrow.transform.localPosition = f.EyeBrowPosition.MirrorX();
		_nose.sprite = f.NoseSprite;
		_nose.transform.localPosition = f.NosePosition;
		_mouth.sprite = f.MouthSprite;
		_mouth.transform.localPosition = f.MouthPosition;
		if (_base != null)
		{
			_base.enabled = false;
		}
		_animator.runtimeAnimatorController = _animatorController;
		_animator.enabled = true;
		// Called last, after the Animator is back on, so the iris clamps and cross-eye rule match
		// the new face.
		_lookAt.Setup(f.IrisClampHorizontal, f.IrisClampVertical, f.CanCrossEyes);
	}
}
