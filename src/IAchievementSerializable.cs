/*
 * Contract for objects that expose an ID and round-trip their state through a string.
 */
using UnityEngine;

public interface IAchievementSerializable
{
	string GetID();
	string Serialize();
	void Deserialize(string serialized);
}
