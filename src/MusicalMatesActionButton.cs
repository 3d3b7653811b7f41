/*
 * Keeps an action button's icon, background and interactable state in step with the instrument
 * picked in a radial menu and with an edit-mode/interact-mode switch driven by two game events.
 * Callers toggle interactability through SetInteractable(requestor, value), which keeps a list of
 * requestors, and the button is interactable while that list is non-empty. Each change of mode,
 * radial selection or requestors that gets past its guard ends in UpdateButtonVisuals. That method
 * picks the sprite pair for the current mode, enables the radial menu in edit mode and disables it
 * in interact mode.
 */
using System.Collections.Generic;
using UnityEngine;

public class MusicalMatesActionButton : MonoBehaviour
{
    #region Serializable
    private enum States
    {
        EditMode,
        InteractMode
    }
    #endregion

    #region Serializable
    [SerializeField]
    private GameEvent _editModeStart;

    [SerializeField]
    private GameEvent _editModeStop;

    [SerializeField]
    [Space]
    private StandardButton _actionButton;

    [SerializeField]
    private MusicalMatesRadialMenu _radialMenu;

    [Header("Sprites")]
    [SerializeField]
    private Sprite _activeIcon;

    [SerializeField]
    private Sprite _inactiveIcon;

    [SerializeField]
    private Sprite _activeBackground;

    [SerializeField]
    private Sprite _inactiveBackground;

    [SerializeField]
    [Space]
    private Sprite _editModeActiveIcon;

    [SerializeField]
    private Sprite _editModeInactiveIcon;

    [SerializeField]
    private Sprite _editModeActiveBackground;

    [SerializeField]
    private Sprite _editModeInactiveBackground;
    #endregion

    #region Private Members
    /// <summary>
    /// Starts as EditMode, the enum's first value, until Awake forces InteractMode.
    /// </summary>
    private States _currentState;
    private bool _interactable;
    /// <summary>
    /// Objects currently asking for the button to be interactable. Each object appears at most
    /// once.
    /// </summary>
    private List<Object> _interactableRequestors = new List<Object>();
    #endregion

    #region MonoBehaviour Members
    private void Awake()
    {
        // Set to true first so the following call gets past the equality guard and actually tells
        // the button to become non-interactable.
        _interactable = true;
        SetInteractable(false);
        _editModeStart.AddAction(this, OnEditModeStart);
        _editModeStop.AddAction(this, OnEditModeStop);
        _radialMenu.OnSelectedChanged += _radialMenu_OnSelectedChanged;
        SetInteractable(false);
        SetState(States.InteractMode, true);
    }

    private void OnDestroy()
    {
        _editModeStart.RemoveAction(this, OnEditModeStart);
        _editModeStop.RemoveAction(this, OnEditModeStop);
        _radialMenu.OnSelectedChanged -= _radialMenu_OnSelectedChanged;

        _actionButton = null;
        _radialMenu = null;

        _activeIcon = null;
        _inactiveIcon = null;
        _activeBackground = null;
        _inactiveBackground = null;

        _editModeActiveIcon = null;
        _editModeInactiveIcon = null;
        _editModeActiveBackground = null;
        _editModeInactiveBackground = null;

        _interactableRequestors.Clear();
        _interactableRequestors = null;
    }
    #endregion

    #region Private Members
    private void OnEditModeStart(Object obj)
    {
        SetState(States.EditMode);
    }

    private void OnEditModeStop(Object obj)
    {
        SetState(States.InteractMode);
    }

    private void _radialMenu_OnSelectedChanged()
    {
        UpdateButtonVisuals();
    }

    /// <summary>
    /// Example: A and B both request true, giving two entries. A then requests false and one entry
    /// remains, so the button stays interactable, and it turns off only after B also requests
    /// false. A false from an object not in the list returns early without refreshing visuals,
    /// while a repeated true still refreshes them.
    /// </summary>
    public void SetInteractable(Object requestor, bool value)
    {
        if (value)
        {
            if (!_interactableRequestors.Contains(requestor))
            {
                _interactableRequestors.Add(requestor);
            }
        }
        else
        {
            if (!_interactableRequestors.Remove(requestor))
            {
                return;
            }
        }

        SetInteractable(_interactableRequestors.Count > 0);
        UpdateButtonVisuals();
    }

    private void SetInteractable(bool value)
    {
        if (_interactable == value)
        {
            return;
        }

        _interactable = value;
        _actionButton.Interactable(value);
    }

    private void SetState(States state, bool forceUpdate = false)
    {
        if (_currentState == state && !forceUpdate)
        {
            return;
        }

        _currentState = state;
        UpdateButtonVisuals();
    }

    private void UpdateButtonVisuals()
    {
        switch (_currentState)
        {
            case (States.EditMode):
            {
                // In edit mode the active icon comes from the radial menu's current selection, so
                // this relies on the menu having selected its first link in its Start.
                _actionButton.SetIcon(_interactable ? _radialMenu.Selected.ActionIconActive : _editModeInactiveIcon, true, false);
                _actionButton.SetBackground(_interactable ? _editModeActiveBackground : _editModeInactiveBackground);
                _radialMenu.SetEnabled();
                break;
            }
            case (States.InteractMode):
            {
                _actionButton.SetIcon(_interactable ? _activeIcon : _inactiveIcon, true, false);
                _actionButton.SetBackground(_interactable ? _activeBackground : _inactiveBackground);
                _radialMenu.SetDisabled();
                break;
            }
        }
    }
    #endregion
}
