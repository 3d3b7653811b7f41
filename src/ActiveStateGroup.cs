/*
 * Combines other active states into one: the group is active only when every listed item's state
 * equals its RequiredState. Awake stores a match flag per item and subscribes to each valid item.
 * Each item change then updates that item's flag and recomputes the group, and OnDestroy
 * unsubscribes.
 */
using System;
using UnityEngine;

public class ActiveStateGroup : ActiveStateBase
{
    [Serializable]
    struct GroupItem
    {
        public ActiveStateBase ActiveState;
        public bool RequiredState;
    }

    [SerializeField] GroupItem[] _items;

    bool[] _states;

    protected override void Awake()
    {
        base.Awake();

        // Entries that are null or that point at this group keep their flag at true and are never
        // subscribed, so they always count as satisfied.
        _states = new bool[_items.Length];

        for (int i = 0; i < _items.Length; i++)
        {
            _states[i] = true;

            bool subscribe = _items[i].ActiveState != null;
            subscribe &= _items[i].ActiveState != this;
            if (subscribe)
            {
                _items[i].ActiveState.OnStateChanged += item_OnStateChanged;
                // Example: an item with RequiredState false that is currently inactive stores
                // true.
                _states[i] = _items[i].ActiveState.IsActive == _items[i].RequiredState;
            }
        }

        // The group state is assigned once here, so it is correct before any item changes.
        CheckStates();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        for (int i = 0; i < _items.Length; i++)
        {
            if (_items[i].ActiveState != null && _items[i].ActiveState != this)
                _items[i].ActiveState.OnStateChanged -= item_OnStateChanged;

            _items[i].ActiveState = null;
        }

        _items = null;
        _states = null;
    }

    void item_OnStateChanged(ActiveStateBase activeState, bool isActive)
    {
        for (int i = 0; i < _items.Length; i++)
        {
            // Only the first entry that matches the sender is updated. If the same state is listed
            // twice, the later entry keeps its value from Awake.
            if (_items[i].ActiveState == activeState)
            {
                _states[i] = _items[i].RequiredState == isActive;
                CheckStates();
                break;
            }
        }
    }

    void CheckStates()
    {
        bool groupStates = true;

        // An empty item array leaves groupStates true, so the group is active.
        for (int i = _states.Length - 1; i >= 0; i--)
        {
            if (_states[i] == false)
            {
                groupStates = false;
                break;
            }
        }

        IsActive = groupStates;
    }
}
