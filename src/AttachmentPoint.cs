/*
 * Marks a spot on an attachment where another attachment can connect. It holds the allowed types,
 * a connection radius, and the Claimed and NPCReserved flags that Attachment reads when choosing
 * or validating a point. Setup stores the owner and the authored local pose so that RestoreLocal
 * can return the point to it after its parent changes.
 */
using UnityEngine;


public class AttachmentPoint : MonoBehaviour
{
	[HideInInspector]
	public bool Claimed = false;

	[HideInInspector]
	public bool NPCReserved = false;

	//Reference
	private Attachment _attachment;
	public Attachment Attachment { get { return _attachment; } }

	[SerializeField]
	private AttachmentType[] _allowedConnections = null;

	[SerializeField]
	private Vector3 _previewOffset = Vector3.zero;
	public Vector3 PreviewOffset { get { return _previewOffset; } }

	//Grabbing
	[SerializeField]
	private bool _grabSearchable = true;
	public bool GrabSearchable { get { return _grabSearchable; } }

	//What this point can connect to
	public AttachmentType[] AllowedConnections { get { return _allowedConnections; } }

	//Connection
	[SerializeField]
	private float _radius = 0.8f;
	public float Radius { get { return _radius; } }
	[SerializeField]
	private bool _npcSitting = true;
	public bool NPCSitting { get { return _npcSitting; } }

	private SphereCollider _collider;
	private Vector3 _localPos;
	private Quaternion _localRot;

	//-----------------------------------------------------
	public void Setup(Attachment attachment)
	{
		_attachment = attachment;
		_localPos = transform.localPosition;
		_localRot = transform.localRotation;
	}

	public void OverrideRadius(float value)
	{
		_radius = value;
	}

	//-----------------------------------------------------
	public void SetAttachment(Attachment value)
	{
		// Changes the owner without recapturing the local pose stored by Setup.
		_attachment = value;
	}

	//-----------------------------------------------------
	public void RestoreLocal()
	{
		// Restores the pose captured in Setup, so Setup must have run first for this to return the
		// authored layout.
		transform.localPosition = _localPos;
		transform.localRotation = _localRot;
	}

	//-----------------------------------------------------
	private void OnDrawGizmos()
	{
		Gizmos.DrawIcon(transform.position, "AttachmentPoint Icon.png", true);
	}

	// Display the connection radius when selected
	void OnDrawGizmosSelected()
	{
		Gizmos.color = new Color(1, 0, 0, 0.1f);
		Gizmos.DrawWireSphere (transform.position, _radius);
	}
}
