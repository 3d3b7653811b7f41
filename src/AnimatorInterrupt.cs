/*
 * Fires a skip trigger from an Animator state as soon as any listed bool parameter holds its
 * interrupt value. Awake hashes the parameter names, and OnStateEnter re-arms the check.
 * OnStateUpdate fires the trigger at most once per visit, and OnStateExit clears it so it cannot
 * carry over into later states.
 */
using UnityEngine;

public class AnimatorInterrupt : StateMachineBehaviour
{
	[System.Serializable]
	public class Interrupter
	{
		[SerializeField] private string _boolParameterName;
		[SerializeField] private bool _boolInterruptState;

		public string BoolParameterName { get { return _boolParameterName; } }
		public bool BoolInterruptState { get { return _boolInterruptState; } }
		public int BoolHash { get; set; }
	}
	[SerializeField] private string _skipTrigger = "tSkip";
	[SerializeField] private Interrupter[] _interrupts;

	private int _skipTriggerHash;
	private bool _skipped;

	void Awake()
	{
		_skipTriggerHash = Animator.StringToHash(_skipTrigger);
		for(int i = 0; i < _interrupts.Length; i++)
		{
			_interrupts[i].BoolHash = Animator.StringToHash(_interrupts[i].BoolParameterName);
		}
	}
	override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		_skipped = false;
	}

	override public void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		if(_skipped || _interrupts.Length == 0)
		{
			return;
		}
		for(int i = 0; i < _interrupts.Length; i++)
		{
			// The first matching interrupter wins; when none matches, the check repeats on the
			// next frame.
			if(animator.GetBool(_interrupts[i].BoolHash) == _interrupts[i].BoolInterruptState)
			{
				animator.SetTrigger(_skipTriggerHash);
				_skipped = true;
				break;
			}
		}
	}

	override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		animator.ResetTrigger(_skipTriggerHash);
	}
}
