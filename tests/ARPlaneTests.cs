// The AR plane display: the plane handler's visualisers during placement, their sparkles, and the camera feed in an AR session.
using System.Linq;
using GoogleARCore;
using GoogleARCore.Examples.Common;
using UnityEngine;
using Xunit;

public class ARPlaneTests : GameTest
{
	// The detected-plane prefab: visualiser, ARPlane and the sparkles over a mesh, with a particle system that only emits what it is told to.
	private static GameObject PlanePrefab()
	{
		ParticleSystem sparkles = StandIn.Prefab("Sparkles", typeof(ParticleSystem)).GetComponent<ParticleSystem>();
		ParticleSystem.MainModule main = sparkles.main;
		main.playOnAwake = false;
		GameObject prefab = StandIn.Prefab("DetectedPlane", typeof(MeshFilter), typeof(MeshRenderer), typeof(MeshCollider), typeof(DetectedPlaneVisualizer), typeof(ARPlane));
		Kit.Add<ARDetectionParticle>(prefab, "_particlePrefab", sparkles, "_meshFilter", prefab.GetComponent<MeshFilter>(), "_collider", prefab.GetComponent<MeshCollider>());
		return prefab;
	}

	[Fact]
	public void PlacementShowsASparklingVisualiserOnEachPlaneAndRemovesThemWhenItStops()
	{
		ARSessionHandler.RequestARSession(ARSessionType.ARSession, null);
		ARPlacement placement = null;
		ARDetectionPlaneHandler handler = null;
		GameObject feed = null;
		StandIn.Build(() =>
		{
			LooseInstanceARLayer instance = Kit.Asset<LooseInstanceARLayer>("ARLayer Instance");
			ARLayer layer = Kit.GyroARLayer();
			handler = Kit.Set(layer.PlaneHandler, "_detectionPlanePrefabAndroid", PlanePrefab());
			GameObject app = Kit.Go("AppController");
			Kit.Add<AppController>(app, "_arController", instance);
			Kit.Add<CreateDeviceBindingARLayer>(app, "_bindType", 2 /* UseSceneInstance */);
			Kit.Set(app.GetComponent<CreateDeviceBindingARLayer>().GetBinding(), "_looseInstance", instance, "_androidARCoreObject", layer);
			placement = Kit.Add<ARPlacement>(Kit.Go("ARPlacement"), "_arPositionConfirm", Kit.Asset<UIEvent>("ARPositionConfirm"));
			feed = Kit.Go("CameraFeed", layer.UserCamera.transform);
			Kit.Add<CameraFeedToggle>(feed);
		});
		TrackedPlane floor = StandIn.AddPlane(new Vector3(0f, -1.5f, 2f), Quaternion.identity, 1f, 1f);
		StandIn.Frame();
		Assert.False(feed.activeSelf);

		placement.StartPlacement();
		TrackedPlane table = StandIn.AddPlane(new Vector3(1f, -0.8f, 2f), Quaternion.identity, 0.5f, 0.5f);
		StandIn.Run(3.5f);
		Assert.Equal(new[] { floor.CenterPose.position, table.CenterPose.position }, handler.DetectedPlanes.Select(p => p.transform.position));
		int[] sparkles = handler.DetectedPlanes.Select(p => p.GetComponentInChildren<ParticleSystem>().particleCount).ToArray();
		Assert.InRange(sparkles[0], 64, 100);
		Assert.InRange(sparkles[1], 16, 25);

		placement.StopPlacement();
		StandIn.AddPlane(Vector3.zero, Quaternion.identity, 1f, 1f);
		StandIn.Run(0.1f);
		Assert.Empty(handler.DetectedPlanes);
		Assert.Equal(0, handler.transform.childCount);
	}
}
