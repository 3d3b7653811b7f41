/*
 * On device builds it hides its own object when the current session type is ARSession; in the
 * editor it always stays visible.
 */
using UnityEngine;

public class CameraFeedToggle : MonoBehaviour
{
    private void Start()
    {
        if(!Application.isEditor && ARSessionHandler.CurrentSession == ARSessionType.ARSession)
        {
            gameObject.SetActive(false);
        }
    }
}
