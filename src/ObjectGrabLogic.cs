/*
 * Lets the user select, pick up, carry and drop interactables through reticle grab, release and
 * tap events. While active and empty-handed, each LateUpdate scores every grabbable or clickable
 * interactable by how close it appears to the screen center. The selection only changes after a
 * short delay, and the chosen object is highlighted and sets the reticle state. Grab start takes
 * the selected object. While it is held, it follows the camera's aim ray over island or water,
 * bobs on a sine wave, turns toward its target and drives the UFO and the attachment previews.
 * Grab stop raises the pre-release event, releases the object onto land or water or lets it handle
 * its own release, then raises the post-release event.
 */
using System;
using System.Linq;
using DG.Tweening;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Assertions;

/// <summary>
/// Result of a raycast: whether something was hit, and the hit point when it was.
/// </summary>
[Serializable]
public struct RayCastResult
{
	public bool TargetHit;
	public Vector3 Point;

	public RayCastResult(bool targetHit, Vector3 point)
	{
		TargetHit = targetHit;
		Point = point;
	}
}

public class ObjectGrabLogic : MonoBehaviour
{
	#region PUBLIC_VARIABLES
	/// <summary>
	/// Raised on every grab stop before the held object is released, so listeners see its
	/// pre-release state; Interactable is null when nothing was held.
	/// </summary>
	public event EventHandler<ReleaseInteractableEventArgs> OnPreReleaseInteractable = null;
	/// <summary>
	/// Raised after the release has been applied, carrying the chosen release location type.
	/// </summary>
	public event EventHandler<ReleaseInteractableEventArgs> OnPostReleaseInteractable = null;
	#endregion

	#region PRIVATE_VARIABLES
	[SerializeField]
	private ObjectGrabPreviews _objectGrabPreviews = null;

	[SerializeField]
	private LooseInstanceARLayer _arController = null;

	[SerializeField]
	private RectTransform _rectUI = null;

	[SerializeField]
	private float _grabbedObjectSmooth = 22f;

	[Header("Grabbed item hovering")]
	[SerializeField]
	private float _hoverHeight = 1.0f;

	[SerializeField]
	private float _hoverSinAmplitude = 0.25f;

	[SerializeField]
	private float _hoverSinFrequency = 3.5f;

	[SerializeField]
	private float _grabbedObjectRotateSmooth = 3f;

	[SerializeField]
	private IslandReticleBehaviour _reticle = null;

	[Header("Grab")]
	[SerializeField]
	private Sprite _grabbedSprite = null;

	[SerializeField]
	private Sprite _activeSprite = null;

	[SerializeField]
	private RectTransform _debugGrabArea = null;

	[SerializeField]
	[Header("UFO")]
	private UFO _ufo = null;

	private Interactable _grabbedObject = null;

	/// <summary>
	/// Last point confirmed near the navmesh, used as the land drop point; it starts as the
	/// object's position at grab start.
	/// </summary>
	private Vector3 _legitGroundPosition = Vector3.zero;

	private Vector3 _legitWaterPosition = Vector3.zero;

	private Interactable _selectedObject = null;

	/// <summary>
	/// Starts true and keeps its last value when a frame's raycasts hit neither island nor water,
	/// so a release then uses the earlier classification.
	/// </summary>
	private bool _releasedAboveWater = true;

	private bool _active = false;

	/// <summary>
	/// Camera-to-object distance at grab start, used to place the object while the camera lock is
	/// on.
	/// </summary>
	private float _forcedDistance = 0.0f;

	private Vector3 _grabTargetPosition;

	private AttachmentPoint _closestAttachmentPoint = null;

	private bool _grabbedAttachment = false;

	private float _grabbedHighlightCheckTime = 0.0f;

	private float _holdSpaceBarTime = 0.0f;

	[Header("Raise Events")]
	[SerializeField]
	private GameEventGameObject _interactableHoverAction = null;

	[SerializeField]
	[Header("Listen Events")]
	private GameEvent _reticleGrabStartAction = null;

	[SerializeField]
	private GameEvent _reticleGrabStopAction = null;

	[SerializeField]
	private GameEvent _reticleTapAction = null;

	/// <summary>
	/// Selection that has survived the change delay; _prevChosenInteractable is the candidate
	/// currently being timed.
	/// </summary>
	private Interactable _finalInteractable = null;

	private Interactable _prevChosenInteractable = null;

	private float _changeDelay = 0.0f;

	private bool _grabCamLocked = false;
	#endregion

	#region LIFECYCLE
	private void Start()
	{
		_reticleGrabStartAction.AddAction(this, OnReticleGrabStart);
		_reticleGrabStopAction.AddAction(this, OnReticleGrabStop);
		_reticleTapAction.AddAction(this, OnReticleTap);
	}

	/// <summary>
	/// Clearing the events drops every subscriber, so none keep receiving calls from a destroyed
	/// object.
	/// </summary>
	private void OnDestroy()
	{
		OnPreReleaseInteractable = null;
		OnPostReleaseInteractable = null;

		_reticleGrabStartAction.RemoveAction(this, OnReticleGrabStart);
		_reticleGrabStopAction.RemoveAction(this, OnReticleGrabStop);
		_reticleTapAction.RemoveAction(this, OnReticleTap);
	}

	private void LateUpdate()
	{
		// The selection search only runs while nothing is held.
		if (_active)
		{
			if (_grabbedObject != null)
			{
				MoveGrabbedObject();

				if (_grabbedObject.Attachment != null)
				{
					_objectGrabPreviews.ShowClosestAttachmentPointsAround(_grabbedObject.Attachment);
				}
			}
			else
			{
				SearchAndHighlight();
			}
		}
	}
	#endregion

	#region PUBLIC_FUNCTIONS
	public void SetActive(bool value)
	{
		_active = value;
	}
	#endregion

	#region PRIVATE_FUNCTIONS
	private void SearchAndHighlight()
	{
		int count = MonoSingleton<DataManager>.Instance.Interactables.Count;

		// Reset
		for (int i = 0; i < count; i++)
		{
			MonoSingleton<DataManager>.Instance.Interactables[i].Highlight(false, false);
		}

		// Candidates whose screen distances differ by no more than this count as tied; at 1080
		// pixels wide it is 5.4.
		float threshholdScreenDist = 0.005f * Screen.width;
		float closestScreenDist = 1000000f;
		float closestDist = 1000000f;

		Interactable closestInteractable = null;
		Camera userCam = MonoSingleton<AppController>.Instance.ArLayer.SelectionCamera;

		Plane[] userCamPlanes = GeometryUtility.CalculateFrustumPlanes(userCam);

		for (int i = 0; i < count; i++)
		{
			Interactable inter = MonoSingleton<DataManager>.Instance.Interactables[i];
			if (!inter.IsGrabbable() && !inter.IsClickable())
			{
				continue;
			}

			if (inter.Renderer == null)
			{
				continue;
			}

			Bounds bounds = inter.Renderer.bounds;
			// Shrinking the box to 70% makes the frustum test and the closest-point search use a
			// tighter box than the full renderer bounds.
			bounds.size *= 0.7f;

			// A hit on the ray from the bounds center toward the selection camera means island
			// geometry lies in between, so the interactable is skipped.
			bool blocked = MonoSingleton<RaycastControl>.Instance.CheckIfAboveIsland(bounds.center, (MonoSingleton<AppController>.Instance.ArLayer.SelectionCamera.transform.position - bounds.center).normalized).TargetHit;

			if (blocked)
			{
				continue;
			}

			if (!GeometryUtility.TestPlanesAABB(userCamPlanes, bounds))
			{
				continue;
			}

			float distToCenter = Vector3.Distance(bounds.center, userCam.transform.position);
			// Point on the camera's forward axis at the same distance as the bounds center; the
			// box point nearest to it is what gets projected to the screen.
			Vector3 userHeading = userCam.transform.position + userCam.transform.forward * distToCenter;

			Vector3 closestPoint = bounds.ClosestPoint(userHeading);
			Vector3 screenPoint = MonoSingleton<AppController>.Instance.ArLayer.UserCamera.WorldToScreenPoint(closestPoint);

			// Moves the origin to the screen center at doubled scale: on a 1080x1920 screen, a
			// point at (540, 960) gives (0, 0) and one at (640, 960) gives (200, 0).
			Vector2 uiScreenPoint = new Vector2(screenPoint.x * 2f - Screen.width, screenPoint.y * 2f - Screen.height);
			float sceenDist = uiScreenPoint.magnitude;

			// A candidate wins outright if it is more than the threshold closer to the center;
			// within the threshold, the one with the smaller camera depth wins. Max keeps the
			// bound at zero, so once the best candidate is within the threshold of the center,
			// only the depth rule can replace it.
			if (sceenDist < Mathf.Max(closestScreenDist - threshholdScreenDist, 0f))
			{
				closestInteractable = inter;
				closestScreenDist = uiScreenPoint.magnitude;
				closestDist = screenPoint.z;
			}
			else if (Mathf.Abs(sceenDist - closestScreenDist) <= threshholdScreenDist && screenPoint.z < closestDist)
			{
				closestInteractable = inter;
				closestScreenDist = uiScreenPoint.magnitude;
				closestDist = screenPoint.z;
			}
		}

		// Losing every candidate clears the selection at once, while a switch to a different
		// object must wait.
		if (closestInteractable == null)
		{
			_finalInteractable = null;
			_prevChosenInteractable = null;
		}
		else if (closestInteractable != _finalInteractable)
		{
			// A new candidate restarts the timer. The same candidate must persist for more than
			// 0.08 seconds of accumulated frame time, e.g. 5 further frames at 60 fps (5 × 0.0167
			// ≈ 0.083).
			if (closestInteractable != _prevChosenInteractable)
			{
				_prevChosenInteractable = closestInteractable;
				_changeDelay = 0f;
			}
			else
			{
				_changeDelay += Time.deltaTime;
				if (_changeDelay > 0.08f)
				{
					_finalInteractable = closestInteractable;
					_prevChosenInteractable = closestInteractable;
					_changeDelay = 0f;
				}
			}
		}

		// Called every frame because the loop above cleared all highlights, so the selection must
		// be highlighted again each time.
		FoundSelection(_finalInteractable);

		if (_selectedObject != null && (_selectedObject.IsClickable() || _selectedObject.IsGrabbable()))
		{
			_reticle.SetState(IslandReticleBehaviour.State.CanInteract);
		}
		else
		{
			_reticle.SetState(IslandReticleBehaviour.State.Inactive);
		}
	}

	private void FoundSelection(Interactable grabable)
	{
		// The hover event is raised only when the selection changes, with null when it is cleared.
		if (_selectedObject != grabable && _interactableHoverAction)
		{
			_interactableHoverAction.Raise(this, grabable ? grabable.gameObject : null);
		}

		_selectedObject = grabable;

		if (_selectedObject)
		{
			_selectedObject.Highlight(true, false);
		}
	}

	private void MoveGrabbedObject()
	{
		Vector3 targetPosition = _grabTargetPosition;

		// While locked, the object is held straight ahead of the camera at its grab-time distance,
		// and neither the raycasts nor the UFO validity update run.
		if (_grabCamLocked)
		{
			targetPosition = MonoSingleton<AppController>.Instance.ArLayer.UserCamera.transform.position + MonoSingleton<AppController>.Instance.ArLayer.UserCamera.transform.forward * _forcedDistance;
		}
		else
		{
			// The island is tested before the water, so where both rays would hit, the release is
			// classified as land.
			RayCastResult rayCastResult = MonoSingleton<RaycastControl>.Instance.CheckIfAboveIsland(MonoSingleton<AppController>.Instance.ArLayer.UserCamera.transform.position, MonoSingleton<AppController>.Instance.ArLayer.UserCamera.transform.forward);
			if (rayCastResult.TargetHit)
			{
				// A rayCast above an island should always return true as the area is valid,
				// therefore the object should be released on land.
				_releasedAboveWater = false;
			}
			else
			{
				rayCastResult = MonoSingleton<RaycastControl>.Instance.CheckIfAboveWater(MonoSingleton<AppController>.Instance.ArLayer.UserCamera.transform.position, MonoSingleton<AppController>.Instance.ArLayer.UserCamera.transform.forward);
				if (rayCastResult.TargetHit)
				{
					// A rayCast above the water which is true means that the area is not labeled as an island,
					// therefore the object should be released in the water.
					_releasedAboveWater = true;
					_legitWaterPosition = rayCastResult.Point;
				}
			}

			// When neither ray hits, targetPosition keeps the previous smoothed target, so the
			// object stays where it was last aimed.
			if (rayCastResult.TargetHit)
			{
				targetPosition = rayCastResult.Point + new Vector3(0, _hoverHeight, 0);

				if (!_releasedAboveWater)
				{
					// When the island is tapped, the raycast distance can cause the target location to be valid
					// while not exactly being on the surface of the island.  I believe this to be norml Unity raycast behavior.
					// To validate that the target location is still on the island, we check the distance to the closest navmesh vertex.
					// If the closest vertex is further away than the threshold, then they are too far apart and treated as being already in the water.
					RayCastResult onNavMeshResult = MonoSingleton<RaycastControl>.Instance.CheckIfCloseToNavMesh(rayCastResult.Point, 0.4f);
					// _legitGroundPosition only updates on a navmesh hit, so a miss leaves the
					// last valid land point for the release.
					if (onNavMeshResult.TargetHit)
					{
						_legitGroundPosition = onNavMeshResult.Point;
						_ufo.AboveValidTarget(true);
					}
					else
					{
						_ufo.AboveValidTarget(false);
					}
				}
				else
				{
					_ufo.AboveValidTarget(false);
				}
			}
		}

		// Lerp clamps its factor to 1, so at 60 fps or slower (60 × 0.0167 = 1) the target snaps
		// into place; it only trails at higher frame rates.
		_grabTargetPosition = Vector3.Lerp(_grabTargetPosition, targetPosition, 60f * Time.deltaTime);
		// The bob offset swings between -0.25 and +0.25 with the default amplitude, repeating
		// about every 1.8 seconds (2π / 3.5).
		Vector3 wiggleTarget = _grabTargetPosition + Vector3.up * Mathf.Sin(Time.time * _hoverSinFrequency) * _hoverSinAmplitude;

		// Second smoothing step: at 22 × 0.0167 ≈ 0.37, the object covers about a third of the
		// remaining gap per frame at 60 fps.
		_grabbedObject.transform.position = Vector3.Lerp(_grabbedObject.transform.position, wiggleTarget, Time.deltaTime * _grabbedObjectSmooth);

		if (_grabbedObjectRotateSmooth > 0)
		{
			// Flattening y keeps the rotation to yaw only. The zero check skips frames with no
			// horizontal offset, since LookRotation needs a non-zero direction.
			Vector3 dir = targetPosition - _grabbedObject.transform.position;
			dir.y = 0;
			if (dir != Vector3.zero)
			{
				Quaternion targetOrientation = Quaternion.LookRotation(dir);
				_grabbedObject.transform.rotation = Quaternion.Slerp(_grabbedObject.transform.rotation, targetOrientation, _grabbedObjectRotateSmooth * Time.deltaTime);
			}
		}

		_ufo.SetPosition(_grabTargetPosition);
	}

	private void GrabToggle(bool value)
	{
		_grabCamLocked = value;
	}
	#endregion

	#region EVENT_HANDLERS
	private void OnReticleGrabStop(UnityEngine.Object sender)
	{
		// Starts as None, so the empty-handed branch reports None with a null Interactable.
		ReleaseInteractableEventArgs eArgs = new ReleaseInteractableEventArgs();
		eArgs.Interactable = _grabbedObject;
		eArgs.ReleaseLocationType = ReleaseInteractableEventArgs.ReleaseLocationTypes.None;

		_grabbedAttachment = false;
		_objectGrabPreviews.ResetPreviews();

		if (_grabbedObject != null)
		{
			_ufo.Release();

			// Order matters: pre-event listeners read state before HasBeenReleased changes it, and
			// post-event listeners read the outcome.
			if (OnPreReleaseInteractable != null)
			{
				OnPreReleaseInteractable(this, eArgs);
			}

			// When the object takes over its own release, the location is reported as Unknown and
			// the land and water positions are not passed.
			if (_grabbedObject.TakeOverRelease())
			{
				eArgs.ReleaseLocationType = ReleaseInteractableEventArgs.ReleaseLocationTypes.Unknown;
				_grabbedObject.HasBeenReleased(true);
			}
			else
			{
				eArgs.ReleaseLocationType = _releasedAboveWater ? ReleaseInteractableEventArgs.ReleaseLocationTypes.Water : ReleaseInteractableEventArgs.ReleaseLocationTypes.Land;
				_grabbedObject.HasBeenReleased(_legitGroundPosition, _legitWaterPosition, _releasedAboveWater);
			}

			if (OnPostReleaseInteractable != null)
			{
				OnPostReleaseInteractable(this, eArgs);
			}

			// Cleared after both events, so the next LateUpdate goes back to searching for a
			// selection.
			_grabbedObject = null;
		}
		else
		{
			if (OnPreReleaseInteractable != null)
			{
				OnPreReleaseInteractable(this, eArgs);
			}

			if (OnPostReleaseInteractable != null)
			{
				OnPostReleaseInteractable(this, eArgs);
			}
		}
	}

	private void OnReticleGrabStart(UnityEngine.Object sender)
	{
		// A grab only starts when nothing is already held and the selection is grabbable.
		if (_selectedObject != null && _selectedObject.IsGrabbable() && _grabbedObject == null)
		{
			_grabbedObject = _selectedObject;
			_grabbedObject.GetGrabbed();
			if (_grabbedObject.Attachment != null)
			{
				_objectGrabPreviews.ShowClosestAttachmentPointsAround(_grabbedObject.Attachment);
			}

			// The object's current position seeds both the fallback land point and the smoothed
			// target, so the first carried frame starts where it was picked up.
			_legitGroundPosition = _grabbedObject.transform.position;
			_grabTargetPosition = _legitGroundPosition;
			_forcedDistance = Vector3.Distance(MonoSingleton<AppController>.Instance.ArLayer.UserCamera.transform.position, _legitGroundPosition);

			_ufo.Grab(_grabbedObject, _legitGroundPosition);
			_reticle.SetState(IslandReticleBehaviour.State.IsHolding);
		}
	}

	private void OnReticleTap(UnityEngine.Object sender)
	{
		// A tap only forwards to OnClicked; a selection that is grabbable but not clickable
		// ignores it.
		if (_selectedObject != null && _selectedObject.IsClickable() && _selectedObject.OnClicked != null)
		{
			_selectedObject.OnClicked();
		}
	}
	#endregion
}
