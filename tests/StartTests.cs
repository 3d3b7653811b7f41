// The start: the phase flow, the island reset, the singletons, the loose-instance bindings and the event assets.
using System.Collections.Generic;
using DG.Tweening;
using GoogleARCore;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class StartTests : GameTest
{
	/// <summary>
	/// DoAdd only records the added attachment's name. The list is static, so it is shared by every
	/// instance and by other tests.
	/// </summary>
	private class RecordingAttachment : Attachment
	{
		public static readonly List<string> Added = new List<string>();
		public override void DoAdd(Attachment at, AttachmentPoint point) { Added.Add(at.name); }
	}

	/// <summary>
	/// The "Self" child becomes the object's self point, and that point is returned as the child
	/// end for an AttachPreConnector.
	/// </summary>
	private static AttachmentPointSelf Child(string name, Transform parent)
	{
		GameObject go = Kit.Go(name, parent);
		AttachmentPointSelf self = Kit.Add<AttachmentPointSelf>(Kit.Go("Self", go.transform));
		Kit.Add<RecordingAttachment>(go, "_topTranform", go.transform, "_attachPointsSelf", self);
		return self;
	}

	[Fact]
	public void ConfirmTakesThePlacementToTheIslandAndRunsThePreConnectorsRoundByRound()
	{
		Load(IslandScene.Name);
		AttachmentPoint point = null;
		StandIn.Build(() =>
		{
			GameObject container = GameController.Instance.GameContainer;
			GameObject parent = Kit.Go("Parent", container.transform);
			point = Kit.Add<AttachmentPoint>(Kit.Go("Point", parent.transform));
			Kit.Add<RecordingAttachment>(parent, "_topTranform", parent.transform, "_attachPointsForOthers", new List<AttachmentPoint> { point });
			// "Late" is built before "Early" but has round 1, so the expected order First, Second
			// shows that rounds decide the order, not build order.
			Kit.Add<AttachPreConnector>(Kit.Go("Late"), "_attachmentPointChild", Child("Second", container.transform), "_attachmentPointParent", point, "_round", 1);
			Kit.Add<AttachPreConnector>(Kit.Go("Early"), "_attachmentPointChild", Child("First", container.transform), "_attachmentPointParent", point, "_round", 0);
		});
		// The list is cleared after the build so that only names added by the placement are
		// counted.
		RecordingAttachment.Added.Clear();
		Assert.Equal(GameController.Phase.Placement, GameController.Instance.CurrentPhase);
		Assert.False(GameController.Instance.GameContainer.activeSelf);

		PlaceIsland();

		Assert.Equal(GameController.Phase.Island, GameController.Instance.CurrentPhase);
		Assert.True(GameController.Instance.GameContainer.activeSelf);
		// The point's Attachment must be the Attachment on the point's parent.
		Assert.Equal(point.transform.parent.GetComponent<Attachment>(), point.Attachment);
		Assert.Equal(new[] { "First", "Second" }, RecordingAttachment.Added);
		Assert.Contains("IslandFlow Started", StandIn.Logs);
		Assert.NotEmpty(DataManager.Instance.IslandNPCs);
		Assert.All(DataManager.Instance.IslandNPCs, npc => Assert.NotNull(npc.Animation.Animator));
		Assert.NotEmpty(DataManager.Instance.Activities);
		// Each activity's AttachmentRules must point back to that same activity.
		Assert.All(DataManager.Instance.Activities, activity => Assert.Same(activity, activity.AttachmentRules.Activity));
	}

	[Fact]
	public void TheMenusARIslandChoicePlacesTheIslandOnTheFloorARCoreDetects()
	{
		Load(MenuScene.Name);
		ARDetectionPlaneHandler handler = null;
		// Room.Act and Player.Act are called on every step until a plane is detected, for up to 10
		// s.
		Assert.True(StandIn.RunUntil(() =>
		{
			Room.Act();
			Player.Act(true);
			handler = Object.FindObjectOfType<ARDetectionPlaneHandler>();
			return handler && handler.DetectedPlanes.Count > 0;
		}, 10f));
		Assert.Equal(ARSessionType.ARSession, ARSessionHandler.CurrentSession);
		List<TrackedPlane> planes = new List<TrackedPlane>();
		Session.GetTrackables(planes);
		Vector3 floor = Assert.Single(planes).CenterPose.position;
		Transform visualiser = Assert.Single(handler.DetectedPlanes).transform;
		Assert.True(visualiser.GetComponent<Renderer>().enabled);
		Assert.Equal(floor, visualiser.position);
		// The floor height must equal the camera height minus Room.FloorDepth, to three decimal
		// places.
		Assert.Equal(Camera.main.transform.position.y - Room.FloorDepth, floor.y, 3);

		Assert.True(StandIn.RunUntil(() => { Room.Act(); Player.Act(true); return GameController.Instance.IslandInitialised; }, 10f));
		Assert.Equal(floor.y, ARSessionHandler.PlacedPosition.Value.y, 3);
		// Placing the island at the floor's height also clears the handler's detected planes.
		Assert.Empty(handler.DetectedPlanes);
	}

	[Fact]
	public void TheResetEventResetsPlacementKillsTweensAndReloadsTheScenes()
	{
		Load(IslandScene.Name);
		PlaceIsland();
		Assert.True(ARSessionHandler.PlacedPosition.HasValue);
		GameController before = GameController.Instance;
		Transform spinner = Kit.Go("Spinner").transform;
		// This tween lets the test check that the reset kills tweens.
		spinner.DORotate(new Vector3(0f, 360f, 0f), 5f);
		StandIn.Frame();

		// The reset event asset is found by name among every loaded GameEvent.
		System.Array.Find(Resources.FindObjectsOfTypeAll<GameEvent>(), e => e.name == "OnIslandResetTap").Raise(null);

		Assert.False(ARSessionHandler.PlacedPosition.HasValue);
		// Placement is cleared and the tween is killed within the Raise call. The old controller
		// is destroyed only after the next frame, when its bool conversion is false.
		Assert.False(DOTween.IsTweening(spinner));
		StandIn.Frame();
		Assert.False(before);
		Assert.Equal(GameController.Phase.Placement, GameController.Instance.CurrentPhase);
	}

	private class Counted : MonoSingleton<Counted>
	{
		public int Fills;
		public override void OnSingletonInstantiated() { Fills++; }
	}

	[Fact]
	public void MonoSingletonFindsCachesAndForgetsDestroyedInstances()
	{
		// With no object present, Instance is null and a "No instance of" message is logged.
		Assert.Null(Counted.Instance);
		Assert.Contains(StandIn.Logs, l => l.Contains("No instance of"));
		Counted first = Kit.Add<Counted>(Kit.Go("First"));
		// isSingletonAvailable is false before the first Instance lookup and again after the
		// instance is destroyed.
		Assert.False(Counted.isSingletonAvailable);
		Assert.Same(first, Counted.Instance);
		Assert.Same(first, Counted.Instance);
		// Two lookups but only one fill, so the instance is cached.
		Assert.Equal(1, first.Fills);

		Object.DestroyImmediate(first.gameObject);
		Assert.False(Counted.isSingletonAvailable);
		Counted second = Kit.Add<Counted>(Kit.Go("Second"));
		Assert.Same(second, Counted.Instance);
		Assert.Equal(1, second.Fills);
	}

	[Fact]
	public void LooseInstanceCallbacksRunOnceAndTheARLayerBindingPicksBySession()
	{
		LooseInstanceARLayer instance = StandIn.Asset<LooseInstanceARLayer>("Instance");
		ARLayer gyro = StandIn.Prefab("Gyro", typeof(ARLayer)).GetComponent<ARLayer>();
		ARLayer arCore = StandIn.Prefab("ARCore", typeof(ARLayer)).GetComponent<ARLayer>();
		List<ARLayer> seen = new List<ARLayer>();
		// A callback added before any binding is not called.
		instance.OnInstanceAvailable(seen.Add);
		Assert.Empty(seen);

		LooseDeviceBindingARLayer binding = Kit.Set(new LooseDeviceBindingARLayer(), "_looseInstance", instance, "_gyroObject", gyro, "_androidARCoreObject", arCore);
		binding.Bind();
		instance.OnInstanceAvailable(seen.Add);
		// After Bind, the waiting callback and the newly added one each receive the gyro object
		// once, since no AR session has been requested yet.
		Assert.Equal(new[] { gyro, gyro }, seen);

		ARSessionHandler.RequestARSession(ARSessionType.ARSession, null);
		// Once an ARSession is requested, the binding returns the ARCore object instead.
		Assert.Same(arCore, binding.GetInstanceObject());
	}

	[Fact]
	public void GameEventsCallTheirListenersWithTheirDataUntilRemoved()
	{
		GameEvent plain = StandIn.Asset<GameEvent>("Plain");
		GameEventFloat withData = StandIn.Asset<GameEventFloat>("WithData");
		Transform listener = Kit.Go("Listener").transform;
		List<object> heard = new List<object>();
		System.Action<Object> onPlain = sender => heard.Add(sender);
		System.Action<Object, float> onData = (sender, value) => heard.Add(value);
		plain.AddAction(listener, onPlain);
		withData.AddAction(listener, onData);

		plain.Raise(listener);
		withData.Raise(listener, 0.5f);
		plain.RemoveAction(listener, onPlain);
		withData.RemoveAction(listener, onData);
		plain.Raise(listener);
		withData.Raise(listener, 1f);

		// Only the first raise of each event is heard: the sender for the plain event, the value
		// for the float event.
		Assert.Equal(new object[] { listener, 0.5f }, heard);
	}
}
