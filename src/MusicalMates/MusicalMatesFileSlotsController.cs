/*
 * Stores the notes player's grids in numbered file slots in PlayerPrefs and switches between them.
 * Awake restores the last selected slot, which loads that slot into the grids. It then wires the
 * save game event, one select game event per slot, and each grid's update event. Selecting a
 * different slot persists the choice and clears every grid's undo history. It then deserializes
 * the slot's stored grids and raises the loaded event. Saving serializes every grid into one
 * string and raises the saved event. With auto-save on, any grid edit saves to the current slot.
 */
namespace MusicalMates {
	using UnityEngine;

	public class MusicalMatesFileSlotsController : MonoBehaviour {
		[SerializeField] private bool _autoSaveEnabled;
		[SerializeField] private MusicalMatesNotesPlayer _notesPlayer;
		[SerializeField] private GameEvent _saveFileSlotAction;
		[SerializeField] private GameEvent[] _selectFileSlotActions;

		private int _selectedFileSlot;
		private System.Action<UnityEngine.Object>[] _selectFileSlotCallbacks;

		public delegate void FileSlotDelegate(int fileSlot);
		public event FileSlotDelegate OnSelectedFileSlotChanged;
		public event FileSlotDelegate OnFileSlotSaved;
		public event FileSlotDelegate OnFileSlotLoaded;
		public int SelectedFileSlot => _selectedFileSlot;
		public MusicalMatesNotesPlayer NotesPlayer => _notesPlayer;

		private void Awake() {
			// -1 differs from the stored slot, so the call below sees a change and loads that
			// slot's content.
			_selectedFileSlot = -1;
			SelectFileSlot(LoadSelectedFileSlot());

			_saveFileSlotAction.AddAction(this, GameEvent_SaveFileSlot);
			_selectFileSlotCallbacks = new System.Action<UnityEngine.Object>[_selectFileSlotActions.Length];
			for (int i = 0; i < _selectFileSlotActions.Length; i++) {
				// Copy of the loop variable so each callback selects its own slot index.
				int index = i;
				System.Action<UnityEngine.Object> callback = (sender) => SelectFileSlot(index);
				_selectFileSlotActions[i].AddAction(this, callback);
				// Kept so OnDestroy can remove the same delegate instance it added.
				_selectFileSlotCallbacks[i] = callback;
			}

			for (int i = 0; i < _notesPlayer.NoteGrids.Length; i++) {
				_notesPlayer.NoteGrids[i].OnGridUpdated += _notesPlayerNoteGrid_OnGridUpdated;
			}
		}

		private void OnDestroy() {
			OnSelectedFileSlotChanged = null;
			OnFileSlotSaved = null;
			OnFileSlotLoaded = null;

			if (_notesPlayer) {
				for (int i = 0; i < _notesPlayer.NoteGrids.Length; i++) {
					_notesPlayer.NoteGrids[i].OnGridUpdated -= _notesPlayerNoteGrid_OnGridUpdated;
				}
			}
			_notesPlayer = null;
			_saveFileSlotAction.RemoveAction(this, GameEvent_SaveFileSlot);
			_saveFileSlotAction = null;
			for (int i = 0; i < _selectFileSlotActions.Length; i++) {
				_selectFileSlotActions[i].RemoveAction(this, _selectFileSlotCallbacks[i]);
				_selectFileSlotActions[i] = null;
				_selectFileSlotCallbacks[i] = null;
			}
			_selectFileSlotActions = null;
			_selectFileSlotCallbacks = null;
		}

		private void SelectFileSlot(int fileSlot) {
			// Reselecting the current slot does nothing, so it does not reload the grids over
			// their current notes.
			if (_selectedFileSlot != fileSlot) {
				_selectedFileSlot = fileSlot;
				SaveSelectedFileSlot(_selectedFileSlot);
				if (OnSelectedFileSlotChanged != null) {
					OnSelectedFileSlotChanged.Invoke(_selectedFileSlot);
				}

				for (int i = 0; i < _notesPlayer.NoteGrids.Length; i++) {
					_notesPlayer.NoteGrids[i].ClearUndo();
				}

				string[] serializedNotes = LoadFileSlotContent(fileSlot);
				for (int i = 0; i < _notesPlayer.NoteGrids.Length; i++) {
					// If the slot holds fewer parts than there are grids, the extra grids are
					// deserialized from an empty string.
					if (i < serializedNotes.Length) {
						_notesPlayer.NoteGrids[i].Deserialize(serializedNotes[i]);
					} else {
						_notesPlayer.NoteGrids[i].Deserialize(string.Empty);
					}
				}
				if (OnFileSlotLoaded != null) {
					OnFileSlotLoaded.Invoke(fileSlot);
				}
			}
		}

		private void SaveFileSlot(int fileSlot) {
			string[] serializedNotes = new string[_notesPlayer.NoteGrids.Length];
			for (int i = 0; i < _notesPlayer.NoteGrids.Length; i++) {
				serializedNotes[i] = _notesPlayer.NoteGrids[i].Serialize();
			}
			SaveFileSlotContent(fileSlot, serializedNotes);
			if(OnFileSlotSaved != null) {
				OnFileSlotSaved.Invoke(fileSlot);
			}
		}

		private void _notesPlayerNoteGrid_OnGridUpdated() {
			// With auto-save off, edits stay only in the grids until the save game event fires.
			if (!_autoSaveEnabled) return;
			SaveFileSlot(_selectedFileSlot);
		}

		private string[] LoadFileSlotContent(int fileSlot) {
			string sheet = PlayerPrefs.GetString($"musicalmates:musicsheet_{fileSlot}", string.Empty);
			// Parts are joined with '|', one per grid in grid order, so a '|' inside a serialized
			// grid would shift every following part.
			return sheet.Split('|');
		}

		private void SaveFileSlotContent(int fileSlot, string[] serializedData) {
			string value = string.Join("|", serializedData);
			PlayerPrefs.SetString($"musicalmates:musicsheet_{fileSlot}", value);
			// PlayerPrefs.Save writes to disk now rather than waiting for the application to quit.
			PlayerPrefs.Save();
		}

		private int LoadSelectedFileSlot() {
			return PlayerPrefs.GetInt("musicalmates:selectedfileslot", 0);
		}

		private void SaveSelectedFileSlot(int fileSlot) {
			PlayerPrefs.SetInt("musicalmates:selectedfileslot", fileSlot);
			PlayerPrefs.Save();
		}

		private void GameEvent_SaveFileSlot(Object obj) {
			SaveFileSlot(_selectedFileSlot);
		}

	}
}
