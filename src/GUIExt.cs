/*
 * Scales IMGUI by screen DPI over a base DPI, e.g. 300 dpi over 150 doubles sizes; an unknown DPI,
 * reported as zero, leaves the scale at 1.
 */
using UnityEngine;

public static class GUIExt {
    // fixed to 96 dpi
    public static void SetFixedPhysicalSize(float baseDpi = 96f) {
        GUI.matrix = GetFixedPhysicalSizeMatrix(baseDpi);
    }

    public static Matrix4x4 GetFixedPhysicalSizeMatrix(float baseDpi = 96f) {
        var scale = Screen.dpi > 0 ? Screen.dpi / baseDpi : 1f;
        return Matrix4x4.Scale(new Vector3(scale, scale, scale));
    }
}
