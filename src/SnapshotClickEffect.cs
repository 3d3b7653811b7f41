/*
 * Fades its CanvasGroup from opaque to transparent over the set duration once, then destroys its
 * GameObject.
 */
using DG.Tweening;
using UnityEngine;

[RequireComponent(typeof(CanvasGroup))]
public class SnapshotClickEffect : MonoBehaviour
{
    [SerializeField]
    float _duration = 0.25f;

    void Start()
    {
        var cg = GetComponent<CanvasGroup>();
        cg.DOFade(0, _duration).ChangeStartValue(1f).OnComplete(
            delegate
            {
                Destroy(gameObject);   
            }
        );
    }
}
