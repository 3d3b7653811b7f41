/*
 * Runs the AR placement and interaction loop for amigos, which live as children of this transform.
 * Start waits for the AR layer, and Initialize then subscribes the button, movement, microphone
 * and volume events. Each Update finds the amigo near the view centre, picks the UI state,
 * refreshes outlines, and turns touch or mouse input into resizing or tap selection. An amigo
 * being moved is reparented to the AR camera and returned on release, so per-child loops exclude
 * it while it is held. The chatter section turns detected voice volume and microphone recordings
 * into delayed, distance-limited reactions among nearby amigos.
 */
using DG.Tweening;
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class AmigoGameFlow : MonoBehaviour
{
    /// <summary>
    /// Start and End are set only briefly inside RecordMicrophone. Other code sees only Idle or
    /// Recording.
    /// </summary>
    private enum RecordingState
    {
        Idle, Start, Recording, End
    }
    /// <summary>
    /// Each value has its own UI root, which SetState turns on.
    /// </summary>
    private enum State
    {
        Nothing, Spawning, Selecting, Hovering
    }

    State _currentState;
    RecordingState _currentRecordingState;

    [SerializeField]
    LooseInstanceARLayer _arController;
    [SerializeField]
    MicrophoneListener _microphoneListener;
    [SerializeField]
    ReticleBehaviour _reticle;

    [SerializeField]
    GameObject _refrenceGrid;
    [SerializeField]
    Image _previewFaceFrame;

    [SerializeField]
    GameObject _UINothingState;
    [SerializeField]
    GameObject _UISpawningState;
    [SerializeField]
    GameObject _UISelectingState;
    [SerializeField]
    GameObject _UIHoveringState;

    [SerializeField]
    GameObject _amigoPrefab;

    [SerializeField]
    StandardButton _confirmButton;
    [SerializeField]
    StandardButton _deleteButton;
    [SerializeField]
    StandardButton _grabButton;
    [Space(8)]
    [SerializeField]
    GameEvent _spawnButtonClick;
    [SerializeField]
    GameEvent _confirmButtonClick;
    [SerializeField]
    GameEvent _cancelButtonClick;
    [SerializeField]
    GameEvent _deleteButtonClick;
    [SerializeField]
    GameEvent _amigoMoveStart;
    [SerializeField]
    GameEvent _amigoMoveStop;

    [SerializeField]
    GameEvent _microphoneRecordingStart;
    [SerializeField]
    GameEvent _microphoneRecordingStop;

    [SerializeField]
    GameEvent _onVolumeDetected;

    [SerializeField]
    [Header("Amigo Settings")]
    Vector3 _amigoMinScale;
    [SerializeField]
    Vector3 _amigoMaxScale;
    [SerializeField]
    [Space]
    AchievementStatistic _amigosStatistic;

    /// <summary>
    /// This is the dot product of the camera forward vector with the unit direction to an amigo. At
    /// 0.992 the amigo must lie within about 7 degrees of the view centre.
    /// </summary>
    [SerializeField] float _detectionDotAngle = 0.992f;
    [SerializeField, Tooltip("Random time between a random behaviour is triggered")]
    Vector2Int _randomBehaviourTime = new Vector2Int(7, 15);
    [SerializeField, Tooltip("Max react distance in meters")]
    float _amigoReactDistance = 10f;

    public Amigo ControllingAmigo => _controllingAmigo;

    /// <summary>
    /// This amigo is parented to the AR camera and moves with the device. It is null when nothing
    /// is held.
    /// </summary>
    Amigo _controllingAmigo;
    bool _controlLookAt;
    bool _spawning;

    /// <summary>
    /// AmigoHitCheck sets this together with _selectedAmigo. While it is set, long touches resize
    /// the selected amigo and its outline is drawn in the editing style.
    /// </summary>
    Amigo _editingAmigo;
    LineRenderer _line;

    Transform _arCameraTransform;

    ARLayer _arLayer;

    
    bool _recordingvailable;
    int _amigoTooQuiet;
    float _amigoParrotRate;

    /// <summary>
    /// The -999 coordinates mark that no single-touch position has been recorded yet.
    /// </summary>
    Vector3 _previousTouchPosition = new Vector3(-999, -999, -999);
    bool _shortTouch, _longTouch;
    float _touchTimer;
    int _previousTouches;
    bool _previousMouseInput;
    bool _previousIsOverGameObject;
    bool _isVolumeDetected;

    /// <summary>
    /// Exactly one state root is switched on, except that Selecting also shows the hovering root.
    /// The delete button is disabled while Selecting, or in Nothing while an amigo is being edited.
    /// Entering Spawning clears the edited amigo.
    /// </summary>
    private void SetState(State newState)
    {
        _currentState = newState;

        _UINothingState.SetActive(_currentState == State.Nothing);
        _UISelectingState.SetActive(_currentState == State.Selecting);
        _UISpawningState.SetActive(_currentState == State.Spawning);
        _UIHoveringState.SetActive(_currentState == State.Hovering);

        _spawning = _currentState == State.Spawning;

        if (_currentState == State.Selecting)
        {
            _deleteButton.Interactable(false);
            _UIHoveringState.SetActive(true);
        }
        else if (_currentState == State.Nothing && _editingAmigo != null)
        {
            _deleteButton.Interactable(false);
        }
        else
        {
            _deleteButton.Interactable(true);

            if (_currentState == State.Spawning)
            {
                _editingAmigo = null;
            }
        }
    }

    void Start()
    {
        // Nothing is wired up until the AR layer reports an instance, because Initialize needs its
        // camera.
        _arController.OnInstanceAvailable(Initialize);
    }

    void OnDestroy()
    {
        // Removes exactly the handlers that Initialize adds.
        _spawnButtonClick.RemoveAction(this, Spawning);
        _confirmButtonClick.RemoveAction(this, Spawn);
        _cancelButtonClick.RemoveAction(this, Spawning);
        _deleteButtonClick.RemoveAction(this, CleanUp);
        _amigoMoveStart.RemoveAction(this, SwitchPlacementControl);
        _amigoMoveStop.RemoveAction(this, SwitchPlacementControl);
        _microphoneRecordingStart.RemoveAction(this, RecordMicrophone);
        _microphoneRecordingStop.RemoveAction(this, RecordMicrophone);
        _onVolumeDetected.RemoveAction(this, VolumeDetected);
    }

    void Initialize(ARLayer layer)
    {
        _arLayer = layer;
        _arLayer.PlacementPhase = true;

        _arCameraTransform = layer.UserCamera.transform;
        // Added at runtime. Its two points run from a held amigo down to the reference grid
        // height.
        _line = gameObject.AddComponent<LineRenderer>();
        _line.startWidth = _line.endWidth = 0.01f;
        _line.enabled = false;

        // Spawn and cancel both go to Spawning, which toggles the flag, so each event flips spawn
        // mode.
        _spawnButtonClick.AddAction(this, Spawning);
        _confirmButtonClick.AddAction(this, Spawn);
        _cancelButtonClick.AddAction(this, Spawning);
        _deleteButtonClick.AddAction(this, CleanUp);
        // Start and stop both call the same toggle, which grabs or releases depending on whether
        // an amigo is held.
        _amigoMoveStart.AddAction(this, SwitchPlacementControl);
        _amigoMoveStop.AddAction(this, SwitchPlacementControl);
        _microphoneRecordingStart.AddAction(this, RecordMicrophone);
        _microphoneRecordingStop.AddAction(this, RecordMicrophone);
        _onVolumeDetected.AddAction(this, VolumeDetected);

        // Set true so the first UI pass shows the spawn preview.
        _spawning = true;
    }

    Amigo _selectedAmigo;
    Amigo _hoveringOverAmigo;

    bool _controlSelectedAmigo;
    void Update()
    {
        // The hover check runs first so UpdateUI sees this frame's hover target. A grab request
        // from SwitchPlacementControl, raised between frames, is read in CheckHoverOver and then
        // cleared on the next line.
        CheckHoverOver();
        _controlSelectedAmigo = false;
        UpdateUI();
        UpdateAmigoOutlines();
        HandleUserInput();

        _line.enabled = false;
        _refrenceGrid.SetActive(_controllingAmigo != null);

        // While an amigo is held, the grid moves to 0.125 below the amigo's height and keeps its
        // own x and z. The line ends at that same point.
        if (_controllingAmigo != null)
        {
            Vector3 planeSpot = _controllingAmigo.transform.position;
            _line.SetPosition(0, planeSpot);

            planeSpot.y -= 0.125f;
            _refrenceGrid.transform.position = new Vector3(_refrenceGrid.transform.position.x, planeSpot.y, _refrenceGrid.transform.position.z);
            _line.SetPosition(1, planeSpot);
        }

        // Input from this frame is stored at the end, so the next HandleUserInput can tell when
        // all input has been released.
        _previousTouches = Input.touchCount;
        _previousMouseInput = Input.GetMouseButton(0);

        if (_previousTouches == 1)
        {
            // Only a single touch updates this position. AmigoHitCheck uses it when a touch is
            // cancelled.
            _previousTouchPosition = Input.GetTouch(0).position;
        }
    }

    /// <summary>
    /// Only runs while nothing is held. The first child inside the view cone, in sibling order,
    /// becomes the hover target. A pending grab request turns the selected amigo into the held one,
    /// set to face the user.
    /// </summary>
    void CheckHoverOver()
    {
        _hoveringOverAmigo = null;

        if (_controllingAmigo == null)
        {
            for (int i = 0; i < transform.childCount; i++)
            {
                Vector3 direction = transform.GetChild(i).transform.position - _arCameraTransform.position;
                float dot = Vector3.Dot(_arCameraTransform.forward, direction.normalized);
                if (dot >= _detectionDotAngle)
                {
                    _hoveringOverAmigo = transform.GetChild(i).GetComponent<Amigo>();
                    break;
                }
            }

            if (_selectedAmigo != null && _controlSelectedAmigo)
            {
                ControlAmigo(_selectedAmigo, true, true);
            }
        }
        else if (_controlLookAt)
        {
            // Using the camera's up vector keeps the held amigo upright relative to the screen
            // while it faces the user.
            _controllingAmigo.transform.LookAt(_arCameraTransform.position, _arCameraTransform.up);
            _controllingAmigo.GetComponent<AmigoLookAt>().Target = _arCameraTransform;
        }
    }

    /// <summary>
    /// Branches are checked in priority order: a held amigo, then a selected one, then editing with
    /// no selection, then spawn or idle. The outcome goes through SetState, which also sets the
    /// delete button.
    /// </summary>
    void UpdateUI()
    {
        if (_controllingAmigo != null)
        {
            _reticle.SetState(ReticleBehaviour.State.Holding);
            SetState(State.Selecting);
            _controllingAmigo.ResizeFrame.enabled = false;
        }
        else if (_selectedAmigo != null)
        {
            _grabButton.Interactable(true);
            _deleteButton.Interactable(true);
            _selectedAmigo.ResizeFrame.enabled = true;

            // While spawn mode is active, a selection leaves the spawning UI in place.
            if (_currentState == State.Spawning && _spawning)
            {

            }
            else
            {
                SetState(State.Hovering);
                if (_editingAmigo != null)
                {
                    // While editing, the selecting UI is shown on top of the hovering UI.
                    _UISelectingState.SetActive(true);
                }
            }
            _reticle.SetState(_controllingAmigo == null ? ReticleBehaviour.State.Active : ReticleBehaviour.State.Holding);
        }
        else if (_selectedAmigo == null && _editingAmigo != null)
        {
            _grabButton.Interactable(false);
            _deleteButton.Interactable(false);
        }
        else
        {
            if (_spawning)
            {
                SetState(State.Spawning);
                if (_hoveringOverAmigo)
                {
                    // A translucent red preview with a disabled confirm button blocks spawning
                    // while the view centre is on an existing amigo.
                    _previewFaceFrame.color = new Color(1, 0, 0, 0.6f);
                    _confirmButton.Interactable(false);
                }
                else
                {
                    _previewFaceFrame.color = new Color(1, 1, 1, 1);
                    _confirmButton.Interactable(true);
                }
            }
            else
            {
                SetState(State.Nothing);
            }
            _reticle.SetState(_selectedAmigo == null ? ReticleBehaviour.State.Active : ReticleBehaviour.State.Holding);
        }
    }

    /// <summary>
    /// Two passes cover amigos under this transform and any held amigo under the camera. The null
    /// check skips camera children that are not amigos.
    /// </summary>
    void UpdateAmigoOutlines()
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            var amigo = transform.GetChild(i).GetComponent<Amigo>();

            if (amigo == _selectedAmigo && _editingAmigo != null)
            {
                amigo.ShowOutline(true);
            }
            else if (amigo == _selectedAmigo)
            {
                amigo.ShowOutline(false);
            }
            else
            {
                amigo.HideOutline();
            }
        }
        for (int i = 0; i < _arCameraTransform.childCount; i++)
        {
            var amigo = _arCameraTransform.GetChild(i).GetComponent<Amigo>();
            if (amigo == null) continue;
            if (amigo == _selectedAmigo && _editingAmigo != null)
            {
                amigo.ShowOutline(true);
            }
            else if (amigo == _selectedAmigo)
            {
                amigo.ShowOutline(false);
            }
            else
            {
                amigo.HideOutline();
            }
        }
    }

    void HandleUserInput()
    {
        if (Input.touchCount == 1 || Input.GetMouseButton(0))
        {
            // With no touches the check stops before GetTouch(0), which would throw. A touch that
            // starts over UI does not advance the timer.
            if (Input.touchCount == 0 || !EventSystem.current.IsPointerOverGameObject(Input.GetTouch(0).fingerId))
            {
                _touchTimer = _touchTimer + Time.deltaTime;
            }


            if (Input.touchCount == 1)
            {
                if(Input.GetTouch(0).phase != TouchPhase.Canceled)
                {
                    _previousIsOverGameObject = EventSystem.current.IsPointerOverGameObject(Input.GetTouch(0).fingerId);
                }
            }
        }
        else if (_previousTouches == 0 && _previousMouseInput == false)
        {
            _longTouch = _shortTouch = false;
            _touchTimer = 0;
            _previousTouchPosition = new Vector3(-999, -999, 999);
        }

        // The 0.3 second threshold separates a tap from a hold. A 0.2 second press is short; 0.3
        // seconds or more is long.
        _shortTouch = _touchTimer > 0 && _touchTimer < 0.3f;
        _longTouch = _touchTimer >= 0.3f;

        if (_longTouch && Input.touchCount >= 1 && _selectedAmigo != null && _editingAmigo != null && _controllingAmigo == null)
        {
            Touch touch = Input.GetTouch(0);

            // Resizing uses the change in distance between the finger and the amigo's screen
            // point. Moving from 100 to 120 pixels away gives sca = -20, which adds 0.1 to each
            // scale axis and 1 to the frame size, before both are clamped.
            Vector2 preTouchPos = touch.position - touch.deltaPosition;
            Vector2 objectPos = _arLayer.UserCamera.WorldToScreenPoint(_selectedAmigo.Root.position);

            float pre = (preTouchPos - objectPos).magnitude;
            float current = (touch.position - objectPos).magnitude;
            float sca = pre - current;

            Vector3 newScale = _selectedAmigo.Root.localScale - Vector3.one * sca * 0.005f;
            _selectedAmigo.Root.localScale = newScale.Clamp(_amigoMinScale, _amigoMaxScale);

            Vector3 newRes = _selectedAmigo.ResizeFrame.size - Vector2.one * sca * 0.05f;
            Vector3 min = new Vector3(2.21f, 2.13f);
            Vector3 max = new Vector3(30.21f, 30.13f);

            _selectedAmigo.ResizeFrame.size = newRes.Clamp(min, max);
        }
        else if ((Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Canceled) || (Input.GetMouseButtonUp(0) && _shortTouch && transform.childCount > 0))
        {
            AmigoHitCheck(Input.GetMouseButtonUp(0));
        }
    }

    private void VolumeDetected(UnityEngine.Object obj)
    {
        if (transform.childCount < 1)
            return;

        // The flag, cleared by VolumeDetectionTimeOut, allows at most one voice reaction every 5
        // seconds.
        if (!_isVolumeDetected)
        {
            _isVolumeDetected = true;
            StartCoroutine(VolumeDetectionTimeOut());
            AmigosReact(true);
        }
    }

    private IEnumerator VolumeDetectionTimeOut()
    {
        yield return new WaitForSeconds(5);
        _isVolumeDetected = false;
    }

    /// <summary>
    /// Casts from the screen point. Input over UI, now or at the last touch, is ignored. Hitting
    /// the amigo being edited deselects it. Hitting another amigo selects and edits it. Hitting
    /// nothing clears the selection. A hit on a collider that belongs to no amigo changes nothing.
    /// </summary>
    void AmigoHitCheck(bool mouseInput = false)
    {
        Vector3 touchPosition;

        if (mouseInput)
        {
            touchPosition = Input.mousePosition;
        }
        else
        {
            touchPosition = _previousTouchPosition;
        }

        Ray ray = _arLayer.UserCamera.ScreenPointToRay(touchPosition);

        RaycastHit hit = new RaycastHit();
        if (Physics.Raycast(ray.origin, ray.direction, out hit))
        {
            bool pointerOverGameObject = EventSystem.current.IsPointerOverGameObject();
            if (_previousIsOverGameObject || EventSystem.current.IsPointerOverGameObject())
            {
                return;
            }

            for (int i = 0; i < transform.childCount; i++)
            {
                Amigo amigo = transform.GetChild(i).GetComponent<Amigo>();

                if (hit.collider == amigo.HitBox)
                {
                    if (amigo == _editingAmigo)
                    {
                        _editingAmigo = _selectedAmigo = null;
                    }
                    else
                    {
                        _editingAmigo = _selectedAmigo = amigo;
                        SetState(State.Hovering);
                    }
                    return;
                }
            }

        }
        else
        {
            _editingAmigo = _selectedAmigo = null;
        }
    }

    void Spawning(UnityEngine.Object obj)
    {
        _spawning = !_spawning;
    }

    /// <summary>
    /// Parenting to the camera makes the amigo follow the device. lookAtUser makes CheckHoverOver
    /// turn it toward the user each frame.
    /// </summary>
    public void ControlAmigo(Amigo amigo, bool controlPlacement, bool lookAtUser)
    {
        _controllingAmigo = amigo;
        _controlLookAt = lookAtUser;

        if (controlPlacement)
        {
            _controllingAmigo.transform.parent = _arCameraTransform;
        }
    }

    /// <summary>
    /// Needs a held amigo. Parenting it back to this transform puts it back into the per-child
    /// loops.
    /// </summary>
    public void ReleaseAmigo()
    {
        _controllingAmigo.transform.parent = transform;
        _controllingAmigo.GetComponent<AmigoLookAt>().Target = null;
        _controllingAmigo = null;
    }

    void Spawn(UnityEngine.Object obj)
    {
        // The count is read before instantiating, so the new amigo sits at index oldAmigos and
        // NewAmigo loops only over earlier ones.
        int oldAmigos = transform.childCount;

        GameObject amigo = Instantiate(_amigoPrefab, transform);
        amigo.transform.LookAt(_arCameraTransform.position);
        // Placed 0.5 units in front of the camera, then turned toward it.
        amigo.transform.position = _arCameraTransform.position + _arCameraTransform.forward * 0.5f;
        amigo.transform.LookAt(_arCameraTransform.position, _arCameraTransform.up);

        amigo.GetComponent<Amigo>().Setup(this, _arLayer);

        _spawning = false;

        // Reactions come after a random 0.5 to 2.5 second delay, and are dropped if recording has
        // started by then.
        StartCoroutine(WaitForReact(() =>
        {
            NewAmigo(oldAmigos, amigo.GetComponent<Amigo>());
        }));

        if (_amigosStatistic)
        {
            _amigosStatistic.Value += 1;
        }
    }

    /// <summary>
    /// A held amigo is deleted in preference to a selected one. Each deletion lowers the statistic
    /// by one.
    /// </summary>
    public void CleanUp(UnityEngine.Object obj)
    {
        if (_controllingAmigo != null)
        {
            Destroy(_controllingAmigo.gameObject);
            _controllingAmigo = null;

            if (_amigosStatistic)
            {
                _amigosStatistic.Value -= 1;
            }
        }
        else if (_selectedAmigo != null)
        {
            Destroy(_selectedAmigo.gameObject);
            _selectedAmigo = null;

            if (_amigosStatistic)
            {
                _amigosStatistic.Value -= 1;
            }
        }
    }

    /// <summary>
    /// With nothing held, this only sets a request that the next CheckHoverOver acts on. Otherwise
    /// the held amigo is released.
    /// </summary>
    public void SwitchPlacementControl(UnityEngine.Object obj)
    {
        if (_controllingAmigo == null)
        {
            _controlSelectedAmigo = true;
        }
        else
        {
            ReleaseAmigo();
        }
    }

    /// <summary>
    /// The new amigo makes a noise. Earlier amigos within _amigoReactDistance, 10 by default, turn
    /// toward it and make a noise after 0.5 to 2 seconds.
    /// </summary>
    public void NewAmigo(int oldAmigos, Amigo newAmigo)
    {
        newAmigo.DoNoise();

        for (int i = 0; i < oldAmigos; i++)
        {
            Amigo reactingAmigo = transform.GetChild(i).GetComponent<Amigo>();
            if (Vector3.Distance(newAmigo.transform.position, reactingAmigo.transform.position) > _amigoReactDistance)
            {
                continue;
            }
            else
            {
                StartCoroutine(reactingAmigo.WaitAndReact(UnityEngine.Random.Range(0.5f, 2f), newAmigo.transform, reactingAmigo.DoNoise));
            }
        }
    }

    #region Amigo Chatter

    /// <summary>
    /// Set while DoBehaviour runs, so that only one runs at a time.
    /// </summary>
    bool amigoActionComing;

    /// <summary>
    /// Both recording events call this. Each call toggles between Idle and Recording, and after a
    /// stop the recorded clip is marked as available.
    /// </summary>
    void RecordMicrophone(UnityEngine.Object obj)
    {
        switch (_currentRecordingState)
        {
            case RecordingState.Idle:
                _currentRecordingState = RecordingState.Start;
                _microphoneListener.StartRecording();
                _currentRecordingState = RecordingState.Recording;
                break;
            case RecordingState.Recording:
                _currentRecordingState = RecordingState.End;
                _microphoneListener.StopRecording();
                _recordingvailable = true;
                _currentRecordingState = RecordingState.Idle;
                break;
        }

        Debug.Log("Recording State: " + _currentRecordingState);
    }

    void AmigosReact(bool onVoice = false)
    {
        // No new behaviour starts while one is pending or the microphone is recording.
        if (!amigoActionComing && _currentRecordingState != RecordingState.Recording)
        {
            StartCoroutine(DoBehaviour(onVoice));
        }
    }

    private IEnumerator DoBehaviour(bool onVoice = false)
    {
        amigoActionComing = true;

        if (!onVoice)
        {
            yield return new WaitForSeconds(UnityEngine.Random.Range(_randomBehaviourTime.x, _randomBehaviourTime.y));
        }
        else
        {
            yield return new WaitForSeconds(UnityEngine.Random.Range(0.5f, 1.5f));
        }


        if (transform.childCount > 0)
        {
            // The integer Range excludes childCount, so the index is always a valid child.
            int parrotingAmigo = UnityEngine.Random.Range(0, transform.childCount);
            Amigo parrotAmigo = transform.GetChild(parrotingAmigo).GetComponent<Amigo>();

            // Stops early if the chosen amigo is busy while recording.
            if (!parrotAmigo.IsIdle && _currentRecordingState == RecordingState.Recording)
            {
                amigoActionComing = false;
                yield break;
            }

            float parrotChance;

            float min = 1;

            if (_amigoTooQuiet >= 1)
            {
                min = 1;
            }
            else
            {
                min = 0;
            }

            float max;

            if (_recordingvailable)
            {
                min += _amigoParrotRate;
                max = 4;
            }
            else if (onVoice)
            {
                min = 1;
                max = 5;
            }
            else
            {
                max = 3;
            }

            parrotChance = UnityEngine.Random.Range(min, max);

            parrotAmigo.DoNoise();

            if (onVoice)
            {
                parrotAmigo.GetComponent<AmigoLookAt>().Target = _arCameraTransform;
            }

            // Nearby amigos respond to the noise, starting at depth 0.
            AmigosReactToAmigo(parrotingAmigo, parrotAmigo, Amigo.AmigoBehaviour.MakingNoise, 0);

        }

        amigoActionComing = false;
    }

    /// <summary>
    /// For each other amigo within range, a roll from 0.4 to 3 picks the response. Below 0.5 it
    /// only turns toward the source, below 1.5 it laughs, and up to 3 it parrots. For example, a
    /// roll of 2 after MakingNoise repeats the last noise clip. A previous Parroting behaviour
    /// always leads to a delayed laugh.
    /// </summary>
    void AmigosReactToAmigo(int parrotingAmigo, Amigo parrotAmigo, Amigo.AmigoBehaviour previousBehaviour = Amigo.AmigoBehaviour.Idle, int depth = 0)
    {
        if (depth >= 2)
            return;

        if (_currentRecordingState == RecordingState.Recording)
            return;

        for (int i = 0; i < transform.childCount; i++)
        {
            Amigo reactingAmigo = transform.GetChild(i).GetComponent<Amigo>();
            if (i != parrotingAmigo && Vector3.Distance(parrotAmigo.transform.position, reactingAmigo.transform.position) <= _amigoReactDistance)
            {
                float parrotChance;

                float min = 0.4f;
                float max = 3f;

                parrotChance = UnityEngine.Random.Range(min, max);

                if (parrotChance < 0.5f && previousBehaviour != Amigo.AmigoBehaviour.Parroting)
                {
                    StartCoroutine(reactingAmigo.WaitAndReact(-999, parrotAmigo.transform, null));
                }
                else if (parrotChance < 1.5f || previousBehaviour == Amigo.AmigoBehaviour.Parroting)
                {
                    if (previousBehaviour != Amigo.AmigoBehaviour.Parroting)
                    {
                        StartCoroutine(reactingAmigo.WaitAndReact(-999, parrotAmigo.transform, reactingAmigo.DoLaugh));
                    }
                    else
                    {
                        float waitTime = UnityEngine.Random.Range(1.5f, 2.5f);
                        StartCoroutine(WaitForReact(() =>
                        {
                            StartCoroutine(reactingAmigo.WaitAndReact(waitTime * -1f, parrotAmigo.transform, reactingAmigo.DoLaugh));
                        }));
                    }
                }
                else if (parrotChance <= 3)
                {
                    if (previousBehaviour == Amigo.AmigoBehaviour.MakingNoise)
                    {
                        // Picks the clip most recently chosen for the AmigoNoise audio item. Its
                        // negated length is the reacting amigo's wait value, and twice that is the
                        // wait value for the source amigo's laugh.
                        AudioClip lastAudioItem = AudioController.GetAudioItem("AmigoNoise").subItems[AudioController.GetAudioItem("AmigoNoise")._lastChosen].Clip;
                        StartCoroutine(reactingAmigo.WaitAndReact(lastAudioItem.length * -1f, parrotAmigo.transform, () =>
                        {
                            reactingAmigo.DoParrot(lastAudioItem, parrotAmigo.transform, false);
                        }));
                        StartCoroutine(parrotAmigo.WaitAndReact(lastAudioItem.length * -2f, reactingAmigo.transform, parrotAmigo.DoLaugh));
                    }
                    else
                    {
                        // Any other previous behaviour parrots the microphone recording, timed by
                        // that clip's length in the same way.
                        StartCoroutine(reactingAmigo.WaitAndReact(_microphoneListener.RecordedAudio.clip.length * -1f, parrotAmigo.transform, () =>
                        {
                            reactingAmigo.DoParrot(_microphoneListener.RecordedAudio.clip, parrotAmigo.transform, true);
                        }));
                        StartCoroutine(parrotAmigo.WaitAndReact(_microphoneListener.RecordedAudio.clip.length * -2, reactingAmigo.transform, parrotAmigo.DoLaugh));
                    }
                }
            }
        }
    }

    /// <summary>
    /// Waits 0.5 to 2.5 seconds and skips the action if recording has started meanwhile.
    /// </summary>
    IEnumerator WaitForReact(Action DoReact)
    {
        yield return new WaitForSeconds(UnityEngine.Random.Range(0.5f, 2.5f));

        if (_currentRecordingState == RecordingState.Recording)
            yield break;

        DoReact.Invoke();
    }

    #endregion

    /// <summary>
    /// With lookOnly, a random amigo turns toward the user. Otherwise the nearest amigo looks at
    /// the user and says hello. With no amigos it returns without doing anything.
    /// </summary>
    private void ValidateUser(bool lookOnly = false)
    {
        if (lookOnly)
        {
            transform.GetChild(UnityEngine.Random.Range(0, transform.childCount)).GetComponent<Amigo>().GetComponent<AmigoLookAt>().Target = _arCameraTransform;
        }
        else
        {
            Amigo closestObject = null;
            // Starts at 9999, so any amigo closer than that replaces it as the nearest.
            float closest = 9999f;

            if (transform.childCount > 0)
            {
                for (int i = 0; i < transform.childCount; i++)
                {
                    Amigo amigo = transform.GetChild(i).GetComponent<Amigo>();
                    float distance = Vector3.Distance(_arCameraTransform.position, amigo.transform.position);
                    if (closest > distance)
                    {
                        closestObject = amigo;
                        closest = distance;
                    }
                    else
                    {
                        continue;
                    }
                }

                closestObject.GetComponent<AmigoLookAt>().Target = _arCameraTransform;
                closestObject.SayHello();
            }
            else
            {
                return;
            }
        }
    }
}
