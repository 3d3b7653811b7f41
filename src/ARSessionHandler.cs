/*
 * Holds the current session type and the island's placement across scene loads. RequestARSession
 * makes the requested session current and then calls onReady; a change of session drops the
 * placement. ARPlacement keeps the confirmed position in PlacedPosition and reuses it in the next
 * island scene, until ResetPlacement drops it so that the next island scene places anew.
 */
using System;
using UnityEngine;

public class ARSessionHandler
{
	public static ARSessionType CurrentSession { get; private set; }

	public static Vector3? PlacedPosition { get; set; }

	public static void ResetPlacement()
	{
		PlacedPosition = null;
	}

	public static void RequestARSession(ARSessionType sessionType, Action onReady)
	{
		if (sessionType != CurrentSession)
		{
			ResetPlacement();
			CurrentSession = sessionType;
		}

		if (onReady != null)
			onReady();
	}
}
