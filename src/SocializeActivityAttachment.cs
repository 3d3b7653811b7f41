public class SocializeActivityAttachment : ActivityAttachment
{
    public override bool CanAdd(Attachment otherAttachment, AttachmentPoint point)
    {
        if (_activity.CurrentPhase == IslandActivity.Phase.Unavailable)
        {
            return false;
        }

        return StandardCanAddCheck(otherAttachment, point);
    }
    
    public override void DoAddSnapControl(Attachment otherAttachment, AttachmentPoint point, bool forceSnap)
    {
        _connectedToMe.Add(_attachPointsForOthers[0], otherAttachment);
        otherAttachment.ConnectToAttachment(_attachPointsForOthers[0], forceSnap);
    }
}
