/*
 * Moves a bar across its parent on each beat to show playback progress through one note grid, and
 * hides the bar while another grid plays.
 */
namespace MusicalMates {
	using UnityEngine;

	public class MusicalMatesBeatBar : MonoBehaviour {
		[SerializeField] private MusicalMatesNotesPlayer _notesPlayer;
		[SerializeField] private int _notesGridIndex;

		private void Awake() {
			_notesPlayer.OnBeat += _notesPlayer_OnBeat;
		}

		private void OnDestroy() {
			_notesPlayer = null;
		}

		private void _notesPlayer_OnBeat(object sender, MusicalMatesBeatEventArgs e) {
			gameObject.SetActive(e.NotesGridIndex == _notesGridIndex);

			// Beat index over beats per grid gives the fraction of that grid already played.
			float notesGridProgress = e.BeatIndex / (float)_notesPlayer.TotalBeatsPerNotesGrid;
			UpdatePosition(notesGridProgress);
		}

		private void UpdatePosition(float p) {
			RectTransform rectTransform = transform as RectTransform;
			Rect parentRect = (transform.parent as RectTransform).rect;
			Rect rect = rectTransform.rect;

			// Maps progress from the parent's left edge toward its right, adding half the bar's
			// width; e.g. parent 400, bar 20, p 0.25 gives -200 + 100 + 10 = -90.
			float x = -(parentRect.width * 0.5f) + parentRect.width * p + rect.width * 0.5f;
			rectTransform.SetLocalPositionX(x);
		}
	}
}
