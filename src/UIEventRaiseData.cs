/*
 * Value passed to UIEvent actions: the sender, an optional RaiseData payload and the raising
 * UIEvent. The first two constructors leave the UIEvent null for UIEvent.Raise to fill in, while
 * the copy constructor keeps all three fields.
 */
using UnityEngine;
using System;

public struct UIEventRaiseData
{
    public UnityEngine.Object sender;
    public RaiseData data;
    public UIEvent uiEvent;

    public UIEventRaiseData(UnityEngine.Object sender)
    {
        this.sender = sender;
        this.data = null;
        this.uiEvent = null;
    }
    
    public UIEventRaiseData(UnityEngine.Object sender, RaiseData data)
    {
        this.sender = sender;
        this.data = data;
        this.uiEvent = null;
    }

    public UIEventRaiseData(UIEventRaiseData original)
    {
        this.sender = original.sender;
        this.data = original.data;
        this.uiEvent = original.uiEvent;
    }

    
    public class RaiseData
    {

    }
}
