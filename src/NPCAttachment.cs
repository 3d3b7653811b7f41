/*
 * Makes an NPC act as a grabbable attachment: it snaps onto activity attachments, accepts nothing
 * itself, and handles being dropped. Joining and leaving an activity are passed on to the
 * IslandNPC. Released above water, it sinks with a splash and then either goes to the whale
 * handler or jumps back to the ground; otherwise it jumps straight to the ground point. Grabbing
 * stays disabled from release until the landing callback.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.AI;

public class NPCAttachment : Attachment
{
    [SerializeField]
    private IslandNPC _npc;

    public IslandNPC NPC
    {
        get { return _npc; }
    }

    public override bool CanAdd(Attachment otherAttachment, AttachmentPoint point)
    {
        return false;
    }
    
    public override void DoAdd(Attachment otherAttachment, AttachmentPoint point)
    {
        //this is not how npcs work
    }
    
    public override void ConnectToAttachment(AttachmentPoint attachmentPoint, bool forceSnap = true, bool worldPosScaleStays = true)
    {
        // worldPosScaleStays is always passed as true, whatever the caller gives.
        base.ConnectToAttachment(attachmentPoint, forceSnap, true);
        
        _attachPointsSelf.transform.localRotation = Quaternion.identity;

        // The point must belong to an ActivityAttachment, or this cast throws; its settings supply
        // the sitting flag and the animation trigger and boolean.
        ActivityAttachment activity = (ActivityAttachment)_connectedTo;
        _npc.JoinedActivity(activity.Activity, attachmentPoint.NPCSitting, activity.Activity.Settings.NPCAnimTrigger, activity.Activity.Settings.NPCAnimBoolean);
    }
    
    public override void DisconnectFromAttachment(bool grabbed = false)
    {
        base.DisconnectFromAttachment(grabbed);
        
        _npc.LeftActivity();

        // Leaving the activity always runs; the grabbed reaction runs only when the disconnect
        // came from a grab.
        if (grabbed)
        {
            _npc.GotGrabbed();
        }
    }

    public override bool IsGrabbable()
    {
        return true;
    }

    public override void HasBeenReleased(bool releasedOnActivity)
    {
        _npc.HasBeenReleased(releasedOnActivity);
    }

    public override void HasBeenReleased(Vector3 groundPosition, Vector3 waterPosition, bool aboveWater)
    {
        if (Interactable != null)
        {
            Interactable.GrabbableAllowed(false);
        }

        if (aboveWater)
        {
            _npc.Shadow.SetVisible(false);
            
            // Killing tweens tagged with this stops an earlier jump or sink from fighting the new
            // sequence; JumpToPosition does the same.
            DOTween.Kill(this);
            Sequence mySequence = DOTween.Sequence();
            mySequence.SetId(this);
            
            // The ground target becomes the nearest nav-mesh point within 75 units of the NPC's
            // top transform.
            if (NavMesh.SamplePosition(_topTranform.position, out NavMeshHit hit, 75f, NavMesh.AllAreas))
            {
                groundPosition = hit.position;
            }
            
            mySequence.Append(_topTranform.DOMove(waterPosition, 0.25f).SetEase(Ease.InSine));
            mySequence.AppendCallback(() => { EffectsController.Instance.DoWaterSplash(waterPosition + Vector3.up * 0.1f, _topTranform.rotation); });
            // Sinks by 2.5 times the renderer's half height, e.g. 1 unit for an extent of 0.4.
            mySequence.Append(_topTranform.DOMoveY(waterPosition.y - Interactable.Renderer.bounds.extents.y * 2.5f, 0.25f));

            // Water below height 1 sends the NPC to the whale handler; higher water gives a second
            // splash after 0.5 s and a jump back to ground.
            if (waterPosition.y < 1f)
            {
                mySequence.AppendCallback(() =>
                {
                    KillerWhaleEjaculation.Instance.AddVictim(this, groundPosition, waterPosition);
                });
            }
            else
            {
                mySequence.AppendInterval(0.5f);
                mySequence.AppendCallback(() =>
                {
                    if (EffectsController.Instance != null)
                    {
                        EffectsController.Instance.DoWaterSplash(waterPosition + Vector3.up * 0.1f, _topTranform.rotation);
                    }
                    JumpToPosition(groundPosition);
                });
            }
        }
        else
        {
            JumpToPosition(groundPosition);
        }
    }

    private void JumpToPosition(Vector3 groundPosition, float bonusHeight = 0f)
    {
        if (NavMesh.SamplePosition(groundPosition, out NavMeshHit hit, 100f, NavMesh.AllAreas))
        {
            groundPosition = hit.position;
        }
        _npc.Shadow.StickToGround(true);
        _npc.Animation.Jumping(true);

        DOTween.Kill(this);
        Sequence mySequence = DOTween.Sequence();
        mySequence.SetId(this);

        // Horizontal distance has a floor of 0.1. Example: 6 across and 1 down gives a jump height
        // of 3 (7 clamped) and a duration of 0.4 s (6 / 15); 45 across takes the 2 s cap.
        float xzDist = Mathf.Clamp(Vector3.Distance(_topTranform.position.ReplaceY(0f), groundPosition.ReplaceY(0f)), 0.1f, Mathf.Infinity);
        float yDist = Mathf.Abs(_topTranform.position.y - groundPosition.y);
        float jumpDur = Mathf.Clamp(xzDist/15f, 0.25f, 2f);
        
        mySequence.Append(_topTranform.DOJump(groundPosition, Mathf.Clamp(xzDist + yDist, 0.1f, 3f) + bonusHeight, 1, jumpDur).SetEase(Ease.Linear));
        Vector3 lookAtDir = groundPosition - _topTranform.position.ReplaceY(groundPosition.y);
        // Facing is skipped when the target lies straight above or below, where there is no
        // horizontal direction to look along.
        if (lookAtDir != Vector3.zero)
        {
            mySequence.Join(_topTranform.DOLookAt(groundPosition, 0.1f, AxisConstraint.Y));
        }
        mySequence.AppendCallback(() =>
        {
            if (Interactable != null)
            {
                Interactable.GrabbableAllowed(true);
            }
            // Landing runs the ordinary release path and lets the shadow follow the NPC again.
            HasBeenReleased(false);
            _npc.Shadow.StickToGround(false);
        });
    }

    public void LaunchFromWhale(Vector3 whalePosition, Vector3 targetPosition)
    {
        _topTranform.position = whalePosition;
        _npc.Shadow.SetVisible(true);

        _npc.Audio.PlayVoiceLine(NPCAudio.VoiceLine.Falling);
        // The extra 3 units make the arc from the whale higher than a normal drop.
        JumpToPosition(targetPosition, 3f);
    }

    public override bool IsNPC()
    {
        return true;
    }
}
