/*
 * Asset holding an image color and a glow color per instrument, looked up by instrument type.
 */
namespace MusicalMates {
	using System;
	using UnityEngine;

	[CreateAssetMenu(menuName = "Musical Mates/Sheet Cell Settings")]
	public class MusicalMatesMusicSheetCellSettings : ScriptableObject {
		/// <summary>
		/// Serializable so Unity shows and saves each instrument's colors in the asset.
		/// </summary>
		[Serializable] public struct InstrumentSettings {
			public Color Color;
			public Color Glow;
		}

		public InstrumentSettings None;
		public InstrumentSettings Bass;
		public InstrumentSettings Glass;
		public InstrumentSettings Piano;
		public InstrumentSettings Saxophone;
		public InstrumentSettings Xylo;

		public InstrumentSettings GetInstrumentSettings(MusicalMatesInstrumentTypes instrument) {
			// Adding an instrument type needs both a field and a case here; any unlisted value
			// throws NotImplementedException with the value's name.
			switch (instrument) {
				case MusicalMatesInstrumentTypes.None:
					return None;
				case MusicalMatesInstrumentTypes.Bass:
					return Bass;
				case MusicalMatesInstrumentTypes.Glass:
					return Glass;
				case MusicalMatesInstrumentTypes.Piano:
					return Piano;
				case MusicalMatesInstrumentTypes.Saxophone:
					return Saxophone;
				case MusicalMatesInstrumentTypes.Xylo:
					return Xylo;
				default:
					throw new NotImplementedException(instrument.ToString());
			}
		}
	}
}
