/*
 * ScriptableObject event channel: components register Action callbacks tagged with a listener
 * Component. Raise wraps the sender and optional payload in a UIEventRaiseData, stamps itself on
 * it and calls every registered action, newest first. The action list exists only between OnEnable
 * and OnDisable. Optional logging reports raises and deliveries, and at the All level also
 * additions and removals.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[CreateAssetMenu(menuName="Events/UIEvent")]
public class UIEvent : ScriptableObject
{
    [TextArea]
    [SerializeField] private string _comments;
    [SerializeField] private DebugLogging _debugLog = DebugLogging.None;
    
    private List<UIEventActionContainer> _eventActions;

    public DebugLogging DebugLog { get { return _debugLog; } set { _debugLog = value; } }

    private void OnEnable()
    {
        _eventActions = new List<UIEventActionContainer>();
    }

    private void OnDisable()
    {
        _eventActions = null;
    }

    public void Raise(UnityEngine.Object sender)
    {
        Raise(new UIEventRaiseData(sender));
    }
    
    public void Raise(UnityEngine.Object sender, UIEventRaiseData.RaiseData data)
    {
        Raise(new UIEventRaiseData(sender, data));
    }

    private void Raise(UIEventRaiseData data)
    {
        data.uiEvent = this;

        // The enum order None < EventsOnly < All makes the All level include event logging.
        if (_debugLog >= DebugLogging.EventsOnly)
            Debug.Log(string.Format("<color=white>{0}</color> raised by <color=white>{1}</color> during frame #{2}", this.name, data.sender, Time.frameCount), data.sender);

        // Iterating backwards lets an action remove itself during the raise without breaking the
        // loop. Actions added during a raise land past the current index and are not called until
        // the next raise.
        for (int i = _eventActions.Count - 1; i >= 0; i--)
        {
            var ec = _eventActions[i];

            if (_debugLog >= DebugLogging.EventsOnly)
                Debug.Log(string.Format("<color=white>{0}</color> received by <color=white>{1}</color> during frame #{2}", this.name, ec.listener, Time.frameCount), ec.listener);

            ec.action(data);
        }
    }

    public void AddAction(Action<UIEventRaiseData> action, Component listener)
    {
        if (_debugLog >= DebugLogging.All)
            Debug.Log(string.Format("<color=white>{0}</color> added action from <color=white>{1}</color> during frame #{2}", this.name, listener, Time.frameCount), listener);

        var eventAction = new UIEventActionContainer();
        eventAction.listener = listener;
        eventAction.action = action;

        // Duplicates are not checked, so the same action added twice runs twice per raise.
        _eventActions.Add(eventAction);
    }

    public void RemoveAction(Action<UIEventRaiseData> action)
    {
        // Removes every entry whose delegate equals the given one, so duplicates all go at once;
        // an action never added is ignored.
        for (int i = _eventActions.Count - 1; i >= 0; i--)
        {
            if (_eventActions[i].action == action)
            {
                if (_debugLog >= DebugLogging.All)
                    Debug.Log(string.Format("<color=white>{0}</color> removed action from <color=white>{1}</color> during frame #{2}", this.name, _eventActions[i].listener, Time.frameCount), _eventActions[i].listener);

                _eventActions.RemoveAt(i);
            }
        }
    }

    /// <summary>
    /// Null-checked because _eventActions is null after OnDisable.
    /// </summary>
    public bool HasActions()
    {
        if (_eventActions != null)
            return _eventActions.Count > 0;

        return false;
    }

    public enum DebugLogging
    {
        None,
        EventsOnly,
        All
    }

    private struct UIEventActionContainer
    {
        public Component listener;
        public Action<UIEventRaiseData> action;
    }
}
