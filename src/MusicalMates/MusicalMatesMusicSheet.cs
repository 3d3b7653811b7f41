/*
 * Builds a column-by-row table of cell views for one note grid of the player. It recolors every
 * cell when that grid changes and forwards that grid's played notes to the matching cell.
 * SetupCells takes the container's child cells in hierarchy order and gives each its column, row
 * and grid index.
 */
namespace MusicalMates {
	using UnityEngine;

	[ExecuteInEditMode]
	public class MusicalMatesMusicSheet : MonoBehaviour {
		[SerializeField] private MusicalMatesNotesPlayer _notesPlayer;
		[SerializeField] private int _notesGridIndex;
		[SerializeField] private Transform _cellsContainer;
		[SerializeField] private bool _invertRowIndices;
		[SerializeField] private ActiveStateBase _performanceActiveState;

		private MusicalMatesMusicSheetCell[,] _cells;

		private void OnValidate() {
			if (_notesPlayer) {
				// Keeps the index inside the player's grid array while editing in the inspector.
				_notesGridIndex = Mathf.Clamp(_notesGridIndex, 0, _notesPlayer.NoteGrids.Length - 1);
			}
		}

		private void Awake() {
			_notesPlayer.NoteGrids[_notesGridIndex].OnGridUpdated += NotesGrid_OnGridUpdated;
			_notesPlayer.OnPlayNote += _notesPlayer_OnPlayNote;
			SetupCells();
		}

		private void OnDestroy() {
			if (_notesPlayer) {
				_notesPlayer.NoteGrids[_notesGridIndex].OnGridUpdated -= NotesGrid_OnGridUpdated;
				_notesPlayer.OnPlayNote -= _notesPlayer_OnPlayNote;
			}
			_notesPlayer = null;
			_cellsContainer = null;
			_cells = null;
			_performanceActiveState = null;
		}

		private void SetupCells() {
			MusicalMatesMusicSheetCell[] cells = _cellsContainer.GetComponentsInChildren<MusicalMatesMusicSheetCell>();
			_cells = new MusicalMatesMusicSheetCell[_notesPlayer.NoteGrids[_notesGridIndex].ColumnsLength, _notesPlayer.NoteGrids[_notesGridIndex].RowsLength];
			int x = _cells.GetLength(0);
			int y = _cells.GetLength(1);
			for (int j=0; j<x; j++) {
				for (int i=0; i<y; i++) {
					// Children are read column after column; e.g. with 4 rows, column 2 row 1 is
					// child 9, or child 10 when row indices are inverted.
					int index = j * y + i;
					if(_invertRowIndices) {
						index = j * y + (y-1-i);
					}
					// The container needs at least columns times rows cells, or this indexing runs
					// past the array.
					_cells[j, i] = cells[index];
					_cells[j, i].ColumnIndex = j;
					_cells[j, i].RowIndex = i;
					_cells[j, i].NotesGridIndex = _notesGridIndex;
				}
			}
			UpdateCellsVisuals();
		}

		private void NotesGrid_OnGridUpdated() {
			UpdateCellsVisuals();
		}

		private void _notesPlayer_OnPlayNote(object sender, MusicalMatesPlayNoteEventArgs e) {
			if (e.NotesGridIndex == _notesGridIndex) {
				// The note's column and row index the table directly, matching the grid's
				// dimensions.
				_cells[e.ColumnIndex, e.RowIndex].PlayNote();
			}
		}

		private void UpdateCellsVisuals() {
			for (int j = 0; j < _cells.GetLength(0); j++) {
				for (int i = 0; i < _cells.GetLength(1); i++) {
					_cells[j, i].UpdateVisuals(_notesPlayer.NoteGrids[_notesGridIndex].GetNote(j, i));
				}
			}
		}
	}
}
