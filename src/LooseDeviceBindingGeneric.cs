/*
 * Binding variant whose bound object is always the serialized _androidObject.
 */
using UnityEngine;

public abstract class LooseDeviceBindingGeneric<T> : LooseBindingGeneric<T> where T : Object
{
	[SerializeField]
	private T _androidObject;

	public override T GetInstanceObject()
	{
		return _androidObject;
	}
}
