/// <summary>
/// Alert queue entry that also carries the scrapbook photo the dialog shows when opened.
/// </summary>
public class ScrapbookPhotoAlertDialogQueueData : AlertDialogQueueData
{
    public ScrapbookPhoto ScrapbookPhoto { get; set; }

    public ScrapbookPhotoAlertDialogQueueData(AlertDialog dialog, ScrapbookPhoto scrapbookPhoto)
        : base(dialog)
    {
        ScrapbookPhoto = scrapbookPhoto;
    }
}
