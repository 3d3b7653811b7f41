/*
 * Subscribes to every listed UIEvent in Awake and unsubscribes in OnDestroy, routing each raise to
 * the subclass's OnRaised.
 */
using UnityEngine;

public abstract class UIEventListenerBase : MonoBehaviour
{
	[SerializeField] private UIEvent[] _events;

	private void Awake()
	{
		foreach (var e in _events)
			e.AddAction(OnEventRaised, this);
	}
    
	private void OnDestroy()
	{
		foreach (var e in _events)
			e.RemoveAction(OnEventRaised);
	}

    public abstract void OnRaised(UIEventRaiseData data);

    private void OnEventRaised(UIEventRaiseData data)
    {
        OnRaised(data);
    }
}
