/*
 * Concrete serializable subclasses of generic UnityEvent types, since the Unity inspector cannot
 * show generic event types directly.
 */
using UnityEngine.Events;


public class UnityEventExt {
    [System.Serializable]
    public class FloatEvent : UnityEvent<float> { }

    [System.Serializable]
    public class IntEvent : UnityEvent<int> { }

    [System.Serializable]
    public class BoolEvent : UnityEvent<bool> { }

    [System.Serializable]
    public class StringEvent : UnityEvent<string> { }
}
