/*
 * A singleton that gathers the MusicalMatesMusician components beneath it in Awake and plays or
 * pauses the notes player as the performance state switches on or off. Performing and rehearsing
 * are both read directly from that state, so they are always opposite.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using System.Collections.Generic;

namespace MusicalMates
{
    public class MusicalMatesMusiciansManager : MonoSingleton<MusicalMatesMusiciansManager>
    {
        [SerializeField]
        private ActiveStateBase _performanceActiveState;

        [SerializeField]
        private MusicalMatesNotesPlayer _notesPlayer;

        public List<MusicalMatesMusician> Musicians { get; private set; }
        public bool MusiciansArePerforming => _performanceActiveState.IsActive;
        public bool MusiciansAreRehearsing => !MusiciansArePerforming;

        private void Awake()
        {
            // GetComponentsInChildren also searches this object and skips inactive children by
            // default. The list is built once here.
            Musicians = new List<MusicalMatesMusician>(GetComponentsInChildren<MusicalMatesMusician>());
            _performanceActiveState.OnStateChanged += _performanceActiveState_OnStateChanged;
        }

        private void _performanceActiveState_OnStateChanged(ActiveStateBase activeStateBase, bool isActive)
        {
            if (isActive)
                _notesPlayer.Play();
            else
                _notesPlayer.Pause();
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            // Musicians is null after destruction, so anything reading it later must handle null.
            Musicians.Clear();
            Musicians = null;
        }
    }
}
