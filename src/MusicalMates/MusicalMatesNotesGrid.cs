/*
 * Stores one sheet of notes as an array of columns, each holding one instrument value per row, and
 * lets callers read, set and clear cells with an undo history. Every call that actually alters
 * cells first pushes a deep copy of the whole grid onto _history when undo is wanted, then raises
 * OnGridUpdated once, so listeners see the state after the change. Undo swaps the latest snapshot
 * back in as the live grid. Serialize and Deserialize turn the grid into a flat comma-separated
 * list of integer instrument values, column by column, and back.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace MusicalMates
{
    public class MusicalMatesNotesGrid : MonoBehaviour
    {
        #region Variables

        /// <summary>
        /// Copying a Column copies only the reference to _rows, which is why CreateColumnsCopy
        /// allocates fresh row arrays.
        /// </summary>
        [Serializable]
        public struct Column
        {
            // Array of note rows for this mates column
            // 0 being the highest tone, increasing the index will decrease the tone
            // a None value represents no note 
            public MusicalMatesInstrumentTypes[] _rows;
        }

        // The grid of notes. Index 0 starts on the left
        [SerializeField]
        private Column[] _columns;

        // Keeps track of previous versions of the notes grid
        private LinkedList<Column[]> _history = new LinkedList<Column[]>();

        /// <summary>
        /// Raised after Initialize, Undo and Deserialize, and after SetNote or ClearNotes when they
        /// change a cell; it carries no arguments, so listeners re-read the grid.
        /// </summary>
        public event Action OnGridUpdated;

        #endregion Variables

        #region Unity Functions

        /// <summary>
        /// Unity calls Reset in the editor when the component is added or reset, giving a default
        /// empty grid of 16 columns by 11 rows.
        /// </summary>
        private void Reset()
        {
            Initialize(16, 11);
        }

        private void OnDestroy()
        {
            // Drops every subscriber so the destroyed grid keeps no references to listeners.
            OnGridUpdated = null;
        }

        #endregion Unity Functions

        #region Public Functions

        public int ColumnsLength { get { return _columns.Length; } }

        /// <summary>
        /// Reads the length of column 0, so it needs at least one column and assumes every column
        /// has the same row count, as Initialize creates them.
        /// </summary>
        public int RowsLength { get { return _columns[0]._rows.Length; } }


        /// <summary>
        /// Replaces the grid with columns × rows cells, all at the enum's zero value, and notifies
        /// listeners; _history is left untouched.
        /// </summary>
        public void Initialize(int columns, int rows)
        {
            _columns = new Column[columns];

            for ( int index = 0; index < columns; index++ )
            {
                _columns[index] = new Column();
                _columns[index]._rows = new MusicalMatesInstrumentTypes[rows];
            }

            FireGridUpdatedEvent();
        }

        /// <summary>
        /// Out-of-range coordinates give None instead of throwing.
        /// </summary>
        public MusicalMatesInstrumentTypes GetNote(int column, int row)
        {
            if ( column >= 0 && column < _columns.Length && row >= 0 && row < _columns[column]._rows.Length )
            {
                return _columns[column]._rows[row];
            }

            return MusicalMatesInstrumentTypes.None;
        }

        /// <summary>
        /// Returns the live row array rather than a copy, so writing into it changes the grid
        /// without a snapshot or OnGridUpdated; an out-of-range column gives null.
        /// </summary>
        public MusicalMatesInstrumentTypes[] GetNotesColumn(int column)
        {
            if ( column >= 0 && column < _columns.Length )
            {
                return _columns[column]._rows;
            }

            return null;
        }

        /// <summary>
        /// Does nothing when the coordinates are out of range or the cell already holds the
        /// instrument, so no empty snapshot or event is produced; otherwise the snapshot is taken
        /// before the write so Undo restores the previous value.
        /// </summary>
        public void SetNote(MusicalMatesInstrumentTypes instrument, int column, int row, bool useUndo = true)
        {
            if ( column >= 0 && column < _columns.Length && row >= 0 && row < _columns[column]._rows.Length )
            {
                if ( _columns[column]._rows[row] != instrument )
                {
                    if ( useUndo )
                    {
                        SaveStateToHistory();
                    }

                    _columns[column]._rows[row] = instrument;

                    FireGridUpdatedEvent();
                }
            }
        }

        /// <summary>
        /// Snapshots only once, just before the first non-None cell is cleared, so one Undo
        /// restores the whole grid; an already empty grid produces no snapshot and no event.
        /// </summary>
        public void ClearNotes(bool useUndo = true)
        {
            bool noteChanged = false;

            for ( int columnIndex = _columns.Length - 1; columnIndex >= 0; columnIndex-- )
            {
                for ( int rowIndex = _columns[columnIndex]._rows.Length - 1; rowIndex >= 0; rowIndex-- )
                {
                    if ( _columns[columnIndex]._rows[rowIndex] != MusicalMatesInstrumentTypes.None )
                    {
                        if ( !noteChanged )
                        {
                            noteChanged = true;

                            if ( useUndo )
                            {
                                SaveStateToHistory();
                            }
                        }

                        _columns[columnIndex]._rows[rowIndex] = MusicalMatesInstrumentTypes.None;
                    }
                }
            }

            if ( noteChanged )
            {
                FireGridUpdatedEvent();
            }
        }

        private void SaveStateToHistory()
        {
            _history.AddLast(CreateColumnsCopy());
        }

        /// <summary>
        /// Each column gets a new row array, since copying the Column struct alone would share
        /// _rows with the live grid and later edits would alter the snapshot.
        /// </summary>
        private Column[] CreateColumnsCopy()
        {
            Column[] columnsCopy = new Column[_columns.Length];

            for ( int columnIndex = _columns.Length - 1; columnIndex >= 0; columnIndex-- )
            {
                columnsCopy[columnIndex]._rows = new MusicalMatesInstrumentTypes[_columns[columnIndex]._rows.Length];

                for ( int rowIndex = _columns[columnIndex]._rows.Length - 1; rowIndex >= 0; rowIndex-- )
                {
                    columnsCopy[columnIndex]._rows[rowIndex] = _columns[columnIndex]._rows[rowIndex];
                }
            }

            return columnsCopy;
        }

        /// <summary>
        /// Restores the most recent snapshot as the live grid and removes it from history, so
        /// repeated calls step back one change at a time; with an empty history it changes nothing
        /// and returns false.
        /// </summary>
        public bool Undo()
        {
            if ( CanUndo() )
            {
                for ( int index = _columns.Length - 1; index >= 0; index-- )
                {
                    _columns[index]._rows = null;
                }
                _columns = null;

                // recall the last saved version
                _columns = _history.Last.Value;
                _history.RemoveLast();

                FireGridUpdatedEvent();

                return true;
            }

            return false;
        }

        public bool CanUndo() { return _history.Count > 0; }

        /// <summary>
        /// Discards all snapshots; the current grid is kept.
        /// </summary>
        public void ClearUndo()
        {
            _history.Clear();
        }

        [ContextMenu("Fire GridUpdated")]
        private void FireGridUpdatedEvent()
        {
            if ( OnGridUpdated != null )
            {
                OnGridUpdated();
            }
        }

        /// <summary>
        /// Writes cells column by column, row 0 first, each as its integer value followed by a
        /// comma; e.g. 2 columns of 2 rows holding 0,3 and 1,0 give "0,3,1,0," with a trailing
        /// comma.
        /// </summary>
        [ContextMenu("Serialize")]
        public string Serialize()
        {
            StringBuilder serialized = new StringBuilder();
            string format = "{0},";

            for ( int columnIndex = 0; columnIndex < ColumnsLength; columnIndex++ )
            {
                for ( int rowIndex = 0; rowIndex < RowsLength; rowIndex++ )
                {
                    serialized.AppendFormat(format, (int)GetNote(columnIndex, rowIndex));
                }
            }

            return serialized.ToString();
        }

        /// <summary>
        /// Accepts the Serialize format: empty entries, such as the trailing one, are dropped, so
        /// "0,3,1,0," gives 4 values for a 2×2 grid.
        /// </summary>
        public bool Deserialize(string text)
        {
            if ( text != null )
            {
                string[] textSplit = text.Split(new [] { ',' }, StringSplitOptions.RemoveEmptyEntries);

                // A list with no values is allowed and sets every cell to None below; any other
                // count that differs from columns × rows throws.
                if ( textSplit.Length > 0 && textSplit.Length != ColumnsLength * RowsLength )
                {
                    throw new NotSupportedException("length does not match: " + textSplit.Length + ", expected: " + ColumnsLength * RowsLength);
                }

                int columnsCount = ColumnsLength;
                int rowsCount = RowsLength;

                for ( int columnIndex = 0; columnIndex < columnsCount; columnIndex++ )
                {
                    for ( int rowIndex = 0; rowIndex < rowsCount; rowIndex++ )
                    {
                        // index into the split array
                        int splitIndex = columnIndex * rowsCount + rowIndex;

                        if ( splitIndex < textSplit.Length )
                        {
                            // No snapshot is taken here, so a load cannot be reverted through Undo
                            // and earlier snapshots stay in history.
                            _columns[columnIndex]._rows[rowIndex] = (MusicalMatesInstrumentTypes)int.Parse(textSplit[splitIndex]);
                        }
                        else
                        {
                            // Reached only when the list was empty, since a non-empty list must
                            // have exactly columns × rows entries.
                            _columns[columnIndex]._rows[rowIndex] = MusicalMatesInstrumentTypes.None;
                        }
                    }
                }

                FireGridUpdatedEvent();

                return true;
            }

            // Null text leaves the grid unchanged and raises no event.
            return false;
        }

        #endregion Public Functions
    }
}
