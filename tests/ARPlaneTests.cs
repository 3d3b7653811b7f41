// The AR plane display: the plane handler's visualisers during placement, their sparkles, and the camera feed in an AR session.
using System.Linq;
using GoogleARCore;
using UnityEngine;
using Xunit;

public class ARPlaneTests : GameTest
{
	[Fact]
	public void PlacementShowsASparklingVisualiserOnEachPlaneAndRemovesThemWhenItStops()
	{
		// The full AR session is requested before the scene loads, yet the camera feed under the
		// user camera is still expected to be inactive once the scene is up.
		ARSessionHandler.RequestARSession(ARSessionType.ARSession, null);
		// The floor plane is added and a frame is run before loading, so it already exists when
		// the island scene starts; the table is added only afterwards.
		TrackedPlane floor = StandIn.AddPlane(new Vector3(0f, -1.5f, 2f), Quaternion.identity, 1f, 1f);
		StandIn.Frame();
		Load(IslandScene.Name);
		ARDetectionPlaneHandler handler = AppController.Instance.ArLayer.PlaneHandler;
		Assert.False(AppController.Instance.ArLayer.UserCamera.transform.Find("CameraFeed").gameObject.activeSelf);

		TrackedPlane table = StandIn.AddPlane(new Vector3(1f, -0.8f, 2f), Quaternion.identity, 0.5f, 0.5f);
		StandIn.Run(3.5f);
		// Visualisers are listed in detection order, floor first, then table.
		Assert.Equal(new[] { floor.CenterPose.position, table.CenterPose.position }, handler.DetectedPlanes.Select(p => p.transform.position));
		int[] sparkles = handler.DetectedPlanes.Select(p => p.GetComponentInChildren<ParticleSystem>().particleCount).ToArray();
		// The sparkle count follows plane area: the 1 by 1 floor expects 64 to 100 particles, and
		// the 0.5 by 0.5 table, a quarter of that area, expects 16 to 25 (64 / 4 and 100 / 4).
		Assert.InRange(sparkles[0], 64, 100);
		Assert.InRange(sparkles[1], 16, 25);

		PlaceIsland();
		// A plane detected after placement must not get a visualiser; the handler's list and its
		// children are both checked as empty.
		StandIn.AddPlane(Vector3.zero, Quaternion.identity, 1f, 1f);
		StandIn.Run(0.1f);
		Assert.Empty(handler.DetectedPlanes);
		Assert.Equal(0, handler.transform.childCount);
	}
}
