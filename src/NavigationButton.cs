/*
 * Swaps a navigation button's look when its dialog opens or closes. Opening the dialog calls
 * SetSelected(true), which hides _active, shows _inactive and stops the button from blocking
 * raycasts. Closing reverses this, except when the close comes with the Down hierarchy direction.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class NavigationButton : MonoBehaviour
{
    [SerializeField]
    private UIDialogEvent _dialog;

    [SerializeField]
    [Space]
    private GameObject _active;

    [SerializeField]
    private GameObject _activeIcon;

    [SerializeField]
    [Space]
    private GameObject _inactive;

    [SerializeField]
    private GameObject _inactiveIcon;

    private void Awake()
    {
        _dialog.OpenListeners.Add(OnOpenAction);
        _dialog.CloseListeners.Add(OnCloseAction);
    }

    private void OnDestroy()
    {
        _dialog.OpenListeners.Remove(OnOpenAction);
        _dialog.CloseListeners.Remove(OnCloseAction);

        _dialog = null;

        _active = null;
        _activeIcon = null;

        _inactive = null;
        _inactiveIcon = null;
    }

    #region Private Members

    private void SetSelected(bool selected)
    {
        _active.SetActive(!selected);
        _inactive.SetActive(selected);
        // A CanvasGroup is added on first use if none exists, so a selected button ignores clicks
        // while its dialog is open.
        this.GetOrAddComponent<CanvasGroup>().blocksRaycasts = !selected;
    }

    private void OnOpenAction(UIEventRaiseData data, UIHierarchyDirection direction)
    {
        SetSelected(true);
    }

    private void OnCloseAction(UIEventRaiseData data, UIHierarchyDirection direction)
    {
        if (direction == UIHierarchyDirection.Down)
        {
            return;
        }

        SetSelected(false);
    }

    #endregion
}
