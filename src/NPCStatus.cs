/*
 * Serializable record of person-type settings, one activity setting and one hat setting.
 */
using UnityEngine;

[System.Serializable]
public struct NPCStatus
{
	public IslandNPCSettings[] PersonTypes;
	public IslandActivitySettings Activity;
	public HatTypeSettings Hat;
}
