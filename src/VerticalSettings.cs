/*
 * Holds lift settings: whether lifting is allowed, plus a maximum lift and a time scale that both
 * default to 1.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Attachment/VerticalSettings")]
public class VerticalSettings : ScriptableObject
{
	[SerializeField] private bool	_liftable;
	[SerializeField] private float	_maxLift = 1f;
	[SerializeField] private float	_timeScale = 1f;

	public bool Liftable  { get { return _liftable; } }
	public float MaxLift { get { return _maxLift; } }
	public float TimeScale { get { return _timeScale; } }
}
