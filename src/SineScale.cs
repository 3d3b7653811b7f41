/*
 * Pulses uniform scale between _baseScale minus and plus _offset, so a base of 1 with an offset of
 * 0.1 gives 0.9 to 1.1.
 */
using UnityEngine;

public class SineScale : MonoBehaviour
{
	[SerializeField] private float _baseScale;
	[SerializeField] private float _offset;
	[SerializeField] private float _scaleSpeed;
	
	private float x;
	
	void Update ()
	{
		transform.localScale = Vector3.one * (_baseScale + Mathf.Sin( x ) * _offset);

		x += Time.deltaTime * _scaleSpeed;
	}
}
