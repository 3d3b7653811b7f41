/*
 * Extension helpers that set a layer on a transform and all its descendants, and run an action or
 * a coroutine after a delay.
 */
using System;
using System.Collections;
using UnityEngine;

internal static class MonoBehaviourExtentions
{
    public static void SetLayerRecursive(this Transform t, int l)
    {
        SetLayerRecursive(l, t);
    }

    private static void SetLayerRecursive(int l, Transform t)
    {
        t.gameObject.layer = l;
        foreach (Transform c in t) SetLayerRecursive(l, c);
    }

	public static void WaitAndCall(this MonoBehaviour go, float s, Action action)
	{
		// The wait runs as a coroutine on the given behaviour, uses scaled time, and stops if that
		// behaviour's GameObject is deactivated or destroyed.
		go.StartCoroutine(WaitAndCallAction(s, action));
	}
	static IEnumerator WaitAndCallAction(float s, Action action)
	{
		yield return new WaitForSeconds(s);

		action.Invoke();
	}

	public static void WaitAndCall(this MonoBehaviour go, float s, Func<IEnumerator> action)
	{
		go.StartCoroutine(WaitAndCallAction(s, action));
	}
	static IEnumerator WaitAndCallAction(float s, Func<IEnumerator> action)
	{
		yield return new WaitForSeconds(s);

		// Yielding the returned enumerator runs it as a nested coroutine.
		yield return action.Invoke();
	}
}
