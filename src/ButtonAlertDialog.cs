/*
 * Notification dialog that stays open until code closes it, with a row of arrow objects and text
 * that travels with each queued open. Text passed to OpenSelf or SetText is held in _nextText and
 * copied into the queue item. It is applied when the queue opens that item, or directly in
 * OpenDialog when there is no queue.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ButtonAlertDialog : AlertNotificationDialog
{
    [SerializeField]
    private GameObject[] _arrows;

    private string _nextText;

    public void SetDialog(UIDialogEvent dialog)
    {
        GetComponent<UIDialog>().SetDialog(dialog);
    }

    protected void OnValidate()
    {
        // Forced off both in the editor and at runtime, so only code closes this dialog.
        _autoClose = false;
        _clickToClose = false;
    }

    protected override void Awake()
    {
        base.Awake();
        _autoClose = false;
        _clickToClose = false;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        _arrows = null;
    }

    public void SetArrows(int count)
    {
        // Shows the first count arrows: with five arrows, 2 activates indices 0 and 1, and zero or
        // less hides them all.
        count = Mathf.Min(count, _arrows.Length);

        for (int i = 0; i < _arrows.Length; i++)
        {
            if (_arrows[i])
            {
                _arrows[i].SetActive(i < count);                
            }            
        }
    }

    public void OpenSelf(string text)
    {
        _nextText = text;
        OpenSelf();
    }

    public override void SetText(string text, BoldColor boldColor = BoldColor.Light, ItalicColor italicColor = ItalicColor.Light, bool forceUpdate = false)
    {
        _nextText = text;
        base.SetText(text, boldColor, italicColor, forceUpdate);
    }

    protected override Sequence OpenDialog(UIEventRaiseData data, UIHierarchyDirection direction)
    {
        if (AlertDialogQueue == null) SetText(_nextText);
        return base.OpenDialog(data, direction);
    }

    public override void OnOpenFromQueue(AlertDialogQueueData queueData)
    {
        string text = (queueData as ButtonAlertDialogQueueData).Text;
        SetText(text);

        base.OnOpenFromQueue(queueData);
    }

    protected override AlertDialogQueueData ConstructAlertDialogQueueItem()
    {
        return new ButtonAlertDialogQueueData(this, _nextText);
    }
}
