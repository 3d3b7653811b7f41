/*
 * Asks the player for camera access and reports the answer.
 */
using System;
using UnityEngine;

public class CameraPermissionHandler : MonoBehaviour
{
	public void RequestAccess(Action<bool> onFinished)
	{
		// TODO(issue 5): request camera access and call onFinished with the answer.
		throw new NotImplementedException();
	}
}
