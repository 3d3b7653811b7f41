/*
 * Joins the arguments with trailing spaces and writes them to the Unity console.
 */
using UnityEngine;

public static class MonoBehaviourExt {
    public static void Log(this MonoBehaviour behavior, params object[] arguments) {
        var str = string.Empty;
        foreach (var obj in arguments) {
            str += obj + " ";
        }
        Debug.Log(str);
    }
}
