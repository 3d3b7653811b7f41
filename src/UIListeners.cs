/*
 * Single-argument counterpart of UIDialogListeners. Add logs an error and skips a listener that is
 * already present, Raise calls each listener in insertion order, and Remove drops one match.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class UIListeners
{
    private List<Action<UIEventRaiseData>> _listeners = new List<Action<UIEventRaiseData>>();

    public void Raise(UIEventRaiseData data)
    {
        // Changing the list from inside a listener throws during this foreach.
        foreach (var listener in _listeners)
            listener(data);
    }

    public void Add(Action<UIEventRaiseData> listener)
    {
        if (_listeners.IndexOf(listener) != -1)
        {
            Debug.LogError("[UIDialogEvent] Listener already added");
            return;
        }

        _listeners.Add(listener);
    }

    public void Remove(Action<UIEventRaiseData> listener)
    {
        _listeners.Remove(listener);
    }
}
