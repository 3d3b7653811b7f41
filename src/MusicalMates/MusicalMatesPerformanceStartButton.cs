/*
 * A 3D button that alternates between starting and stopping the performance by swapping the
 * inherited activate event. While no performance is running, a press raises the start event. Once
 * the start event fires, a press raises the stop event. The state follows the start and stop
 * events themselves, so it stays in step even when another source raises them.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace MusicalMates
{
    public class MusicalMatesPerformanceStartButton : MusicalMates3DButton
    {
        [Space]
        [SerializeField]
        private GameEvent _performanceStartAction;
        [SerializeField]
        private GameEvent _performanceStopAction;
       
        private bool _performanceActive;

        protected override void Awake()
        {
            base.Awake();
            // Starting in the not-performing state means the first press raises the start event,
            // whatever activate event the inspector assigned.
            _performanceActive = false;
            UpdateActivateEvent();

            _performanceStartAction.AddAction(this, OnPerformanceStart);
            _performanceStopAction.AddAction(this, OnPerformanceStop);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            _performanceStartAction.RemoveAction(this, OnPerformanceStart);
            _performanceStopAction.RemoveAction(this, OnPerformanceStop);
            _performanceStartAction = null;
            _performanceStopAction = null;
        }

        private void OnPerformanceStop(UnityEngine.Object obj)
        {
            _performanceActive = false;
            UpdateActivateEvent();
        }

        private void OnPerformanceStart(UnityEngine.Object obj)
        {
            _performanceActive = true;
            UpdateActivateEvent();
        }

        /// <summary>
        /// For example, after the start event fires, _performanceActive becomes true and the next
        /// press raises _performanceStopAction.
        /// </summary>
        private void UpdateActivateEvent() => _activateEvent = _performanceActive ? _performanceStopAction : _performanceStartAction;
    }
}
