/*
 * Calls an action after a delay in game seconds or after a number of frames. The waits run as
 * coroutines on one hidden runner object that survives scene loads and is created on first use, so
 * they go on when the caller's own GameObject is deactivated or destroyed.
 */
using System;
using System.Collections;
using UnityEngine;

public static class AsyncRunner
{
	private static Runner _runner;

	public static void DelayAction(Action action, float seconds)
	{
		GetRunner().StartCoroutine(DelayActionRoutine(action, seconds));
	}

	public static void DelayFrames(Action action, int frames)
	{
		GetRunner().StartCoroutine(DelayFramesRoutine(action, frames));
	}

	private static Runner GetRunner()
	{
		if (!_runner)
		{
			var runnerObject = new GameObject("AsyncRunner");
			runnerObject.hideFlags = HideFlags.HideInHierarchy;
			UnityEngine.Object.DontDestroyOnLoad(runnerObject);
			_runner = runnerObject.AddComponent<Runner>();
		}

		return _runner;
	}

	private static IEnumerator DelayActionRoutine(Action action, float seconds)
	{
		yield return new WaitForSeconds(seconds);

		action();
	}

	private static IEnumerator DelayFramesRoutine(Action action, int frames)
	{
		for (int i = 0; i < frames; i++)
			yield return null;

		action();
	}

	private class Runner : MonoBehaviour
	{
	}
}
