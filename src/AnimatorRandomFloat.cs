/*
 * On entering a state, tweens an Animator float parameter from its current value to a random value
 * between 0 and _floatMax, optionally rounded. Tweens are tagged with the animator, and earlier
 * ones on it are killed first. With speed-based on, _tweenSpeed is a rate in units per second
 * instead of a duration.
 */
using UnityEngine;
using DG.Tweening;

public class AnimatorRandomFloat : StateMachineBehaviour
{
	[SerializeField] private string _floatName = "fRandom";
	[SerializeField] private float _floatMax;
	[SerializeField] private bool _roundToInt;
	[SerializeField] private bool _tweenSpeedBased;
	[SerializeField] private float _tweenSpeed = .25f;

	override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		float targetValue = Random.Range(0f, _floatMax);
		if(_roundToInt)
		{
			// RoundToInt turns 2.6 into 3; with _floatMax 3, the end values 0 and 3 come up about
			// half as often as 1 and 2.
			targetValue = Mathf.RoundToInt(targetValue);
		}
		DOTween.Kill(animator);
		DOVirtual.Float(animator.GetFloat(_floatName), targetValue, _tweenSpeed, (x) => 
			animator.SetFloat(_floatName, x)).SetSpeedBased(_tweenSpeedBased).SetId(animator);
	}
}
