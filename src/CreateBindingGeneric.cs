/*
 * Drives a loose binding through the component lifecycle: UseSceneInstance binds the referenced
 * object in Awake, InstantiateAtAwake and InstantiateAtStart bind a clone in Awake or Start, and
 * Manual does nothing here. When _autoDispose is set, destroying this component disposes the bound
 * instance.
 */
using UnityEngine;

public abstract class CreateBindingGeneric<T> : MonoBehaviour where T : Object
{
	private enum BindType
	{
		InstantiateAtStart,
		InstantiateAtAwake,
		UseSceneInstance,
		Manual
	}

	[Tooltip("How to bind.")]
	[SerializeField]
	[Space]
	private BindType _bindType;

	/// <summary>
	/// Gets the binding.
	/// </summary>
	/// <returns>The binding.</returns>
	public abstract LooseBindingGeneric<T> GetBinding();

	[SerializeField]
	[Tooltip("Automatically dispose the instance when this object goes out of scope?")]
	private bool _autoDispose = true;

	#region Unity Methods

	private void Awake()
	{
		if (_bindType == BindType.UseSceneInstance)
		{
			GetBinding().Bind();
		}
		else if (_bindType == BindType.InstantiateAtAwake)
		{
			GetBinding().InstantiateBind();
		}
	}

	private void Start()
	{
		if (_bindType == BindType.InstantiateAtStart)
		{
			GetBinding().InstantiateBind();
		}
	}

	private void OnDestroy()
	{
		if (_autoDispose)
		{
			GetBinding().Dispose();
		}
	}
	#endregion
}
