/*
 * Turns a press-and-hold on a UI element into start, progress, success and cancel notifications.
 * Each one goes to a serialized GameEvent asset when one is assigned and to a public Action
 * delegate when one is set. Pointer down and pointer up drive a three-state machine through
 * SetState. While holding, Update adds up hold time, reports the clamped fraction each frame and
 * switches to Held once the fraction reaches 1. Releasing after success raises nothing, because
 * cancel fires only when leaving Holding.
 */
using UnityEngine;
using System;
using UnityEngine.EventSystems;

public class HoldButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    private enum State
    {
        Inactive,
        Holding,
        Held
    }

    public Action OnHoldStart;
    public Action OnHoldSuccess;
    public Action<float> OnHoldProgress;
    public Action OnHoldCancel;
    
    [SerializeField] private float _holdTime;
    [SerializeField] private GameEvent _holdStartAction;
    [SerializeField] private GameEventFloat _holdProgressAction;
    [SerializeField] private GameEvent _holdSuccessAction;
    [SerializeField] private GameEvent _holdCancelAction;
    
    private State _state;
    private float _holdingElapsedTime;

    public void OnPointerDown(PointerEventData eventData)
    {
        SetState(State.Holding);
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        SetState(State.Inactive);
    }

    /// <summary>
    /// Events fire only for a specific previous state. Repeating a state, such as a second pointer
    /// down while Holding, raises nothing, though the timer still resets.
    /// </summary>
    private void SetState(State state)
    {
        var prevState = _state;
        _state = state;
        
        switch (_state)
        {
            case State.Inactive:
            case State.Holding:
                // Entering a hold and leaving it both restart the timer, so each press counts from
                // zero; Held keeps its final value.
                _holdingElapsedTime = 0;
                break;
            default:
                break;
        }
        
        switch (_state)
        {
            case State.Inactive:
                if (prevState == State.Holding)
                {
                    if (_holdCancelAction)
                        _holdCancelAction.Raise(this);
                    
                    if (OnHoldCancel != null)
                        OnHoldCancel.Invoke();
                }
                break;
            
             case State.Holding:

                if (prevState == State.Inactive)
                {
                    if (_holdStartAction)
                        _holdStartAction.Raise(this);
                    
                    if (OnHoldStart != null)
                        OnHoldStart.Invoke();
                }

                break;
            
            case State.Held:

                if (prevState == State.Holding)
                {
                    if (_holdSuccessAction)
                        _holdSuccessAction.Raise(this);
                    
                    if (OnHoldSuccess != null)
                        OnHoldSuccess.Invoke();
                }
                
                break;
            
            default:
                break;
        }
    }

    private void Update()
    {
        if (_state != State.Holding)
            return;

        _holdingElapsedTime += Time.deltaTime;
        // With _holdTime 2 and 0.5 s elapsed this gives 0.25, and Clamp01 caps the value at 1. A
        // _holdTime of 0 divides to infinity, which clamps to 1, so success fires on the first
        // frame.
        var aPercentage = Mathf.Clamp01(_holdingElapsedTime / _holdTime);

        if (_holdProgressAction)
            _holdProgressAction.Raise(this, aPercentage);
        
        if (OnHoldProgress != null)
            OnHoldProgress.Invoke(aPercentage);

        if (aPercentage >= 1)
        {
            SetState(State.Held);
        }
    }
}
