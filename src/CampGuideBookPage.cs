/*
 * Acts as one dialog page of the guide book. Every open is forwarded to OnOpen, and interaction is
 * enabled only for directions allowed by the open settings. Every close disables interaction, and
 * OnClose is forwarded only for directions allowed by the close settings. Subclasses can lock the
 * page to stop the book switching away.
 */
using UnityEngine;

public class CampGuideBookPage : MonoBehaviour, IOpenDialogHandler, ICloseDialogHandler
{
    public delegate void CampGuideBookPageDel(CampGuideBookPage bookPage, UIEventRaiseData data, UIHierarchyDirection direction);

    [SerializeField]
    private UIEvent _openEvent = default;
    [SerializeField]
    private HierarchyDirectionsSettings _openSettings = default;
    [SerializeField]
    private HierarchyDirectionsSettings _closeSettings = default;

    /// <summary>
    /// The book matches raised events against this to open the page on request.
    /// </summary>
    public UIEvent OpenEvent { get { return _openEvent; } }

    public event CampGuideBookPageDel OnOpen;
    public event CampGuideBookPageDel OnClose;

    protected virtual void OnDestroy()
    {
        OnOpen = null;
        OnClose = null;
        _openEvent = null;
    }
    public void OnOpenDialog(UIEventRaiseData data, UIHierarchyDirection direction)
    {
        OnOpen(this, data, direction);
        
        // We need to check this to avoid opening a animating page while is closing
        if (CheckHierarchyDirectionEnabled(_openSettings, direction))
        {
            // Other directions leave interaction off, which the close handler has already set.
            this.GetOrAddComponent<CanvasGroup>().interactable = true;
        }
    }

    public void OnCloseDialog(UIEventRaiseData data, UIHierarchyDirection direction)
    {
        // Same as in on Open.
        this.GetOrAddComponent<CanvasGroup>().interactable = false;

        if (CheckHierarchyDirectionEnabled(_closeSettings, direction))
        {
            OnClose(this, data, direction);
        }
    }

    /// <summary>
    /// Values that match none of the three directions count as enabled.
    /// </summary>
    private bool CheckHierarchyDirectionEnabled(HierarchyDirectionsSettings settings, UIHierarchyDirection direction)
    {
        switch (direction)
        {
            case UIHierarchyDirection.Down: return settings.HierarchyDownEnabled;
            case UIHierarchyDirection.Up: return settings.HierarchyUpEnabled;
            case UIHierarchyDirection.Side: return settings.HierarchySideEnabled;
        }
        return true;
    }

    [System.Serializable]
    private struct HierarchyDirectionsSettings {
        public bool HierarchyUpEnabled;
        public bool HierarchyDownEnabled;
        public bool HierarchySideEnabled;
    }

    /// <summary>
    /// The book refuses to switch pages while the current one returns true.
    /// </summary>
    public virtual bool IsPageLocked()
    {
        return false; // for overriding
    }
}
