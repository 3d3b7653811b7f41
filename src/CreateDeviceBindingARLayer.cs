/*
 * Supplies the serialized device binding to the generic binding-creator base class.
 */
using UnityEngine;

public class CreateDeviceBindingARLayer : CreateBindingGeneric<ARLayer>
{
	[SerializeField]
	private LooseDeviceBindingARLayer _binding;

	public override LooseBindingGeneric<ARLayer> GetBinding()
	{
		return _binding;
	}
}
