using UnityEngine;

public static class FindHelper
{
	public static T FindInstance<T>() where T : MonoBehaviour
	{
		T val = Object.FindObjectOfType<T>();
		if ((bool)(Object)val)
		{
			return val;
		}
		T[] array = Resources.FindObjectsOfTypeAll<T>();
		if (array.Length != 0)
		{
			if (array.Length > 1)
			{
				Debug.LogError((object)("[MonoSingleton] Found multiple instances of singleton: " + typeof(T)));
			}
			return array[0];
		}
		return default(T);
	}

	public static Object FindInstance(System.Type type)
	{
		Object @object = Object.FindObjectOfType(type);
		if ((bool)@object)
		{
			return @object;
		}
		UnityEngine.Object[] array = Resources.FindObjectsOfTypeAll(type);
		if (array.Length != 0)
		{
			if (array.Length > 1)
			{
				Debug.LogError((object)("[MonoSingleton] Found multiple instances of singleton: " + type));
			}
			return array[0];
		}
		return null;
	}
}
