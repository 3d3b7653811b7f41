/*
 * Opens this notification dialog whenever the video-recorded event is raised, ignoring the sender.
 * It subscribes in Awake and removes the handler in OnDestroy.
 */
using UnityEngine;

public class VideoRecordedAlertDialog : AlertNotificationDialog
{
    [SerializeField]
    private GameEvent _onVideoRecorded;

    protected override void Awake()
    {
        base.Awake();

        _onVideoRecorded.AddAction(this, OnVideoRecorded);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        _onVideoRecorded.RemoveAction(this, OnVideoRecorded);
        _onVideoRecorded = null;
    }

    private void OnVideoRecorded(UnityEngine.Object data)
    {
        OpenSelf();
    }

}
