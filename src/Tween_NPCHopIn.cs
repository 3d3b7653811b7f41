/*
 * Hops the NPC's own attach point to its local origin in one linear 0.4-second jump with power
 * 1.2. The sequence id is set to the NPC, so it can be killed by that id.
 */
using DG.Tweening;
using UnityEngine;

[CreateAssetMenu(menuName = "Tweens/Tween_HopIn")]
public class Tween_NPCHopIn : Tween_Base
{
	public override Sequence DoSequence(IslandNPC npc, AttachmentPoint point)
	{
		Sequence seq = DOTween.Sequence();
		seq.SetId(npc);
		
		Transform selfPoint = npc.Attachment.AttachPointSelf.transform;
		seq.Append(selfPoint.DOLocalJump(Vector3.zero, 1.2f,1, 0.4f).SetEase(Ease.Linear));

		return seq;
	}
}
