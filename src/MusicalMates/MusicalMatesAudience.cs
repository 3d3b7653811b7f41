/*
 * Turns the rotate pivot back to zero local rotation when the performance state becomes active,
 * and to 180 degrees about Y when it becomes inactive. Each turn lasts half a second with an
 * InOutCirc ease.
 */
using UnityEngine;
using DG.Tweening;

namespace MusicalMates
{
    public class MusicalMatesAudience : MonoBehaviour
    {
        [SerializeField]
        private Transform _rotatePivot;

        [SerializeField]
        private ActiveStateBase _performanceActiveState;

        private void Awake()
        {
            _performanceActiveState.OnStateChanged += _performanceActiveState_OnStateChanged;
        }

        private void OnDestroy()
        {
            _performanceActiveState = null;
        }

        private void _performanceActiveState_OnStateChanged(ActiveStateBase activeStateBase, bool isActive)
        {
            // Tweens are tagged with this instance's ID and killed first, so quick state flips
            // never leave two rotations fighting over the pivot.
            DOTween.Kill(this.GetInstanceID());
            Sequence s = DOTween.Sequence();
            s.SetId(this.GetInstanceID());

            if (isActive)
                s.Append(_rotatePivot.DOLocalRotate(Vector3.zero, 0.5f).SetEase(Ease.InOutCirc));
            else
                s.Append(_rotatePivot.DOLocalRotate(Vector3.up * 180, 0.5f).SetEase(Ease.InOutCirc));
        }
    }
}
