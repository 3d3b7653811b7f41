/*
 * Serializable holder for an array of instrument types.
 */
using UnityEngine;

[System.Serializable]
public struct MusicianStatus
{
	public MusicalMates.MusicalMatesInstrumentTypes[] InstrumentTypes;
}
