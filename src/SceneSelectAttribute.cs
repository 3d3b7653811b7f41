/*
 * Marks a string or string[] field as holding scene names, for the inspector to offer the scenes.
 */
using UnityEngine;

public class SceneSelectAttribute : PropertyAttribute
{
}
