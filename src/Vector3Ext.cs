/*
 * Return a changed copy of a vector: ReplaceY sets y, Clamp keeps each component between the
 * same component of min and max.
 */
using UnityEngine;

public static class Vector3Ext {
    public static Vector3 ReplaceY(this Vector3 lhs, float val) {
        lhs.y = val;
        return lhs;
    }

    public static Vector3 Clamp(this Vector3 lhs, Vector3 min, Vector3 max) {
        lhs.x = Mathf.Clamp(lhs.x, min.x, max.x);
        lhs.y = Mathf.Clamp(lhs.y, min.y, max.y);
        lhs.z = Mathf.Clamp(lhs.z, min.z, max.z);
        return lhs;
    }
}
