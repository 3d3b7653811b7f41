/*
 * Enables a confirm button only after a valid AR placement has been held for _fillTime seconds,
 * showing the hold as a fill bar. A found event resets the timer and starts Update counting. A
 * lost event resets the timer and disables the button. Once the timer reaches _fillTime, counting
 * stops and the button becomes interactable, and a click then raises the confirm event. Each bar
 * update also raises _onARPositionProgress with the fill value.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(RuntimeStandardButton))]
public class ARPlacementConfirmButton : MonoBehaviour
{

    [SerializeField]
    private Image _progressBar;
    [SerializeField]
    private float _fillTime;

    [Space]
    [SerializeField]
    private UIEvent _onARValidPositionFound;
    [SerializeField]
    private UIEvent _onARValidPositionLost;
    [SerializeField]
    private UIEvent _onARPositionConfirm;
    [SerializeField]
    private GameEventFloat _onARPositionProgress;

    private StandardButton _button;

    private bool _validPositionFound;

    private float _validPositionTime;

    private void Start()
    {
        // Passing true lets the search also find a button on an inactive child.
        _button = GetComponentInChildren<StandardButton>(true);
        _button.AddOnClickCallback(OnButtonClick);

        _onARValidPositionLost.AddAction(OnARValidPositionLost, this);
        _onARValidPositionFound.AddAction(OnARValidPositionFound, this);

        // Running the lost handler here starts the bar at zero and the button disabled before any
        // event arrives.
        OnARValidPositionLost();
    }

    private void OnDestroy()
    {
        _progressBar = null;
        _button = null;

        _onARValidPositionLost.RemoveAction(OnARValidPositionLost);
        _onARValidPositionFound.RemoveAction(OnARValidPositionFound);

        _onARValidPositionFound = null;
        _onARValidPositionLost = null;
        _onARPositionConfirm = null;
    }

    private void OnARValidPositionFound(UIEventRaiseData data)
    {
        _validPositionFound = true;
        _validPositionTime = 0f;
        UpdateProgressBar();
    }

    /// <summary>
    /// The default argument lets Start call this handler with no event data.
    /// </summary>
    private void OnARValidPositionLost(UIEventRaiseData data = new UIEventRaiseData())
    {
        _validPositionFound = false;
        _validPositionTime = 0f;
        UpdateProgressBar();
        _button.Interactable(false);
    }

    private void UpdateProgress(float progress)
    {
        _progressBar.fillAmount = progress;
    }

    private void Update()
    {
        if (_validPositionFound)
        {
            _validPositionTime += Time.deltaTime;
            UpdateProgressBar();

            // Clearing the flag stops Update from counting further, and the clamp leaves the bar
            // full. With _fillTime 2, the button enables on the first frame where the summed
            // deltaTime reaches 2.
            if (_validPositionTime >= _fillTime)
            {
                _validPositionFound = false;
                _button.Interactable(true);
            }
        }
    }

    private void UpdateProgressBar()
    {
        // Clamp01 keeps the fill in 0..1. For example, 0.5 s into a 2 s hold gives 0.25, and 2.3 s
        // gives 1.
        _progressBar.fillAmount = Mathf.Clamp01(_validPositionTime / _fillTime);
        _onARPositionProgress.Raise(this, _progressBar.fillAmount);
    }

    private void OnButtonClick()
    {
        // Raising is skipped when no confirm event is assigned, which is also the state after
        // OnDestroy.
        if (_onARPositionConfirm)
        {
            _onARPositionConfirm.Raise(this);
        }
    }

}
