/*
 * Serializable pairing of a performing flag with an array of musician statuses.
 */
using UnityEngine;

[System.Serializable]
public struct MusicianStatusCondition
{
	public bool Performing;
	public MusicianStatus[] Statuses;
}
