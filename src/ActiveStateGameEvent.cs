/*
 * Drives the inherited active state from two GameEvent assets: one event sets the state to true
 * and the other sets it to false.
 */
using System;
using UnityEngine;

public class ActiveStateGameEvent : ActiveStateBase
{
    [SerializeField] GameEvent _onSetActive;
    [SerializeField] GameEvent _onSetInactive;

    protected override void Awake()
    {
        base.Awake();

        // Both events must be assigned. Each handler is registered with this component passed
        // alongside it, and OnDestroy removes the same pair.
        _onSetActive.AddAction(this, SetActive);
        _onSetInactive.AddAction(this, SetInactive);
    }

    protected override void OnDestroy()
    {
        // The base call clears OnStateChanged listeners before the event handlers are removed.
        base.OnDestroy();

        _onSetActive.RemoveAction(this, SetActive);
        _onSetInactive.RemoveAction(this, SetInactive);

        _onSetActive = null;
        _onSetInactive = null;
    }

    void SetActive(UnityEngine.Object sender)
    {
        IsActive = true;
    }

    void SetInactive(UnityEngine.Object sender)
    {
        IsActive = false;
    }
}
