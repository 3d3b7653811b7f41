/*
 * Fades this object's required CanvasGroup in on one GameEvent and out on another. The GameObject
 * is switched on before a fade-in and off after a fade-out finishes. Interaction is enabled only
 * when a fade-in ends and is disabled as soon as a fade-out starts. Either event may be left
 * unassigned.
 */
using UnityEngine;
using DG.Tweening;

[RequireComponent(typeof(CanvasGroup))]
public class ActiveSwitchFadeOnGameEvent : MonoBehaviour
{
    [SerializeField] GameEvent _onSetActive;
    [SerializeField] GameEvent _onSetInactive;
    [SerializeField] float _duration = 0.25f;
    Tweener _activeTweener;

    void Start()
    {
        // Subscription happens in Start, which runs only once the object is first active. An
        // object that starts inactive therefore does not react until it has been activated once.
        if (_onSetActive)
            _onSetActive.AddAction(this, SetActive);

        if (_onSetInactive)
            _onSetInactive.AddAction(this, SetInactive);
    }

    void OnDestroy()
    {
        if (_onSetActive)
            _onSetActive.RemoveAction(this, SetActive);

        if (_onSetInactive)
            _onSetInactive.RemoveAction(this, SetInactive);

        _onSetActive = null;
        _onSetInactive = null;
    }

    void SetActive(Object sender)
    {
        // Killing the old tween stops a pending fade-out from switching the object off after it
        // has been shown again.
        KillActiveTweener();

        gameObject.SetActive(true);

        CanvasGroup cg = GetComponent<CanvasGroup>();
        _activeTweener = cg.DOFade(1, _duration)
            .OnComplete(() => 
            {
                cg.interactable = true;
                _activeTweener = null;
            });
    }

    void SetInactive(Object sender)
    {
        KillActiveTweener();

        CanvasGroup cg = GetComponent<CanvasGroup>();
        cg.interactable = false;
        _activeTweener = cg.DOFade(0, _duration)
            .OnComplete(() =>
            {
                gameObject.SetActive(false);
                _activeTweener = null;
            });
    }

    void KillActiveTweener()
    {
        if(_activeTweener != null)
        {
            _activeTweener.Kill();
            _activeTweener = null;
        }
    }
}
