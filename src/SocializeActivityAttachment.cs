/// <summary>
/// Activity attachment that refuses everything while its activity is Unavailable. With no point
/// given, it needs any free point, and when adding it swaps a missing or occupied point for a free
/// one before connecting.
/// </summary>
public class SocializeActivityAttachment : ActivityAttachment
{
    public override bool CanAdd(Attachment otherAttachment, AttachmentPoint point)
    {
        if (_activity.CurrentPhase == IslandActivity.Phase.Unavailable)
        {
            return false;
        }

        return point == null ? GetAvailablePoint(otherAttachment, false) != null : StandardCanAddCheck(otherAttachment, point);
    }
    
    public override void DoAddSnapControl(Attachment otherAttachment, AttachmentPoint point, bool forceSnap)
    {
        if (point == null || _connectedToMe.ContainsKey(point)) point = GetAvailablePoint(otherAttachment, false);
        _connectedToMe.Add(point, otherAttachment);
        otherAttachment.ConnectToAttachment(point, forceSnap);
    }
}
