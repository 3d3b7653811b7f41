/*
 * Four direction values passed with dialog open and close notifications.
 */
using UnityEngine;

public enum UIHierarchyDirection
{
	Down,
	Up,
	Side,
	Any
}
