/*
 * Asks the player for camera access and reports the answer: the camera-access event is raised
 * with it, then the caller is told.
 */
using System;
using UnityEngine;

public class CameraPermissionHandler : MonoBehaviour
{
	[SerializeField]
	private GameEventBool _onCameraAccess;

	public void RequestAccess(Action<bool> onFinished)
	{
		NativePermissionChecks.RequestCameraAccess((bool authorized) =>
		{
			if (_onCameraAccess)
				_onCameraAccess.Raise(this, authorized);

			if (onFinished != null)
				onFinished(authorized);
		});
	}
}
