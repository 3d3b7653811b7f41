/*
 * Gives each subclass a lazily found scene instance cached in a static field, one per closed type
 * T. Instance fills the cache through FindHelper, calls OnSingletonInstantiated once per fill, and
 * returns null with a warning if nothing is found. FindInstance looks without caching or calling
 * the hook, isSingletonAvailable only reads the cache, and TouchInstance forces a fill. Quitting
 * or destroying any instance clears the cache.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// The two generic singleton implementations (Normal singleton and MonoBehaviour singleton) 
/// are implemented without relying on each other.
/// 
/// Allows usage such as:
/// 
/// var object = MonoSingleton<ObjectType>.Instance
/// 
/// Note: For this to work, you have to add the object to the scene.
/// </summary>
public abstract class MonoSingleton<T> : MonoBehaviour where T : MonoSingleton<T>
{
    private static T s_Instance;

    /// <summary>
    /// Returns the instance of this object.
    /// This will search for the object, if required.
    /// </summary>
    public static T Instance
    {
        get
        {
            if (s_Instance == null)
            {
                s_Instance = FindHelper.FindInstance(typeof(T)) as T;
                if (s_Instance == null)
                {
                    Debug.LogWarningFormat("[MonoSingleton] No instance of {0} found.", typeof(T));
                    return null;
                }
				s_Instance.OnSingletonInstantiated();
			}
            return s_Instance;
        }
    }

    /// <summary>
    /// An alternative to comparing the Instance value to null.
    /// </summary>
    public static bool isSingletonAvailable
    {
        // False until Instance has filled the cache, even if an object exists in the scene.
        get { return s_Instance != null; }
    }

    /// <summary>
    /// Returns the instance of this object without auto-instantiating it.
    /// </summary>
    public static T FindInstance()
    {
        if (s_Instance)
            return s_Instance;

        return FindHelper.FindInstance<T>();
    }

    /// <summary>
    /// Touches the class to ensure that all necessary things are loaded.
    /// </summary>
    public static void TouchInstance()
    {
        if (s_Instance == null)
        {
            var o = Instance;
            if (o == null)
                Debug.LogError("[MonoSingleton] Error initializing singleton");
        }
    }

    /// <summary>
    ///     Use this instead of Awake
    /// </summary>
    public virtual void OnSingletonInstantiated()
    { }

	#region Unity Methods
	public virtual void OnApplicationQuit()
	{
		s_Instance = null;
	}

	public virtual void OnDestroy()
    {
        // Any destroyed instance clears the cache, even one that was not the cached object, so the
        // next Instance read searches again and reruns the hook.
        s_Instance = null;
    }
    #endregion
}
