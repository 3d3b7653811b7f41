/*
 * Connects the interactables raycaster and the reticle tap event to 3D buttons. The raycast
 * callback tracks which button is under the reticle, highlights it, unhighlights the previous one,
 * and enables the action button while a button is targeted. A tap then raises the tracked button's
 * event. The tap action is registered in Awake with this object as owner and removed in OnDestroy.
 */
using System;
using UnityEngine;

namespace MusicalMates
{
    public class MusicalMates3DButtonsController : MonoBehaviour
    {
        [SerializeField]
        private MusicalMatesInteractablesRaycaster _raycaster;

        [SerializeField]
        private MusicalMatesActionButton _actionButton;
        
        [SerializeField]
        private GameEvent _reticleTapAction;
        
        private MusicalMates3DButton _currentButton;

        private void Awake()
        {
            _raycaster.OnInteractableRaycast += _raycaster_OnInteractableRaycast;
            _reticleTapAction.AddAction(this, GameEvent_OnReticleTap);
        }

        private void OnDestroy()
        {
            _reticleTapAction.RemoveAction(this, GameEvent_OnReticleTap);
            _raycaster = null;
            _actionButton = null;
            _reticleTapAction = null;
            _currentButton = null;
        }

        private void GameEvent_OnReticleTap(UnityEngine.Object obj)
        {
            // A tap with no targeted button does nothing.
            if(_currentButton)
            {
                _currentButton.RaiseButtonEvent();
            }
        }

        private bool _raycaster_OnInteractableRaycast(MusicalMatesInteractable interactable, RaycastHit hit)
        {
            if (interactable && interactable is MusicalMates3DButton)
            {
                MusicalMates3DButton button = interactable as MusicalMates3DButton;
                // The previous button is unhighlighted only when the target changes. Hitting the
                // same button again just highlights it again.
                if (_currentButton && _currentButton != button)
                {
                    _currentButton.Highlight(false, false);
                }
                _currentButton = button;
                _currentButton.Highlight(true);

                if(_actionButton)
                    _actionButton.SetInteractable(this, true);

                // The return value reports whether the hit was a 3D button.
                return true;
            }
            else
            {
                // Any hit that is not a button, including a null one, clears the target, so a
                // later tap cannot activate a button that has left the reticle.
                if(_currentButton)
                {
                    _currentButton.Highlight(false);
                    _currentButton = null;
                }

                if (_actionButton)
                    _actionButton.SetInteractable(this, false);

                return false;
            }
        }
    }
}
