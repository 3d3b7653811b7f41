/*
 * Plays a metronome tick through the audio source on the notes player's beat event.
 */
namespace MusicalMates {
	using UnityEngine;

	public class MusicalMatesBackgroundBeat : MonoBehaviour {
		[SerializeField] private MusicalMatesNotesPlayer _notesPlayer;
		[SerializeField] private AudioSource _audioSource;
		[Header("Metronome")]
		[SerializeField] private AudioClip _metronomeTick;
		[SerializeField] private int _metronomeEveryNBeat;

		private void Awake() {
			_notesPlayer.OnBeat += _notesPlayer_OnBeat;
		}

		private void OnDestroy() {
			_notesPlayer = null;
			_audioSource = null;
			_metronomeTick = null;
		}

		private void _notesPlayer_OnBeat(object sender, MusicalMatesBeatEventArgs e) {
			PlayMetronomeTick(e.BeatIndex);
		}

		private void PlayMetronomeTick(int beat) {
			// A non-positive interval ticks on every beat; otherwise only beat indices divisible
			// by it tick, e.g. with 4 on beats 0, 4, 8.
			if (_metronomeEveryNBeat <= 0 || beat % _metronomeEveryNBeat == 0) {
				_audioSource.PlayOneShot(_metronomeTick);
			}
		}
	}
}
