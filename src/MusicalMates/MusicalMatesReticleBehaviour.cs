/*
 * Shows the active reticle sprite while the camera points at something to interact with, and the
 * inactive one otherwise.
 */
namespace MusicalMates {
	using UnityEngine;
	using UnityEngine.UI;

	public class MusicalMatesReticleBehaviour : MonoBehaviour {
		[SerializeField] private Image _reticle;
		[SerializeField] private Sprite _reticleActive;
		[SerializeField] private Sprite _reticleInactive;

		private State _currentState;

		public enum State {
			Inactive,
			CanInteract
		}

		private void Awake() {
			SetReticleSprite(_reticleInactive);
		}

		public void SetState(State newState) {
			if (newState == _currentState) return;

			_currentState = newState;
			SetReticleSprite(_currentState == State.CanInteract ? _reticleActive : _reticleInactive);
		}

		private void SetReticleSprite(Sprite sprite) {
			_reticle.sprite = sprite;
			_reticle.SetNativeSize();
		}
	}
}
