/*
 * Turns each frame's raycast result into a selected sheet cell and an edit mode. Aiming at a cell
 * selects and highlights it, enables the action button and turns edit mode on. Aiming at the sheet
 * background clears the selection but keeps edit mode on. Anything else, or this object being
 * inactive, clears both. Start and stop game events announce edit mode only when it flips.
 */
namespace MusicalMates {
	using UnityEngine;

	public class MusicalMatesNoteSelectionController : MonoBehaviour {
		[SerializeField] private MusicalMatesInteractablesRaycaster _raycaster;
		[SerializeField] private MusicalMatesActionButton _actionButton;
		[SerializeField, Space] private GameEvent _editModeStart;
		[SerializeField] private GameEvent _editModeStop;

		private bool _editModeOn;
		private MusicalMatesMusicSheetCell _currentSelectedCell;

		public bool HasSelectedNote => _currentSelectedCell != null;
		public int SelectedNoteColumn => _currentSelectedCell ? _currentSelectedCell.ColumnIndex : -1;
		public int SelectedNoteRow => _currentSelectedCell ? _currentSelectedCell.RowIndex : -1;
		public int SelectedNotesGridIndex => _currentSelectedCell ? _currentSelectedCell.NotesGridIndex : -1;

		private void Awake() {
			_raycaster.OnInteractableRaycast += _raycaster_OnInteractableRaycast;
			// Forced so the stop event fires at startup even though the field already starts
			// false.
			SetEditMode(false, true);
		}

		private void OnDestroy() {
			if (_raycaster) {
				_raycaster.OnInteractableRaycast -= _raycaster_OnInteractableRaycast;
			}
			_raycaster = null;
			_currentSelectedCell = null;
			_editModeStart = null;
			_editModeStop = null;
		}

		private bool _raycaster_OnInteractableRaycast(MusicalMatesInteractable interactable, RaycastHit hit) {
			// activeSelf checks only this object's own flag, not its parents.
			if (gameObject.activeSelf && interactable) {
				if (interactable is MusicalMatesMusicSheetCell) {
					MusicalMatesMusicSheetCell cell = interactable as MusicalMatesMusicSheetCell;
					SetCurrentSelectedCell(cell);
					if (_actionButton) {
						_actionButton.SetInteractable(this, true);
					}
					SetEditMode(true);
					return true;
				} else if (interactable is MusicalMatesMusicSheetBackground) {
					SetCurrentSelectedCell(null);
					if (_actionButton) {
						_actionButton.SetInteractable(this, false);
					}
					SetEditMode(true);
					return true;
				}
			}
			SetCurrentSelectedCell(null);
			if (_actionButton) {
				_actionButton.SetInteractable(this, false);
			}
			SetEditMode(false);
			// Returning false tells the raycaster this handler has nothing to interact with.
			return false;
		}

		private void SetEditMode(bool value, bool forceUpdate = false) {
			if(_editModeOn != value || forceUpdate) {
				_editModeOn = value;
				if (_editModeOn) {
					_editModeStart.Raise(this);
				} else {
					_editModeStop.Raise(this);
				}
			}
		}

		private void SetCurrentSelectedCell(MusicalMatesMusicSheetCell cell) {
			// The old cell is unhighlighted only when a different cell or none is chosen.
			// Reselecting the same cell keeps it highlighted, and Highlight skips unchanged
			// values.
			if(_currentSelectedCell && cell != _currentSelectedCell) {
				_currentSelectedCell.Highlight(false);
				_currentSelectedCell = null;
			}
			if(cell) {
				_currentSelectedCell = cell;
				_currentSelectedCell.Highlight(true);
			}
		}

	}
}
