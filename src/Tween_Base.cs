/*
 * Base asset for NPC tween recipes; DoSequence returns null here, so subclasses override it to
 * build a sequence.
 */
using DG.Tweening;
using UnityEngine;

[CreateAssetMenu(menuName = "Tweens/Tween_Base")]
public class Tween_Base : ScriptableObject 
{
	public virtual Sequence DoSequence(IslandNPC npc, AttachmentPoint point)
	{
		return null;
	}
}
