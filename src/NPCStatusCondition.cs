/*
 * Serializable wrapper around an array of NPC status entries.
 */
using UnityEngine;

[System.Serializable]
public struct NPCStatusCondition
{
	public NPCStatus[] Statuses;
}
