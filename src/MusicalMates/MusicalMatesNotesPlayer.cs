/*
 * Plays a song made of several note grids in order, driven by metronome ticks: each tick advances
 * a position of grid, accord and beat within the accord, then raises OnBeat and one OnPlayNote per
 * filled cell of the matching column. A grid column is addressed by the beat within the grid, so
 * column = beat + _beatsPerAccord × accord, and each entry of _accords covers its slice of
 * columns. Playback is bounded by the first and last filled cells across all grids, recomputed
 * whenever a grid raises OnGridUpdated, and loops back to the first note after the last. Scrub
 * moves the position directly without raising events.
 */
using System;
using UnityEngine;

namespace MusicalMates
{
    /// <summary>
    /// One instance is reused for every OnBeat call, so listeners must copy any values they keep;
    /// BeatIndex is the beat within the current grid, not within the song.
    /// </summary>
    public class MusicalMatesBeatEventArgs : EventArgs
    {
        public int BeatIndex { get; set; }
        public int AccordIndex { get; set; }
        public int NotesGridIndex { get; set; }
    }

    /// <summary>
    /// Also reused for every OnPlayNote call; ColumnIndex equals the beat within the grid and
    /// RowIndex the row of the filled cell.
    /// </summary>
    public class MusicalMatesPlayNoteEventArgs : EventArgs
    {
        public MusicalMatesInstrumentTypes Instrument { get; set; }
        public MusicalMatesAccordTypes Accord { get; set; }
        public int NotesGridIndex { get; set; }
        public int ColumnIndex { get; set; }
        public int RowIndex { get; set; }
    }

    public class MusicalMatesNotesPlayer : MonoBehaviour
    {
        #region Variables

        #region Header const & prop

        [SerializeField]
        private MusicalMatesMetronome _metronome;

        [SerializeField]
        private MusicalMatesNotesGrid[] _noteGrids;

        /// <summary>
        /// Beats, and so grid columns, per accord; used as a divisor throughout, so it must be
        /// above zero.
        /// </summary>
        [SerializeField]
        [Space]
        private int _beatsPerAccord;

        /// <summary>
        /// One accord per slice of _beatsPerAccord columns; the same list repeats for every grid.
        /// </summary>
        [SerializeField]
        private MusicalMatesAccordTypes[] _accords;

        // current index of the notesgrid being played
        private int _currentNoteGridIndex;

        // current index of the accord being played
        private int _currentAccordIndex;

        // beat index relative to the current chord
        private int _currentBeat;


        /// <summary>
        /// Position of the last filled cell across all grids, set by UpdateLastNoteIndices;
        /// playback restarts once the current position passes it.
        /// </summary>
        private int _lastNoteNotesGridIndex;

        private int _lastNoteAccordIndex;

        private int _lastNoteBeatIndex;

        #endregion Header const & prop

        #region Const & Prop

        #region Events

        public event EventHandler<MusicalMatesBeatEventArgs> OnBeat;

        public event EventHandler<MusicalMatesPlayNoteEventArgs> OnPlayNote;

        #endregion Events

        public MusicalMatesNotesGrid[] NoteGrids { get { return _noteGrids; } }

        public MusicalMatesAccordTypes[] Accords { get { return _accords; } }

        public MusicalMatesNotesGrid CurrentNoteGrid { get { return _noteGrids[_currentNoteGridIndex]; } }

        public MusicalMatesAccordTypes CurrentAccord { get { return _accords[_currentAccordIndex]; } }

        // the beat being played out of beats for the entire notes grid
        public int CurrentNotesGridBeat { get { return _currentBeat + _beatsPerAccord * _currentAccordIndex; } }

        // the beat being played out of beats for all accords
        public int CurrentBeat { get { return _currentBeat + _beatsPerAccord * _currentAccordIndex + _beatsPerAccord * _accords.Length * _currentNoteGridIndex; } }

        /// <summary>
        /// With 4 beats per accord and 4 accords this is 16, matching the 16 columns of a default
        /// grid.
        /// </summary>
        public int TotalBeatsPerNotesGrid { get { return _beatsPerAccord * TotalAccordsPerNotesGrid; } }

        public int TotalAccordsPerNotesGrid { get { return Accords.Length; } }

        public int TotalBeats { get { return _beatsPerAccord * TotalAccords; } }

        /// <summary>
        /// E.g. 2 grids of 4 accords give 8, so TotalBeats is 32 with 4 beats per accord.
        /// </summary>
        public int TotalAccords { get { return _accords.Length * _noteGrids.Length; } }

        #endregion Const & Prop

        #region cache & Buff

        /// <summary>
        /// Created on first use and then reused for every event, avoiding an allocation per tick.
        /// </summary>
        private MusicalMatesBeatEventArgs _cachedBeatEventArgs;

        private MusicalMatesPlayNoteEventArgs _cachedPlayNoteEventArgs;

        #endregion cache & Buff

        #endregion Variables

        #region Unity Functions

        /// <summary>
        /// Subscribes to the metronome tick and to every grid's update event; OnDestroy removes the
        /// same handlers.
        /// </summary>
        private void Awake()
        {
            _metronome.OnTick += _metronome_OnTick;

            for ( int index = 0; index < _noteGrids.Length; index++ )
            {
                _noteGrids[index].OnGridUpdated += MusicalMatesNotesPlayer_OnGridUpdated;
            }
        }

        /// <summary>
        /// Puts the position on the first filled cell and computes the last one before any tick
        /// arrives.
        /// </summary>
        private void Start()
        {
            RestartLoop();
        }

        private void OnDestroy()
        {
            OnBeat = null;
            OnPlayNote = null;

            _metronome.OnTick -= _metronome_OnTick;
            for ( int index = 0; index < _noteGrids.Length; index++ )
            {
                _noteGrids[index].OnGridUpdated -= MusicalMatesNotesPlayer_OnGridUpdated;
            }

            _metronome = null;
            _noteGrids = null;

            _cachedBeatEventArgs = null;
            _cachedPlayNoteEventArgs = null;
        }

        #endregion Unity Functions

        #region Public Function

        /// <summary>
        /// Play, Pause and Reset only forward to the metronome; the position here changes only
        /// through ticks, Scrub or grid updates.
        /// </summary>
        public void Play()
        {
            _metronome.Play();
        }

        public void Pause()
        {
            _metronome.Pause();
        }

        public void Reset()
        {
            _metronome.Reset();
        }

        /// <summary>
        /// Maps 0..1 onto the song's beats; e.g. 0.5 with 32 total beats gives beat 16, the first
        /// beat of the second grid.
        /// </summary>
        public bool Scrub(float scrubPercentage)
        {
            scrubPercentage = Mathf.Clamp01(scrubPercentage);

            return Scrub(Mathf.FloorToInt(TotalBeats * scrubPercentage));
        }

        /// <summary>
        /// Splits an absolute beat into grid, accord and beat within the accord, and returns true
        /// only if the position changed; e.g. with 4 beats, 4 accords and 2 grids, beat 21 gives
        /// grid 1, accord 1, beat 1.
        /// </summary>
        public bool Scrub(int beat)
        {
            beat = Mathf.Clamp(beat, 0, TotalBeatsPerNotesGrid * _noteGrids.Length);

            int notesGridIndex = Mathf.Min(Mathf.FloorToInt(beat / TotalBeatsPerNotesGrid), _noteGrids.Length - 1);
            int accordIndex = Mathf.Min(Mathf.FloorToInt((beat % TotalBeatsPerNotesGrid) / _beatsPerAccord), _accords.Length - 1);
            int beatIndex = Mathf.Min(beat % _beatsPerAccord, _beatsPerAccord - 1);

            // The clamp lets beat equal the song length, where the modulo terms wrap to accord 0
            // and beat 0; this case is pinned to the very last beat instead, e.g. beat 32 becomes
            // grid 1, accord 3, beat 3 rather than grid 1, accord 0, beat 0.
            if ( beat >= TotalBeatsPerNotesGrid * _noteGrids.Length )
            {
                notesGridIndex = _noteGrids.Length - 1;
                accordIndex = _accords.Length - 1;
                beatIndex = _beatsPerAccord - 1;
            }

            if ( notesGridIndex != _currentNoteGridIndex || accordIndex != _currentAccordIndex || beatIndex != _currentBeat )
            {
                _currentNoteGridIndex = notesGridIndex;
                _currentAccordIndex = accordIndex;
                _currentBeat = beatIndex;

                return true;
            }

            return false;
        }

        #endregion Public Function

        #region Private Helper Functions

        /// <summary>
        /// Advances first, then normalises the position, then fires events, so events report the
        /// position after any carry or restart has been applied.
        /// </summary>
        private void _metronome_OnTick()
        {
            _currentBeat++;

            CheckCurrentBeat();
            FireBeatEvent();
            FirePlayNoteEvent();
        }

        /// <summary>
        /// Carries an overflowing beat into the next accord and an overflowing accord into the next
        /// grid, where overflow also means passing the last filled cell within the last note's grid
        /// and accord; passing the last note's grid restarts at the first note. It is also called
        /// without an increment after grid edits.
        /// </summary>
        private void CheckCurrentBeat()
        {
            // Both flags use >=, so they also hold when the position is already past the last
            // note's grid or accord.
            bool isLastNotesGridIndex = _currentNoteGridIndex >= _lastNoteNotesGridIndex;
            bool isLastNoteAccordIndex = isLastNotesGridIndex && _currentAccordIndex >= _lastNoteAccordIndex;

            // find proper beat index
            if ( _currentBeat >= _beatsPerAccord || (isLastNoteAccordIndex && _currentBeat > _lastNoteBeatIndex) )
            {
                // go to next beat
                _currentBeat = 0;

                _currentAccordIndex++;

                // find proper accord index
                if ( _currentAccordIndex >= _accords.Length || (isLastNotesGridIndex && _currentAccordIndex > _lastNoteAccordIndex) )
                {
                    _currentAccordIndex = 0;

                    _currentNoteGridIndex++;

                    // find proper notesgrid index
                    if ( _currentNoteGridIndex > _lastNoteNotesGridIndex )
                    {
                        _currentNoteGridIndex = 0;

                        RestartLoop();

                        return;
                    }
                }
            }

            // safety when no notes are present at the edit location
            if ( _currentNoteGridIndex > _lastNoteNotesGridIndex
                || (_currentNoteGridIndex == _lastNoteNotesGridIndex && _currentAccordIndex > _lastNoteAccordIndex)
                || (_currentNoteGridIndex == _lastNoteNotesGridIndex && _currentAccordIndex == _lastNoteAccordIndex && _currentBeat > _lastNoteBeatIndex) )
            {
                // Restarts when the position compares past the last note in grid, then accord,
                // then beat order, e.g. after a grid edit moved the last note before the current
                // position.
                RestartLoop();

                return;
            }
        }

        /// <summary>
        /// A grid edit can move the last filled cell, so the bounds are recomputed and the position
        /// re-checked at once rather than on the next tick.
        /// </summary>
        private void MusicalMatesNotesPlayer_OnGridUpdated()
        {
            UpdateLastNoteIndices();
            CheckCurrentBeat();
        }

        /// <summary>
        /// Zeroes the position and then moves it to the first filled cell, so playback skips
        /// leading empty columns; the last-note bounds come after, because their check compares
        /// against this new position.
        /// </summary>
        private void RestartLoop()
        {
            _currentBeat = 0;
            _currentAccordIndex = 0;
            _currentNoteGridIndex = 0;

            UpdateFirstNoteIndices();
            UpdateLastNoteIndices();
        }

        private void UpdateFirstNoteIndices()
        {
            int firstNoteColumnIndex;

            FindFirstNote(out _currentNoteGridIndex, out firstNoteColumnIndex);

            // E.g. a first note in column 9 with 4 beats per accord gives accord 2, beat 1.
            _currentAccordIndex = Mathf.FloorToInt(firstNoteColumnIndex / _beatsPerAccord);
            _currentBeat = firstNoteColumnIndex % _beatsPerAccord;
        }

        private void UpdateLastNoteIndices()
        {
            int lastNoteColumnIndex;

            FindLastNote(out _lastNoteNotesGridIndex, out lastNoteColumnIndex);

            _lastNoteAccordIndex = Mathf.FloorToInt(lastNoteColumnIndex / _beatsPerAccord);
            _lastNoteBeatIndex = lastNoteColumnIndex % _beatsPerAccord;

            // haven't found any notes, start at the beginning
            if ( _currentNoteGridIndex >= _lastNoteNotesGridIndex
                && _currentAccordIndex >= _lastNoteAccordIndex
                && _currentBeat >= _lastNoteBeatIndex )
            {
                // The test is per component, not in order: e.g. a single note at grid 0, column 0
                // makes first and last equal, so the last bounds widen to cover all of grid 0 and
                // the loop spans that grid.
                _currentBeat = 0;
                _currentAccordIndex = 0;
                _lastNoteBeatIndex = _beatsPerAccord - 1;
                _lastNoteAccordIndex = _accords.Length - 1;
            }
        }

        /// <summary>
        /// Nothing is built when no one subscribes.
        /// </summary>
        private void FireBeatEvent()
        {
            if ( OnBeat != null )
            {
                if ( _cachedBeatEventArgs == null ) { _cachedBeatEventArgs = new MusicalMatesBeatEventArgs(); }

                _cachedBeatEventArgs.BeatIndex = CurrentNotesGridBeat;
                _cachedBeatEventArgs.AccordIndex = _currentAccordIndex;
                _cachedBeatEventArgs.NotesGridIndex = _currentNoteGridIndex;

                OnBeat(this, _cachedBeatEventArgs);
            }
        }

        /// <summary>
        /// Uses the beat within the grid as the column, so a column past the grid's width yields
        /// null and no notes; rows are visited from last to first and one event is raised per
        /// filled cell.
        /// </summary>
        private void FirePlayNoteEvent()
        {
            var notes = CurrentNoteGrid.GetNotesColumn(CurrentNotesGridBeat);

            if ( notes != null && OnPlayNote != null )
            {
                if ( _cachedPlayNoteEventArgs == null ) { _cachedPlayNoteEventArgs = new MusicalMatesPlayNoteEventArgs(); }

                for ( int index = notes.Length - 1; index >= 0; index-- )
                {
                    if ( notes[index] != MusicalMatesInstrumentTypes.None )
                    {
                        _cachedPlayNoteEventArgs.Instrument = notes[index];
                        _cachedPlayNoteEventArgs.Accord = CurrentAccord;
                        _cachedPlayNoteEventArgs.ColumnIndex = CurrentNotesGridBeat;
                        _cachedPlayNoteEventArgs.RowIndex = index;
                        _cachedPlayNoteEventArgs.NotesGridIndex = _currentNoteGridIndex;

                        OnPlayNote(this, _cachedPlayNoteEventArgs);
                    }
                }
            }
        }

        /// <summary>
        /// Scans grids, then columns, then rows from the start and stops at the first filled cell;
        /// an empty sheet leaves grid 0, column 0.
        /// </summary>
        private void FindFirstNote(out int notesGridIndex, out int columnIndex)
        {
            notesGridIndex = 0;
            columnIndex = 0;

            MusicalMatesInstrumentTypes[] rows = null;

            for ( int gridIndex = 0; gridIndex < _noteGrids.Length; gridIndex++ )
            {
                int columnLength = _noteGrids[gridIndex].ColumnsLength;

                for ( int columnIter = 0; columnIter < columnLength; columnIter++ )
                {
                    rows = _noteGrids[gridIndex].GetNotesColumn(columnIter);

                    for ( int rowIndex = 0; rowIndex < rows.Length; rowIndex++ )
                    {
                        if ( rows[rowIndex] != MusicalMatesInstrumentTypes.None )
                        {
                            notesGridIndex = gridIndex;
                            columnIndex = columnIter;

                            return;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Scans from the end in the reverse order of FindFirstNote; an empty sheet leaves the last
        /// grid's last column, so playback spans the whole song, e.g. column 15 with 4 beats per
        /// accord gives accord 3, beat 3. It needs at least one grid.
        /// </summary>
        private void FindLastNote(out int notesGridIndex, out int columnIndex)
        {
            notesGridIndex = _noteGrids.Length - 1;
            columnIndex = _noteGrids[notesGridIndex].ColumnsLength - 1;

            //
            //  Start searching from the end
            //

            MusicalMatesInstrumentTypes[] rows = null;

            for ( int gridIndex = _noteGrids.Length - 1; gridIndex >= 0; gridIndex-- )
            {
                for ( int columnIter = _noteGrids[gridIndex].ColumnsLength - 1; columnIter >= 0; columnIter-- )
                {
                    rows = _noteGrids[gridIndex].GetNotesColumn(columnIter);

                    for ( int rowIndex = rows.Length - 1; rowIndex >= 0; rowIndex-- )
                    {
                        if ( rows[rowIndex] != MusicalMatesInstrumentTypes.None )
                        {
                            notesGridIndex = gridIndex;
                            columnIndex = columnIter;

                            return;
                        }
                    }
                }
            }
        }

        #endregion Private Helper Functions
    }
}
