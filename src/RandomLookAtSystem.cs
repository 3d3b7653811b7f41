/*
 * At random intervals, reparents the target to a randomly picked point and centers it there.
 */
using UnityEngine;

public class RandomLookAtSystem : MonoBehaviour
{
	#region VARIABLES
	[SerializeField]
	private Transform _target = null;

	[SerializeField]
	private Transform[] _points = null;

	[SerializeField]
	private Vector2 _randomTimeRange;

	private float _timer = 0;
	#endregion

	private void Start()
	{
		SetTarget();
	}

	private void Update()
	{
		_timer -= Time.deltaTime;
		if (_timer < 0)
		{
			SetTarget();
		}
	}

	private void SetTarget()
	{
		_timer = Random.Range(_randomTimeRange.x, _randomTimeRange.y);
		// The int overload of Random.Range excludes its max, so every point index from 0 to Length
		// - 1 can be picked.
		_target.parent = _points[Random.Range(0, _points.Length)];
		_target.localPosition = Vector3.zero;
	}
}
