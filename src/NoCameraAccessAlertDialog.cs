/*
 * Opens a banner asking for camera access each time the camera-access event reports false, and
 * ignores true values.
 */
using UnityEngine;

public class NoCameraAccessAlertDialog : AlertBannerDialog
{
    [SerializeField]
    private GameEventBool _onNoCameraAccess;

    protected override void Awake()
    {
        base.Awake();

        _onNoCameraAccess.AddAction(this, OnNoCameraAccess);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        // Removes the handler with the same owner used when subscribing in Awake.
        _onNoCameraAccess.RemoveAction(this, OnNoCameraAccess);
        _onNoCameraAccess = null;
    }

    private void OnNoCameraAccess(UnityEngine.Object sender, bool value)
    {
        if (!value)
        {
            SetText("we need <b>access to your camera</b> to continue");
            OpenSelf();
        }
    }

}
