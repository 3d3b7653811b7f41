/*
 * Plays the particle system each time the cell on the same object plays a note.
 */
namespace MusicalMates {
	using UnityEngine;

	[RequireComponent(typeof(MusicalMatesMusicSheetCell))]
	public class MusicalMatesMusicSheetCellEffects : MonoBehaviour {
		[SerializeField] private ParticleSystem _particles;

		private MusicalMatesMusicSheetCell _cell;

		private void Awake() {
			// RequireComponent guarantees the cell is present on this object.
			_cell = GetComponent<MusicalMatesMusicSheetCell>();
			_cell.OnPlayNote += musicSheetCell_OnPlayNote;
		}

		private void OnDestroy() {
			_particles = null;
			_cell = null;
		}

		private void musicSheetCell_OnPlayNote() {
			_particles.Play();
		}
	}
}
