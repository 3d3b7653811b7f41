/*
 * Same lifecycle binding, fed by a binding whose object is _androidObject.
 */
using UnityEngine;

public class CreateDeviceBindingGameObject : CreateBindingGeneric<GameObject>
{
	[SerializeField] private LooseDeviceBindingGameObject _binding;

	public override LooseBindingGeneric<GameObject> GetBinding()
	{
		return _binding;
	}
}
