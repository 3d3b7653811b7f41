/*
 * Places the island. StartPlacement raises OnPlacementStart and the start event, then each frame
 * looks for a valid position along the ray through the screen centre: on the tracked ARCore planes
 * in an AR session, otherwise on a level ground _gyroGroundDepth below the camera. It starts out
 * lost, and raises the found and lost events when that changes. The confirm event sets the anchor
 * at the position, hands it to the ARLayer, and raises OnPlacementStop and the stop event. A
 * position kept from an earlier island scene (ARSessionHandler.PlacedPosition) is placed at once.
 * StopPlacement stops looking. The ARLayer's plane handler shows the detected planes while placing.
 * Once placed, each frame brings the ARLayer up to the anchor and the player's moves of the island.
 */
using System;
using System.Collections.Generic;
using GoogleARCore;
using UnityEngine;

public class ARPlacement : MonoBehaviour
{
	#region Inspector Variables

	[SerializeField]
	private PlacementThumbnailPrefab _placementThumbnailPrefab = null;
	[SerializeField, Tooltip("Height of the camera above the ground in a gyro session.")]
	private float _gyroGroundDepth = 1.5f;

	[Header("Raise Events")]
	[SerializeField]
	private UIEvent _arPlacementStart = null;
	[SerializeField]
	private UIEvent _arPlacementStop = null;
	[SerializeField]
	private UIEvent _arValidPositionFound = null;
	[SerializeField]
	private UIEvent _arValidPositionLost = null;

	[Header("Listen Events")]
	[SerializeField]
	private UIEvent _arPositionConfirm = null;

	#endregion

	public event Action OnPlacementStart;
	public event Action OnPlacementStop;

	public PlacementThumbnailPrefab PlacementThumbnailPrefab { get { return _placementThumbnailPrefab; } }

	private bool _placing;
	private bool _hasValidPosition;
	private Vector3 _validPosition;
	private Transform _anchor;
	private List<TrackedPlane> _planes = new List<TrackedPlane>();

	#region Unity Methods

	private void Awake ()
	{
		_arPositionConfirm.AddAction(OnARPositionConfirm, this);
	}

	private void OnDestroy ()
	{
		_arPositionConfirm.RemoveAction(OnARPositionConfirm);

		if (_anchor)
			Destroy(_anchor.gameObject);

		OnPlacementStart = null;
		OnPlacementStop = null;
	}

	private void Update ()
	{
		if (!_placing)
		{
			if (_anchor)
				MonoSingleton<AppController>.Instance.ArLayer.ForceUpdate();
			return;
		}

		if (ARSessionHandler.PlacedPosition.HasValue)
		{
			Place(ARSessionHandler.PlacedPosition.Value);
			return;
		}

		Vector3 position;
		bool found = FindValidPosition(out position);

		if (found)
			_validPosition = position;

		if (found != _hasValidPosition)
		{
			_hasValidPosition = found;
			Raise(found ? _arValidPositionFound : _arValidPositionLost);
		}
	}

	#endregion

	#region Placement Methods

	public void StartPlacement ()
	{
		_placing = true;
		_hasValidPosition = false;
		MonoSingleton<AppController>.Instance.ArLayer.PlaneHandler.StartPlaneTracking();

		if (OnPlacementStart != null)
			OnPlacementStart();

		Raise(_arPlacementStart);
		Raise(_arValidPositionLost);
	}

	public void StopPlacement ()
	{
		_placing = false;
		MonoSingleton<AppController>.Instance.ArLayer.PlaneHandler.StopPlaneTracking();
	}

	private bool FindValidPosition (out Vector3 position)
	{
		Ray ray = Camera.main.ScreenPointToRay(new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, 0f));

		if (ARSessionHandler.CurrentSession == ARSessionType.ARSession)
			return RaycastPlanes(ray, out position);

		Plane ground = new Plane(Vector3.up, Camera.main.transform.position + Vector3.down * _gyroGroundDepth);
		float enter;
		bool hit = ground.Raycast(ray, out enter);
		position = ray.GetPoint(enter);
		return hit;
	}

	private bool RaycastPlanes (Ray ray, out Vector3 position)
	{
		position = Vector3.zero;
		float closest = float.MaxValue;

		Session.GetTrackables(_planes, TrackableQueryFilter.All);
		for (int i = 0; i < _planes.Count; i++)
		{
			Pose pose = _planes[i].CenterPose;
			Plane plane = new Plane(pose.rotation * Vector3.up, pose.position);
			float enter;
			if (!plane.Raycast(ray, out enter) || enter >= closest)
				continue;

			// The hit must lie within the plane's extents.
			Vector3 point = ray.GetPoint(enter);
			Vector3 local = Quaternion.Inverse(pose.rotation) * (point - pose.position);
			if (Mathf.Abs(local.x) <= _planes[i].ExtentX * 0.5f && Mathf.Abs(local.z) <= _planes[i].ExtentZ * 0.5f)
			{
				closest = enter;
				position = point;
			}
		}

		return closest < float.MaxValue;
	}

	private void OnARPositionConfirm (UIEventRaiseData data)
	{
		if (_placing && _hasValidPosition)
			Place(_validPosition);
	}

	private void Place (Vector3 position)
	{
		if (!_anchor)
			_anchor = new GameObject("ARPlacement Anchor").transform;

		_anchor.position = position;
		ARSessionHandler.PlacedPosition = position;

		// SetupGameMode does not read the session handler.
		ARLayer arLayer = MonoSingleton<AppController>.Instance.ArLayer;
		arLayer.SetupGameMode(_anchor, null);
		arLayer.FixStartingOrientation();

		StopPlacement();

		if (OnPlacementStop != null)
			OnPlacementStop();

		Raise(_arPlacementStop);
	}

	private void Raise (UIEvent uiEvent)
	{
		if (uiEvent)
			uiEvent.Raise(this);
	}

	#endregion
}
