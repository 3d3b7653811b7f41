/*
 * Turns screen input into movement of the AR layer: one-finger swipes rotate the island or move it
 * vertically, two-finger pinches move it along the view direction, and the L and K keys rotate it.
 * The component stays disabled until the AR layer instance becomes available. Each frame Update
 * tracks press and release, classifies the touches, and a one-finger swipe must travel past a
 * threshold before it locks to either rotation or vertical movement. Start events are raised once
 * per gesture and stop events when the gesture ends.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;


public class ArCenterTransform : MonoBehaviour
{
    [SerializeField]
    private LooseInstanceARLayer _arController;
    private ARLayer _arLayer;

    private bool _thresholdPassedSwipe;
    private const int _maxSavedInputs = 8;


    private bool _screenPressed;
    public Action ScreenIsPressed;
    public Action ScreenIsReleased;

    [Space, SerializeField]
    private GameEvent _onZoomStart;
    [SerializeField]
    private GameEvent _onZoomStop;
    [SerializeField]
    private GameEvent _onRotateStart;
    [SerializeField]
    private GameEvent _onRotateStop;

    private bool _rotateSet;
    private Vector3 _rotateAround;

    /// <summary>
    /// Summed absolute travel, in screen fractions, a swipe needs before it is committed; 0.03 is
    /// 3% of the screen.
    /// </summary>
    private float _threshold = 0.03f;

    [Space]
    private float _moveSpeed = 30f;
    private float _rotationSpeed = 180f;

    [Space]
    private float _ScaleSpeedGyro = 5;
    private float _ScaleSpeedAR = 1;
    private float _minScale = 0.5f;
    private float _maxScale = 10f;

    /// <summary>
    /// Only touches inside the central 90% of width and 80% of height count; ValidateTouch applies
    /// these.
    /// </summary>
    private float _touchAreaScreenHeightPercentage = 0.8f;

    [Space]
    private float _touchAreaScreenWidthPercentage = 0.9f;

    private bool _rotateOnly;
    private List<Vector2> _lastInputs = new List<Vector2>();

    private bool _rotateStartEventRaised;
    private bool _zoomStartEventRaised;

    private void Start()
    {
        // Keeps Update from running until OnARLayerInstanceAvailable sets _arLayer and re-enables
        // the component.
        enabled = false;
        _arController.OnInstanceAvailable(OnARLayerInstanceAvailable);
    }

    private void OnDestroy()
    {
        _onZoomStart = null;
        _onZoomStop = null;
        _onRotateStart = null;
        _onRotateStop = null;
    }

    private void OnARLayerInstanceAvailable(ARLayer arLayer)
    {
        _arLayer = arLayer;
        enabled = true;
    }

    private void SetScreenPressedStatus()
    {
        // While the pointer is over a UI object the pressed state is left as is, so no press or
        // release fires that frame.
        if (EventSystem.current.IsPointerOverGameObject())
            return;

        // Press fires once on the transition from either a mouse button or any touch; release
        // fires once when both are gone.
        if ((!_screenPressed && Input.GetMouseButton(0)) || (!_screenPressed && Input.touchCount > 0))
        {
            _screenPressed = true;
            ScreenIsPressed?.Invoke();
        }
        if (_screenPressed && !Input.GetMouseButton(0) && Input.touchCount == 0)
        {
            _screenPressed = false;
            ScreenIsReleased?.Invoke();
        }
    }

    private void Update()
    {
        SetScreenPressedStatus();

        if (Input.GetKey(KeyCode.L))
            AdjustTransform(Vector2.right * Time.deltaTime);
        if (Input.GetKey(KeyCode.K))
            AdjustTransform(Vector2.left * Time.deltaTime);


        // A gesture counts only if some touch is in the Moved phase; the total touch count, not
        // which touch moved, then picks one- or two-finger handling.
        bool oneTouch = false;
        bool twoTouch = false;
        if (Input.touchCount > 0)
        {
            for (int i = 0; i < Input.touchCount; i++)
            {
                switch (Input.GetTouch(i).phase)
                {
                    case TouchPhase.Moved:
                        twoTouch = Input.touchCount >= 2;
                        oneTouch = !twoTouch;
                        break;
                }
                if (oneTouch || twoTouch)
                    break;
            }
        }

        if (!twoTouch && !oneTouch)
        {
            ResetSingleTouch();
            return;
        }
        // With three or more touches neither branch below runs, and the final else resets the
        // gesture.
        if (twoTouch && Input.touchCount == 2)
        {
            MoveOverIsland();
            return;
        }

        if (oneTouch && ValidateTouch(Input.GetTouch(0)))
        {
            // Positions are stored as screen fractions so the threshold does not depend on
            // resolution; the list keeps growing until ResetSingleTouch clears it.
            Vector2 screenpos = new Vector2(Input.GetTouch(0).position.x / Screen.width,
                                            Input.GetTouch(0).position.y / Screen.height);
            _lastInputs.Add(screenpos);
            // At least five samples are needed; e.g. four steps of (0.01,0.002) sum to
            // (0.04,0.008), magnitude about 0.041, which passes 0.03, and since x is larger the
            // swipe locks to rotation.
            if (_lastInputs.Count > 4)
            {
                Vector2 newDelta = new Vector2(0, 0);
                for (int i = 0; i < _lastInputs.Count - 1; i++)
                {
                    Vector2 delta = _lastInputs[i] - _lastInputs[i + 1];
                    delta.x = Mathf.Abs(delta.x);
                    delta.y = Mathf.Abs(delta.y);
                    newDelta += delta;
                }
                if (_thresholdPassedSwipe)
                {
                    // Once committed, only the latest step (latest minus previous) is applied,
                    // with the other axis zeroed.
                    Vector2 delta = _lastInputs[_lastInputs.Count - 1] - _lastInputs[_lastInputs.Count - 2];
                    if (_rotateOnly)
                        delta.y = 0;
                    else
                        delta.x = 0;
                    AdjustTransform(delta);
                }
                else if (newDelta.magnitude >= _threshold)
                {
                    _thresholdPassedSwipe = true;
                    // Ties or mostly vertical travel leave _rotateOnly false, so the swipe moves
                    // vertically.
                    if (newDelta.x > newDelta.y)
                        _rotateOnly = true;
                }
            }
        }
        else
            ResetSingleTouch();
    }

    private void ResetSingleTouch()
    {
        _lastInputs.Clear();
        _thresholdPassedSwipe = false;
        _rotateOnly = false;
        _rotateSet = false;
        // A stop event is raised only if its start was raised and the event is assigned; clearing
        // the flags lets the next gesture raise start again.
        if (_zoomStartEventRaised && _onZoomStop)
            _onZoomStop.Raise(this);
        if (_rotateStartEventRaised && _onRotateStop)
            _onRotateStop.Raise(this);
        _zoomStartEventRaised = false;
        _rotateStartEventRaised = false;
    }

    /// <summary>
    /// Vertical input is scaled by -30 and then by GameScaling, e.g. 0.01 up with 66.6 moves about
    /// 0.0045 down; horizontal input becomes degrees, 0.01 giving 1.8°.
    /// </summary>
    private void AdjustTransform(Vector2 input)
    {
        //Move Up and Down
        _arLayer.TranslateIsland(Vector3.up * -input.y * _moveSpeed);

        SetRotation();

        // Without a raycast hit the island turns about its rotation control's own position instead
        // of a pivot point.
        if (_rotateSet)
            _arLayer.RotateIsland(Vector3.up, input.x * _rotationSpeed, _rotateAround);
        else
            _arLayer.RotateIsland(Vector3.up, input.x * _rotationSpeed);

        if (!_rotateStartEventRaised)
        {
            _rotateStartEventRaised = true;
            if (_onRotateStart)
                _onRotateStart.Raise(this);
        }
    }


    /// <summary>
    /// The first hit of a ray along the user camera's forward becomes the pivot until
    /// ResetSingleTouch clears _rotateSet; a miss lets the next adjustment try again.
    /// </summary>
    private void SetRotation()
    {
        if (_rotateSet)
            return;
        var cameraTransform = _arLayer.UserCamera.transform;
        Ray camRay = new Ray(cameraTransform.position, cameraTransform.forward);
        RaycastHit hit = new RaycastHit();
        if (Physics.Raycast(camRay.origin, camRay.direction, out hit))
        {
            _rotateAround = hit.point;
            _rotateSet = true;
        }
        else
            _rotateSet = false;
    }

    #region scaling

    private void ScaleIsland()
    {
        float value = UserTouchDelta_Scaling();
        float newScaleFactor = GetScaleFactor();
        if (ARSessionHandler.CurrentSession == ARSessionType.ARSession)
            newScaleFactor *= _ScaleSpeedAR * value;
        else
            newScaleFactor *= _ScaleSpeedGyro * value;
        if (newScaleFactor < _minScale)
            newScaleFactor = _minScale;
        else if (newScaleFactor > _maxScale)
            newScaleFactor = _maxScale;
        _arLayer.CameraScaledMovement.SliderScaling = newScaleFactor;
        Debug.Log("Scaling Island to: " + newScaleFactor);
    }

    /// <summary>
    /// Movement runs opposite the AR transform's forward when fingers pinch together; e.g. a
    /// 10-pixel pinch, factor 0.5, 0.02 s and gyro speed 5 give 0.5 units before division by
    /// GameScaling.
    /// </summary>
    private void MoveOverIsland()
    {
        float value = UserTouchDelta_Scaling();
        Vector3 newMove = _arLayer.ArTransform.transform.forward
                                        * GetScaleFactor()
                                        * Time.deltaTime;

        if (ARSessionHandler.CurrentSession == ARSessionType.ARSession)
            newMove *= _ScaleSpeedAR * value;
        else
            newMove *= _ScaleSpeedGyro * value;

        // AR sessions route the move through the user offset applied by ForceUpdate, gyro sessions
        // move the AR transform directly.
        if (ARSessionHandler.CurrentSession == ARSessionType.ARSession)
            _arLayer.TranslateIsland(newMove * -1);
        else
            _arLayer.MoverOverIsland(newMove * -1);

        if (!_zoomStartEventRaised)
        {
            _zoomStartEventRaised = true;
            if (_onZoomStart)
                _onZoomStart.Raise(this);
        }
    }

    /// <summary>
    /// Casts down from 150 units above the camera, first at the island and then at water; without a
    /// GameController or any hit the factor is 0.5.
    /// </summary>
    private float GetScaleFactor()
    {
        if (GameController.Instance != null)
        {
            var checkDown = MonoSingleton<RaycastControl>.Instance
                                                         .CheckIfAboveIsland(MonoSingleton<AppController>.Instance.ArLayer.UserCamera.transform.position + Vector3.up * 150
                                                                           , Vector3.down);
            if (checkDown.TargetHit)
                return AdjustedZoomScale(checkDown.Point);

            checkDown = MonoSingleton<RaycastControl>.Instance
                                                     .CheckIfAboveWater(MonoSingleton<AppController>.Instance.ArLayer.UserCamera.transform.position + Vector3.up * 150
                                                                      , Vector3.down);
            if (checkDown.TargetHit)
                return AdjustedZoomScale(checkDown.Point);
        }
        return 0.5f;
    }

    private float AdjustedZoomScale(Vector3 point)
    {
        // Distance to the camera is divided by 80, clamped to 0..1 and square-rooted, with a floor
        // of 0.1; e.g. 20 units gives 0.25 and then 0.5, and anything under 0.8 units gives 0.1.
        float distance = Vector3.Distance(point, MonoSingleton<AppController>.Instance.ArLayer.UserCamera.transform.position) / 80f;
        distance = Mathf.Clamp01(distance);
        distance = Mathf.Pow(distance, 0.5f);
        return Math.Max(0.1f, distance);
    }

    private float UserTouchDelta_Scaling()
    {
        // Store both touches.
        Touch touchZero = Input.GetTouch(0);
        Touch touchOne = Input.GetTouch(1);

        // Either finger outside the touch area or over UI yields 0, so nothing moves that frame.
        if (!ValidateTouch(touchZero) || !ValidateTouch(touchOne))
            return 0;

        // Find the position in the previous frame of each touch.
        Vector2 touchZeroPrevPos = touchZero.position - touchZero.deltaPosition;
        Vector2 touchOnePrevPos = touchOne.position - touchOne.deltaPosition;

        float prevTouchDeltaMag = (touchZeroPrevPos - touchOnePrevPos).magnitude;
        float touchDeltaMag = (touchZero.position - touchOne.position).magnitude;

        // Positive when the fingers close and negative when they spread; e.g. a gap shrinking from
        // 200 to 180 pixels gives 20.
        float deltaMagnitudeDiff = prevTouchDeltaMag - touchDeltaMag;
        return deltaMagnitudeDiff;
    }

    private bool ValidateTouch(Touch touch)
    {
        if (EventSystem.current.IsPointerOverGameObject(touch.fingerId))
            return false;
        // Each side gets half the excluded share: a 0.9 width leaves 5% margins, so on a
        // 1000-pixel screen x must lie between 50 and 950.
        float paddingXPercentage = (1 - _touchAreaScreenWidthPercentage) * 0.5f;
        float paddingYPercentage = (1 - _touchAreaScreenHeightPercentage) * 0.5f;
        if (touch.position.x >= (Screen.width) * paddingXPercentage
            && touch.position.x <= (Screen.width) * (1 - paddingXPercentage)
            && touch.position.y >= (Screen.height) * paddingYPercentage
            && touch.position.y <= (Screen.height) * (1 - paddingYPercentage))
            return true;
        return false;
    }

    #endregion scaling
}
