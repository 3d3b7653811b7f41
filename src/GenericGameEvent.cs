/*
 * Base of the event assets that carry data of type T, kept and called as GameEvent does: each
 * listener with the component that added it, newest first.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

public abstract class GenericGameEvent<T> : ScriptableObject
{
	private List<GameEventActionContainer> _eventActions;

	private void OnEnable()
	{
		_eventActions = new List<GameEventActionContainer>();
	}

	public void Raise(Object sender, T data)
	{
		for (int i = _eventActions.Count - 1; i >= 0; i--)
		{
			// A listener may also remove others while it runs.
			if (i < _eventActions.Count)
				_eventActions[i].action(sender, data);
		}
	}

	public void AddAction(Component listener, Action<Object, T> action)
	{
		var eventAction = new GameEventActionContainer();
		eventAction.listener = listener;
		eventAction.action = action;

		_eventActions.Add(eventAction);
	}

	public void RemoveAction(Component listener, Action<Object, T> action)
	{
		for (int i = _eventActions.Count - 1; i >= 0; i--)
		{
			if (_eventActions[i].listener == listener && _eventActions[i].action == action)
				_eventActions.RemoveAt(i);
		}
	}

	private struct GameEventActionContainer
	{
		public Component listener;
		public Action<Object, T> action;
	}
}
