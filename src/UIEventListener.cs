/*
 * Forwards each raised UIEvent's data to a serialized UnityEvent configured in the Inspector.
 */
using UnityEngine;
using System;
using UnityEngine.Events;

public class UIEventListener : UIEventListenerBase
{
    [Serializable] class UIEventDataUnityEvent : UnityEvent<UIEventRaiseData>
    {

    }

	[Tooltip("Response to invoke when Event is raised.")]
	[Space]
	[SerializeField] private UIEventDataUnityEvent _response;

    public override void OnRaised(UIEventRaiseData data)
    {
        _response.Invoke(data);
    }
}
