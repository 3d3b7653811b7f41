/*
 * Tap versus toggle-hold button. A short press raises the tap event, and a press held past
 * _startHoldTime raises hold start. The hold stays on after release until the next pointer down
 * raises hold stop. The countdown runs in Update only during DetectHold, and OnEnable resets to
 * Inactive without raising any event.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class TapHoldTapButton : MonoBehaviour, IPointerUpHandler, IPointerDownHandler
{
    private enum State
    {
        Inactive,
        DetectHold,
        Holding
    }

    [SerializeField] private GameEvent _tapAction;
    [SerializeField] private GameEvent _holdStartAction;
    [SerializeField] private GameEvent _holdStopAction;
    [Tooltip("How long the user needs to down the button for the hold action to start.")]
    [SerializeField] private float _startHoldTime = 0.25f;
    
    private State _state;
    private float _grabStartCountDown;

    private void OnEnable()
    {
        _state = State.Inactive;
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        if (_state == State.Holding)
        {
            _holdStopAction.Raise(this);
            _state = State.Inactive;

            // Returning here means the press that stops the hold cannot also start a new tap or
            // hold.
            return;
        }
        
        _state = State.DetectHold;
        _grabStartCountDown = _startHoldTime;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if (_state == State.DetectHold)
        {
            _tapAction.Raise(this);
            _state = State.Inactive;
        }
    }

    private void Update()
    {
        if (_state != State.DetectHold)
            return;

        _grabStartCountDown -= Time.deltaTime;

        if (_grabStartCountDown <= 0)
        {
            _state = State.Holding;
            _holdStartAction.Raise(this);
        }
    }
}
