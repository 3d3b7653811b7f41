using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class DataManager : MonoSingleton<DataManager>
{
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

	[HideInInspector]
	public Collider[] SearchResults = new Collider[30];

	public int LookableLayerIndex => _lookableLayerIndex;

	public void SearchLookables(Vector3 pos, float radius)
	{
		SearchAmount = Physics.OverlapSphereNonAlloc(pos, radius, SearchResults, _lookableMask.value, QueryTriggerInteraction.Ignore);
	}

	public AttachmentPoint GetClosestAttachmentPointInView(Attachment attachment)
	{
		AttachmentPoint result = null;
		float num = 1E+09f;
		float num2 = -1f;
		float num3 = 4f;
		float num4 = 40f;
		float num5 = num4 - num3;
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
				Vector3 vector = attachmentPoint.transform.position - MonoSingleton<AppController>.Instance.ArLayer.UserCamera.transform.position;
				float num6 = Vector3.Dot(MonoSingleton<AppController>.Instance.ArLayer.UserCamera.transform.forward, vector.normalized);
				Vector3 vector2 = Vector3.Project(vector, MonoSingleton<AppController>.Instance.ArLayer.UserCamera.transform.forward);
				Vector3 vector3 = MonoSingleton<AppController>.Instance.ArLayer.UserCamera.transform.position + vector2;
				if (vector2.sqrMagnitude > num)
				{
					continue;
				}
				if (num6 < num2)
				{
					continue;
				}
				float num7 = (Mathf.Clamp(vector2.magnitude, num3, num4) - num3) / num5;
				float num8 = Mathf.Lerp(0.4f, 1f, num7);
				if (!PointInsideShpere(attachmentPoint.transform.position, attachmentPoint.Radius * num8, vector3))
				{
					continue;
				}
				if (!attachmentPoint.Attachment.CanAdd(attachment, attachmentPoint))
				{
					continue;
				}
				result = attachmentPoint;
				num = vector2.sqrMagnitude;
				num2 = num6;
			}
		}
		return result;
	}

	public AttachmentPoint[] GetClosestAttachmentsAround(Attachment attachment, float maxRange = 10f)
	{
		List<AttachmentPoint> list = new List<AttachmentPoint>();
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
				float num = Vector3.Distance(attachment.transform.position, attachmentPoint.transform.position);
				if (!(num > maxRange) && attachmentPoint.Attachment.CanAdd(attachment, attachmentPoint))
				{
					list.Add(attachmentPoint);
				}
			}
		}
		list = list.OrderBy((AttachmentPoint x) => Vector3.Distance(attachment.transform.position, x.transform.position)).ToList();
		return list.ToArray();
	}

	private bool PointInsideShpere(Vector3 shpereCenter, float shpereRadius, Vector3 pointOnline)
	{
		return Vector3.Distance(shpereCenter, pointOnline) < shpereRadius;
	}

	public Interactable[] GetInteractables(InteractableMode mode)
	{
		List<Interactable> list = new List<Interactable>();
		for (int i = 0; i < Interactables.Count; i++)
		{
			if (CheckInteractableMode(Interactables[i], mode))
			{
				list.Add(Interactables[i]);
			}
		}
		return list.ToArray();
	}

	private bool CheckInteractableMode(Interactable i, InteractableMode mode)
	{
		bool flag = i.IsClickable();
		bool flag2 = i.IsGrabbable();
		switch (mode)
		{
		case InteractableMode.Clickable:
			return flag;
		case InteractableMode.OnlyClickable:
			if (flag)
			{
				return !flag2;
			}
			return false;
		case InteractableMode.Grabbable:
			return flag2;
		case InteractableMode.OnlyGrabbable:
			if (!flag)
			{
				return flag2;
			}
			return false;
		case InteractableMode.Both:
			if (flag)
			{
				return flag2;
			}
			return false;
		case InteractableMode.Either:
			if (!flag)
			{
				return flag2;
			}
			return true;
		case InteractableMode.Neither:
			if (!flag)
			{
				return !flag2;
			}
			return false;
		default:
			return false;
		}
	}
}
