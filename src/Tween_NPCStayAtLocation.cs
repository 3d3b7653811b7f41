/*
 * Returns an empty sequence tagged with the NPC, giving callers a valid sequence that moves
 * nothing.
 */
using DG.Tweening;
using UnityEngine;

[CreateAssetMenu(menuName = "Tweens/Tween_StayAtLocation")]
public class Tween_NPCStayAtLocation : Tween_Base
{
	public override Sequence DoSequence(IslandNPC npc, AttachmentPoint point)
	{
		Sequence seq = DOTween.Sequence();
		seq.SetId(npc);
		return seq;
	}
}
