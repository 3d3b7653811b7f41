/*
 * Base for alert dialogs that open and close through a UIDialog's event listeners, either directly
 * or via an IAlertDialogQueue that decides when each one shows. OpenSelf and CloseSelf are the
 * entry points. The listener callbacks OnOpenDialog and OnCloseDialog guard against re-entry, kill
 * any running tween tagged with this instance's id, and build a DOTween sequence that subclasses
 * extend. The opening and closing flags, together with the GameObject's active state, track where
 * the dialog is in that cycle. An optional coroutine closes the dialog after a fixed delay.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections;
using DG.Tweening;

[RequireComponent(typeof(UIDialog))]
public abstract class AlertDialog : MonoBehaviour, IPointerClickHandler, ICloseDialogHandler, IOpenDialogHandler
{
    [SerializeField]
    protected UIEvent _clickEvent;    
	[SerializeField]
	protected Text _text;

	[SerializeField]
	protected bool _clickToClose = true;

	[SerializeField]
	protected bool _autoClose = true;
	/// <summary>
	/// Seconds before an auto-close; it has no SerializeField, so only code can change it.
	/// </summary>
	protected float _autoCloseTime = 3f;

    protected abstract AlertDialogQueueData ConstructAlertDialogQueueItem();

    protected bool _isOpening = false;
    protected bool _isClosing = false;
    private Sequence _sequence;

    public enum BoldColor { Light, Dark }
    public enum ItalicColor { Light }

    public IAlertDialogQueue AlertDialogQueue { get; set; }
    /// <summary>
    /// Stays true for the whole close animation, because the GameObject is deactivated only when
    /// the close sequence completes.
    /// </summary>
    public virtual bool IsOpen { get { return gameObject.activeSelf; } }

    public bool ClickToClose { get { return _clickToClose; } set { _clickToClose = value; } }
    public bool AutoClose
    {
        get { return _autoClose; }
        set
        {
            _autoClose = value;

            // Turning auto-close off stops every coroutine on this component, not only the timer.
            if (_autoClose) StartAutoClose();
            else StopAllCoroutines();
        }
    }    

    public virtual void SetText(string text, BoldColor boldColor = BoldColor.Light, ItalicColor italicColor = ItalicColor.Light, bool forceUpdate = false)
    {
        text = ProcessText(text, boldColor);
        _text.text = text;
        if (forceUpdate) Canvas.ForceUpdateCanvases();
    }

    protected virtual string ProcessText(string text, BoldColor boldColor = BoldColor.Light, ItalicColor italicColor = ItalicColor.Light)
    {
        // Bold and italic tags are rewritten as colour tags and the whole string is uppercased.
        // For example, "you got the <b>gem</b> badge!" with the light bold colour becomes "YOU GOT
        // THE <COLOR=#EDA6D8>GEM</COLOR> BADGE!". Null or empty text is returned unchanged.
        if (!string.IsNullOrEmpty(text))
        {
            // formatting
            string color = string.Empty;
            switch (boldColor)
            {
                default:
                case BoldColor.Light:
                {
                    color = "#EDA6D8";
                    break;
                }
                case BoldColor.Dark:
                {
                    color = "#FF00C6FF";
                    break;
                }
            }
            // BOLD
            text = text.Replace("<b>", string.Format("<color={0}>", color));
            text = text.Replace("</b>", "</color>");
            // ITALIC
            color = string.Empty;
            switch (italicColor)
            {
                default:
                case ItalicColor.Light:
                {
                    color = "#76A5D9FF";
                    break;
                }
            }
            text = text.Replace("<i>", string.Format("<color={0}>", color));
            text = text.Replace("</i>", "</color>");

            // uppercase
            text = text.ToUpper();
        }

        return text;
    }

    protected virtual void Awake()
    {        
    }

    protected virtual void OnDestroy()
    {
        if (_sequence != null) _sequence.Kill(false);

        AlertDialogQueue = null;

        _clickEvent = null;
        _text = null;
        _sequence = null;
    }

    public virtual void OnOpenFromQueue(AlertDialogQueueData queueData)
    {
        RaiseDialogOpen();
    }

    public virtual void OnOpenDialog(UIEventRaiseData data, UIHierarchyDirection direction)
    {
        // Ignored while already open or opening, but allowed during a close so the dialog can be
        // reopened mid-close.
        if ((IsOpen && !_isClosing) || _isOpening) return;

        // Killing without completing skips the close sequence's OnComplete, so a dialog reopened
        // mid-close is not deactivated afterwards.
        DOTween.Kill(GetInstanceID(), false);

        // Activated before the sequence and the auto-close start, since StartAutoClose checks
        // IsOpen.
        gameObject.SetActive(true);
        OpenDialog(data, direction);

        if (_autoClose) StartAutoClose();
    }
                
    protected virtual Sequence OpenDialog(UIEventRaiseData data, UIHierarchyDirection direction)
    {
        _isOpening = true;
        _isClosing = false;

        // The base sequence is empty, so it completes at once unless a subclass appends tweens;
        // the id lets DOTween.Kill find it by instance.
        _sequence = DOTween.Sequence();
        _sequence.SetId(GetInstanceID());
        _sequence.OnComplete(() =>
        {
            _isOpening = false;
        });

        return _sequence;
    }

    public virtual void OnCloseDialog(UIEventRaiseData data, UIHierarchyDirection direction)
    {
        if (!IsOpen || _isClosing) return;

        DOTween.Kill(GetInstanceID(), false);        
        CloseDialog(data, direction);
    }

    protected virtual Sequence CloseDialog(UIEventRaiseData data, UIHierarchyDirection direction)
    {
        _isOpening = false;
        _isClosing = true;

        _sequence = DOTween.Sequence();
        _sequence.SetId(GetInstanceID());
        _sequence.OnComplete(() =>
        {
            _isClosing = false;
            // Deactivating is what makes IsOpen false, and the queue controller waits for that
            // before opening the group's next item.
            gameObject.SetActive(false);
        });

        return _sequence;
    }

    [ContextMenu("Open")]
    public void OpenSelf()
    {        
        if (AlertDialogQueue != null)
        {
            bool isInQueue = AlertDialogQueue.CheckInQueue(this);

            // A dialog already waiting in the queue is added again only if
            // AreMultipleAllowedInQueue permits it; the base version always does.
            if (!isInQueue || (isInQueue && AreMultipleAllowedInQueue()))
            {
                AlertDialogQueue.AddToQueue(ConstructAlertDialogQueueItem());
            }
        }
        else
        {
            // Without a queue, the open request goes straight to the dialog's listeners.
            RaiseDialogOpen();
        }
    }

    [ContextMenu("Close")]
    public void CloseSelf()
    {
        if (AlertDialogQueue != null)
        {
            // The entry is removed from the queue first, so the controller does not open it again
            // once this dialog is inactive.
            AlertDialogQueue.RemoveFromQueue(this);
        }
        RaiseDialogClose();
    }

    private void RaiseDialogOpen()
    {
        UIDialogEvent dialog = GetComponent<UIDialog>().Dialog;
        // Does nothing when the UIDialog has no dialog event assigned.
        if (dialog)
        {
            UIEventRaiseData data = new UIEventRaiseData(this);
            dialog.OpenListeners.Raise(data, UIHierarchyDirection.Down);            
        }
    }

    private void RaiseDialogClose()
    {
        UIDialogEvent dialog = GetComponent<UIDialog>().Dialog;
        if (dialog)
        {                        
            UIEventRaiseData data = new UIEventRaiseData(this);
            dialog.CloseListeners.Raise(data, UIHierarchyDirection.Up);                        
        }        
    }

    protected virtual bool AreMultipleAllowedInQueue()
    {
        return true;
    }

    private void StartAutoClose()
    {        
        if (IsOpen)
        {
            StopAllCoroutines();            
            StartCoroutine(AutoCloseAfterDelay());
        }
    }

    private IEnumerator AutoCloseAfterDelay()
    {
        yield return new WaitForSeconds(_autoCloseTime);

        // Rechecked after the wait, so turning AutoClose off during the delay cancels the close.
        if (_autoClose) CloseSelf();
    }

    #region IPointerClickHandler event handlers
    public virtual void OnPointerClick(PointerEventData eventData)
    {        
        if (!IsOpen) return;
        // Clicks are ignored while an open or close sequence is still playing.
        if (_sequence != null && _sequence.IsPlaying()) return;

        if (_clickToClose)
        {
            CloseSelf();
            // The click event fires only when click-to-close is on.
            if (_clickEvent) _clickEvent.Raise(this);
        }        
    }
    #endregion
}
