/*
 * The instruments a note can be played on; None marks an empty cell. Notes grids save these as
 * ints, so the values must not change.
 */
namespace MusicalMates {
	public enum MusicalMatesInstrumentTypes {
		None = 0,
		Bass,
		Glass,
		Piano,
		Saxophone,
		Xylo
	}
}
