/*
 * Holds the buttons registered to one group and clears the selection of every other member when
 * one of them reports being selected. Buttons register and unregister themselves. Raising a
 * member's event through OnButtonEventRaised selects that member, and SetSelected then calls back
 * into OnButtonSelected for the deselection pass.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MusicalMates
{
    public class MusicalMates3DButtonGroup : MonoBehaviour
    {
        private List<MusicalMates3DButton> _buttons = new List<MusicalMates3DButton>();
        protected virtual void OnDestroy()
        {
            // UnregisterButton checks for a null list, so buttons destroyed after the group can
            // still call it.
            _buttons = null;
        }

        public void RegisterButton(MusicalMates3DButton button)
        {
            if (button)
            {
                // The Contains check keeps a button that is registered both from Awake and from
                // the Group setter in the list only once.
                if (!_buttons.Contains(button))
                    _buttons.Add(button);
            }
        }

        public void UnregisterButton(MusicalMates3DButton button)
        {
            if (button)
                if (_buttons != null)
                    _buttons.Remove(button);
        }

        public void OnButtonEventRaised(MusicalMates3DButton button)
        {
            if(!CheckRegisteredButton(button))
                return;

            button.SetSelected(true);
        }

        public void OnButtonSelected(MusicalMates3DButton button)
        {
            if (!CheckRegisteredButton(button))
                return;

            for (int i = 0; i < _buttons.Count; i++)
            {
                if (_buttons[i] != button)
                    _buttons[i].SetSelected(false);
            }
        }

        private bool CheckRegisteredButton(MusicalMates3DButton button)
        {
            // Buttons that are destroyed or not in this list are ignored, so they cannot change
            // the selection of registered members.
            if (button && _buttons.Contains(button))
                return true;

            return false;
        }
    }
}
