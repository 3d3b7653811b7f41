/*
 * Casts a ray from the AR user camera each frame and finds the interactable on the hit object or
 * its parents. It passes that interactable to every subscriber. The reticle shows the interact
 * state if any subscriber returns true.
 */
namespace MusicalMates {
	using System.Collections.Generic;
	using UnityEngine;

	public class MusicalMatesInteractablesRaycaster : MonoBehaviour {
		public delegate bool InteractableRaycastDel(MusicalMatesInteractable interactable, RaycastHit hit);
		public event InteractableRaycastDel OnInteractableRaycast {
			add {
				// Null and duplicate handlers are ignored, so each handler runs once per frame.
				if (value != null && !_onInteractableRaycast.Contains(value)) {
					_onInteractableRaycast.Add(value);
				}
			}
			remove {
				if (value != null) {
					_onInteractableRaycast.Remove(value);
				}
			}
		}

		[SerializeField] private MusicalMatesReticleBehaviour _reticle;
		[SerializeField] private float _raycastDistance = 100;
		[SerializeField] private LayerMask _raycastLayerMask = 1 << 0;

		private List<InteractableRaycastDel> _onInteractableRaycast = new List<InteractableRaycastDel>();

		private void OnDestroy() {
			_onInteractableRaycast.Clear();
			_onInteractableRaycast = null;
			_reticle = null;
		}

		private void Update() {
			Transform cameraTransform = MonoSingleton<AppController>.Instance.ArLayer.UserCamera.transform;
			Ray ray = new Ray(cameraTransform.position, cameraTransform.forward);
			// On a miss the hit stays default, so its transform is null and subscribers receive a
			// null interactable.
			Physics.Raycast(ray, out RaycastHit hit, _raycastDistance, _raycastLayerMask.value);

			MusicalMatesInteractable interactable = null;
			if (hit.transform) {
				interactable = hit.transform.GetComponentInParent<MusicalMatesInteractable>();
			}
			bool raycasthHit = false;
			// All handlers run even after one returns true, so each one updates its own state
			// every frame.
			for (int i = 0; i < _onInteractableRaycast.Count; i++) {
				if (_onInteractableRaycast[i].Invoke(interactable, hit)) {
					raycasthHit = true;
				}
			}

			if (raycasthHit) {
				_reticle.SetState(MusicalMatesReticleBehaviour.State.CanInteract);
			} else {
				_reticle.SetState(MusicalMatesReticleBehaviour.State.Inactive);
			}
		}
	}
}
