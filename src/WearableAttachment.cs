/*
 * Lets hats stack on each other or sit on NPCs through attachment points. An NPCWearable linked
 * via SetupNPCConnection hears every compatibility check, each hat given and each hat taken.
 * Connecting turns on the hat's particles and trail, and disconnecting turns them off. A parent
 * HatSystem, if any, has its respawn countdown started or stopped on release and detach.
 */
using DG.Tweening;
using UnityEngine;

public class WearableAttachment : Attachment
{
    [SerializeField]
    private AttachPreConnector _preConnector;
    private HatTypeSettings _typeSettings;
    private ParticleSystem _particles;
    private TrailRenderer _trailRenderer;
    private NPCWearable _npcConnection;
    private bool _claimedByNPC;

    public ParticleSystem HatParticleSystem
    {
        set { _particles = value; }
    }

    public NPCWearable NPCConnection
    {
        get { return _npcConnection; }
    }

    public TrailRenderer HatTrailRenderer
    {
        set { _trailRenderer = value; }
    }

    public HatTypeSettings TypeSettings
    {
        get { return _typeSettings; }
        set { _typeSettings = value; }
    }

    public bool ClaimedByNPC
    {
        get { return _claimedByNPC; }
        set { _claimedByNPC = value; }
    }

    public void SetupNPCConnection(NPCWearable npcConnection)
    {
        _npcConnection = npcConnection;
    }

    public override bool CanAdd(Attachment otherAttachment, AttachmentPoint point)
    {
        if (_npcConnection != null)
        {
            _npcConnection.WearableChecked();
        }

        // point must not be null here; compatibility compares the incoming attachment's type with
        // the point's allowed connections.
        if (CheckAttachmentsCompatible(otherAttachment.TypeSelf, point.AllowedConnections))
        {
            return true;
        }

        return false;
    }

    public override void DoAdd(Attachment otherAttachment, AttachmentPoint point)
    {
        // An occupied point is freed first by disconnecting its current attachment, so each point
        // holds one attachment.
        if (_connectedToMe.ContainsKey(point))
        {
            _connectedToMe[point].DisconnectFromAttachment();
            _connectedToMe[point] = otherAttachment;
        }
        else
        {
            _connectedToMe.Add(point, otherAttachment);
        }

        otherAttachment.ConnectToAttachment(point);

        if (_npcConnection != null)
        {
            // The link is told which hat arrived; it gets null if the added attachment is not a
            // WearableAttachment.
            _npcConnection.WearableGiven(otherAttachment as WearableAttachment, this);
        }
    }

    public override void AttachmentDisconnectsFromMe(AttachmentPoint point)
    {
        base.AttachmentDisconnectsFromMe(point);
        
        if (_npcConnection != null)
        {
            _npcConnection.WearableTaken();
        }
    }

    public override void ConnectToAttachment(AttachmentPoint attachmentPoint, bool forceSnap = true, bool worldPosScaleStays = true)
    {
        // Hats connect with worldPosScaleStays forced to false, whatever the caller passes.
        base.ConnectToAttachment(attachmentPoint, forceSnap, false);
        
        _attachPointsSelf.transform.localRotation = Quaternion.identity;
        
        if (_particles != null)
        {
            _particles.Play();
        }
        
        if (_trailRenderer != null)
        {
            _trailRenderer.enabled = true;
        }
    }

    public override void DisconnectFromAttachment(bool grabbed = false)
    {
        base.DisconnectFromAttachment(grabbed);

        // Pending tweens are completed first, then the hat scales back to one over a second.
        DOTween.Kill(this, true);
        transform.DOScale(Vector3.one, 1f).SetEase(Ease.InOutBack).SetId(this);
        
        if (GetComponentInParent<HatSystem>() != null)
        {
            GetComponentInParent<HatSystem>().StopRespawnCountDown();
        }
        
        if (_particles != null)
        {
            _particles.Stop();
        }
        
        if (_trailRenderer != null)
        {
            _trailRenderer.enabled = false;
        }
    }

    public override void HasBeenReleased(bool releasedOnActivity)
    {
        // A hat dropped away from an activity that has a pre-connector starts the parent
        // HatSystem's respawn countdown; any other release stops it.
        if (!releasedOnActivity && _preConnector != null)
        {
            if (GetComponentInParent<HatSystem>() != null)
            {
                GetComponentInParent<HatSystem>().StartRespawnCountdown(true);
            }

            return;
        }
        
        if (GetComponentInParent<HatSystem>() != null)
        {
            GetComponentInParent<HatSystem>().StopRespawnCountDown();
        }
    }
}
