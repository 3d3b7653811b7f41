/*
 * A musician of the Musical Mates stage, listed by MusicalMatesMusiciansManager.
 */
namespace MusicalMates {
	using UnityEngine;

	public class MusicalMatesMusician : MonoBehaviour {
		// TODO(issue 8): play this musician's instrument on MusicalMatesNotesPlayer.OnPlayNote.
	}
}
