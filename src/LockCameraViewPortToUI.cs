/*
 * Each late update, fits the camera viewport to the screen space above a UI element, never shorter
 * than a minimum height. It then sets the field of view or orthographic size from curves keyed on
 * the viewport's bottom edge, and also runs in edit mode.
 */
using UnityEngine;

[ExecuteInEditMode]
public class LockCameraViewPortToUI : MonoBehaviour {
    [SerializeField]
    private RectTransform _uiTransform;

    [SerializeField]
    private AnimationCurve _fovCurve;

    [SerializeField]
    private AnimationCurve _orthoSizeCurve;

    [SerializeField]
    private float _minHeight;

    private Camera _camera;

    void OnEnable () {
        _camera = GetComponent<Camera>();
    }

    void LateUpdate ()
    {
        // Compute ui position, normalized to screen size
        var normalizedScreenPos = RectTransformUtility.WorldToScreenPoint(null, _uiTransform.position);
        normalizedScreenPos.y /= Screen.height;
        normalizedScreenPos.x /= Screen.width;

        // calculate height to use up the remaining vertical screen space
        var vp = _camera.rect;
        // Example: a UI element at 30% of the screen height gives y 0.3 and height 0.7.
        vp.height = Mathf.Max(1 - normalizedScreenPos.y, _minHeight);
        vp.y = 1 - vp.height;

        // apply viewport to camera
        if (vp.height >= _minHeight && _camera.rect.height != vp.height)
        {
            _camera.rect = vp;

            // adjust fov
            if (_camera.orthographic)
            {
                _camera.orthographicSize = _orthoSizeCurve.Evaluate(vp.y);
            }
            else
            {
                _camera.fieldOfView = _fovCurve.Evaluate(vp.y);
            }
        }
    }

}
