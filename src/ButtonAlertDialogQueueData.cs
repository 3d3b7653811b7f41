/// <summary>
/// Queue item carrying the text captured when the dialog was queued.
/// </summary>
public class ButtonAlertDialogQueueData : AlertDialogQueueData
{
    public ButtonAlertDialogQueueData(AlertDialog dialog, string text) : base(dialog)
    {
        Text = text;
    }

    public string Text { get; set; }
}
