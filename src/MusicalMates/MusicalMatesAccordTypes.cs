/*
 * The chords a song runs through; each instrument has one set of note clips per chord.
 */
namespace MusicalMates {
	public enum MusicalMatesAccordTypes {
		C,
		Dm,
		Em,
		F,
		G,
		Am
	}
}
