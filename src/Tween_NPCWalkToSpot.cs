/*
 * Sends the NPC to the world position of its attach point's parent. The position is read when the
 * callback runs, not when the sequence is built.
 */
using DG.Tweening;
using UnityEngine;

[CreateAssetMenu(menuName = "Tweens/Tween_WalkToSpot")]
public class Tween_NPCWalkToSpot : Tween_Base
{
	public override Sequence DoSequence(IslandNPC npc, AttachmentPoint point)
	{
		Sequence seq = DOTween.Sequence();
		seq.SetId(npc);

		seq.AppendCallback(() =>
		{
			npc.GoToSpot(npc.Attachment.AttachPointSelf.transform.parent.position);
		});
		return seq;
	}
}
