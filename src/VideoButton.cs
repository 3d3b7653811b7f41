/*
 * The camera button that records video, beside PhotoButton.
 */
public class VideoButton : CameraButton
{
    #region Protected Members

    protected override void SetDialogTexts()
    {
        // TODO(issue 7): the text shown when storage access is denied.
    }

    protected override void UpdateButtonSprite()
    {
        // TODO(issue 7): the record or stop sprite.
    }

    protected override void OnButtonClicked()
    {
        // TODO(issue 7): start or stop the recording.
    }
    #endregion
}
