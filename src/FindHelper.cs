/*
 * Finds one instance of a component type for singleton-style lookup. It searches active loaded
 * objects first, then falls back to every object Unity holds, including inactive ones. If the
 * fallback finds several, it logs an error and returns the first.
 */
using UnityEngine;

public static class FindHelper
{
	public static T FindInstance<T>() where T : MonoBehaviour
	{
		T instance = Object.FindObjectOfType<T>();
		if (instance)
		{
			return instance;
		}
		T[] instances = Resources.FindObjectsOfTypeAll<T>();
		if (instances.Length != 0)
		{
			if (instances.Length > 1)
			{
				Debug.LogError("[MonoSingleton] Found multiple instances of singleton: " + typeof(T));
			}
			return instances[0];
		}
		// Returns null when no object of the type exists anywhere.
		return default(T);
	}

	public static Object FindInstance(System.Type type)
	{
		Object instance = Object.FindObjectOfType(type);
		if (instance)
		{
			return instance;
		}
		UnityEngine.Object[] instances = Resources.FindObjectsOfTypeAll(type);
		if (instances.Length != 0)
		{
			if (instances.Length > 1)
			{
				Debug.LogError("[MonoSingleton] Found multiple instances of singleton: " + type);
			}
			return instances[0];
		}
		return null;
	}
}
