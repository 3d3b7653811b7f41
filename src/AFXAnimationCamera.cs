/*
 * Places the camera on the Pivot with no offset and turned -90 degrees about Y, using orthographic
 * transparency sorting; Start keeps it parented, while Setup(false) detaches it and keeps that
 * world pose.
 */
using UnityEngine;

public class AFXAnimationCamera : MonoBehaviour {
    public Transform Pivot;

    void Start() {
        Setup(true);
    }

    public void Setup(bool attachToPivot) {
        Camera cam = GetComponent<Camera>();
        cam.transparencySortMode = TransparencySortMode.Orthographic;
        cam.transform.SetParent(Pivot, false);
        cam.transform.localPosition = Vector3.zero;
        cam.transform.localRotation = Quaternion.Euler(0, -90f, 0);
        if (!attachToPivot) {
            cam.transform.SetParent(null, true);
        }
    }

}
