/*
 * Shows preview markers on attachment points near a held attachment, drawn from a fixed pool.
 * Awake creates five previews under a pool group. Each call of ShowClosestAttachmentPointsAround
 * assigns pooled previews to newly nearby points, keeps previews on points that are still near,
 * pools the rest and highlights the preview on the point chosen as closest in view. Two
 * dictionaries map points to previews and back; pooling sets their entries to null instead of
 * removing them. A pooled preview shrinks away and only rejoins the pool list when its shrink
 * finishes.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;

using UnityEngine;
using UnityEngine.Assertions;

public class ObjectGrabPreviews : MonoBehaviour
{
	#region PRIVATE_VARIABLES
	[SerializeField]
	private AttachmentPointPreview _previewPrefab = null;

	[SerializeField]
	private Transform _poolGroupTransform = null;

	[SerializeField]
	private Color _ringNormal = new Color(0.30078125f, 0.828125f, 0.578125f, 0.78125f);

	[SerializeField]
	private Color _ringHighlighted = new Color(1f, 1f, 1f, 0.78125f);

	[SerializeField]
	private Color _arrowNormal = new Color(0.30078125f, 0.828125f, 0.578125f, 1f);

	[SerializeField]
	private Color _arrowHighlighted = new Color(1f, 1f, 1f, 1f);

	[SerializeField]
	private float _previewRange = 10f;

	/// <summary>
	/// Pool size is fixed here, so at most five points show a preview at once; further nearby
	/// points get none until a preview is freed.
	/// </summary>
	private int _maxPreviews = 5;

	private List<AttachmentPointPreview> _assignedPreviews = null;

	private List<AttachmentPointPreview> _previewsPool = null;

	private Dictionary<AttachmentPoint, AttachmentPointPreview> _assignedPointsDict = null;

	private Dictionary<AttachmentPointPreview, AttachmentPoint> _assignedPreviewsDict = null;
	#endregion

	#region LIFECYCLE
	private void Awake()
	{
		_assignedPreviews = new List<AttachmentPointPreview>();
		_previewsPool = new List<AttachmentPointPreview>();
		_assignedPointsDict = new Dictionary<AttachmentPoint, AttachmentPointPreview>();
		_assignedPreviewsDict = new Dictionary<AttachmentPointPreview, AttachmentPoint>();

		// Without an assigned group, one is created as a child at zero local position and
		// rotation.
		if (_poolGroupTransform == null)
		{
			_poolGroupTransform = new GameObject("PreviewPoolGroup").transform;
			_poolGroupTransform.transform.parent = transform;
			_poolGroupTransform.localPosition = _poolGroupTransform.localEulerAngles = Vector3.zero;
		}

		// Both color pairs are built once and shared by every preview.
		Color2 ringColors = new Color2(_ringHighlighted, _ringNormal);
		Color2 arrowColors = new Color2(_arrowHighlighted, _arrowNormal);

		for (int i = 0; i < _maxPreviews; i++)
		{
			AttachmentPointPreview preview = Instantiate(_previewPrefab, _poolGroupTransform);
			// D2 pads the index to two digits, e.g. index 3 gets the suffix _03.
			preview.gameObject.name = _previewPrefab.gameObject.name + "_" + i.ToString("D2");
			preview.gameObject.SetActive(false);
			preview.Setup(ringColors, arrowColors);

			_previewsPool.Add(preview);
		}
	}
	#endregion

	#region PUBLIC_FUNCTIONS
	public void ShowClosestAttachmentPointsAround(Attachment attachment)
	{
		AttachmentPoint[] closestPoints = MonoSingleton<DataManager>.Instance.GetClosestAttachmentsAround(attachment, _previewRange);

		if (closestPoints.Length > 0)
		{
			List<AttachmentPointPreview> newAssignedPreviews = new List<AttachmentPointPreview>();

			for (int i = 0; i < closestPoints.Length; i++)
			{
				AttachmentPoint point = closestPoints[i];
				// A point counts as unassigned when it has no entry or when PoolPreview nulled its
				// entry.
				if (!_assignedPointsDict.ContainsKey(point) || _assignedPointsDict[point] == null)
				{
					if (_previewsPool.Count > 0)
					{
						newAssignedPreviews.Add(AssignPreview(point));
					}
				}
				else
				{
					newAssignedPreviews.Add(_assignedPointsDict[point]);
				}
			}

			// Uses the list after this call's new assignments, so previews added here are checked
			// and highlighted too.
			if (_assignedPreviews.Count > 0)
			{
				AttachmentPoint hightlightPoint = MonoSingleton<DataManager>.Instance.GetClosestAttachmentPointInView(attachment);
				AttachmentPointPreview highlightPreview = (hightlightPoint != null && _assignedPointsDict.ContainsKey(hightlightPoint)) ? _assignedPointsDict[hightlightPoint] : null;

				foreach (AttachmentPointPreview assignedPreview in _assignedPreviews.ToArray())
				{
					// Previews whose points left the nearby set are pooled; the rest are
					// highlighted only if they sit on the closest point in view.
					if (!newAssignedPreviews.Contains(assignedPreview))
					{
						PoolPreview(assignedPreview);
					}
					else
					{
						assignedPreview.Highlight(assignedPreview == highlightPreview, true);
					}
				}
			}
		}
		else if (_assignedPreviews.Count > 0)
		{
			// With no point nearby, every assigned preview is pooled.
			ResetPreviews();
		}
	}
	#endregion

	#region PRIVATE_FUNCTIONS
	private AttachmentPointPreview AssignPreview(AttachmentPoint point)
	{
		if (_previewsPool.Count == 0)
		{
			return null;
		}

		AttachmentPointPreview p = _previewsPool[0];

		// REMOVE FROM POOL
		_previewsPool.RemoveAt(0);

		// ADD TO ASSIGNED PREVIEWS
		_assignedPreviews.Add(p);
		_assignedPointsDict[point] = p;
		_assignedPreviewsDict[p] = point;

		// PREPARE TRANSFORM
		Transform t = p.transform;

		// Killing with completion finishes any tween left on the transform before it is reparented
		// and grown from zero.
		DOTween.Kill(t, true);
		t.parent = point.transform;
		t.localPosition = point.PreviewOffset;
		// Zero scale is the start of the 0.25-second OutBack grow below.
		t.localScale = t.localEulerAngles = Vector3.zero;

		p.gameObject.SetActive(true);

		// STATE ANIMATION
		t.DOScale(1.0f, 0.25f)
		 .SetEase(Ease.OutBack)
		 .SetId(t);

		return p;
	}

	private void PoolPreview(AttachmentPointPreview p)
	{
		Assert.IsTrue(_assignedPointsDict.ContainsValue(p) && _assignedPreviewsDict.ContainsKey(p));

		// REMOVE FROM ASSIGNED PREVIEWS
		_assignedPointsDict[_assignedPreviewsDict[p]] = null;
		_assignedPreviewsDict[p] = null;
		_assignedPreviews.Remove(p);

		p.Highlight(false, false);

		// PREPARE TRANSFORM
		Transform t = p.transform;

		// Killing without completion stops a grow tween where it is, and the shrink continues from
		// that scale. At speed 10, a shrink from scale 1 takes 0.1 seconds; until it ends, the
		// preview is in neither the assigned list nor the pool.
		DOTween.Kill(t);
		t.parent = _poolGroupTransform;

		// STATE ANIMATION
		t.DOScale(0.0f, 10f)
		 .SetSpeedBased(true)
		 .SetEase(Ease.InBack)
		 .OnComplete(() =>
		 {
			// ADD TO POOL
			_previewsPool.Add(p);
			t.gameObject.SetActive(false);
		 });
	}

	public void ResetPreviews()
	{
		AttachmentPointPreview[] values = _assignedPreviews.ToArray();

		foreach (AttachmentPointPreview p in values)
		{
			// Only previews that are active and still in the reverse map are pooled.
			if (p.gameObject.activeInHierarchy && _assignedPreviewsDict.ContainsKey(p))
			{
				PoolPreview(p);
			}
		}
	}
	#endregion
}
