/// <summary>
/// Queue item carrying the badge captured when the dialog was queued.
/// </summary>
public class BadgeAlertDialogQueueData : AlertDialogQueueData
{
    public BadgeAlertDialogQueueData(AlertDialog dialog, Badge badge) : base(dialog)
    {
        Badge = badge;
    }

    public Badge Badge { get; set; }
}
