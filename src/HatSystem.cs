/*
 * Builds a hat from a HatTypeSettings asset, wires it into the sibling components and handles
 * timed respawn. SetupHat instantiates the default hat model under this transform, plus optional
 * particle and trail objects, and hands them to the Interactable, the punch component and the
 * WearableAttachment. It runs from Awake when settings are set in the Inspector, or from the
 * HatTypeSettings setter when a different asset is assigned. StartRespawnCountdown starts a
 * realtime coroutine that, after the delay, plays an optional vanish effect and runs the
 * AttachPreConnector, cancelling any countdown already pending.
 */
using UnityEngine;

public class HatSystem : MonoBehaviour {
	[SerializeField]
	[Header("Hat settings")]
	private HatTypeSettings _hatTypeSettings;

	public HatTypeSettings HatTypeSettings {
		set {
			// Assigning the same asset again is ignored, so SetupHat runs only when the settings
			// actually change.
			if (_hatTypeSettings != value) {
				_hatTypeSettings = value;
				SetupHat();
			}
		}
	}
	[SerializeField]
	[Header("Components and shee-eet")]
	private WearableAttachment _wearable;
	[SerializeField]
	private Interactable _interactable;
	[SerializeField]
	private PunchOnInteractableClick _punchOnInteractable;


	[Tooltip("Time in seconds")]
	private float _respawnTime = 300;
	[SerializeField]
	private ParticleSystem _vanishFXPrefab;
	[SerializeField]
	private AttachPreConnector _preconnector;

	private GameObject _hatObject;
	private ParticleSystem _hatParticleSystem;
	private TrailRenderer _hatTrailRenderer;

	private Coroutine _respawnTimer;

	private void Awake() {

		if(_hatTypeSettings != null) {
			SetupHat();
		}
	}


	private void SetupHat () {
		_hatObject = Instantiate(_hatTypeSettings.HatDefault, transform);
		// Copying the prefab's name keeps Unity's "(Clone)" suffix off the instance.
		_hatObject.name = _hatTypeSettings.HatDefault.name;
		_interactable.Model = _hatObject;
		_punchOnInteractable.PunchTransform = _hatObject.transform;


		if(_hatTypeSettings.Particles != null) {
			_hatParticleSystem = Instantiate(_hatTypeSettings.Particles, transform);
			// The new system is stopped so it stays idle after spawning; it is handed to the
			// WearableAttachment below.
			if(_hatParticleSystem.isPlaying) {
				_hatParticleSystem.Stop();
			}
		}

		if(_hatTypeSettings.Trail != null) {
			_hatTrailRenderer = Instantiate(_hatTypeSettings.Trail, transform);
			_hatTrailRenderer.enabled = false;
		}

		_wearable.HatParticleSystem = _hatParticleSystem;
		_wearable.HatTrailRenderer = _hatTrailRenderer;

		_wearable.TypeSettings = _hatTypeSettings;
	}

	public void StartRespawnCountdown(bool instantRespawn = false) {
		// If no child WearableAttachment carries an AttachPreConnector, this only logs and no
		// countdown starts.
		if(GetComponentInChildren<WearableAttachment>() == null || GetComponentInChildren<WearableAttachment>().GetComponent<AttachPreConnector>() == null) {
			Debug.Log("ERROR ! The HatSystem requires requires an AttachPreConnector in order to go respawn the object!");
			return;
		}

		if (_respawnTimer != null)
			StopCoroutine(_respawnTimer);

		_respawnTimer = StartCoroutine(RespawnCountdown(instantRespawn));
	}

	public void StopRespawnCountDown() {
		if (_respawnTimer != null)
			StopCoroutine(_respawnTimer);
		_respawnTimer = null;
	}

	private System.Collections.IEnumerator RespawnCountdown(bool instantRespawn = false) {
		// A realtime wait, so the delay is not affected by Time.timeScale.
		yield return new WaitForSecondsRealtime(_respawnTime);
		if (_vanishFXPrefab != null) {
			var fx = Instantiate(_vanishFXPrefab, transform.position, transform.rotation);
			fx.Play();
			// The effect object is destroyed once its main duration has passed.
			Destroy(fx.gameObject, fx.main.duration);
		}

		Debug.Log("Respawn!");
		_preconnector.Run(instantRespawn);
	}

	private void OnDrawGizmos() {
		Gizmos.DrawIcon(transform.position, (_hatTypeSettings != null)? "HatSystem Icon.png" : "NoHatSystem Icon.png");
	}
}
