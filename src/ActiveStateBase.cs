/*
 * Base for components that expose a boolean active state and raise OnStateChanged whenever that
 * state is set.
 */
using UnityEngine;

public abstract class ActiveStateBase : MonoBehaviour
{
    public delegate void StateChangedDel(ActiveStateBase activeStateBase, bool isActive);
    public event StateChangedDel OnStateChanged;

    protected bool _isActive;
    public bool IsActive
    {
        get => _isActive;
        // The event fires on every assignment, even when the value is unchanged, so listeners can
        // receive the same true or false repeatedly.
        protected set
        {
            _isActive = value;

            if (OnStateChanged != null)
                OnStateChanged.Invoke(this, _isActive);
        }
    }

    protected virtual void Awake()
    {
        
    }

    protected virtual void OnDestroy()
    {
        // Clearing the event drops all remaining listeners when this component is destroyed.
        OnStateChanged = null;
    }
}
