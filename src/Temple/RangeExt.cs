/*
 * Range helpers: a Vector2 is the range from x to y, a float f the range from -f to f.
 */
using UnityEngine;

namespace Temple.Extensions {
    public static class RangeExt {
        public static float RandomRange(this Vector2 range) {
            return Random.Range(range.x, range.y);
        }

        public static float RandomRange(this float f) {
            return Random.Range(-f, f);
        }

        public static float Progress(this Vector2 range, float t) {
            return Mathf.Lerp(range.x, range.y, t);
        }
    }
}
