/*
 * Shows a countdown notification while a video records, counting down from 15 seconds and
 * alternating two record-pulse images. Record start stores the start time, sets the recording flag
 * and opens the dialog. Record stop, or the recorded event, clears the flag and closes the dialog.
 * Each frame while recording, Update writes the remaining whole seconds into the text.
 */
using UnityEngine;
using UnityEngine.UI;

public class VideoRecordingAlertDialog : AlertNotificationDialog
{
    [SerializeField]
    private Image _recPulse1;
    [SerializeField]
    private Image _recPulse2;

    [SerializeField]
    private GameEvent _onVideoRecordStart;
    [SerializeField]
    private GameEvent _onVideoRecordStop;
    [SerializeField]
    private GameEventVideoSnapshot _onvideoRecorded;

    private string _textFormat;

    private bool _videoRecording;

    private float _videoRecordStartTime;
    private float _videoRecordStopTime;

    protected override void Awake()
    {
        base.Awake();

        _onVideoRecordStart.AddAction(this, OnVideoRecordStart);
        _onVideoRecordStop.AddAction(this, OnVideoRecordStop);
        _onvideoRecorded.AddAction(this, OnVideoRecorded);

        // Minutes are fixed at "00:" with two-digit seconds, so 7 shows as 00:07. This works only
        // under a minute, which the 15 s countdown keeps to.
        _textFormat = "<b>00:{0:00}</b>";
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        _onVideoRecordStart.RemoveAction(this, OnVideoRecordStart);
        _onVideoRecordStop.RemoveAction(this, OnVideoRecordStop);
        _onvideoRecorded.RemoveAction(this, OnVideoRecorded);

        _recPulse1 = null;
        _recPulse2 = null;

        _onVideoRecordStart = null;
        _onVideoRecordStop = null;
        _onvideoRecorded = null;

        _textFormat = null;
    }

    private void OnVideoRecordStart(UnityEngine.Object sender)
    {
        _videoRecording = true;
        _videoRecordStartTime = Time.time;

        OpenSelf();
    }

    private void OnVideoRecordStop(UnityEngine.Object sender)
    {
        _videoRecording = false;
        _videoRecordStopTime = Time.time;

        CloseSelf();
    }

    private void OnVideoRecorded(UnityEngine.Object sender, SnapshotVideoData data)
    {
        // The recorded event is handled as a stop, so either event ends the countdown and closes
        // the dialog.
        OnVideoRecordStop(sender);
    }

    private void Update()
    {
        if (_videoRecording)
        {
            // For example, 3.4 s after start leaves 11.6, which shows 00:11. Past 15 s, the Max
            // clamp holds the display at 00:00.
            float time = 15f - (Time.time - _videoRecordStartTime);
            SetText(string.Format(_textFormat, Mathf.FloorToInt(Mathf.Max(0f, time))));

            if (time >= 0f)
            {
                float pulseRate = 0.5f;
                // The pulses swap every 0.5 s. At 11.6 s, floor(23.2) = 23 is odd, so the first
                // pulse is hidden and the second shown. Once time goes negative, both are hidden.
                _recPulse1.enabled = Mathf.FloorToInt(time / pulseRate) % 2 == 0;
                _recPulse2.enabled = !_recPulse1.enabled;
            }
            else
            {
                _recPulse1.enabled = _recPulse2.enabled = false;
            }
        }

    }

}
