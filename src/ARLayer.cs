/*
 * Holds the chain of transforms that place, rotate and scale the game world in the AR or gyro
 * view, and exposes its cameras and helper components to other code. Anchor-driven transforms are
 * set from an anchor reference in ForceUpdate, while user input adds a translation offset and
 * rotations through the public Translate and Rotate methods. Translations are divided by
 * GameScaling, which Awake sets to 66.6, so input is scaled down before it moves the world.
 * FixStartingOrientation picks its rotation path from the current session type.
 */
using UnityEngine;

public class ARLayer : MonoBehaviour
{
    /// <summary>
    /// These evaluate to 15 and 2.8.
    /// </summary>
    public const float IntroStartScale = 150 * 0.1f;
    public const float DefaultScale = 28 * 0.1f;

    private const float Android_ARCoreScaling = 66.6f;
    private const float IOS_ARKitScaling = 66.6f;

    [Header("Anchor Controlled")]
    [SerializeField]
    private Transform _anchorRotation;

    [SerializeField]
    private Transform _rotationControl;

    [SerializeField]
    private Transform _anchorPosOffSetControl;

    [Header("User Controlled"), SerializeField]
    private Transform _orientationControl;

    [Header("Other"), SerializeField]
    private Transform _arTransform;

    [SerializeField]
    private Camera _userCam;

    [SerializeField]
    private Camera _selectionCamera;

    [SerializeField]
    private CameraScaledMovement _cameraScaledMovement;

    [SerializeField]
    private ARDetectionPlaneHandler _planeHandler;

    [Header("Screen"), SerializeField]
    private ScreenFadeTransition _screenTransition;

    private Transform _anchorRef;

    private float _gameScaling = 1;
    private float _introScaling = IntroStartScale;

    /// <summary>
    /// User offset added on top of the negated anchor position; changes made by TranslateIsland
    /// only show once ForceUpdate runs again.
    /// </summary>
    private Vector3 _userTranslate = Vector3.zero;

    private bool _placementPhase = true;

    public Transform ArTransform => _arTransform;
    public Transform ArTransformRotation => _rotationControl;
    public Camera UserCamera => _userCam;
    public Camera SelectionCamera => _selectionCamera;
    public CameraScaledMovement CameraScaledMovement => _cameraScaledMovement;
    public ARDetectionPlaneHandler PlaneHandler => _planeHandler;
    public ScreenFadeTransition ScreenTransition => _screenTransition;

    public float GameScaling { get => _gameScaling; set => _gameScaling = value; }

    public float IntroScaling { get => _introScaling; set => _introScaling = value; }

    public bool PlacementPhase { get => _placementPhase; set => _placementPhase = value; }

    private void Awake()
    {
        GameScaling = Android_ARCoreScaling;
        _selectionCamera.farClipPlane = 100f;
    }

    public void SetupGameMode(Transform anchorRef, ARSessionHandler _arSessionHandler)
    {
        _anchorRef = anchorRef;
        ForceUpdate();
    }

    public void FixStartingOrientation()
    {
        if (ARSessionHandler.CurrentSession == ARSessionType.GyroSession)
        {
            // Flattens the camera's forward and the direction from the camera to the world origin
            // onto the horizontal plane; the angle is unsigned, so the cross product's Y sign sets
            // the direction. E.g. camera facing +X with the origin along +Z gives 90°, cross Y is
            // -1, so the turn stays +90.
            Vector3 camForward = UserCamera.transform.forward;
            Vector3 originPos = -UserCamera.transform.position;
            originPos.y = camForward.y = 0;
            float turnAmount = Vector3.Angle(camForward.normalized, originPos.normalized);
            if (Vector3.Cross(camForward.normalized, originPos.normalized).y > 0)
                turnAmount = -turnAmount;
            RotateOrientationGyroOnly(Vector3.forward, turnAmount);
            RotateIsland(Vector3.up, 40f);
        }

        if (ARSessionHandler.CurrentSession == ARSessionType.ARSession)
        {
            // Here the reference is world -Z and the sign test is reversed; e.g. camera facing +X
            // gives 90°, cross Y is +1, so the island turns +90° about up.
            Vector3 originPos = -Vector3.forward;
            Vector3 camForward = UserCamera.transform.forward;
            originPos.y = camForward.y = 0;
            float turnAmount = Vector3.Angle(camForward.normalized, originPos.normalized);
            if (Vector3.Cross(camForward.normalized, originPos.normalized).y < 0)
                turnAmount = -turnAmount;
            RotateIsland(Vector3.up, turnAmount);
        }
    }

    public void ForceUpdate()
    {
        if (_anchorRef != null)
        {
            // The offset is the negated world anchor position plus the user offset; e.g. an anchor
            // at (1,0,2) and an offset of (0,0.5,0) give (-1,0.5,-2).
            _anchorPosOffSetControl.transform.localPosition = -_anchorRef.transform.position;
            _anchorPosOffSetControl.transform.localPosition += _userTranslate;
            _anchorRotation.rotation = _anchorRef.rotation;
        }
    }

    public void TranslateIsland(Vector3 movement)
    {
        // With a scaling of 66.6, an input of 66.6 upward adds one unit to the offset.
        _userTranslate += movement / GameScaling;
    }

    public void MoverOverIsland(Vector3 movement)
    {
        _arTransform.position += movement / GameScaling;
    }

    public void RotateIsland(Vector3 axis, float amount)
    {
        _rotationControl.Rotate(axis, amount);
    }

    public void RotateIsland(Vector3 axis, float amount, Vector3 rotateAround)
    {
        _rotationControl.RotateAround(rotateAround, axis, amount);
    }

    public void RotateOrientationGyroOnly(Vector3 axis, float amount)
    {
        _orientationControl.position = _arTransform.position;
        _arTransform.localPosition = Vector3.zero;
        _orientationControl.Rotate(axis, amount);
    }

    /// <summary>
    /// Replaces the transform references rather than their values: afterwards the orientation
    /// control and AR transform are the same object, and every later move and rotation acts on the
    /// passed transforms.
    /// </summary>
    public void ResetIsland(Transform position, Transform rotation, float scale)
    {
        _userTranslate = Vector3.zero;
        _orientationControl = position;
        _arTransform = position;
        _rotationControl = rotation;
        GameScaling = scale;
    }
}
