/*
 * Pairs a statistic with a target and reports progress toward it; with no statistic, both Value
 * and Progress are 0.
 */
using System;
using UnityEngine;


[System.Serializable]
public struct AchievementStatisticCondition
{
	[UnityEngine.Serialization.FormerlySerializedAs("Parameter")]
	public AchievementStatistic	Statistic;
	public int				TargetValue;
	
	public int	Value
	{
		get
		{
			if (Statistic != null)
				return Math.Min( Statistic.Value, TargetValue );

			return 0;
		}
	}
	
	
	/// <summary>
	/// Ratio of the current value to the target, clamped to 0..1: 3 of 4 gives 0.75, and 6 of 4
	/// gives 1.
	/// </summary>
	public float Progress
	{
		get
		{
			if (Statistic != null)
				return Mathf.Clamp01( (float)Statistic.Value / TargetValue );

			return 0.0f;
		}
	}
}
