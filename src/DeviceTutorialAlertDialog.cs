/*
 * Tutorial dialog that opens and closes on two UIEvents and shows fixed instructions whatever text
 * it is given. Its confirm button raises the stop event, which this same dialog listens to, so
 * pressing the button closes the dialog through CloseSelf. Opening keeps it fully visible but
 * ignores input for a quarter second. Closing disables input and fades it out before the base
 * sequence deactivates it.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public sealed class DeviceTutorialAlertDialog : AlertDialog
{
    [SerializeField]
    private Text _bottomText;
    [SerializeField]
    private RectTransform _infoImage;

    [SerializeField]
    private RuntimeStandardButton _confirmButton;

    [SerializeField, Space]
    private UIEvent _deviceTutorialStart;
    [SerializeField]
    private UIEvent _deviceTutorialStop;

    private StandardButton _confirmBtn;

    protected override void Awake()
    {
        base.Awake();

        _deviceTutorialStart.AddAction(OnDeviceTutorialStart, this);
        _deviceTutorialStop.AddAction(OnDeviceTutorialStop, this);

        // Null is fine here, since the override ignores its text and writes the fixed lines.
        SetText(null);
    }

    private void Start()
    {
        // Looked up in Start, including inactive children, and subscribed once.
        _confirmBtn = _confirmButton.GetComponentInChildren<StandardButton>(true);
        _confirmBtn.AddOnClickCallback(_confirmButton_OnClickCallback);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        _deviceTutorialStart.RemoveAction(OnDeviceTutorialStart);
        _deviceTutorialStop.RemoveAction(OnDeviceTutorialStop);

        _bottomText = null;
        _infoImage = null;

        _confirmBtn = null;

        _deviceTutorialStart = null;
        _deviceTutorialStop = null;
    }

    private void OnDeviceTutorialStop(UIEventRaiseData obj)
    {
        CloseSelf();
    }

    private void OnDeviceTutorialStart(UIEventRaiseData obj)
    {
        OpenSelf();
    }

    private void _confirmButton_OnClickCallback()
    {
        _deviceTutorialStop.Raise(this);
    }

    protected override Sequence OpenDialog(UIEventRaiseData data, UIHierarchyDirection direction)
    {
        CanvasGroup cg = this.GetOrAddComponent<CanvasGroup>();
        cg.interactable = false;
        // Alpha is reset because the previous close leaves it at zero.
        cg.alpha = 1f;

        Sequence sequence = base.OpenDialog(data, direction);
        // The interval delays interactability, so an early tap on the button is ignored.
        sequence.AppendInterval(0.25f);
        sequence.AppendCallback(() =>
        {
            cg.interactable = true;
        });
        return sequence;
    }

    protected override Sequence CloseDialog(UIEventRaiseData data, UIHierarchyDirection direction)
    {
        CanvasGroup cg = this.GetOrAddComponent<CanvasGroup>();
        cg.interactable = false;

        Sequence sequence = base.CloseDialog(data, direction);
        sequence.Append(
            cg.DOFade(0f, 0.2f)
            .SetEase(Ease.Linear)
            );
        return sequence;
    }

    /// <summary>
    /// Every argument is ignored; both labels always get the same two processed strings with the
    /// dark bold colour.
    /// </summary>
    public override void SetText(string text, BoldColor boldColor = BoldColor.Light, ItalicColor italicColor = ItalicColor.Light, bool forceUpdate = false)
    {
        _text.text = ProcessText("hold your device <b>like this</b>", BoldColor.Dark);
        _bottomText.text = ProcessText("<b>use the button</b> to interact, and don't cover <b>the camera lens!</b>", BoldColor.Dark);
    }

    protected override AlertDialogQueueData ConstructAlertDialogQueueItem()
    {
        return new AlertDialogQueueData(this);
    }
}
