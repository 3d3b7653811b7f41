/*
 * A musician of the Musical Mates stage, listed by MusicalMatesMusiciansManager. It plays the
 * notes the notes player hands to its instrument: the instrument's clip for the note's row in the
 * accord being played.
 */
namespace MusicalMates {
	using UnityEngine;

	public class MusicalMatesMusician : MonoBehaviour {
		[SerializeField] private MusicalMatesNotesPlayer _notesPlayer;
		[SerializeField] private MusicalMatesInstrument _instrument;
		[SerializeField] private AudioSource _audioSource;

		private void Awake() {
			_notesPlayer.OnPlayNote += _notesPlayer_OnPlayNote;
		}

		private void OnDestroy() {
			_notesPlayer = null;
			_instrument = null;
			_audioSource = null;
		}

		private void _notesPlayer_OnPlayNote(object sender, MusicalMatesPlayNoteEventArgs e) {
			if (e.Instrument != _instrument.Instrument) return;

			MusicalMatesAccordNotes accordNotes = _instrument.GetAccordNotes(e.Accord);
			AudioClip clip = accordNotes ? accordNotes.GetAudioClip(e.RowIndex) : null;
			if (clip) {
				_audioSource.PlayOneShot(clip);
			}
		}
	}
}
