/*
 * One note cell on the sheet: colors its image and glow from the settings for its instrument,
 * toggles a highlight image, and relays note playback to listeners.
 */
namespace MusicalMates {
	using System;
	using UnityEngine;
	using UnityEngine.UI;

	public class MusicalMatesMusicSheetCell : MusicalMatesInteractable {
		public event Action OnPlayNote;

		[SerializeField] private Image _image;
		[SerializeField] private Image _highLight;
		[SerializeField] private Image _glow;
		[SerializeField] private MusicalMatesMusicSheetCellSettings _settings;

		private MusicalMatesInstrumentTypes _instrument;

		public MusicalMatesMusicSheetCellSettings Settings => _settings;
		public int NotesGridIndex { get; set; }
		public int ColumnIndex { get; set; }
		public int RowIndex { get; set; }
		public MusicalMatesInstrumentTypes Instrument => _instrument;

		protected override void Awake() {
			// The base Awake calls this class's Highlight override, which hides the highlight
			// image, so _highLight must already be assigned.
			base.Awake();
			// Applies the colors for the default enum value before any grid data arrives.
			UpdateVisuals();
		}

		protected override void OnDestroy() {
			base.OnDestroy();
			OnPlayNote = null;
			_image = null;
			_highLight = null;
			_glow = null;
			_settings = null;
		}

		public void PlayNote() {
			OnPlayNote?.Invoke();
		}

		public void UpdateVisuals(MusicalMatesInstrumentTypes instrument) {
			// Repaints only when the instrument changes.
			if (_instrument == instrument) return;
			_instrument = instrument;
			UpdateVisuals();
		}

		public override void Highlight(bool value, bool force = false) {
			base.Highlight(value, force);
			// Compares first so the image is only assigned when its state actually changes.
			if (_highLight.enabled != _highlighted) {
				_highLight.enabled = _highlighted;
			}
		}

		private void UpdateVisuals() {
			MusicalMatesMusicSheetCellSettings.InstrumentSettings settings = _settings.GetInstrumentSettings(_instrument);
			_image.color = settings.Color;
			_glow.color = settings.Glow;
		}
	}
}
