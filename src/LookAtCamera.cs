/*
 * Turns this object to face the main camera every frame after other updates. The camera transform
 * is cached once found, and frames without a main camera are skipped.
 */
using UnityEngine;

public class LookAtCamera : MonoBehaviour
{
    Transform _cameraTransform;

    void LateUpdate()
    {
        if (_cameraTransform == null)
        {
            Camera cam = Camera.main;
            if (cam != null)
                _cameraTransform = cam.transform;
            else
                return;
        }

        transform.LookAt(_cameraTransform);
    }
}
