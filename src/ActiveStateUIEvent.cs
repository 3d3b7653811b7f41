/*
 * Sets the inherited active state to true or false when the matching UIEvent is raised.
 */
using UnityEngine;

public class ActiveStateUIEvent : ActiveStateBase
{
    [SerializeField] UIEvent _onSetActive;
    [SerializeField] UIEvent _onSetInactive;

    protected override void Awake()
    {
        base.Awake();

        // Both events must be assigned. Handlers are added with this component passed in, while
        // OnDestroy removes them by handler alone.
        _onSetActive.AddAction(SetActive, this);
        _onSetInactive.AddAction(SetInactive, this);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        _onSetActive.RemoveAction(SetActive);
        _onSetInactive.RemoveAction(SetInactive);

        _onSetActive = null;
        _onSetInactive = null;
    }

    void SetActive(UIEventRaiseData obj)
    {
        IsActive = true;
    }

    void SetInactive(UIEventRaiseData obj)
    {
        IsActive = false;
    }
}
