/*
 * Marks the sheet background; aiming at it keeps edit mode on with no cell selected.
 */
namespace MusicalMates {
	using UnityEngine;

	public class MusicalMatesMusicSheetBackground : MusicalMatesInteractable {
	}
}
