/*
 * Oscillates the local position around _basePos, each axis with its own amplitude and speed. For
 * example, offset.y 0.5 with speed.y π swings y by ±0.5 every 2 seconds.
 */
using UnityEngine;

public class SineMove : MonoBehaviour
{
	[SerializeField] private Vector3 _basePos;
	[SerializeField] private Vector3 _offset;
	[SerializeField] private Vector3 _speed;

	private Vector3 _sine;

	private void Update()
	{
		float x = Mathf.Sin(_sine.x) * _offset.x;
		float y = Mathf.Sin(_sine.y) * _offset.y;
		float z = Mathf.Sin(_sine.z) * _offset.z;
            
		transform.localPosition = _basePos + new Vector3(x,y,z);

		_sine += Time.deltaTime * _speed;
	}
}
