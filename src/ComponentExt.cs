/*
 * Return the component of type T on the object, adding one first when it has none.
 */
using UnityEngine;

public static class ComponentExt {
    public static T GetOrAddComponent<T>(this Component component) where T : Component {
        return component.gameObject.GetOrAddComponent<T>();
    }

    public static T GetOrAddComponent<T>(this GameObject gameObject) where T : Component {
        var result = gameObject.GetComponent<T>();
        if (result == null) {
            result = gameObject.AddComponent<T>();
        }
        return result;
    }
}
