/*
 * Stands for the user camera in the island's scaled world: NPCs look at its transform, and
 * ArCenterTransform sets the zoom slider's scaling on it.
 */
using UnityEngine;

public class CameraScaledMovement : MonoBehaviour
{
	private float _sliderScaling = 1f;

	public float SliderScaling
	{
		// TODO(issue 3): follow the user camera, scaled by the slider scaling; until then the value
		// is only kept.
		set { _sliderScaling = value; }
	}
}
