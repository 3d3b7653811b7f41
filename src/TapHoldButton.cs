/*
 * Tells a tap from a hold. Pointer down starts a countdown of _startHoldTime: releasing before it
 * runs out raises the tap event, while letting it expire raises hold start, and a later release
 * raises hold stop. PointerDownAction is called on every press. While Locked, a press does nothing
 * else and a release does not end the hold, which leaves ManualHoldStopAction to end it.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

public class TapHoldButton : MonoBehaviour, IPointerUpHandler, IPointerDownHandler
{
    private enum State
    {
        Inactive,
        DetectHold,
        Holding
    }

    public Action<PointerEventData> PointerDownAction;
    
    [SerializeField] private GameEvent _tapAction;
    [SerializeField] private GameEvent _holdStartAction;
    [SerializeField] private GameEvent _holdStopAction;
    [Tooltip("How long the user needs to down the button for the hold action to start.")]
    [SerializeField] private float _startHoldTime = 0.25f;
    [HideInInspector] public bool Locked;
    
    private State _state;
    private float _grabStartCountDown;

    private void OnEnable()
    {
        _state = State.Inactive;
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        if (Locked)
        {
            if (PointerDownAction != null)
                this.PointerDownAction(eventData);
            
            return;
        }
        
        if (PointerDownAction != null)
            this.PointerDownAction(eventData);
        
        _state = State.DetectHold;
        // With the default 0.25 s, a release 0.1 s after pressing counts as a tap, while one at
        // 0.3 s counts as a hold.
        _grabStartCountDown = _startHoldTime;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if (_state == State.DetectHold)
        {
            _tapAction.Raise(this);
            _state = State.Inactive;
        }
        else if(_state == State.Holding && !Locked)
        {
            _holdStopAction.Raise(this);
            _state = State.Inactive;
        }
    }

    public void ManualHoldStopAction()
    {
        _holdStopAction.Raise(this);
        _state = State.Inactive;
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
