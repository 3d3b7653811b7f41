/*
 * The camera button that records video, beside PhotoButton. A tap raises the start event, the next
 * tap the stop event; the stop event, raised by anyone (the video taker after its timeout too),
 * turns the icon back from stop to record.
 */
using UnityEngine;

public class VideoButton : CameraButton
{
    #region Serializable

    [Header("Video")]

    [SerializeField]
    private Sprite _recordSprite;

    [SerializeField]
    private Sprite _stopSprite;

    [SerializeField]
    private GameEvent _onStartRecording;

    [SerializeField]
    private GameEvent _onStopRecording;

    #endregion

    private bool _isRecording;

    #region MonoBehaviour Members

    protected override void Start()
    {
        base.Start();

        _onStopRecording.AddAction(this, OnStopRecording);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        _onStopRecording.RemoveAction(this, OnStopRecording);

        _recordSprite = null;
        _stopSprite = null;
        _onStartRecording = null;
        _onStopRecording = null;
    }

    #endregion

    #region Protected Members

    protected override void SetDialogTexts()
    {
        _dialogSettingsText = "<b>record videos</b>\nby allowing <i>\"storage\"</i> in the settings";
    }

    protected override void UpdateButtonSprite()
    {
        _button.SetIcon(_isRecording ? _stopSprite : _recordSprite);
    }

    protected override void OnButtonClicked()
    {
        if (_isRecording)
        {
            _onStopRecording.Raise(this);
            return;
        }

        _isRecording = true;
        UpdateButtonSprite();

        _onStartRecording.Raise(this);
    }
    #endregion

    private void OnStopRecording(Object sender)
    {
        _isRecording = false;
        UpdateButtonSprite();
    }
}
