/*
 * Sets the inherited active state whenever a UIDialogEvent reports that its dialog opened or
 * closed.
 */
using System.Collections.Generic;
using UnityEngine;

public class ActiveStateUIDialogEvent : ActiveStateBase
{
    [SerializeField] UIDialogEvent _dialogEvent;
    /// <summary>
    /// When true, the state is active while the dialog is open and inactive after it closes. When
    /// false, the mapping is reversed.
    /// </summary>
    [SerializeField] bool _activeOnOpen;

    protected override void Awake()
    {
        base.Awake();

        // The dialog event must be assigned. Removal in OnDestroy works because delegates built
        // from the same method on the same instance compare equal.
        _dialogEvent.OpenListeners.Add(OnOpen);
        _dialogEvent.CloseListeners.Add(OnClose);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        _dialogEvent.OpenListeners.Remove(OnOpen);
        _dialogEvent.CloseListeners.Remove(OnClose);

        _dialogEvent = null;
    }

    void OnOpen(UIEventRaiseData arg1, UIHierarchyDirection arg2)
    {
        if (_activeOnOpen)
            SetActive();
        else
            SetInactive();
    }

    void OnClose(UIEventRaiseData arg1, UIHierarchyDirection arg2)
    {
        if (_activeOnOpen)
            SetInactive();
        else
            SetActive();
    }

    void SetActive()
    {
        IsActive = true;
    }

    void SetInactive()
    {
        IsActive = false;
    }
}
