/*
 * Width over height; a zero height yields infinity or NaN.
 */
using UnityEngine;

public static class RectExt {
    public static float AspectRatio(this Rect rect) {
        return rect.width / rect.height;
    }
}
