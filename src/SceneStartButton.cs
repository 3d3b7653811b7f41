/*
 * Runs a configurable click action only once camera access is granted. If access is already
 * authorized when the button is clicked, it invokes _onClick at once. Otherwise it asks the
 * permission handler and invokes _onClick only if the request reports success. Separately, a
 * boolean game event turns the button's interactability on or off.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

[RequireComponent(typeof(Button))]
public class SceneStartButton : MonoBehaviour
{
    [SerializeField]
    private UnityEvent _onClick;

    [SerializeField]
    private CameraPermissionHandler _cameraPermissionHandler;

    [SerializeField]
    private GameEventBool _onCameraAccessGranted;

    private void Awake()
    {
        _onCameraAccessGranted.AddAction(this, OnCameraAccessGranted);
    }

    private void Start()
    {
        GetComponent<Button>().onClick.AddListener(OnClicked);
    }

    private void OnDestroy()
    {
        _onCameraAccessGranted.RemoveAction(this, OnCameraAccessGranted);
    }

    private void OnClicked()
    {
        if (NativePermissionChecks.GetCameraAuthorizationStatus() == AuthorizationStatus.Authorized)
        {
            _onClick.Invoke();
        }
        else
        {
            _cameraPermissionHandler.RequestAccess(OnCameraRequestFinished);
        }
    }

    private void OnCameraRequestFinished(bool authorized)
    {
        // A denied request does nothing, and because the status is still not authorized, the next
        // click asks again.
        if (authorized)
        {
            _onClick.Invoke();
            return;
        }
    }

    private void OnCameraAccessGranted(Object sender, bool isAccessGranted)
    {
        GetComponent<Button>().interactable = isAccessGranted;
    }
}
