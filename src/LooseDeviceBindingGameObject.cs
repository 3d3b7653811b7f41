/*
 * GameObject device binding adding only the instance asset; the bound object comes from
 * _androidObject.
 */
using System;
using UnityEngine;

[Serializable]
public class LooseDeviceBindingGameObject : LooseDeviceBindingGeneric<GameObject>
{
	[SerializeField]
	[Space]
	private LooseInstanceGameObject _looseInstance;

	public override LooseInstanceGeneric<GameObject> GetLooseInstance()
	{
		return _looseInstance;
	}
}
