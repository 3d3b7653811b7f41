/*
 * Shows or hides its GameObject depending on whether an achievement statistic has reached a
 * threshold. This is checked once in Awake and, when the flag allows, again each time the
 * statistic updates.
 */
using UnityEngine;

public class ToggleActiveOnAchievementStatistic : MonoBehaviour
{
	[SerializeField]
	private AchievementStatistic _statistic;

	[SerializeField]
	private int _threshold;

	[SerializeField]
	private bool _activeOnThresholdReached;

	[SerializeField]
	private bool _listenToUpdateCallback;

	private void Awake()
	{
		if ( _statistic )
		{
			_statistic.OnUpdated += _statistic_OnUpdated;
			UpdateActiveState();
		}
	}

	private void OnDestroy()
	{
		if ( _statistic )
		{
			_statistic.OnUpdated -= _statistic_OnUpdated;
			_statistic = null;
		}
	}

	private void _statistic_OnUpdated( AchievementStatistic obj )
	{
		// The subscription is always made; this flag alone decides whether updates are acted on.
		if ( !_listenToUpdateCallback )
			return;

		UpdateActiveState();
	}

	private void UpdateActiveState()
	{
		// A value equal to the threshold counts as reached. With _activeOnThresholdReached false,
		// the object is shown only below the threshold.
		bool state = _statistic.Value >= _threshold;

		if ( state )
		{
			if ( _activeOnThresholdReached )
				gameObject.SetActive( true );
			else
				gameObject.SetActive( false );
		}
		else
		{
			if ( _activeOnThresholdReached )
				gameObject.SetActive( false );
			else
				gameObject.SetActive( true );
		}
	}
}
