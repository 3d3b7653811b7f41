/*
 * Carries the released interactable and the kind of place it was dropped.
 */
using System;

public class ReleaseInteractableEventArgs : EventArgs
{
	public Interactable Interactable;

	public enum ReleaseLocationTypes
	{
		None,
		Unknown,
		Land,
		Water
	}

	public ReleaseLocationTypes ReleaseLocationType;
}
