/*
 * Twelve note names as enum values: f through e, then five sharps.
 */
using UnityEngine;

public enum BeachPianoNotes
{
	f, g, a, b, c, d, e, fsharp, gsharp, asharp, csharp, dsharp
}
