/*
 * Handles microphone access. After a delay of 2 passed to AsyncRunner.DelayAction from Start, it
 * checks the permission status and then does one of three things: asks for access, shows itself
 * with a settings hint when access is denied, or hands the first microphone device to
 * MicController. The button stays hidden except in the denied case, and tapping it asks for access
 * again and reruns the same check.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

[RequireComponent(typeof(RuntimeStandardButton))]
public class MicStartButton : MonoBehaviour
{
    #region Protected Members
    protected StandardButton _button;
    protected ButtonAlertDialog _infoDialog;
    #endregion

    #region MonoBehaviour Members
    protected virtual void Start()
    {
        _button = GetComponentInChildren<StandardButton>(true);
        _infoDialog = GetComponentInChildren<ButtonAlertDialog>(true);
        _button.AddOnClickCallback(OnButtonClicked);
        gameObject.SetActive(false);

        AsyncRunner.DelayAction(() => StartListening(), 2);
    }
    #endregion

    #region Private Members
    private void StartListening()
    {
        if (NativePermissionChecks.GetMicrophoneAuthorizationStatus() == AuthorizationStatus.NotDetermined)
        {
            gameObject.SetActive(false);
            // The callback ignores the result and reruns the whole check, so the second pass
            // follows the denied or granted branch according to the updated status.
            NativePermissionChecks.RequestMicrophoneAccess(authorized =>
            {
                StartListening();
            });
        }
        else if (NativePermissionChecks.GetMicrophoneAuthorizationStatus() == AuthorizationStatus.Denied)
        {
            gameObject.SetActive(true);
            ShowSettingsTutorial();
        }
        else
        {
            gameObject.SetActive(false);
            // Only the first listed device is used. With no devices, log lines are written and no
            // microphone is set.
            if (Microphone.devices.Length > 0)
            {
                MicController.SetMic(Microphone.devices[0]);
            }
            else
            {
                Debug.LogError("No mic?");
                Debug.LogError(Microphone.devices.Length + " available mics.");

                foreach (string micDevice in Microphone.devices)
                {
                    Debug.Log("Available Mic: " + micDevice);
                }
            }
        }
    }
    #endregion

    #region Protected Members
    protected void OnButtonClicked()
    {
        NativePermissionChecks.RequestMicrophoneAccess(authorized =>
        {
            StartListening();
        });
    }
    #endregion

    #region Private Members
    private void ShowSettingsTutorial()
    {
        _infoDialog.OpenSelf();
        _infoDialog.AutoClose = true;
    }
    #endregion
}
