/*
 * Manages a fan of instrument buttons, where each serialized link ties a button to its sprites,
 * colour and a game event. On Start every button is styled and given a click handler that records
 * its link as the selection and raises that link's event. The first link is then selected, which
 * fires OnSelectedChanged. SetEnabled and SetDisabled show or hide the fan and toggle the optional
 * place button, and each does nothing if the menu is already in that state.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class MusicalMateInstrumentButtonLink
{
    public Sprite Icon;
    public Sprite Background;
    public Color BackgroundColor;
    /// <summary>
    /// Icon the action button shows in edit mode while this instrument is selected and the button
    /// is interactable.
    /// </summary>
    public Sprite ActionIconActive;
    public GameEvent GameEvent;
    public StandardButton StandardButton;
}

public class MusicalMatesRadialMenu : MonoBehaviour
{
    #region Serializable
    [SerializeField]
    [Header("Colors")]
    [Header("References")]
    private Button _placeButton;
    [SerializeField]
    private ButtonFan _buttonFan;

    [SerializeField]
    private MusicalMateInstrumentButtonLink[] _buttonLinks;

    [SerializeField]
    private bool _enabledOnStart;
    #endregion

    #region Privates
    private bool _enabled;
    private MusicalMateInstrumentButtonLink _selected;
    #endregion

    #region Public Members
    public event Action OnSelectedChanged;

    public MusicalMateInstrumentButtonLink Selected
    {
        get { return _selected; }
    }
    #endregion

    #region MonoBehaviour Members
    private void Start()
    {
        SetButtons();
        _enabled = _enabledOnStart;

        if (_placeButton)
        {
            _placeButton.interactable = _enabledOnStart;
        }

        if (_enabledOnStart)
        {
            _buttonFan.Show(true);
        }
        else
        {
            _buttonFan.Hide(true);
        }

        // Requires at least one link, because the first one becomes the initial selection.
        ShowSelected(_buttonLinks[0]);
    }

    private void OnDestroy()
    {
        OnSelectedChanged = null;
    }
    #endregion

    #region Private Members
    private void SetButtons()
    {
        // buttonLink and gameEvent are declared inside the loop, so each click closure captures
        // its own link rather than the last one.
        for (int i=0; i<_buttonLinks.Length; i++)
        {
            var buttonLink = _buttonLinks[i];
            var button = buttonLink.StandardButton;
            var gameEvent = buttonLink.GameEvent;
            var icon = buttonLink.Icon;
            var background = buttonLink.Background;

            button.SetIcon(icon);
            button.SetBackground(background, false);
            button.AddOnClickCallback(() =>
            {
                ShowSelected(buttonLink);
                gameEvent.Raise(this);
            });
            button.SetRadialIconPosition();
            button.SetBackgroundColor(buttonLink.BackgroundColor);
        }
    }

    private void ShowSelected(MusicalMateInstrumentButtonLink selected)
    {
        // Listeners hear only real changes. Clicking the already-selected button still raises its
        // game event but does not raise OnSelectedChanged.
        if (_selected != selected)
        {
            _selected = selected;
            if (OnSelectedChanged != null)
            {
                OnSelectedChanged();
            }
        }
    }

    public void SetEnabled()
    {
        if (_enabled)
        {
            return;
        }

        _enabled = true;
        _buttonFan.Show();

        if (_placeButton)
        {
            _placeButton.interactable = true;
        }
    }

    public void SetDisabled()
    {
        if (!_enabled)
        {
            return;
        }

        _enabled = false;
        _buttonFan.Hide();

        if (_placeButton)
        {
            _placeButton.interactable = false;
        }
    }

    private void Update()
    {
        // Pressing the T key toggles the menu between enabled and disabled.
        if (Input.GetKeyDown(KeyCode.T))
        {
            if (_enabled)
            {
                SetDisabled();
            }
            else
            {
                SetEnabled();
            }
        }
    }
    #endregion
}
