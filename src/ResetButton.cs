/*
 * A two-tap reset button. The first tap switches to a confirm look and opens an info dialog, and a
 * second tap within _revertDelay seconds closes the dialog and raises the reset event. If no
 * second tap comes, a DOTween delayed call closes the dialog and reverts to the reset look. The
 * button and dialog are child components located in Start.
 */
using DG.Tweening;
using UnityEngine;

[RequireComponent(typeof(RuntimeStandardButton))]
public class ResetButton : MonoBehaviour
{
    [SerializeField]
    private Sprite _resetSprite;

    [SerializeField]
    private Sprite _resetBackground;

    [SerializeField]
    private float _resetBackgroundSize;

    [SerializeField]
    [Space]
    private Sprite _confirmSprite;

    [SerializeField]
    private Sprite _confirmBackground;

    [SerializeField]
    private float _revertDelay;

    [SerializeField]
    [Space]
    private GameEvent _resetEvent;

    private StandardButton _button;
    private ButtonAlertDialog _infoDialog;

    private bool _isConfirm;
    private Tween _revertTimer;

    private void Start()
    {
        _button = GetComponentInChildren<StandardButton>(true);
        _button.AddOnClickCallback(_button_OnClickCallback);

        _infoDialog = GetComponentInChildren<ButtonAlertDialog>(true);
        _infoDialog.SetArrows(1);
        _infoDialog.AutoClose = false;
        _infoDialog.ClickToClose = false;
    }

    private void OnDestroy()
    {
        _resetSprite = null;
        _resetBackground = null;
        _confirmSprite = null;
        _confirmBackground = null;

        _button = null;
        _infoDialog = null;
        _resetEvent = null;

        KillRevertTimer();
    }

    private void _button_OnClickCallback()
    {
        // Cancels any pending revert first, so a timer cannot fire after a confirming tap. Example
        // with _revertDelay 3: taps at 0 s and 2 s raise the reset, while a single tap at 0 s
        // reverts at 3 s.
        KillRevertTimer();

        if (_isConfirm)
        {
            _isConfirm = false;
            _infoDialog.CloseSelf();

            _resetEvent.Raise(this);
        }
        else
        {
            _isConfirm = true;
            _infoDialog.OpenSelf();

            _revertTimer = DOVirtual.DelayedCall(_revertDelay, () =>
            {
                _isConfirm = false;
                _infoDialog.CloseSelf();
                UpdateButton();
            });

        }

        UpdateButton();
    }

    private void UpdateButton()
    {
        if (_isConfirm)
        {
            _button.SetIcon(_confirmSprite);
            _button.SetBackground(_confirmBackground);

        }
        else
        {
            _button.SetIcon(_resetSprite);
            // Only the reset background is given the size value; the confirm background is set
            // without one.
            _button.SetBackground(_resetBackground, _resetBackgroundSize, 0f);
        }
    }

    private void KillRevertTimer()
    {
        if (_revertTimer != null)
        {
            _revertTimer.Kill();
            _revertTimer = null;
        }
    }
}
