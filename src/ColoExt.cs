/*
 * Return a copy of a colour with one channel replaced; Color is a struct, so the caller's value is
 * unchanged, e.g. c.ReplaceA(0.5f) gives c at half alpha.
 */
using UnityEngine;

public static class ColoExt {
    public static Color ReplaceR(this Color lhs, float val) {
        lhs.r = val;
        return lhs;
    }

    public static Color ReplaceG(this Color lhs, float val) {
        lhs.g = val;
        return lhs;
    }
    public static Color ReplaceB(this Color lhs, float val) {
        lhs.b = val;
        return lhs;
    }
    public static Color ReplaceA(this Color lhs, float val) {
        lhs.a = val;
        return lhs;
    }
}
