/*
 * Asset holding one runtime instance shared by everything that references it, queuing callbacks
 * until the instance is set. Waiting callbacks fire once, in order, when SetInstance stores an
 * instance, and the queue is then dropped; later requests fire at once.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;
using Object = UnityEngine.Object;



public class LooseInstanceGeneric<T> : ScriptableObject where T : Object
{
    [SerializeField]
    [TextArea]
    [FormerlySerializedAs("_comment")]
    [Tooltip("General comments or description.")]
    private string _comments;

    /// <summary>
    /// Not serialized, so it is never saved with the asset; Unity's null check treats a destroyed
    /// object as empty, which lets SetInstance accept a new one.
    /// </summary>
    private T _instance;
    private List<Action<T>> _onInstanceAvailableCallbacks;

    public void SetInstance(T instance)
	{
		if (_instance)
			throw new Exception("[InstanceReference] Already instantiated: " + _instance.name);

		_instance = instance;

		if (_onInstanceAvailableCallbacks == null)
			return;

		// This code WONT hit the UI elements that try to set a reference to a
		// scene object that does this reference set. To work around this, use
		// SceneEvent.
		foreach (var callback in _onInstanceAvailableCallbacks)
			callback.Invoke(_instance);

		_onInstanceAvailableCallbacks = null;
	}

	public void OnInstanceAvailable(Action<T> callback)
	{
		if (_instance)
		{
			callback.Invoke(_instance);
		}
		else
		{
			if (_onInstanceAvailableCallbacks == null)
				_onInstanceAvailableCallbacks = new List<Action<T>>();

			_onInstanceAvailableCallbacks.Add(callback);
		}
	}

	public bool HasInstance()
	{
		return _instance != null;
	}

	public void Dispose()
	{
		if (!_instance)
			return;

		var instanceAsMonoBehaviour = _instance as MonoBehaviour;
		if (instanceAsMonoBehaviour != null)
		{
			// For a component, the whole GameObject is destroyed, not just the component.
			Destroy(instanceAsMonoBehaviour.gameObject);
		}
		else
		{
			Destroy(_instance);
		}
		
		_instance = null;
	}
}
