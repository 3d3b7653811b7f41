// The Amigos mode: spawning, selecting, resizing, carrying and deleting Amigos, and their answers to the microphone.
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class AmigosTests : GameTest
{
	private static AmigoGameFlow Flow { get { return Object.FindObjectOfType<AmigoGameFlow>(); } }
	private static Transform Cam { get { return AppController.Instance.ArLayer.UserCamera.transform; } }
	private static Amigo AmigoAt(int index) { return Flow.transform.GetChild(index).GetComponent<Amigo>(); }
	private static void Press(string button) { StandIn.Click(GameObject.Find(button)); }
	private static Transform LookTarget(Amigo amigo) { return (Transform)typeof(AmigoLookAt).GetField("_lookAtTarget", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(amigo.GetComponent<AmigoLookAt>()); }
	private static int Count(Amigo amigo, string trigger) { return StandIn.Triggers(amigo.GetComponent<Animator>()).Count(t => t == trigger); }

	// Spawns an Amigo where the camera looks after turning it by yaw degrees, and lets it settle.
	private static Amigo Spawn(float yaw)
	{
		Cam.Rotate(0f, yaw, 0f, Space.World);
		StandIn.Frame();
		if (!GameObject.Find("ConfirmButton")) Press("SpawnButton");
		StandIn.Frame();
		Press("ConfirmButton");
		StandIn.Frame();
		return AmigoAt(Flow.transform.childCount - 1);
	}

	[Fact]
	public void ConfirmSpawnsAFacedBlinkingAmigoAheadThatTheOthersAnswer()
	{
		Load(AmigosScene.Name);
		Assert.True(GameObject.Find("SpawningState"));
		AchievementStatistic placed = Resources.FindObjectsOfTypeAll<AchievementStatistic>().Single();

		Amigo first = Spawn(0f);

		Assert.Equal(Cam.position + Cam.forward * 0.5f, first.transform.position);
		Assert.Equal(1.65f, first.GetComponent<AudioSource>().pitch);
		Assert.Equal(1, placed.Value);
		Assert.True(GameObject.Find("NothingState") && !GameObject.Find("SpawningState"));
		AmigoFaceConfiguration[] faces = Resources.FindObjectsOfTypeAll<AmigoFaceConfiguration>();
		SpriteRenderer leftEye = first.transform.Find("Root/FacePivot/LeftEye").GetComponent<SpriteRenderer>();
		Assert.Contains(leftEye.sprite, faces.Where(f => f.name != "AmigoFace0").Select(f => f.LeftEyeSprite));
		Assert.True(StandIn.RunUntil(() => leftEye.sprite.name.StartsWith("Blink"), 6f));
		Assert.True(StandIn.RunUntil(() => leftEye.sprite.name.StartsWith("Eye"), 1f));
		Assert.NotEqual(Vector3.zero, leftEye.transform.Find("Iris").localPosition);
		Assert.True(StandIn.RunUntil(() => Count(first, "tMakeNoise") == 1, 2.5f));

		Amigo second = Spawn(40f);
		Assert.True(StandIn.RunUntil(() => Count(second, "tMakeNoise") == 1, 2.5f));
		Assert.Same(second.transform, LookTarget(first));
		Assert.True(StandIn.RunUntil(() => Count(first, "tMakeNoise") == 2, 2f));
		Assert.Equal(2, placed.Value);

		Press("SpawnButton");
		StandIn.Frame();
		Assert.True(GameObject.Find("SpawningState"));
		Press("CancelButton");
		StandIn.Frame();
		Assert.True(GameObject.Find("NothingState") && !GameObject.Find("SpawningState"));
	}
}
