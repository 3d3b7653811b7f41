/*
 * Base class for objects that snap onto each other. Each has one self point it hangs from and a
 * list of points that others can connect to. On connecting, the child stores its parent and the
 * point, marks the point Claimed, and reparents its transforms under that point; the parent's
 * DoAdd override records the child in _connectedToMe. Setup must run first, because it gives each
 * point its owner and records the local pose that RestoreLocal returns to on disconnect. Grabbing
 * disconnects the attachment, and releasing it asks DataManager for the closest point in view,
 * connecting there when that owner's CanAdd agrees.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Attachment : MonoBehaviour
{
	public Action<AttachmentPoint> OnConnectToAttachment = null;
	public Action OnDisconnectFromAttachment = null;

	[SerializeField]
	protected Transform _topTranform = null;
	
	[SerializeField]
	[Header("Connection Types")]
	private AttachmentType[] _typeSelf = null;

	[SerializeField]
	[Header("Connection Points")]
	protected AttachmentPointSelf _attachPointsSelf = null;
	[SerializeField]
	protected List<AttachmentPoint> _attachPointsForOthers = null;	

	//Connection placeholders
	protected Attachment _connectedTo = null;//
	protected AttachmentPoint _connectedToPoint = null;//
	/// <summary>
	/// Keyed by this attachment's own point, so each point holds at most one child; Dictionary.Add
	/// throws on a duplicate key.
	/// </summary>
	protected Dictionary<AttachmentPoint, Attachment> _connectedToMe = new Dictionary<AttachmentPoint, Attachment>();//

	/// <summary>
	/// When false, IsGrabbable refuses whatever the connections are; AttachPreConnector clears it
	/// during its jump.
	/// </summary>
	private bool _allowGrab = true;
	private bool _grabbed = false;

	//Access
	public AttachmentType[] TypeSelf { get { return _typeSelf; } }
	public AttachmentPointSelf AttachPointSelf { get { return _attachPointsSelf; } }
	public List<AttachmentPoint> AttachPointsOthers { get { return _attachPointsForOthers; } }
	public AttachmentPoint ConnectedToPoint { get { return _connectedToPoint; } }
	public Attachment ConnectedTo { get { return _connectedTo; } }
	public Transform TopTranform { get { return _topTranform; } }
	public bool AllowGrab { get { return _allowGrab; } set { _allowGrab = value; } }
	public Interactable Interactable { get; set; }

	//--------------------------------------------------------------------------
	private void Awake()
	{
		DataManager.Instance.Attachments.Add(this);
	}

	//--------------------------------------------------------------------------
	public virtual void Setup()
	{
		//Attachment points
		if(_attachPointsSelf != null)
		{
			_attachPointsSelf.Setup(this);
		}
		for(int i=0; i<_attachPointsForOthers.Count; i++)
		{
			if(_attachPointsForOthers[i] != null)
			{				
				_attachPointsForOthers[i].Setup(this);
			}
			else
			{
				// Null entries are logged and skipped, and setup continues for the remaining
				// points.
				Debug.LogWarning("Null found for attachPoint: "+_attachPointsForOthers[i], this.gameObject);
			}
		}
	}

	//--------------------------------------------------------------------------
	public virtual bool CanAdd(Attachment at, AttachmentPoint point)
	{
		// The base class accepts every request; subclasses narrow it.
		return true;
	}

	//--------------------------------------------------------------------------
	public virtual void DoAdd(Attachment at, AttachmentPoint point)
	{

	}

	//--------------------------------------------------------------------------
	public virtual void HasBeenReleased(bool releasedOnActivity)
	{

	}

	//--------------------------------------------------------------------------
	public virtual void HasBeenReleased(Vector3 groundPosition, Vector3 waterPosition, bool aboveWater)
	{

	}

	//--------------------------------------------------------------------------
	public virtual void ConnectToAttachment(AttachmentPoint attachmentPoint, bool forceSnap = true, bool worldPosScaleStays = true)
	{
		// Detaches from any previous parent and restores the self point's local pose first, so the
		// new parenting starts from a known layout.
		ResetParenting();

		_connectedToPoint = attachmentPoint;
		_connectedToPoint.Claimed = true;
		_connectedTo = attachmentPoint.Attachment;
		// Order matters here. The self point goes under the target point first, then the top
		// transform goes under the self point, which inverts the usual hierarchy so the object
		// hangs from its self point. Passing true keeps the current world pose until forceSnap
		// zeroes the position.
		_attachPointsSelf.transform.SetParent(_connectedToPoint.transform, true);
		_topTranform.SetParent(_attachPointsSelf.transform, true);

		if(worldPosScaleStays == false)
		{
			_attachPointsSelf.transform.localScale = Vector3.one;
		}
		if(forceSnap == true)
		{
			// Snapping zeroes only the position; the rotation keeps its world orientation.
			_attachPointsSelf.transform.localPosition = Vector3.zero;
		}

		if(this.OnConnectToAttachment != null)
		{            
			this.OnConnectToAttachment(attachmentPoint);
		}
	}

	//--------------------------------------------------------------------------
	public virtual void AttachmentDisconnectsFromMe(AttachmentPoint point)
	{
		if(_connectedToMe.ContainsKey(point))
		{
			// Points that are not in the map are skipped, so a second call for the same point does
			// nothing.
			point.Claimed = false;
			_connectedToMe.Remove(point);
		}
	}

	//--------------------------------------------------------------------------
	public virtual void DisconnectFromAttachment(bool grabbed = false)
	{
		// DoReset tells the old parent to release its point before the disconnect callback fires,
		// so listeners see the fully detached state.
		DoReset();

		if(this.OnDisconnectFromAttachment != null)
		{	
			this.OnDisconnectFromAttachment();
		}
	}

	//--------------------------------------------------------------------------
	public void DisconnectAllAttachments()
	{
		// The children are copied out first because each DisconnectFromAttachment calls back into
		// AttachmentDisconnectsFromMe, which removes entries from _connectedToMe while the loop
		// would still be iterating it.
		List<Attachment> toDisconnect = new List<Attachment>();
		foreach(var item in _connectedToMe.Keys)
		{
			toDisconnect.Add(_connectedToMe[item]);
		}
		for(int i=0; i<toDisconnect.Count; i++)
		{
			toDisconnect[i].DisconnectFromAttachment(false);
		}
	}

	//--------------------------------------------------------------------------
	public virtual bool IsGrabbable()
	{
		if(!_allowGrab)
		{
			return false;
		}

		// An attachment that has children, or any claimed point, can't be picked up, so only the
		// ends of a connection chain are grabbable.
		if(_connectedToMe.Count > 0)
		{
			return false;
		}
		for(int i=0; i<_attachPointsForOthers.Count; i++)
		{
			if(_attachPointsForOthers[i].Claimed)
			{
				return false;
			}
		}
		return true;
	}

	//--------------------------------------------------------------------------
	public void GotGrabbed()
	{
		_grabbed = true;
		DisconnectFromAttachment(true);
	}

	//--------------------------------------------------------------------------
	public bool WasReleasedOnActivity()
	{
		_grabbed = false;

		// A null result means no point is in view, and the release fails.
		AttachmentPoint point = DataManager.Instance.GetClosestAttachmentPointInView(this);
		if(point == null)
		{
			return false;
		}

		//Is the point area free to connect to?
		if(point.Attachment.CanAdd(this, point))
		{
			point.Attachment.DoAdd(this, point);
			return true;
		}

		return false;			
	}

	//--------------------------------------------------------------------------
	private void ResetParenting()
	{
		// Puts the top transform back under the game container and the self point back under the
		// top transform, undoing the inverted hierarchy that ConnectToAttachment builds.
		_topTranform.SetParent(GameController.Instance.GameContainer.transform, true);
		_attachPointsSelf.transform.SetParent(_topTranform);
		_attachPointsSelf.RestoreLocal();
	}

	//--------------------------------------------------------------------------
	private void DoReset()
	{
		ResetParenting();
		if(_connectedTo != null)
		{
			_connectedTo.AttachmentDisconnectsFromMe(_connectedToPoint);
		}
		_connectedTo = null;
		_connectedToPoint = null;
		// When reached through grabbing this is normally already empty, since IsGrabbable rejects
		// attachments that have children.
		_connectedToMe.Clear();
	}

	//-----------------------------------------------------
	public AttachmentPoint GetAvailablePoint(Attachment otherAttachment, bool checkReservations)
	{
		// Returns the first free point in list order, not the nearest. A point qualifies when it
		// is unclaimed, absent from _connectedToMe, and type-compatible with otherAttachment, or
		// any point when otherAttachment is null. With checkReservations it must also not be
		// reserved for an NPC. Example: for points [claimed, free but NPCReserved, free], true
		// yields the third point and false yields the second.
		for(int i=0; i<_attachPointsForOthers.Count; i++)
		{
			AttachmentPoint point = _attachPointsForOthers[i];
			if(!point.Claimed && !_connectedToMe.ContainsKey(point))
			{
				if(otherAttachment == null || CheckAttachmentsCompatible(otherAttachment.TypeSelf, point.AllowedConnections))
				{
					if(checkReservations)
					{
						if(_attachPointsForOthers[i].NPCReserved == false)
						{
							return _attachPointsForOthers[i];
						}
					}
					else
					{
						return _attachPointsForOthers[i];
					}
				}
			}
		}
		return null;
	}

	//-----------------------------------------------------
	public static bool CheckAttachmentsCompatible(AttachmentType[] typesA, AttachmentType[] typesB)
	{
		// True when the arrays share at least one type; an empty typesA always gives false.
		for(int i=0; i<typesA.Length; i++)
		{
			if(typesB.Contains(typesA[i]))
			{
				return true;
			}
		}
		return false;
	}

	//-----------------------------------------------------
	protected bool StandardCanAddCheck(Attachment otherAttachment, AttachmentPoint point)
	{
		//If attachment point isn't claimed and other object allowed to connect
		return point.Claimed == false && CheckAttachmentsCompatible(otherAttachment.TypeSelf, point.AllowedConnections);
	}

	public virtual bool IsNPC()
	{
		return false;
	}

	public bool IsGrabbed()
	{
		return _grabbed;
	}
}
