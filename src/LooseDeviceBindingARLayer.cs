/*
 * Binds the ARLayer loose instance to a device-specific object: ARSession returns the AR object,
 * and any other session type returns the gyro object. The session type is logged on each lookup.
 */
using System;
using UnityEngine;

[Serializable]
public class LooseDeviceBindingARLayer : LooseBindingGeneric<ARLayer>
{
	[SerializeField]
	private LooseInstanceARLayer _looseInstance;

	[SerializeField]
	[Header("Bind LooseInstance to")]
	private ARLayer _androidARCoreObject;

	[SerializeField]
	private ARLayer _gyroObject;

	public override LooseInstanceGeneric<ARLayer> GetLooseInstance()
	{
		return _looseInstance;
	}

	public override ARLayer GetInstanceObject()
	{
		Debug.Log("ARMode: " + ARSessionHandler.CurrentSession);
		if (ARSessionHandler.CurrentSession == ARSessionType.ARSession)
		{
			return _androidARCoreObject;
		}
		return _gyroObject;
	}
}
