// The developer tools: the editor keys, the on-screen logs, the gyro panel, the heatmap and the tennis and softball prototypes.
using System.Linq;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using Xunit;

public class DevToolTests : GameTest
{
	[Fact]
	public void TheEditorKeysStartAConversationCoverAndUncoverTheScreenAndPutOnAndTakeOffTheOutline()
	{
		// The island comes loaded with its NPCs and activities.
		IslandLifeTests.LoadIsland();
		IslandNPC starter = IslandLifeTests.NPC("Camper2"), neighbour = IslandLifeTests.NPC("Camper3");
		// The starter stands 2 units from the neighbour, so the conversation can take both of
		// them.
		starter.transform.position = neighbour.transform.position + Vector3.right * 2f;
		SocializeActivity conversation = IslandLifeTests.Activity<SocializeActivity>("Conversation1");
		// The screen cover is read from this material's _Alpha: 1 means covered, 0 uncovered.
		Material fade = AppController.Instance.ArLayer.ScreenTransition.GetComponent<Renderer>().material;
		Material select = Kit.Material("Select"), body = Kit.Material("Body");
		MeshRenderer renderer = Kit.Go("Prop", null, typeof(MeshRenderer)).GetComponent<MeshRenderer>();
		renderer.sharedMaterials = new[] { body };
		// BatchingTest puts the select material on the renderer and takes it off again.
		Kit.Add<BatchingTest>(renderer.gameObject, "_selectMat", select, "_renderer", renderer);
		Kit.Add<DevHelper>(Kit.Go("DevHelper"), "_conversationStarter", starter);
		// Outside the editor these keys do nothing: the screen stays uncovered and the
		// conversation stays unavailable.
		StandIn.Press(KeyCode.V);
		StandIn.Press(KeyCode.C);
		StandIn.Run(1.1f);
		Assert.Equal(0f, fade.GetFloat("_Alpha"));
		Assert.Equal(IslandActivity.Phase.Unavailable, conversation.CurrentPhase);

		// With the editor flag set, these three presses together cover the screen, start the
		// conversation for both NPCs and put the outline material before the body material.
		StandIn.IsEditor = true;
		StandIn.Press(KeyCode.V);
		StandIn.Press(KeyCode.A);
		StandIn.Press(KeyCode.C);
		StandIn.Run(1.1f);
		Assert.Equal(1f, fade.GetFloat("_Alpha"));
		Assert.Same(conversation, starter.CurrentActivity);
		Assert.Same(conversation, neighbour.CurrentActivity);
		Assert.Equal(new[] { select, body }, renderer.sharedMaterials);
		// B and S undo the cover and the outline.
		StandIn.Press(KeyCode.B);
		StandIn.Press(KeyCode.S);
		StandIn.Run(1.1f);
		Assert.Equal(0f, fade.GetFloat("_Alpha"));
		Assert.Equal(new[] { body }, renderer.sharedMaterials);
	}

	[Fact]
	public void TheNPCHelperSetsUpTheNPCsWithoutLookingAndPutsACopyOfItsPropOnEveryHeadEachTimeItIsTicked()
	{
		IslandLifeTests.LoadIsland();
		WearableAttachment prop = IslandScene.Hat(StandIn.Prefab("Hat"), null).GetComponent<WearableAttachment>();
		ConfigureNPCHelper helper = Kit.Add<ConfigureNPCHelper>(Kit.Go("NPCHelper"), "_prop", prop);
		StandIn.Frame();
		// After one frame every NPCLookAt in the scene is disabled.
		Assert.All(Object.FindObjectsOfType<NPCLookAt>(), lookAt => Assert.False(lookAt.enabled));

		// Setting _add and running a frame is one tick of the helper.
		StandIn.Set(helper, "_add", true);
		StandIn.Frame();
		WearableAttachment[] hats = DataManager.Instance.IslandNPCs.Select(n => n.Wearables.CurrentHat).ToArray();
		// Each of the seven hats must be a distinct copy, none of them the prop itself.
		Assert.Equal(7, hats.Distinct().Count(h => h != null && h != prop));
		StandIn.Set(helper, "_add", true);
		StandIn.Frame();
		// Unity's == treats destroyed objects as null, so a second tick removes every earlier
		// copy. Each NPC still ends up wearing a hat.
		Assert.All(hats, hat => Assert.True(hat == null));
		Assert.All(DataManager.Instance.IslandNPCs, n => Assert.NotNull(n.Wearables.CurrentHat));
	}

	[Fact]
	public void TheScreenLogShowsFrameLinesForOneFrameAndTheNewestStreamLinesAndTheReporterShowsTheLog()
	{
		Kit.Go("FPS", null, typeof(Temple.FPSLogger));
		Kit.Go("Reporter", null, typeof(Reporter), typeof(ReporterGUI));
		StandIn.Frame();
		// Twelve stream lines are written with the values 0 to 11.
		for (int i = 0; i < 12; i++) Temple.Logger.Stream("line", i);
		Temple.Logger.Log("once");
		Debug.Log("reported");
		StandIn.Frame();
		// The FPS line is found by its "fps/100" text, and its start is checked as the test
		// expects it.
		Assert.StartsWith("0.033 ms /  30.0 fps / ", StandIn.GuiText.First(t => t.Contains("fps/100")));
		Assert.Contains("once ", StandIn.GuiText);
		Assert.Contains("reported", StandIn.GuiText);
		// All twelve stream lines are shown in the frame they were written.
		Assert.Equal(12, StandIn.GuiText.Count(t => t.StartsWith("line")));

		// One frame later the one-off "once" line is gone and the stream keeps its newest ten.
		// Range(2, 10) gives 2 to 11, and reversing it gives 11 down to 2, newest first.
		StandIn.Frame();
		Assert.DoesNotContain("once ", StandIn.GuiText);
		Assert.Equal(Enumerable.Range(2, 10).Reverse().Select(i => "line " + i + " "), StandIn.GuiText.Where(t => t.StartsWith("line")));
	}

	[Fact]
	public void TheGyroPanelStepsItsFieldsAndShowsTheAttitudeAndGravity()
	{
		InputField field = null;
		GameObject plus = null, minus = null;
		Text feedback = null;
		StandIn.Build(() =>
		{
			field = Kit.UI("X", null, typeof(InputField)).GetComponent<InputField>();
			field.text = "0";
			plus = Kit.UI("Plus", null, typeof(Button));
			// The plus button has _add set; the minus button leaves it at its default and steps
			// down.
			Kit.Add<GyroButton>(plus, "_add", true, "_inputField", field);
			minus = Kit.UI("Minus", null, typeof(Button));
			Kit.Add<GyroButton>(minus, "_inputField", field);
			feedback = Kit.UI("Feedback", null, typeof(GyroFeedback)).GetComponent<Text>();
		});
		// The gyro reports an attitude of Euler 10, 20, 30 and a downward gravity.
		StandIn.Gyro(Quaternion.Euler(10f, 20f, 30f), Vector3.down);
		StandIn.Frame();
		StandIn.Click(plus);
		StandIn.Click(plus);
		StandIn.Click(minus);

		// Two plus clicks and one minus click from 0 leave 10, so each step is 10.
		Assert.Equal("10", field.text);
		Assert.True(Input.gyro.enabled);
		// Both attitude and gravity are printed to two decimal places.
		Assert.Equal("[ATT 10.00 20.00 30.00 | GRA 0.00 -1.00 0.00]", feedback.text);
	}

	[Fact]
	public void TheHeatmapWarmsTheScreenAroundEachTrackableUntilItStopsAndKeepsItsSizeWhenTheScreenGrows()
	{
		// The screen starts at 40 by 40.
		StandIn.SetScreen(40, 40, 100f);
		Transform ball = null;
		RawImage view = null;
		HeatmapCamera heatmapCamera = null;
		Gradient gradient = new Gradient();
		gradient.SetKeys(new[] { new GradientColorKey(Color.blue, 0f), new GradientColorKey(Color.red, 1f) }, new[] { new GradientAlphaKey(1f, 0f) });
		StandIn.Build(() =>
		{
			ball = Kit.Go("Ball").transform;
			ball.position = new Vector3(0f, 0f, 5f);
			view = Kit.UI("View", null, typeof(RawImage)).GetComponent<RawImage>();
			GameObject heatmap = Kit.Go("Heatmap");
			Kit.Add<Heatmap>(heatmap, "_trackables", new[] { ball }, "_gradient", gradient);
			heatmapCamera = Kit.Add<HeatmapCamera>(Kit.Go("HeatmapCamera", heatmap.transform, typeof(Camera)), "_image", view);
		});
		// For 0.1 s the ball records straight ahead at z 5.
		StandIn.Run(0.1f);
		// The screen grows to 80 by 80, but the pixel checks below still use the 40 by 40 grid, so
		// the texture keeps its size.
		StandIn.SetScreen(80, 80, 100f);
		StandIn.Frame();
		// Once recording stops, moving the ball must warm no new pixels.
		heatmapCamera.StopRecording();
		ball.position = new Vector3(1f, 1f, 5f);
		StandIn.Run(0.1f);

		Texture2D texture = (Texture2D)view.texture;
		Color warm = gradient.Evaluate(0.8f);
		warm.a = 0.5f;
		// The centre pixel 20,20 is the hottest, red at alpha 0.5. Pixel 21,22 has the gradient
		// colour at 0.8. Pixels 23,24 and 28,28 stay untouched transparent white.
		Assert.Equal((Color32)new Color(1f, 0f, 0f, 0.5f), (Color32)texture.GetPixel(20, 20));
		Assert.Equal((Color32)warm, (Color32)texture.GetPixel(21, 22));
		Assert.Equal((Color32)new Color(1f, 1f, 1f, 0f), (Color32)texture.GetPixel(23, 24));
		Assert.Equal((Color32)new Color(1f, 1f, 1f, 0f), (Color32)texture.GetPixel(28, 28));
	}

	private static ParticleSystem Effect(string name) { return Kit.Go(name, null, typeof(ParticleSystem)).GetComponent<ParticleSystem>(); }

	private static Transform Spot(string name, Vector3 position, float yaw)
	{
		Transform spot = Kit.Go(name).transform;
		spot.SetPositionAndRotation(position, Quaternion.Euler(0f, yaw, 0f));
		return spot;
	}

	/// <summary>
	/// Player A stands at z -4 and B at z 4. Each serve spot is at x 1 and z ±5, with B's turned
	/// 180 degrees.
	/// </summary>
	private static TennisTestPlayer TennisPlayer(string name, float side)
	{
		HumanoidLookAt lookAt = CharacterTests.Humanoid(name, new Vector3(0f, 0f, side * 4f));
		NavMeshAgent agent = lookAt.gameObject.AddComponent<NavMeshAgent>();
		agent.stoppingDistance = 0.1f;
		return Kit.Add<TennisTestPlayer>(lookAt.gameObject, "_agent", agent, "_animator", lookAt.GetComponent<Animator>(), "_lookAt", lookAt,
			"_servePosition", Spot(name + "Serve", new Vector3(1f, 0f, side * 5f), side > 0f ? 180f : 0f), "_readyPosition", Spot(name + "Ready", new Vector3(0f, 0f, side * 4f), 0f));
	}

	[Fact]
	public void TheTennisPrototypeServesRalliesAndScores()
	{
		TennisTestPlayer[] players = null;
		Text score = null;
		Image[] serving = null;
		StandIn.Build(() =>
		{
			players = new[] { TennisPlayer("A", -1f), TennisPlayer("B", 1f) };
			Transform ball = Kit.Go("Ball").transform;
			score = Kit.UI("Score", null, typeof(Text)).GetComponent<Text>();
			serving = new[] { Kit.UI("ServeA", null, typeof(Image)).GetComponent<Image>(), Kit.UI("ServeB", null, typeof(Image)).GetComponent<Image>() };
			Kit.Add<TennisTest>(Kit.Go("Tennis"), "_tennisField", Kit.Go("Field").transform, "_playerA", players[0], "_playerB", players[1], "_ball", ball,
				"_ballGraphic", Kit.Go("Graphic", ball), "_ballHitFX", Effect("Hit"), "_ballVanishFX", Effect("Vanish"), "_scoreLabel", score,
				"_playerServeA", serving[0], "_playerServeB", serving[1]);
		});
		Animator[] animators = players.Select(p => p.GetComponent<Animator>()).ToArray();

		Assert.True(StandIn.RunUntil(() => animators.Any(a => StandIn.Triggers(a).Contains("tServe")), 10f));
		// The receiver is the one player whose Animator got no tServe.
		TennisTestPlayer receiver = players.Single(p => !StandIn.Triggers(p.GetComponent<Animator>()).Contains("tServe"));
		receiver.enabled = false; // misses the serve: a point for the server
		Assert.True(StandIn.RunUntil(() => score.text != "0 - 0", 10f));
		receiver.enabled = true;
		// With the receiver enabled again, a rally must reach a trigger starting with tHit within
		// 120 s.
		Assert.True(StandIn.RunUntil(() => animators.Any(a => StandIn.Triggers(a).Any(t => t.StartsWith("tHit"))), 120f));
		// The label shows the two players' scores as "A - B".
		Assert.Equal(players[0].Score + " - " + players[1].Score, score.text);
		Assert.Single(serving, s => s.enabled);
	}

	private static SoftballTest.SoftballPlayer SoftballPlayer(string name, Vector3 position)
	{
		GameObject player = Kit.Go(name, null, typeof(NavMeshAgent), typeof(Animator));
		player.transform.position = position;
		player.GetComponent<NavMeshAgent>().stoppingDistance = 0.1f;
		return Kit.Set(new SoftballTest.SoftballPlayer(), "_transform", player.transform, "_agent", player.GetComponent<NavMeshAgent>(),
			"_animator", player.GetComponent<Animator>(), "_hand", Kit.Go("Hand", player.transform).transform);
	}

	[Fact]
	public void TheSoftballPrototypePitchesAndBatsCountingStrikesAndRunsAndSwitchesRoles()
	{
		SoftballTest.SoftballPlayer[] players = null;
		Text score = null;
		Image[] strikes = null;
		Transform bat = null;
		StandIn.Build(() =>
		{
			// A starts near the batter spot at the origin and B near the pitcher spot at z 10.
			players = new[] { SoftballPlayer("A", new Vector3(-2f, 0f, 2f)), SoftballPlayer("B", new Vector3(2f, 0f, 8f)) };
			Transform ball = Kit.Go("Ball", null, typeof(TrailRenderer)).transform;
			bat = Kit.Go("Bat").transform;
			score = Kit.UI("Score", null, typeof(Text)).GetComponent<Text>();
			strikes = Enumerable.Range(0, 3).Select(i => Kit.UI("Strike", null, typeof(Image)).GetComponent<Image>()).ToArray();
			Kit.Add<SoftballTest>(Kit.Go("Softball"), "_softballAnimatorController", StandIn.AnimatorController("Softball"), "_playerA", players[0], "_playerB", players[1],
				"_batterSpot", Spot("BatterSpot", Vector3.zero, 0f), "_batterTarget", Spot("BatterTarget", new Vector3(0f, 0f, 30f), 0f),
				"_pitcherSpot", Spot("PitcherSpot", new Vector3(0f, 0f, 10f), 180f), "_pitcherTarget", Spot("PitcherTarget", Vector3.zero, 0f),
				"_ball", ball, "_ballGraphic", Kit.Go("Graphic", ball), "_ballTrail", ball.GetComponent<TrailRenderer>(), "_ballHitFX", Effect("Hit"),
				"_ballVanishFX", Effect("Vanish"), "_bat", bat, "_scoreLabel", score, "_strikeIcons", strikes);
		});
		// Single also checks that exactly one player has bBatter set.
		SoftballTest.SoftballPlayer Batter() { return players.Single(p => p.Animator.GetBool("bBatter")); }
		SoftballTest game = Object.FindObjectOfType<SoftballTest>();
		StandIn.Set(game, "_batterSwingTimeRange", new Vector2(0.15f, 0.15f)); // too early: strikes
		StandIn.Frame();
		SoftballTest.SoftballPlayer first = Batter();

		// The bat appears in the batter's hand, and the batter stands within 0.1 of the batter
		// spot at the origin.
		Assert.True(StandIn.RunUntil(() => bat.gameObject.activeSelf, 10f));
		Assert.Same(first.Hand, bat.parent);
		Assert.InRange(first.Transform.position.magnitude, 0f, 0.1f);
		Assert.True(StandIn.RunUntil(() => strikes[0].enabled, 60f));
		// After the strikes the roles switch and the bat moves to the new batter.
		Assert.True(StandIn.RunUntil(() => Batter() != first, 120f));
		Assert.Same(Batter().Hand, bat.parent);
		StandIn.Set(game, "_batterSwingTimeRange", Vector2.one); // late: the landed pitch is hit
		Assert.True(StandIn.RunUntil(() => score.text != "0 : 0", 60f));
		// The label shows the two players' scores as "A : B".
		Assert.Equal(players[0].Score + " : " + players[1].Score, score.text);
	}
}
