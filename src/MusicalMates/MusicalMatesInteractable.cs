/*
 * Base for objects the raycaster can hit, with an interactable flag and a highlight state that
 * subclasses extend.
 */
namespace MusicalMates {
	using UnityEngine;

	public abstract class MusicalMatesInteractable : MonoBehaviour {
		protected bool _interactable;
		protected bool _highlighted;

		public bool Interactable {
			get => _interactable;
			// Every assignment calls UpdateInteractable, even when the value is unchanged.
			set {
				_interactable = value;
				UpdateInteractable();
			}
		}
		public bool Highlighted => _highlighted;

		protected virtual void Awake() {
			Interactable = true;
			Highlight(false, true);
		}

		protected virtual void OnDestroy() {
		}

		public virtual void Highlight(bool value, bool force = false) {
			// force skips the unchanged-value check; Awake uses it to apply the initial state.
			if (!force && value == _highlighted) {
				return;
			}
			_highlighted = value;
		}

		protected virtual void UpdateInteractable() {
		}
	}
}
