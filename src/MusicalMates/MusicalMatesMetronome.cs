/*
 * Raises OnTick at the set tempo while playing, timed by accumulated frame time; Pause keeps the
 * leftover time and Reset clears it.
 */
namespace MusicalMates {
	using UnityEngine;

	public class MusicalMatesMetronome : MonoBehaviour {
		[SerializeField] private bool _autoPlay;
		[SerializeField] private int _beatsPerMinute = 120;

		private bool _isPlaying;
		private float _timeSinceLastTick;

		public event System.Action OnTick;
		public bool IsPlaying => _isPlaying;
		public int BeatsPerMinute {
			get => _beatsPerMinute;
			// Clamped to at least 1 so the beat length stays finite.
			set => _beatsPerMinute = Mathf.Clamp(value, 1, int.MaxValue);
		}

		private void Awake() {
			Reset();
			if(_autoPlay) {
				Play();
			}
		}

		private void OnDestroy() {
			OnTick = null;
		}

		public void Play() {
			_isPlaying = true;
		}

		public void Pause() {
			_isPlaying = false;
		}

		public void Reset() {
			_timeSinceLastTick = 0;
		}

		private void Update() {
			if(_isPlaying) {
				_timeSinceLastTick += Time.deltaTime;
				float secondsPerBeat = 60 / (float)_beatsPerMinute;
				// Loops to catch up when one frame spans several beats and keeps the remainder;
				// e.g. at 120 BPM (0.5 s) a 1.2 s frame fires two ticks and keeps 0.2 s.
				while(_timeSinceLastTick >= secondsPerBeat) {
					_timeSinceLastTick -= secondsPerBeat;
					OnTick?.Invoke();
				}
			}
		}
	}
}
