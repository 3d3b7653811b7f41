/*
 * Marks the point an attachment hangs from when it connects to another one. Setup records its
 * owner and authored local pose, and RestoreLocal puts it back to that pose when the attachment is
 * detached.
 */
using UnityEngine;

public class AttachmentPointSelf : MonoBehaviour
{
	private Attachment _attachment;
	public Attachment Attachment { get { return _attachment; } }

	private Vector3 _localPos;
	private Quaternion _localRot;

	//-----------------------------------------------------
	public void Setup(Attachment attachment)
	{
		_attachment = attachment;
		_localPos = transform.localPosition;
		_localRot = transform.localRotation;
	}

	//-----------------------------------------------------
	public void RestoreLocal()
	{
		transform.localPosition = _localPos;
		transform.localRotation = _localRot;
	}

	//-----------------------------------------------------
	private void OnDrawGizmosSelected()
	{
		Gizmos.DrawIcon(transform.position, "AttachmentPointSelf Icon.png", true);
	}
}
