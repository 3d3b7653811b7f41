/*
 * Slides a RectTransform between its starting anchored position and a configured inactive position
 * as an ActiveStateBase changes. Awake captures the starting position as the active one. Only the
 * axes enabled by the X and Y flags move toward the inactive position. Each transition kills the
 * running tween, so two slides never overlap.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ActiveStateMoveHandler : MonoBehaviour
{
    [SerializeField] ActiveStateBase _activeState;
    [SerializeField] RectTransform _rect;
    [SerializeField] bool _xMovement;
    [SerializeField] bool _yMovement;
    [SerializeField] Vector2 _inactivePos;
    Vector2 _activePos;
    [SerializeField] float _duration = 0.25f;
    Tweener _activeTweener;

    private void Reset()
    {
        _activeState = GetComponent<ActiveStateBase>();
    }

    private void Awake()
    {
        // The active position is read here, so the rect must already sit at its active position
        // when Awake runs.
        _activePos = _rect.anchoredPosition;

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
        // Killing the running tween lets a reverse slide start from wherever the rect is mid-move.
        KillActiveTweener();

        _activeTweener = _rect.DOAnchorPos(_activePos, _duration)
           .OnComplete(() => 
           { 
               _activeTweener = null;
           });
    }

    void SetInactive()
    {
        KillActiveTweener();

        //Checks whether to move X or Y or both position values
        Vector2 pos = _inactivePos;
        // Example: with an active position of (100, 50), an inactive position of (0, -200) and
        // only Y enabled, the target is (100, -200).
        if (!_xMovement)
            pos.x = _activePos.x;

        if (!_yMovement)
            pos.y = _activePos.y;

        _activeTweener = _rect.DOAnchorPos(pos, _duration)
           .OnComplete(() =>
           {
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
