/*
 * Drives a hold-to-lock control: a hold opens a lock area above a hold button, and dragging that
 * button to the top of the area locks it and shows a UFO graphic. Unlocking comes from the unlock
 * button's click or drag start, or from a release while locking is possible. GameEvent assets feed
 * tap, release and interactable changes in through Start, OnHoldEvent starts the hold path, and
 * results go out through the C# events. Until the first lock, a PlayerPrefs flag demands several
 * holds and a two-second wait before the area opens.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;

public class UFOLockButton : MonoBehaviour {
    [Header("Settings")]
    [SerializeField] private int _successfulHoldsToLockAvailable = 3;

    [Header("References")]
    [SerializeField] private RectTransform _lockArea;
    [SerializeField] private GameObject _arrowUp;
    [SerializeField] private GameObject _arrowDown;
    [SerializeField] private RectTransform _ufo;
    /// <summary>
    /// Added to the UFO's resting position to give the start point of its animated entrance.
    /// </summary>
    [SerializeField] private Vector2 _ufoOffset;
    [Header("Drag")]
    [SerializeField] private RectTransform _dragArea;
    /// <summary>
    /// Vertical distance the hold button may travel above its start position; the lock area is also
    /// drawn this much shorter while closed.
    /// </summary>
    [SerializeField] private float _dragHeight;
    [Header("Buttons")]
    [SerializeField] private TapHoldButton _holdButton;
    [SerializeField] private StandardButton _unlockButton;
    [Header("Sprites")]
    [SerializeField] private Sprite _activeIcon;
    [SerializeField] private Sprite _inactiveIcon;
    [SerializeField, Space] private Sprite _lockIcon;
    [SerializeField] private Sprite _unlockIcon;
    [SerializeField, Space] private Sprite _lockBackground;
    [SerializeField] private Sprite _unlockBackground;
    [Header("Events")]
    [SerializeField] private GameEvent _tapEvent;
    [SerializeField] private GameEvent _holdEvent;
    [SerializeField] private GameEvent _releaseEvent;
    [SerializeField] private GameEvent _interactableEvent;
    [SerializeField] private GameEvent _notInteractableEvent;

    /// <summary>
    /// Overwritten in Awake from PlayerPrefs; while true, holds are counted and the lock area opens
    /// only after a delay.
    /// </summary>
    private bool _forceLockAction = true;
    private bool _isDragging = false;
    /// <summary>
    /// Set to -1 by ResetDrag when no drag is tracked, so drag events from other pointers are
    /// ignored.
    /// </summary>
    private int _dragPointerId;
    /// <summary>
    /// Only its y part is used when positioning the button during a drag.
    /// </summary>
    private Vector2 _dragPointerOffset;
    private Vector3 _buttonStartPosition;
    private Vector3 _ufoStartPosition;
    /// <summary>
    /// Full height of the lock area, captured in Awake before any tween resizes it; open and close
    /// both size against this value.
    /// </summary>
    private float _lockAreaHeight;
    private bool _interactable = false;
    /// <summary>
    /// Set by Hold once the lock area is open and cleared only by Unlock; drag input and
    /// release-to-unlock depend on it.
    /// </summary>
    private bool _canLock = false;
    private int _successfulHolds = 0;
    private bool _lockAvailable = false;
    /// <summary>
    /// Pending delayed call to Hold in forced mode; a release kills it so the lock area does not
    /// open after the finger lifts.
    /// </summary>
    private Tween _holdTimer = null;

    public event UFOLockButtonDel OnTap;
    public event UFOLockButtonDel OnHold;
    public event UFOLockButtonDel OnLock;
    public event UFOLockButtonDel OnUnlock;
    public event UFOLockButtonDel OnLockAreaOpen;
    public event UFOLockButtonDel OnLockAreaClose;
    public event UFOLockButtonInteractableDel OnInteractableChanged;

    // Public -----------------------------------------------------
    public bool IsInteractable {
        get {
            return _interactable;
        }

        // Refreshes visuals and raises OnInteractableChanged on every assignment, even when the
        // value does not change.
        private set {
            _interactable = value;

            UpdateVisuals();

            if (OnInteractableChanged != null) {
                OnInteractableChanged(this, _interactable);
            }
        }
    }

    public bool IsLockAvailable {
        get {
            return _lockAvailable;
        }
    }

    // Init -------------------------------------------------------
    private void Awake() {
        // The hold button's drag callbacks move it toward the lock position; GetOrAddComponent
        // ensures a DragHandler exists.
        DragHandler dragHandler = _holdButton.GetOrAddComponent<DragHandler>();
        dragHandler.BeginDragCallback += _button_BeginDragCallback;
        dragHandler.DragCallback += _button_DragCallback;
        dragHandler.EndDragCallback += _button_EndDragCallback;

        dragHandler = _unlockButton.GetOrAddComponent<DragHandler>();
        // Starting a drag on the unlock button acts the same as clicking it.
        dragHandler.BeginDragCallback += _unlockButton_BeginDragCallback;

        // Start positions and the lock-area height must be read before UpdateVisuals and the
        // instant hide and close below, since the close changes the area's size.
        _buttonStartPosition = _holdButton.transform.localPosition;
        _ufoStartPosition = _ufo.localPosition;
        _lockAreaHeight = _lockArea.sizeDelta.y;

        UpdateVisuals();
        // Instant hide and close leave the UFO and lock area in their hidden state from the first
        // frame.
        ShowHideUfo(false, null, true);
        CloseLockArea(true);

        LoadForceLockAction();
    }

    private void Start() {
        // Each GameEvent registration uses this component as owner, matching the RemoveAction
        // calls in OnDestroy.
        _tapEvent.AddAction(this, OnTapAction);
        _releaseEvent.AddAction(this, OnReleaseEvent);

        _interactableEvent.AddAction(this, OnInteractable);
        _notInteractableEvent.AddAction(this, OnNotInteractable);

        _unlockButton.AddOnClickCallback(_unlockButton_OnClickCallback);
    }

    private void OnDestroy() {
        _tapEvent.RemoveAction(this, OnTapAction);
        _holdEvent.RemoveAction(this, OnHoldEvent);
        _releaseEvent.RemoveAction(this, OnReleaseEvent);
        _interactableEvent.RemoveAction(this, OnInteractable);
        _notInteractableEvent.RemoveAction(this, OnNotInteractable);

        OnTap = null;
        OnHold = null;
        OnLock = null;
        OnUnlock = null;
        OnInteractableChanged = null;
        OnLockAreaOpen = null;
        OnLockAreaClose = null;

        _lockArea = null;
        _arrowUp = null;
        _arrowDown = null;
        _ufo = null;
        _dragArea = null;
        _holdButton = null;
        _unlockButton = null;
        _activeIcon = null;
        _inactiveIcon = null;
        _lockIcon = null;
        _unlockIcon = null;
        _lockBackground = null;
        _unlockBackground = null;
        _holdEvent = null;
        _releaseEvent = null;
        _interactableEvent = null;
        _notInteractableEvent = null;
    }

    // Mem. --------------------------------------------
    private void LoadForceLockAction() {
        // Missing key defaults to 1, so a fresh install starts in forced mode.
        _forceLockAction = PlayerPrefs.GetInt("ufo:force_lock_action", 1) > 0;
    }

    private void SaveForceLockAction() {
        PlayerPrefs.SetInt("ufo:force_lock_action", _forceLockAction ? 1 : 0);
        PlayerPrefs.Save();
    }

    // Events -------------------------------------------------------
    private void OnTapAction(Object sender) {
        if (OnTap != null) {
            OnTap(this);
        }
    }

    /// <summary>
    /// Listeners hear OnHold on every hold, even when the counting below returns early.
    /// </summary>
    public void OnHoldEvent(Object sender) {
        if (OnHold != null) {
            OnHold(this);
        }

        if (_forceLockAction) {
            // The counter and _lockAvailable are never reset, so once available, lock stays
            // available for later holds.
            ++_successfulHolds;

            if (_successfulHolds > _successfulHoldsToLockAvailable) {
                _lockAvailable = true;
            }

            if (!_lockAvailable) {
                return;
            }
        }

        // Cancels any earlier pending call to Hold so repeated holds do not stack delayed calls.
        KillHoldTimer();

        if (_forceLockAction) {
            // In forced mode the area is closed and the UFO hidden first, then Hold runs after two
            // seconds, ignoring time scale.
            CloseLockArea(false);
            ShowHideUfo(false, null, false);

            _holdTimer = DOVirtual.DelayedCall(2.0f, Hold, true);
        } else {
            Hold();
        }
    }

    private void OnReleaseEvent(Object sender) {
        // A release during the two-second wait stops the pending Hold.
        KillHoldTimer();

        // If the lock area was opened, releasing takes the whole control back to its unlocked
        // state through Unlock.
        if (_canLock) {
            Unlock();
        }
    }

    private void KillHoldTimer() {
        if (_holdTimer != null) {
            _holdTimer.Kill();
            _holdTimer = null;
        }
    }

    private void OnInteractable(Object obj) {
        IsInteractable = true;
    }

    private void OnNotInteractable(Object obj) {
        IsInteractable = false;
    }

    private void _unlockButton_OnClickCallback() {
        // Clicks do nothing unless the hold button is currently locked.
        if (_holdButton.Locked) {
            Unlock();
        }
    }

    private void _unlockButton_BeginDragCallback(DragHandler handler, PointerEventData eventData) {
        _unlockButton_OnClickCallback();
    }

    // States -------------------------------------------------------
    private void Lock() {
        // Completing the lock-area tweens snaps the area to the end of its current animation,
        // while UFO tweens are dropped mid-way before the UFO is shown again.
        DOTween.Kill(GetInstanceID(), true);
        DOTween.Kill(_ufo.GetInstanceID(), false);

        _holdButton.Locked = true;
        ShowHideUfo(true);

        // Release slides the button back to its start and refreshes visuals, which now reflect the
        // locked state.
        Release();

        // The first successful lock turns off forced mode and persists it, so later holds open the
        // lock area immediately without counting.
        if (_forceLockAction) {
            _forceLockAction = false;

            SaveForceLockAction();
        }

        if (OnLock != null) {
            OnLock(this);
        }
    }

    private void Unlock() {
        // Both tween groups are killed without completing, so the hide and close below start from
        // wherever the current animations stopped.
        DOTween.Kill(GetInstanceID(), false);
        DOTween.Kill(_ufo.GetInstanceID(), false);

        _canLock = false;

        if (_holdButton.Locked) {
            _holdButton.Locked = false;
            // The hold button's hold is also stopped so it does not stay in its held state after
            // unlocking.
            _holdButton.ManualHoldStopAction();
        }

        UpdateVisuals();
        // The lock area closes only after the UFO fade finishes, about 0.25 seconds later.
        ShowHideUfo(false, () => {
            CloseLockArea();
        });
        Release();

        if (OnUnlock != null) {
            OnUnlock(this);
        }
    }

    private void Release() {
        ResetDrag();

        // Raycasts on this object are blocked while the button slides back, so it cannot be
        // grabbed mid-slide; the completion callback re-enables them.
        CanvasGroup canvas = this.GetOrAddComponent<CanvasGroup>();
        canvas.blocksRaycasts = false;

        // This tween carries no id, so the DOTween.Kill calls by instance id elsewhere do not stop
        // it.
        _holdButton.transform.
            DOLocalMoveY(_buttonStartPosition.y, 0.2f).
            SetEase(Ease.InCirc).
            OnComplete(() => {
                canvas.blocksRaycasts = true;
            });

        UpdateVisuals();
    }

    private void Hold() {
        _canLock = true;

        UpdateVisuals();
        // The UFO is hidden instantly so it does not show over the opening lock area.
        ShowHideUfo(false, null, true);
        OpenLockArea();
    }

    private void OpenLockArea(bool instant = false) {
        _lockArea.gameObject.SetActive(true);

        // Open and close share this component's instance id, so starting one kills the other where
        // it is, without completing it.
        DG.Tweening.DOTween.Kill(GetInstanceID(), false);

        Sequence sequence = DOTween.Sequence();
        sequence.SetId(GetInstanceID());

        CanvasGroup canvas = _lockArea.GetOrAddComponent<CanvasGroup>();
        // The area starts transparent and shortened by _dragHeight, then grows to full height over
        // 0.2 s while fading in over 0.1 s; for example, with height 400 and drag height 150 it
        // grows from 250 to 400.
        canvas.alpha = 0.0f;

        Vector2 lockAreaSize = _lockArea.sizeDelta;
        lockAreaSize.y = _lockAreaHeight - _dragHeight;
        _lockArea.sizeDelta = lockAreaSize;
        lockAreaSize.y = _lockAreaHeight;

        sequence.
            Append(
                _lockArea.
                    DOSizeDelta(lockAreaSize, 0.2f).
                    SetEase(Ease.OutCirc)
            );

        sequence.
            Join(
                canvas.
                    DOFade(1.0f, 0.1f).
                    SetEase(Ease.Linear)
            );
        sequence.AppendCallback(() => {
            
        });
        
        // Building the sequence and then killing it with completion jumps it straight to its end
        // values instead of animating.
        if (instant) {
            DG.Tweening.DOTween.Kill(GetInstanceID(), true);
        }
        
        if (OnLockAreaOpen != null) {
            OnLockAreaOpen(this);
        }
    }

    private void CloseLockArea(bool instant = false) {
        DG.Tweening.DOTween.Kill(GetInstanceID(), false);

        Sequence sequence = DOTween.Sequence();
        sequence.SetId(GetInstanceID());

        CanvasGroup canvas = _lockArea.GetOrAddComponent<CanvasGroup>();

        // Only the height changes: the area shrinks by _dragHeight over 0.2 s, fades out between
        // 0.1 s and 0.2 s, then deactivates; OpenLockArea resets the height the next time.
        Vector2 lockAreaSize = _lockArea.sizeDelta;
        lockAreaSize.y = _lockAreaHeight - _dragHeight;

        sequence.
            Append(
                _lockArea.
                    DOSizeDelta(lockAreaSize, 0.2f).
                    SetEase(Ease.InCirc)
            );

        sequence.
            Join(
            canvas.
                DOFade(0.0f, 0.1f).
                SetDelay(0.1f).
                SetEase(Ease.Linear)
            );
        sequence.AppendCallback(() => {
            _lockArea.gameObject.SetActive(false);
        });

        // With instant, the sequence is completed at once, as in OpenLockArea.
        if (instant) {
            DG.Tweening.DOTween.Kill(GetInstanceID(), true);
        }

        if (OnLockAreaClose != null) {
            OnLockAreaClose(this);
        }
    }

    private void ShowHideUfo(bool show, System.Action onComplete = null, bool instant = false) {
        // Any running UFO sequence is killed where it stands, so a new show or hide starts from
        // the current alpha and position.
        DG.Tweening.DOTween.Kill(_ufo.GetInstanceID(), false);

        CanvasGroup canvas = _ufo.GetOrAddComponent<CanvasGroup>();

        if (show) {
            _ufo.gameObject.SetActive(true);

            // onComplete runs only on the animated paths; both instant branches set the final
            // state directly and never call it.
            if (instant) {
                _ufo.localPosition = _ufoStartPosition;
                canvas.alpha = 1;
            } else {
                // The animated show starts from the offset position at zero alpha, moves back to
                // the rest position over 0.25 s and fades in over 0.2 s.
                _ufo.localPosition = _ufoStartPosition + (Vector3)_ufoOffset;
                canvas.alpha = 0;

                Sequence sequence = DOTween.Sequence();
                sequence.SetId(_ufo.GetInstanceID());

                sequence.
                    Append(
                        _ufo.
                            DOLocalMove(_ufoStartPosition, 0.25f).
                            SetEase(Ease.OutCirc)
                    );

                sequence.
                    Join(
                        canvas.
                            DOFade(1, 0.2f).
                            SetEase(Ease.Linear)
                    );
                sequence.AppendCallback(() => {
                    if (onComplete != null) {
                        onComplete();
                    }
                });
            }
        } else {
            if (instant) {
                _ufo.gameObject.SetActive(false);
                canvas.alpha = 0;
            } else {
                Sequence sequence = DOTween.Sequence();
                sequence.SetId(_ufo.GetInstanceID());

                // The fade is added only when the UFO is visible, so hiding an already hidden UFO
                // just runs the callback.
                if (_ufo.gameObject.activeSelf) {
                    if (canvas.alpha > 0) {
                        sequence.
                            Join(
                                canvas.
                                    DOFade(0, 0.15f).
                                    SetDelay(0.1f).
                                    SetEase(Ease.Linear)
                            );
                    }
                }

                sequence.AppendCallback(() => {
                    _ufo.gameObject.SetActive(false);

                    if (onComplete != null) {
                        onComplete();
                    }
                });
            }
        }
    }

    private void UpdateVisuals() {
        bool locked = _holdButton.Locked;

        CanvasGroup holdCanvas = _holdButton.GetOrAddComponent<CanvasGroup>();
        CanvasGroup unlockCanvas = _unlockButton.GetOrAddComponent<CanvasGroup>();
        
        // The hold button takes input only when unlocked and interactable, and the unlock button
        // only when locked.
        holdCanvas.blocksRaycasts = !locked;
        unlockCanvas.blocksRaycasts = locked;

        if (!_interactable) {
            holdCanvas.blocksRaycasts = false;
        }

        // Locked pairs the unlock button's lock icon with _unlockBackground and greys the hold
        // button; unlocked swaps those backgrounds, and the hold button's look follows
        // _interactable.
        if (_holdButton.Locked) {
            SetUnlockButtonIcon(_lockIcon, _unlockBackground);
            SetHoldButtonIcon(_inactiveIcon, _lockBackground);
        } else {
            SetUnlockButtonIcon(_unlockIcon, _lockBackground);

            if (_interactable) {
                SetHoldButtonIcon(_activeIcon, _unlockBackground);
            } else {
                SetHoldButtonIcon(_inactiveIcon, _lockBackground);
            }
        }

        // Up arrow shows while unlocked, down arrow while locked.
        SetDirectionArrows(!_holdButton.Locked);
    }

    private void SetUnlockButtonIcon(Sprite icon, Sprite background) {
        _unlockButton.SetIcon(icon, true, true);
        _unlockButton.SetBackground(background, true);
    }

    private void SetHoldButtonIcon(Sprite icon, Sprite background) {
        // Read from the hold button's own GameObject, so that object must carry a StandardButton.
        StandardButton button = _holdButton.GetComponent<StandardButton>();
        button.SetIcon(icon, true, false);
        button.SetBackground(background, true);
    }

    private void SetDirectionArrows(bool up) {
        _arrowUp.SetActive(up);
        _arrowDown.SetActive(!up);
    }

    // Drag -------------------------------------------------------
    private void _button_BeginDragCallback(DragHandler handler, PointerEventData eventData) {
        _isDragging = true;
        _dragPointerId = eventData.pointerId;
        _dragPointerOffset = Vector2.zero;

        Vector2 localCursor;
        // The offset is the button's local position minus the press point in the button's own rect
        // space; it stays zero if the conversion fails.
        if (RectTransformUtility.ScreenPointToLocalPointInRectangle(_holdButton.transform as RectTransform, eventData.position, eventData.pressEventCamera, out localCursor)) {
            _dragPointerOffset = _holdButton.transform.localPosition - (Vector3)localCursor;
        }
    }

    private void _button_DragCallback(DragHandler handler, PointerEventData eventData) {
        // Drags before the lock area opens are ignored, so the button does not move without a hold
        // first.
        if (!_canLock) {
            return;
        }

        // Only the pointer that began the drag may move the button, and a locked button cannot be
        // dragged.
        if (!_isDragging || _holdButton.Locked || eventData.pointerId != _dragPointerId) {
            return;
        }

        UpdateDrag(eventData);
    }

    private void _button_EndDragCallback(DragHandler handler, PointerEventData eventData) {
        if (!_canLock) {
            return;
        }

        if (!_isDragging || _holdButton.Locked || eventData.pointerId != _dragPointerId) {
            return;
        }

        // Tracking is cleared first, but UpdateDrag still runs once with the final position and
        // may lock.
        ResetDrag();

        UpdateDrag(eventData);

        // If that final update did not lock, the button slides back to its start.
        if (!_holdButton.Locked) {
            Release();
        }
    }

    private void ResetDrag() {
        _isDragging = false;
        _dragPointerId = -1;
    }

    private void UpdateDrag(PointerEventData eventData) {
        Vector2 localCursor;
        if (RectTransformUtility.ScreenPointToLocalPointInRectangle(_dragArea, eventData.position, eventData.pressEventCamera, out localCursor)) {
            localCursor.y += _dragPointerOffset.y;
            // Shifts the cursor from drag-area space into the button's space relative to its
            // start, then clamps to the allowed travel.
            localCursor.y += _dragArea.localPosition.y - _buttonStartPosition.y;
            localCursor.y = Mathf.Clamp(localCursor.y, _buttonStartPosition.y, _buttonStartPosition.y + _dragHeight);

            _holdButton.transform.SetLocalPositionY(localCursor.y);

            // Lock triggers within 50 units of the top end; for example, with start 0 and drag
            // height 200, y = 170 is 30 away and locks, y = 140 is 60 away and does not.
            float distFromEnd = Mathf.Abs(_holdButton.transform.localPosition.y - (_buttonStartPosition.y + _dragHeight));
            const float captureHalfDist = 50.0f;

            if (distFromEnd <= captureHalfDist) {
                Lock();
            }
        }
    }

    // Types ------------------------------------------------------
    public delegate void UFOLockButtonDel(UFOLockButton ufoLockButton);
    /// <summary>
    /// Carries the interactable value that was just assigned.
    /// </summary>
    public delegate void UFOLockButtonInteractableDel(UFOLockButton ufoLockButton, bool interactable);
}
