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

        public List<MusicalMatesMusician> Musicians { get; private set; }
        public bool MusiciansArePerforming => _performanceActiveState.IsActive;
        public bool MusiciansAreRehearsing => !MusiciansArePerforming;

        private void Awake()
        {
            Musicians = new List<MusicalMatesMusician>();
            _performanceActiveState.OnStateChanged += _performanceActiveState_OnStateChanged;
        }

        private void _performanceActiveState_OnStateChanged(ActiveStateBase activeStateBase, bool isActive)
        {
            
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            Musicians.Clear();
            Musicians = null;
        }
    }
}
