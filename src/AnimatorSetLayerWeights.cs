/*
 * While the state updates, eases a weight toward 1 or 0 according to a bool parameter and gives
 * that weight to one layer and its complement to another.
 */
using UnityEngine;

public class AnimatorSetLayerWeights : StateMachineBehaviour
{
    [SerializeField]
    private string _boolParameterName;

    [SerializeField]
    private int _layerA = 1;

    [SerializeField]
    private int _layerB = 2;

    [SerializeField]
    private float _smoothing = 5f;

    private int _boolHash;
    private float _weight;

    void Awake() => _boolHash = Animator.StringToHash(_boolParameterName);

    public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // The factor is _smoothing times frame time; at 5 and 0.02 s each frame closes 10% of the
        // remaining gap.
        _weight = Mathf.Lerp(_weight, animator.GetBool(_boolHash) ? 1 : 0, _smoothing * Time.deltaTime);
        animator.SetLayerWeight(_layerA, _weight);
        animator.SetLayerWeight(_layerB, 1 - _weight);
    }
}
