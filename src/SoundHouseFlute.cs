/*
 * Punch-scales a transform whenever a listed interactable is clicked, and fires a random one
 * itself if no click arrives before a deadline drawn from the time range.
 */
using DG.Tweening;
using Temple.Extensions;
using UnityEngine;

public class SoundHouseFlute : MonoBehaviour
{
	[SerializeField]
	private Interactable[] _interactables;

	[SerializeField]
	private Vector2 _randomlyTriggerTimeRange = new Vector2(30, 180);
	private float _randomlyTriggerTime;

	[SerializeField]
	private Transform _punchTransform;
	[SerializeField]
	private Vector3 _punchAmount;


	private void Awake()
	{
		_randomlyTriggerTime = Time.time + _randomlyTriggerTimeRange.RandomRange();
		foreach (var interactable in _interactables)
		{
			interactable.OnClicked += OnClicked;
		}
	}

	private void OnClicked()
	{
		_randomlyTriggerTime = Time.time + _randomlyTriggerTimeRange.RandomRange();
		// Completing the previous punch first returns the scale to rest, so overlapping clicks do
		// not add up.
		DOTween.Kill(this, true);
		_punchTransform.DOPunchScale(_punchAmount, 0.25f, 10, 1).SetId(this);
	}

	private void Update()
	{
		if (Time.time > _randomlyTriggerTime)
		{
			_randomlyTriggerTime = Time.time + _randomlyTriggerTimeRange.RandomRange();
			_interactables[Random.Range(0, _interactables.Length)].OnClicked();
		}
	}
}
