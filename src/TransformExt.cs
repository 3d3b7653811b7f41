/*
 * Extension helpers for transforms: resetting, reparenting while keeping local values, destroying
 * children, setting a single position or scale axis, and recursive search, listing and path
 * building over the hierarchy.
 */
using System.Collections.Generic;
using UnityEngine;


public static class TransformExt {
    public static void ResetLocalTransform(this Transform transform) {
        transform.localPosition = Vector3.zero;
        transform.localRotation = Quaternion.identity;
        transform.localScale = Vector3.one;
    }

    public static void Reparent(this Transform transform, Transform parent) {
        var lp = transform.localPosition;
        var lr = transform.localRotation;
        var ls = transform.localScale;

        // Assigning parent keeps the world pose and changes the local values, so the saved local
        // position, rotation and scale are restored after it.
        transform.parent = parent;

        transform.localPosition = lp;
        transform.localRotation = lr;
        transform.localScale = ls;
    }

    public static void DestroyAllChildren(this Transform transform) {
        if (transform.childCount <= 0) {
            return;
        }

        // Going from the last child backwards keeps the remaining indices valid; Destroy only
        // takes effect after the current update loop.
        for (int i = transform.childCount - 1; i >= 0; i--) {
            GameObject.Destroy(transform.GetChild(i).gameObject);
        }
    }

    public static void SetPositionX(this Transform transform, float x) {
        // position returns a struct copy, so the changed vector must be assigned back; the other
        // axis setters follow the same pattern.
        var vec = transform.position;
        vec.x = x;
        transform.position = vec;
    }


    public static void SetPositionY(this Transform transform, float y) {
        var vec = transform.position;
        vec.y = y;
        transform.position = vec;
    }


    public static void SetPositionZ(this Transform transform, float z) {
        var vec = transform.position;
        vec.z = z;
        transform.position = vec;
    }

    public static void SetLocalPositionX(this Transform transform, float x) {
        var vec = transform.localPosition;
        vec.x = x;
        transform.localPosition = vec;
    }


    public static void SetLocalPositionY(this Transform transform, float y) {
        var vec = transform.localPosition;
        vec.y = y;
        transform.localPosition = vec;
    }


    public static void SetLocalPositionZ(this Transform transform, float z) {
        var vec = transform.localPosition;
        vec.z = z;
        transform.localPosition = vec;
    }


    public static void SetLocalScaleX(this Transform transform, float x) {
        var vec = transform.localScale;
        vec.x = x;
        transform.localScale = vec;
    }


    public static void SetLocalScaleY(this Transform transform, float y) {
        var vec = transform.localScale;
        vec.y = y;
        transform.localScale = vec;
    }


    public static void SetLocalScaleZ(this Transform transform, float z) {
        var vec = transform.localScale;
        vec.z = z;
        transform.localScale = vec;
    }

    public static Transform FindChildRecursive(this Transform transform, string name) {
        // Find checks direct children first; otherwise the search goes depth first and returns the
        // first match in child order, or null.
        var child = transform.Find(name);
        if (child != null)
            return child;

        for (int i = 0; i < transform.childCount; i++) {
            var result = FindChildRecursive(transform.GetChild(i), name);
            if (result != null)
                return result;
        }
        return null;
    }

    public static List<Transform> GetAllChildrenRecursive(this Transform transform) {
        var children = new List<Transform>();

        // Pre-order: each child comes right before its own descendants, and the transform itself
        // is excluded.
        for (int i = 0; i < transform.childCount; i++) {
            var child = transform.GetChild(i);
            children.Add(child);
            children.AddRange(GetAllChildrenRecursive(child));
        }

        return children;
    }

    public static string GetTransformPath(this Transform transform, Transform parent = null) {
        var path = new List<string>();
        // Starting from the parent leaves the transform's own name out of the path.
        var cur = transform.parent;

        if (cur == null || cur == parent) {
            return string.Empty;
        }

        // Collects ancestor names root-first and stops before parent, which is also left out: for
        // A/B/C, C gives A/B, or B when parent is A.
        do {
            path.Insert(0, cur.name);
            cur = cur.parent;
        }
        while (cur != parent && cur != null);

        return string.Join("/", path.ToArray());
    }

}
