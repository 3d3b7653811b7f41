/*
 * Maps an accord to its set of notes for one instrument.
 */
namespace MusicalMates {
	using UnityEngine;

	public class MusicalMatesInstrument : MonoBehaviour {
		[SerializeField] private MusicalMatesInstrumentTypes _instrument;
		[SerializeField] private MusicalMatesAccordNotes[] _accordNotes;

		public MusicalMatesInstrumentTypes Instrument => _instrument;
		public MusicalMatesAccordNotes[] AccordNotes => _accordNotes;

		public MusicalMatesAccordNotes GetAccordNotes(MusicalMatesAccordTypes accord) {
			// Searches from the end, so with duplicate accords the last entry wins; returns null
			// when none matches.
			for (int i = _accordNotes.Length-1; i >= 0; i--) {
				if (_accordNotes[i].Accord == accord) {
					return _accordNotes[i];
				}
			}
			return null;
		}
	}
}
