/*
 * Fades this object's CanvasGroup in or out as an ActiveStateBase changes, and adds a CanvasGroup
 * if none exists. A fade-in can first activate the GameObject and turns interaction on only once
 * it finishes. A fade-out turns interaction off at once and can deactivate the GameObject when it
 * ends. Each transition kills the running tween, so only one fade is ever in progress.
 */
using UnityEngine;
using DG.Tweening;

public class ActiveStateFadeHandler : MonoBehaviour
{
    [SerializeField] ActiveStateBase _activeState;
    [SerializeField] bool _updateAlphaOnDisable;
    [SerializeField] float _duration = 0.25f;
    [SerializeField] bool _toggleGameObjectActive = true;
    Tweener _activeTweener;

    private void Reset()
    {
        // Reset runs in the editor when the component is added or reset, and it fills in the state
        // source from the same GameObject.
        _activeState = GetComponent<ActiveStateBase>();
    }

    private void Awake()
    {
        if(_activeState)
            _activeState.OnStateChanged += _activeState_OnStateChanged;
    }

    private void OnDestroy()
    {
        KillActiveTweener();
        if (_activeState)
            _activeState.OnStateChanged -= _activeState_OnStateChanged;
        _activeState = null;
    }

    void _activeState_OnStateChanged(ActiveStateBase activeStateBase, bool isActive)
    {
        if (isActive)
            SetActive();
        else
            SetInactive();
    }

    void SetActive()
    {
        // Killing the pending fade-out here stops its completion callback from deactivating the
        // object after it has been shown again.
        KillActiveTweener();

        if (_toggleGameObjectActive)
            gameObject.SetActive(true);

        CanvasGroup cg = this.GetOrAddComponent<CanvasGroup>();
        _activeTweener = cg.DOFade(1, _duration)
           .OnComplete(() =>
           {
               // Interaction returns only once the group is fully opaque, so clicks are ignored
               // while it fades in.
               cg.interactable = true;
               _activeTweener = null;
           });
    }

    void SetInactive()
    {
        KillActiveTweener();

        CanvasGroup cg = this.GetOrAddComponent<CanvasGroup>();
        cg.interactable = false;
        _activeTweener = cg.DOFade(0, _duration)
            .OnComplete(() =>
            {
                if (_toggleGameObjectActive)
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
