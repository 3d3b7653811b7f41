using DG.Tweening;
using UnityEngine;

public class ActivityAttachment : Attachment
{
	[Header("ActivityAttachment")]
	protected IslandActivity _activity = null;

	//Access
	public IslandActivity Activity { get { return _activity; } }

	//--------------------------------------------------------------------------
	public void ActivitySetup(IslandActivity activity)
	{
		_activity = activity;
	}

	//--------------------------------------------------------------------------
	public bool Full(int reservationsCount)
	{
		int usedSpace = reservationsCount + _connectedToMe.Count;
		if(usedSpace >= _activity.Settings.MaxUserCount && usedSpace >= _attachPointsForOthers.Count)
		{
			return true;
		}
		return false;
	}

	//--------------------------------------------------------------------------
	public override bool CanAdd(Attachment otherAttachment, AttachmentPoint point)
	{
		//If hidden/removed state
		if(_activity.CurrentPhase == IslandActivity.Phase.Unavailable)
		{
			return false;
		}

		if(_connectedToMe.Count < _activity.Settings.MaxUserCount)
		{			
			//Check if activity allows this NPC
			if(otherAttachment.IsNPC())
			{
				IslandNPC npc = ((NPCAttachment)otherAttachment).NPC;
				if(!_activity.AllowsNPC(npc))
				{
					return false;
				}
			}

			//If no point info was given then find the position closest and use that
			if(point == null)
			{
				return (GetAvailablePoint(otherAttachment, false) != null);
			}
			//We have the exact point to connect to, determine if this can connect
			else
			{
				return StandardCanAddCheck(otherAttachment, point);
			}
		}
		return false;
	}

	//-----------------------------------------------------
	public override void DoAdd(Attachment otherAttachment, AttachmentPoint point)
	{
		if(otherAttachment.IsNPC())
		{
			_activity.DoAddNPC((otherAttachment as NPCAttachment).NPC, otherAttachment, point);
		}
		else
		{
			DoAddSnapControl(otherAttachment, point, true);
		}
	}

	//--------------------------------------------------------------------------
	public virtual void DoAddSnapControl(Attachment otherAttachment, AttachmentPoint point, bool forceSnap = true)
	{
		//No point matches feed
		if(point != null && _connectedToMe.ContainsKey(point) == false)
		{
			_connectedToMe.Add(point, otherAttachment);
			otherAttachment.ConnectToAttachment(point, forceSnap);
		}
		//Find a position that feed can join
		else
		{
			AttachmentPoint availablePoint = GetAvailablePoint(otherAttachment, false);
			_connectedToMe.Add(availablePoint, otherAttachment);
			otherAttachment.ConnectToAttachment(availablePoint, forceSnap);
		}
	}
}
