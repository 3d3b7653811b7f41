/*
 * Marks a detected-plane object. Spawned under the ARDetectionPlaneHandler, it hands itself to it,
 * which keeps it and destroys it when tracking stops.
 */
using UnityEngine;

public class ARPlane : MonoBehaviour
{
	private void Start()
	{
		GetComponentInParent<ARDetectionPlaneHandler>().PlaneSpawned(this);
	}
}
