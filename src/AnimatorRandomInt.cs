/*
 * On entering an animator state, writes a random integer from 0 to _intMax inclusive into a named
 * animator parameter, rerolling repeats of the previous value when enabled.
 */
using System;
using UnityEngine;

public class AnimatorRandomInt : StateMachineBehaviour
{
    [SerializeField]
    private string _intName = "iRandom";

    [SerializeField, Header("Inclusive!")]
    private int _intMax;

    [SerializeField]
    private bool _dontRepeatLast = true;

    private int _prevRandom;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        var random = UnityEngine.Random.Range(0, _intMax + 1);
        // Rerolling happens only when there are at least three possible values.
        if (_dontRepeatLast && _intMax > 1)
            if (random == _prevRandom)
                while (random == _prevRandom)
                    random = UnityEngine.Random.Range(0, _intMax + 1);
        _prevRandom = random;
        animator.SetInteger(_intName, random);
    }
}
