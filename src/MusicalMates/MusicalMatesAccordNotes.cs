/*
 * Holds the audio clips for one accord; GetAudioClip returns null for any index outside the array
 * instead of throwing.
 */
namespace MusicalMates {
	using UnityEngine;

	public class MusicalMatesAccordNotes : MonoBehaviour {
		[SerializeField] private MusicalMatesAccordTypes _accord;
		[SerializeField] private AudioClip[] _audioClips;

		public MusicalMatesAccordTypes Accord => _accord;
		public AudioClip GetAudioClip(int index) {
			if (index >= 0 && index < _audioClips.Length) {
				return _audioClips[index];
			}
			return null;
		}
	}
}
