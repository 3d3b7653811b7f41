/*
 * Moves this object to the scene root in Awake; by default its local position, rotation and scale
 * are reused as world values.
 */
using UnityEngine;

public class UnparentOnRuntime : MonoBehaviour
{
	public bool worldPositionStays = false;
	private void Awake()
	{
		transform.SetParent(null, worldPositionStays);
	}
}
