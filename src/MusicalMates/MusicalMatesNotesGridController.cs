/*
 * Turns UI game events into edits of the player's note grids: instrument events choose which
 * instrument is placed, the edit event toggles that instrument on the cell picked in the selection
 * controller, and the clear and undo events act on every grid or on one grid. Each grid keeps its
 * own snapshot history, so the controller keeps an ordered list of which grid each edit touched,
 * letting one undo step reach the right grid. A clear is recorded as -1, meaning undo must be
 * applied to all grids together.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MusicalMates
{
    public class MusicalMatesNotesGridController : MonoBehaviour
    {
        #region Variables

        [SerializeField]
        private MusicalMatesNotesPlayer _notesPlayer;

        [SerializeField]
        private MusicalMatesNoteSelectionController _noteSelectionController;

        // The note that is currently edited when editing the selected note
        [SerializeField]
        private MusicalMatesInstrumentTypes _selectedInstrument;

        #region Events

        [Header("GameEvents")]
        [SerializeField]
        private GameEvent _onEditCellAction;

        [Space]
        [SerializeField]
        private GameEvent _onBassSelectedAction;

        [SerializeField]
        private GameEvent _onGlassSelectedAction;

        [SerializeField]
        private GameEvent _onPianoSelectedAction;

        [SerializeField]
        private GameEvent _onSaxophoneSelectedAction;

        [SerializeField]
        private GameEvent _onXylophoneSelectedAction;

        [Space]
        [SerializeField]
        private GameEvent _onSheetClearAction;

        [SerializeField]
        private GameEvent _onSheetUndoAction;

        // keeps track of edit events, with a reference to the unique grid index
        private LinkedList<int> _musicSheetEditHistory = new LinkedList<int>();

        #endregion Events

        #endregion Variables

        #region Unity Functions

        /// <summary>
        /// Registers one handler per GameEvent with this component as owner; OnDestroy removes the
        /// same pairs, so both lists must be kept in step when an event is added.
        /// </summary>
        private void Awake()
        {
            _onEditCellAction.AddAction(this, GameEvent_OnEditCell);

            _onBassSelectedAction.AddAction(this, GameEvent_OnBassSelected);
            _onGlassSelectedAction.AddAction(this, GameEvent_OnGlassSelected);
            _onPianoSelectedAction.AddAction(this, GameEvent_OnPianoSelected);
            _onSaxophoneSelectedAction.AddAction(this, GameEvent_OnSaxophoneSelected);
            _onXylophoneSelectedAction.AddAction(this, GameEvent_OnXylophoneSelected);

            _onSheetClearAction.AddAction(this, GameEvent_OnSheetClear);
            _onSheetUndoAction.AddAction(this, GameEvent_OnSheetUndo);
        }

        /// <summary>
        /// Handlers are removed before the fields are nulled, so the GameEvents no longer call into
        /// this destroyed component.
        /// </summary>
        private void OnDestroy()
        {
            _notesPlayer = null;
            _noteSelectionController = null;

            _onEditCellAction.RemoveAction(this, GameEvent_OnEditCell);

            _onBassSelectedAction.RemoveAction(this, GameEvent_OnBassSelected);
            _onGlassSelectedAction.RemoveAction(this, GameEvent_OnGlassSelected);
            _onPianoSelectedAction.RemoveAction(this, GameEvent_OnPianoSelected);
            _onSaxophoneSelectedAction.RemoveAction(this, GameEvent_OnSaxophoneSelected);
            _onXylophoneSelectedAction.RemoveAction(this, GameEvent_OnXylophoneSelected);

            _onSheetClearAction.RemoveAction(this, GameEvent_OnSheetClear);
            _onSheetUndoAction.RemoveAction(this, GameEvent_OnSheetUndo);

            _onEditCellAction = null;

            _onBassSelectedAction = null;
            _onGlassSelectedAction = null;
            _onPianoSelectedAction = null;
            _onSaxophoneSelectedAction = null;
            _onXylophoneSelectedAction = null;

            _onSheetClearAction = null;
            _onSheetUndoAction = null;

            _musicSheetEditHistory.Clear();
            _musicSheetEditHistory = null;
        }

        #endregion Unity Functions

        #region Private Functions

        /// <summary>
        /// Toggles the selected cell: if it already holds the selected instrument it becomes None,
        /// otherwise it is set to that instrument, replacing any other; e.g. with Piano selected, a
        /// Piano cell is cleared and a Bass cell becomes Piano.
        /// </summary>
        private void EditSelectedGridNote()
        {
            if ( !_noteSelectionController.HasSelectedNote )
            {
                return;
            }

            int selectedNoteColumn = _noteSelectionController.SelectedNoteColumn;
            int selectedNoteRow = _noteSelectionController.SelectedNoteRow;
            int selectedNoteIndex = _noteSelectionController.SelectedNotesGridIndex;

            // Only the grid index is range-checked here; out-of-range columns or rows are ignored
            // by GetNote and SetNote themselves.
            if ( selectedNoteIndex >= 0 && selectedNoteIndex < _notesPlayer.NoteGrids.Length )
            {
                if ( _notesPlayer.NoteGrids[selectedNoteIndex].GetNote(selectedNoteColumn, selectedNoteRow) == _selectedInstrument )
                {
                    _notesPlayer.NoteGrids[selectedNoteIndex].SetNote(MusicalMatesInstrumentTypes.None, selectedNoteColumn, selectedNoteRow);
                }
                else
                {
                    _notesPlayer.NoteGrids[selectedNoteIndex].SetNote(_selectedInstrument, selectedNoteColumn, selectedNoteRow);
                }

                // Records the grid index for each toggle, in order, so GameEvent_OnSheetUndo can
                // call Undo on the grid that owns the matching snapshot.
                _musicSheetEditHistory.AddLast(selectedNoteIndex);
            }
        }

        private void GameEvent_OnSheetClear(Object obj)
        {
            // keep fake history so it's possible to undo this action in the edit history
            _musicSheetEditHistory.AddLast(-1);

            // clear grids
            for ( int index = 0; index < _notesPlayer.NoteGrids.Length; index++ )
            {
                // ClearNotes snapshots each non-empty grid once before clearing, which is what the
                // -1 record later undoes across all grids.
                _notesPlayer.NoteGrids[index].ClearNotes();
            }
        }

        /// <summary>
        /// Takes the newest edit record and undoes it on the grid it names, or on every grid for a
        /// -1 clear record; an empty list does nothing.
        /// </summary>
        private void GameEvent_OnSheetUndo(Object obj)
        {
            if ( _musicSheetEditHistory.Count > 0 )
            {
                int gridIndex = _musicSheetEditHistory.Last.Value;

                if ( gridIndex >= 0 )
                {
                    _notesPlayer.NoteGrids[gridIndex].Undo();
                }
                else
                {
                    // this is a fake history entry to handle a clear event for all grids
                    for ( int index = 0; index < _notesPlayer.NoteGrids.Length; index++ )
                    {
                        _notesPlayer.NoteGrids[index].Undo();
                    }
                }

                // Removed only after the grid Undo calls, so records and grid snapshots are
                // consumed together in reverse order.
                _musicSheetEditHistory.RemoveLast();
            }
        }

        // Activates note placement on the selected cell
        private void GameEvent_OnEditCell(Object obj)
        {
            EditSelectedGridNote();
        }

        /// <summary>
        /// Instrument events only change which instrument the next edit places; no grid is
        /// modified.
        /// </summary>
        private void GameEvent_OnXylophoneSelected(Object obj)
        {
            _selectedInstrument = MusicalMatesInstrumentTypes.Xylo;
        }

        private void GameEvent_OnSaxophoneSelected(Object obj)
        {
            _selectedInstrument = MusicalMatesInstrumentTypes.Saxophone;
        }

        private void GameEvent_OnPianoSelected(Object obj)
        {
            _selectedInstrument = MusicalMatesInstrumentTypes.Piano;
        }

        private void GameEvent_OnGlassSelected(Object obj)
        {
            _selectedInstrument = MusicalMatesInstrumentTypes.Glass;
        }

        private void GameEvent_OnBassSelected(Object obj)
        {
            _selectedInstrument = MusicalMatesInstrumentTypes.Bass;
        }

        #endregion Private Functions
    }
}
