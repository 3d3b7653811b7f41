/*
 * Serializable placement data: parent name, local position, rotation and scale, and a point size.
 */
using UnityEngine;

[System.Serializable]
public struct WearableSettings
{
	public string ParentName;
	public Vector3 LocalPos;
	public Vector3 LocalEuler;
	public Vector3 LocalScale;
	public float PointSize;
}
