/*
 * Links a child attachment to a fixed parent point and, when Run is called, connects them. The
 * connection happens either at once through the parent attachment's DoAdd, or after a jump tween
 * that carries the child's top transform onto the parent point. Each instance registers itself
 * with DataManager in Awake, so whatever runs the connectors later can reach them through that
 * list.
 */
using DG.Tweening;
using UnityEngine;

public class AttachPreConnector : MonoBehaviour
{
	[SerializeField]
	private AttachmentPointSelf _attachmentPointChild = null;
	[SerializeField]
	private AttachmentPoint _attachmentPointParent = null;
	[SerializeField]
	private int _round = 0;
	public int Round
	{
		get { return _round; }
	}

	//-----------------------------------------------------
	private void OnValidate()
	{
		if(_attachmentPointParent != null)
		{
			// Editor placement only: keeps the connector two units above the parent point whenever
			// inspector values change.
			transform.position = _attachmentPointParent.transform.position + Vector3.up * 2;
		}
	}

	//-----------------------------------------------------
	private void Awake()
	{
		DataManager.Instance.AttachPreConnectors.Add(this);
	}

	//-----------------------------------------------------
	public void Run(bool instant = true)
	{
		if(_attachmentPointParent == null)
		{
			return;
		}

		if(_attachmentPointParent.Attachment != null)
		{
			if(instant)
			{
				_attachmentPointParent.Attachment.DoAdd(_attachmentPointChild.Attachment, _attachmentPointParent);
			}
			else
			{                
				// Grabbing is blocked during the jump and set back to its prior value when the
				// tween completes, so the child can't be pulled away mid-flight.
				bool storeGrab = _attachmentPointChild.Attachment.AllowGrab;
				_attachmentPointChild.Attachment.AllowGrab = false;

				float dist = Vector3.Distance(_attachmentPointParent.transform.position, _attachmentPointChild.transform.position);
				// Jump time grows with distance, clamped by Lerp: 0 units gives 0.6 s, 25 units
				// gives 1.1 s, and 50 or more units gives 1.6 s.
				float jumpTime = Mathf.Lerp(0.6f, 1.6f, dist/50);
				_attachmentPointChild.Attachment.TopTranform.DOJump(_attachmentPointParent.transform.position, 2f, 1, jumpTime).OnComplete(() =>
				{
					_attachmentPointChild.Attachment.AllowGrab = storeGrab;
					// The instant call performs the actual DoAdd once the child has landed.
					Run(true);
				});
			}
		}
	}

	//-----------------------------------------------------
	private void OnDrawGizmos()
	{
		if(_attachmentPointChild == null || _attachmentPointParent == null)
		{
			return;
		}

		Gizmos.color = new Color(0, 0, 1, 0.75f);
		Gizmos.DrawLine(_attachmentPointChild.transform.position, _attachmentPointParent.transform.position);
	}
}
