/*
 * Lifecycle binding component for GameObjects, fed by a plain serialized binding.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class CreateBindingGameObject : CreateBindingGeneric<GameObject>
{
	[SerializeField] private LooseBindingGameObject _binding;
    
	public override LooseBindingGeneric<GameObject> GetBinding()
	{
		return _binding;
	}
}
