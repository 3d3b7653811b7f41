/*
 * Ordered list of two-argument dialog callbacks. Add logs an error and skips a delegate that is
 * already present, Raise calls each callback in insertion order, and Remove drops the first match.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class UIDialogListeners
{
    private List<Action<UIEventRaiseData, UIHierarchyDirection>> _listeners = new List<Action<UIEventRaiseData, UIHierarchyDirection>>();

    public void Raise(UIEventRaiseData data, UIHierarchyDirection direction)
    {
        // Adding or removing listeners from inside a callback throws, because the list is
        // enumerated with foreach.
        foreach (var listener in _listeners)
            listener(data, direction);
    }

    public void Add(Action<UIEventRaiseData, UIHierarchyDirection> listener)
    {
        if (_listeners.IndexOf(listener) != -1)
        {
            Debug.LogError("[UIDialogEvent] Listener already added");
            return;
        }

        _listeners.Add(listener);
    }

    public void Remove(Action<UIEventRaiseData, UIHierarchyDirection> listener)
    {
        _listeners.Remove(listener);
    }
}
