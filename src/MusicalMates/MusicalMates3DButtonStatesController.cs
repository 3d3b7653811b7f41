/*
 * Keeps the save, undo and file-slot buttons in step with the file-slot controller and the note
 * grids. Awake subscribes to the controller's save and load events and to each grid's update
 * event. A grid edit enables Save, and a save or load disables it. Every one of these events
 * recomputes Undo from the grids. Start marks the button whose index equals the selected slot and
 * disables Save and Undo.
 */
namespace MusicalMates {
	using UnityEngine;

	public class MusicalMates3DButtonStatesController : MonoBehaviour {
		[SerializeField] private MusicalMatesFileSlotsController _fileSlotsController;
		[Header("Buttons")]
		[SerializeField] private MusicalMates3DButton _clearButton;
		[SerializeField] private MusicalMates3DButton _saveButton;
		[SerializeField] private MusicalMates3DButton _undoButton;
		[SerializeField] private MusicalMates3DButton[] _fileSlotButtons;

		private void Awake() {
			_fileSlotsController.OnFileSlotSaved += _fileSlotsController_OnFileSlotSaved;
			_fileSlotsController.OnFileSlotLoaded += _fileSlotsController_OnFileSlotLoaded;
			for (int i = 0; i < _fileSlotsController.NotesPlayer.NoteGrids.Length; i++) {
				_fileSlotsController.NotesPlayer.NoteGrids[i].OnGridUpdated += _fileSlotsController_NotesGrid_OnGridUpdated;
			}
		}

		private void Start() {
			for (int i = 0; i < _fileSlotButtons.Length; i++) {
				_fileSlotButtons[i].SetSelected(i == _fileSlotsController.SelectedFileSlot);
			}
			_saveButton.Interactable = false;
			_undoButton.Interactable = false;
		}

		private void OnDestroy() {
			// Unity's overloaded bool check skips unsubscribing when the controller or its player
			// has already been destroyed.
			if (_fileSlotsController && _fileSlotsController.NotesPlayer) {
				for (int i = 0; i < _fileSlotsController.NotesPlayer.NoteGrids.Length; i++) {
					_fileSlotsController.NotesPlayer.NoteGrids[i].OnGridUpdated -= _fileSlotsController_NotesGrid_OnGridUpdated;
				}
			}
			_fileSlotsController = null;
			_clearButton = null;
			_saveButton = null;
			_undoButton = null;
			_fileSlotButtons = null;
		}

		private void _fileSlotsController_OnFileSlotSaved(int fileSlot) {
			_saveButton.Interactable = false;
			UpdateUndoButtonState();
		}

		private void _fileSlotsController_OnFileSlotLoaded(int fileSlot) {
			_saveButton.Interactable = false;
			UpdateUndoButtonState();
		}

		private void _fileSlotsController_NotesGrid_OnGridUpdated() {
			_saveButton.Interactable = true;
			UpdateUndoButtonState();
		}

		/// <summary>
		/// Undo is enabled when at least one grid reports it can undo; with no grids it stays
		/// disabled.
		/// </summary>
		private void UpdateUndoButtonState() {
			bool canUndo = false;
			for (int i = 0; i < _fileSlotsController.NotesPlayer.NoteGrids.Length; i++) {
				canUndo |= _fileSlotsController.NotesPlayer.NoteGrids[i].CanUndo();
			}
			_undoButton.Interactable = canUndo;
		}
	}
}
