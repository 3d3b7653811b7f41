/*
 * Ties one ActivityName value to an AnimationClip, so each activity asset names its kind and
 * carries a clip.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "NPC/Activity")]
public class NPCActivity : ScriptableObject
{
	[SerializeField] private ActivityName	_name;
	[SerializeField] private AnimationClip	_animation;

	public ActivityName 	Name 		{ get { return _name; } }
	public AnimationClip 	Animation 	{ get { return _animation; } }

	public enum ActivityName
	{
		None,
		Tennis,
		Golf,
		Fishing,
		Skiing
	}
	
}
