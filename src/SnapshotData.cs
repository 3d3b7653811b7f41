/*
 * Serializable wrapper that holds a single thumbnail path string.
 */
using UnityEngine;

[System.Serializable]
public struct SnapshotData
{
    public string ThumbnailPath;
}
