/*
 * A 3D button that raises an optional game event when activated and can belong to a group whose
 * members share selection. Awake registers the button with its serialized group, the Group setter
 * moves it between groups, and OnDestroy unregisters it. Making the button interactable also
 * selects it, and selecting it tells the group to deselect the other members. The selected state
 * is shown through a CanvasGroup's alpha, or through an Image's tint when there is no CanvasGroup.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MusicalMates
{
    public class MusicalMates3DButton : MusicalMatesInteractable
    {
        [SerializeField]
        protected GameEvent _activateEvent;

        [SerializeField]
        protected MusicalMates3DButtonGroup _group;
        
        public MusicalMates3DButtonGroup Group
        {
            get => _group;
            set
            {
                // Assigning the same group does nothing. A new group is joined only after leaving
                // the old one, so the button is never listed in both.
                if (_group != value)
                {
                    if (_group)
                        _group.UnregisterButton(this);

                    _group = value;

                    if (_group)
                        _group.RegisterButton(this);
                }
            }
        }

        public bool IsSelected { get; private set; }

        protected override void Awake()
        {
            base.Awake();
            // The serialized group is registered here because a value set through serialization
            // never passes through the Group setter.
            if (_group)
                _group.RegisterButton(this);

            // IsSelected starts false, so the button first appears at half opacity.
            UpdateSelectedVisuals();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            if(_group)
            {
                _group.UnregisterButton(this);
                _group = null;
            }
        }

        public virtual void RaiseButtonEvent()
        {
            if (_activateEvent)
                _activateEvent.Raise(this);

            if (_group)
                _group.OnButtonEventRaised(this);
        }

        public override void Highlight(bool value, bool force = false)
        {
            base.Highlight(value, force);
            // The scale is read from _highlighted after base.Highlight has run, so it matches
            // whatever the base class decided, including forced changes.
            this.transform.localScale = Vector3.one * (this._highlighted ? 1.1f : 1f);
        }

        protected override void UpdateInteractable()
        {
            base.UpdateInteractable();

            // Becoming interactable selects the button and deselects its group siblings. Becoming
            // non-interactable deselects it.
            SetSelected(_interactable);
            
            var canvasGroup = GetComponent<CanvasGroup>();
            if (canvasGroup)
                canvasGroup.interactable = _interactable;

            var collider = GetComponent<Collider>();
            if (collider)
                collider.enabled = _interactable;
        }

        public void SetSelected(bool value)
        {
            // Only a real change redraws the button. Only a change to true notifies the group, so
            // deselecting siblings never calls back into OnButtonSelected.
            if (IsSelected != value)
            {
                IsSelected = value;
                UpdateSelectedVisuals();
                if (_group && value)
                    _group.OnButtonSelected(this);
            }
        }

        protected virtual void UpdateSelectedVisuals()
        {
            var canvasGroup = GetComponent<CanvasGroup>();
            // A CanvasGroup takes precedence. An Image is tinted only when there is no
            // CanvasGroup, and with neither component nothing changes.
            if (canvasGroup)
            {
                canvasGroup.alpha = IsSelected ? 1.0f : 0.5f;
                
            }
            else
            {
                var image = GetComponent<Image>();
                if (image)
                    image.color = IsSelected ? UnityEngine.Color.white : new UnityEngine.Color(1, 1, 1, 0.5f);
            }
        }
    }
}
