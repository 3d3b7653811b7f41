/*
 * Serializable GameObject binding pairing an instance asset with the object to bind or clone, both
 * set in the inspector.
 */
using System;
using UnityEngine;

[Serializable]
public class LooseBindingGameObject : LooseBindingGeneric<GameObject>
{
	[SerializeField]
	private LooseInstanceGameObject _looseInstance;
	[SerializeField]
	[Space]
	private GameObject _object;


	public override LooseInstanceGeneric<GameObject> GetLooseInstance()
	{
		return _looseInstance;
	}

	public override GameObject GetInstanceObject()
	{
		return _object;
	}
}
