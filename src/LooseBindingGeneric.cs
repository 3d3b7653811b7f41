/*
 * Joins an instance asset with an object: Bind stores the object itself, InstantiateBind stores a
 * fresh clone, and Dispose forwards to the asset. Subclasses only supply the two getters.
 */
using UnityEngine;

/// <summary>
/// This class is used for inspector functionality exclusively
/// so "loose" references to gameObject instances can be made and managed with ease.
///
/// Use the generic ones instead of the monobehaviour class.
/// </summary>
[System.Serializable]
public abstract class LooseBindingGeneric<T> where T : Object
{
	/// <summary>
	/// Gets the loose instance. (Scriptable Object)
	/// </summary>
	public abstract LooseInstanceGeneric<T> GetLooseInstance();

	/// <summary>
	/// Gets the instance object.
	/// </summary>
	/// <returns>The instance object.</returns>
	public abstract T GetInstanceObject();

	/// <summary>
	/// Normal bind, just raw bind.
	/// </summary>
	public void Bind()
	{
		// SetInstance throws if the asset already holds a live instance, so binding twice without
		// Dispose fails.
		GetLooseInstance().SetInstance(GetInstanceObject());
	}

	/// <summary>
	/// Instantiate the object provided before adding it to the
	/// instance object.
	/// </summary>
	public void InstantiateBind()
	{
		// The clone has no parent and keeps the source's position and rotation.
		GetLooseInstance().SetInstance(Object.Instantiate(GetInstanceObject()));
	}

	/// <summary>
	/// Dispose this instance. The <c>GameObject</c> will remain if it isn't
	/// a monobehaviour type.
	/// The monobehaviour type will be destroyed.
	/// </summary>
	public void Dispose()
	{
		GetLooseInstance().Dispose();
	}
}
