/*
 * Return a changed copy of a vector: MirrorX flips it across the x = 0 plane, so a left-side
 * position serves the right side; ReplaceZ sets z.
 */
using UnityEngine;

namespace RR.Extensions {
    public static class Vector3Ext {
        public static Vector3 MirrorX(this Vector3 lhs) {
            lhs.x = -lhs.x;
            return lhs;
        }

        public static Vector3 ReplaceZ(this Vector3 lhs, float val) {
            lhs.z = val;
            return lhs;
        }
    }
}
