/*
 * Serializable pairing of an activity setting with a float chance value.
 */
using UnityEngine;

[System.Serializable]
public struct RelaxSights
{
	public IslandActivitySettings Activity;
	public float Chance;
}
