/*
 * Switches a guide book between two visuals, an open-book object and a closed-book object, by
 * listening to two groups of dialog events. Opening any dialog in the open group shows the open
 * book and hides the closed one. Opening any dialog in the closed group does the reverse, so the
 * most recently opened dialog decides which visual shows. Listeners are added in Awake and the
 * same handlers are removed in OnDestroy, and close events change nothing.
 */
using UnityEngine;

public class CampGuideNavigation : MonoBehaviour
{
    [SerializeField]
    private GameObject _bookOpen;

    [SerializeField]
    private GameObject _bookClosed;

    /// <summary>
    /// Dialogs whose opening shows the open book. Every entry must be assigned, because Awake and
    /// OnDestroy reach into each one's listener lists.
    /// </summary>
    [SerializeField]
    private UIDialogEvent[] _bookOpenDialogs;

    [SerializeField]
    private UIDialogEvent[] _bookClosedDialogs;


    private void Awake()
    {
        for (int i=0; i<_bookOpenDialogs.Length; i++)
        {
            _bookOpenDialogs[i].OpenListeners.Add(Open_OnOpen);
            _bookOpenDialogs[i].CloseListeners.Add(Open_OnClose);
        }

        for (int i = 0; i < _bookClosedDialogs.Length; i++)
        {
            _bookClosedDialogs[i].OpenListeners.Add(Close_OnOpen);
            _bookClosedDialogs[i].CloseListeners.Add(Close_OnClose);
        }
    }

    private void OnDestroy()
    {
        for (int i = 0; i < _bookOpenDialogs.Length; i++)
        {
            _bookOpenDialogs[i].OpenListeners.Remove(Open_OnOpen);
            _bookOpenDialogs[i].CloseListeners.Remove(Open_OnClose);
        }

        for (int i = 0; i < _bookClosedDialogs.Length; i++)
        {
            _bookClosedDialogs[i].OpenListeners.Remove(Close_OnOpen);
            _bookClosedDialogs[i].CloseListeners.Remove(Close_OnClose);
        }

        _bookOpen = null;
        _bookClosed = null;
        _bookOpenDialogs = null;
        _bookClosedDialogs = null;
    }

    private void Close_OnOpen(UIEventRaiseData data, UIHierarchyDirection direction)
    {
        SetBookOpen(false);
        SetBookClosed(true);
    }

    private void Close_OnClose(UIEventRaiseData data, UIHierarchyDirection direction)
    {
        
    }

    private void Open_OnOpen(UIEventRaiseData data, UIHierarchyDirection direction)
    {
        SetBookOpen(true);
        SetBookClosed(false);
    }

    private void Open_OnClose(UIEventRaiseData data, UIHierarchyDirection direction)
    {

    }

    private void SetBookOpen(bool opened)
    {
        _bookOpen.SetActive(opened);
    }

    private void SetBookClosed(bool closed)
    {
        _bookClosed.SetActive(closed);
    }
}
