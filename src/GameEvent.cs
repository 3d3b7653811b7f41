/*
 * Event asset without data. Each listener is kept with the component that added it, and
 * RemoveAction drops the entries of that component and delegate. Raise calls the listeners newest
 * first, so a listener may remove itself while the event is raised.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

[CreateAssetMenu(menuName = "Events/GameEvent")]
public class GameEvent : ScriptableObject
{
	private List<GameEventActionContainer> _eventActions;

	private void OnEnable()
	{
		_eventActions = new List<GameEventActionContainer>();
	}

	public void Raise(Object sender)
	{
		for (int i = _eventActions.Count - 1; i >= 0; i--)
		{
			// A listener may also remove others while it runs.
			if (i < _eventActions.Count)
				_eventActions[i].action(sender);
		}
	}

	public void AddAction(Component listener, Action<Object> action)
	{
		var eventAction = new GameEventActionContainer();
		eventAction.listener = listener;
		eventAction.action = action;

		_eventActions.Add(eventAction);
	}

	public void RemoveAction(Component listener, Action<Object> action)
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
		public Action<Object> action;
	}
}
