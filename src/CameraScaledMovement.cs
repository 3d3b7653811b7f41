/*
 * Stands for the user camera in the island's scaled world: NPCs look at its transform, and
 * ArCenterTransform sets the zoom slider's scaling on it. Each frame it takes the user camera's
 * place as its parent sees it, that offset scaled by the slider scaling, and the camera's rotation.
 */
using UnityEngine;

public class CameraScaledMovement : MonoBehaviour
{
	private float _sliderScaling = 1f;

	private ARLayer _arLayer;

	public float SliderScaling
	{
		set { _sliderScaling = value; }
	}

	private void Awake()
	{
		_arLayer = GetComponentInParent<ARLayer>();
	}

	private void LateUpdate()
	{
		Transform userCamera = _arLayer.UserCamera.transform;
		transform.localPosition = transform.parent.InverseTransformPoint(userCamera.position) * _sliderScaling;
		transform.rotation = userCamera.rotation;
	}
}
