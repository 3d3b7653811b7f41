/*
 * Holds shared lists of attachments, interactables, NPCs and activities that other classes, such
 * as ActivityManager, read. It also answers spatial queries: a physics overlap for lookable
 * colliders into a reusable buffer, the attachment point the camera is aimed at, and free
 * attachment points near an attachment sorted by distance. It can also filter interactables by
 * whether they are clickable or grabbable.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class DataManager : MonoSingleton<DataManager>
{
	/// <summary>
	/// Clickable and Grabbable ignore the other ability, the Only modes exclude it, Both needs
	/// both, Either needs at least one, and Neither needs none.
	/// </summary>
	public enum InteractableMode
	{
		Clickable,
		OnlyClickable,
		Grabbable,
		OnlyGrabbable,
		Both,
		Either,
		Neither
	}

	[SerializeField]
	private LayerMask _lookableMask;

	[SerializeField]
	private int _lookableLayerIndex;

	[HideInInspector]
	public int SearchAmount;

	[HideInInspector]
	public List<AttachPreConnector> AttachPreConnectors = new List<AttachPreConnector>();

	[HideInInspector]
	public List<Attachment> Attachments = new List<Attachment>();

	[HideInInspector]
	public List<Interactable> Interactables = new List<Interactable>();

	[HideInInspector]
	public List<IslandNPC> IslandNPCs = new List<IslandNPC>();

	[HideInInspector]
	public List<IslandActivity> Activities = new List<IslandActivity>();

	[HideInInspector]
	public List<GroupRelaxActivity> GroupRelaxActivities = new List<GroupRelaxActivity>();

	/// <summary>
	/// Reused by every SearchLookables call. Only the first SearchAmount entries are valid, and
	/// hits beyond 30 are dropped.
	/// </summary>
	[HideInInspector]
	public Collider[] SearchResults = new Collider[30];

	public int LookableLayerIndex => _lookableLayerIndex;

	public void SearchLookables(Vector3 pos, float radius)
	{
		// Trigger colliders are ignored.
		SearchAmount = Physics.OverlapSphereNonAlloc(pos, radius, SearchResults, _lookableMask.value, QueryTriggerInteraction.Ignore);
	}

	/// <summary>
	/// Considers unclaimed, grab-searchable, type-compatible points on other attachments. A point
	/// wins only if it is no farther along the camera's forward axis and no more off-centre than
	/// the current best. So the result can depend on list order when the two measures disagree.
	/// </summary>
	public AttachmentPoint GetClosestAttachmentPointInView(Attachment attachment)
	{
		AttachmentPoint result = null;
		// The 1e9 distance and the -1 dot, the lowest possible, let the first valid point pass
		// both checks.
		float closestSqrDistance = 1E+09f;
		float bestViewDot = -1f;
		float minDistance = 4f;
		float maxDistance = 40f;
		float distanceRange = maxDistance - minDistance;
		for (int i = 0; i < Attachments.Count; i++)
		{
			if (Attachments[i] == attachment)
			{
				continue;
			}
			for (int j = 0; j < Attachments[i].AttachPointsOthers.Count; j++)
			{
				AttachmentPoint attachmentPoint = Attachments[i].AttachPointsOthers[j];
				if (attachmentPoint.Claimed || !attachmentPoint.GrabSearchable)
				{
					continue;
				}
				if (!Attachment.CheckAttachmentsCompatible(attachment.TypeSelf, attachmentPoint.AllowedConnections))
				{
					continue;
				}
				Vector3 toPoint = attachmentPoint.transform.position - MonoSingleton<AppController>.Instance.ArLayer.UserCamera.transform.position;
				float viewDot = Vector3.Dot(MonoSingleton<AppController>.Instance.ArLayer.UserCamera.transform.forward, toPoint.normalized);
				Vector3 alongView = Vector3.Project(toPoint, MonoSingleton<AppController>.Instance.ArLayer.UserCamera.transform.forward);
				// The closest point on the camera's forward line to the attachment point. The
				// sphere test below therefore measures how far the view ray passes from the point.
				Vector3 pointOnView = MonoSingleton<AppController>.Instance.ArLayer.UserCamera.transform.position + alongView;
				if (alongView.sqrMagnitude > closestSqrDistance)
				{
					continue;
				}
				if (viewDot < bestViewDot)
				{
					continue;
				}
				// Scales the hit radius from 0.4 at 4 units or less to 1 at 40 or more. For
				// example, 22 units gives (22 - 4) / 36 = 0.5, so the scale is 0.7.
				float distanceFactor = (Mathf.Clamp(alongView.magnitude, minDistance, maxDistance) - minDistance) / distanceRange;
				float radiusScale = Mathf.Lerp(0.4f, 1f, distanceFactor);
				if (!PointInsideShpere(attachmentPoint.transform.position, attachmentPoint.Radius * radiusScale, pointOnView))
				{
					continue;
				}
				if (!attachmentPoint.Attachment.CanAdd(attachment, attachmentPoint))
				{
					continue;
				}
				result = attachmentPoint;
				closestSqrDistance = alongView.sqrMagnitude;
				bestViewDot = viewDot;
			}
		}
		return result;
	}

	/// <summary>
	/// Includes points exactly at maxRange. Returns an empty array when nothing qualifies.
	/// </summary>
	public AttachmentPoint[] GetClosestAttachmentsAround(Attachment attachment, float maxRange = 10f)
	{
		List<AttachmentPoint> inRange = new List<AttachmentPoint>();
		for (int i = 0; i < Attachments.Count; i++)
		{
			if (Attachments[i] == attachment)
			{
				continue;
			}
			for (int j = 0; j < Attachments[i].AttachPointsOthers.Count; j++)
			{
				AttachmentPoint attachmentPoint = Attachments[i].AttachPointsOthers[j];
				if (attachmentPoint.Claimed || !attachmentPoint.GrabSearchable)
				{
					continue;
				}
				if (!Attachment.CheckAttachmentsCompatible(attachment.TypeSelf, attachmentPoint.AllowedConnections))
				{
					continue;
				}
				float distance = Vector3.Distance(attachment.transform.position, attachmentPoint.transform.position);
				if (!(distance > maxRange) && attachmentPoint.Attachment.CanAdd(attachment, attachmentPoint))
				{
					inRange.Add(attachmentPoint);
				}
			}
		}
		// Sorted nearest first by distance from the attachment's own transform.
		inRange = inRange.OrderBy((AttachmentPoint x) => Vector3.Distance(attachment.transform.position, x.transform.position)).ToList();
		return inRange.ToArray();
	}

	private bool PointInsideShpere(Vector3 shpereCenter, float shpereRadius, Vector3 pointOnline)
	{
		// A point exactly on the sphere surface counts as outside.
		return Vector3.Distance(shpereCenter, pointOnline) < shpereRadius;
	}

	public Interactable[] GetInteractables(InteractableMode mode)
	{
		List<Interactable> matching = new List<Interactable>();
		for (int i = 0; i < Interactables.Count; i++)
		{
			if (CheckInteractableMode(Interactables[i], mode))
			{
				matching.Add(Interactables[i]);
			}
		}
		return matching.ToArray();
	}

	/// <summary>
	/// Unknown mode values return false.
	/// </summary>
	private bool CheckInteractableMode(Interactable i, InteractableMode mode)
	{
		bool clickable = i.IsClickable();
		bool grabbable = i.IsGrabbable();
		switch (mode)
		{
		case InteractableMode.Clickable:
			return clickable;
		case InteractableMode.OnlyClickable:
			if (clickable)
			{
				return !grabbable;
			}
			return false;
		case InteractableMode.Grabbable:
			return grabbable;
		case InteractableMode.OnlyGrabbable:
			if (!clickable)
			{
				return grabbable;
			}
			return false;
		case InteractableMode.Both:
			if (clickable)
			{
				return grabbable;
			}
			return false;
		case InteractableMode.Either:
			if (!clickable)
			{
				return grabbable;
			}
			return true;
		case InteractableMode.Neither:
			if (!clickable)
			{
				return !grabbable;
			}
			return false;
		default:
			return false;
		}
	}
}
