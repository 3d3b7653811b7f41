/*
 * Serializable wrapper that holds a single video path string.
 */
using UnityEngine;

[System.Serializable]
public struct SnapshotVideoData
{
    public string VideoPath;
}
