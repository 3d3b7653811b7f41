/*
 * Opens this notification dialog each time the photo-taken event is raised. It subscribes in Awake
 * and unsubscribes in OnDestroy.
 */
using UnityEngine;

public class PhotoTakenAlertDialog : AlertNotificationDialog
{
    [SerializeField]
    private GameEvent _onPhotoTaken;

    protected override void Awake()
    {
        base.Awake();

        _onPhotoTaken.AddAction(this, OnPhotoTaken);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        _onPhotoTaken.RemoveAction(this, OnPhotoTaken);
        _onPhotoTaken = null;
    }

    /// <summary>
    /// The event's object argument is ignored.
    /// </summary>
    private void OnPhotoTaken(UnityEngine.Object data)
    {
        OpenSelf();
    }

}
