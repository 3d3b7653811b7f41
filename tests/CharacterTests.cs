// The Animator state helpers, called as the engine's Animator calls a StateMachineBehaviour, and the stand-alone characters.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.AI;
using Xunit;

/// <summary>
/// Each test builds its objects inside StandIn.Build and then drives them frame by frame through
/// StandIn. Results are read from Animator parameters, transforms and materials.
/// </summary>
public class CharacterTests : GameTest
{
	// Runs frames for that long, calling the state's update each frame as the Animator does while the state plays.
	private static void Play(StateMachineBehaviour behaviour, Animator animator, float seconds)
	{
		// The end time is taken once before the loop, and StandIn.Frame moves Time.time forward,
		// so the loop stops at the first frame that reaches it. A length of zero or less runs no
		// frame at all.
		for (float end = Time.time + seconds; Time.time < end;)
		{
			StandIn.Frame();
			// The state info is built under the name "State" on layer 0, the same values the test
			// passes to OnStateEnter and OnStateExit.
			behaviour.OnStateUpdate(animator, StandIn.StateInfo("State"), 0);
		}
	}

	/// <summary>
	/// Kit.Set fills the private fields of one interrupt entry. state is the bool value of the
	/// named parameter that the test expects to raise the skip.
	/// </summary>
	private static AnimatorInterrupt.Interrupter Interrupter(string name, bool state)
	{
		return Kit.Set(new AnimatorInterrupt.Interrupter(), "_boolParameterName", name, "_boolInterruptState", state);
	}

	[Fact]
	public void AnimatorHelpersSkipOnceOnAnInterruptRollTheirParametersAndBlendTheLayers()
	{
		// The behaviours are called directly below, so this Animator stands outside the build and
		// no controller asset runs them.
		Animator animator = Kit.Add<Animator>(Kit.Go("NPC"));
		AnimatorInterrupt interrupt = null;
		AnimatorRandomInt randomInt = null;
		AnimatorRandomFloat randomFloat = null;
		AnimatorSetLayerWeights layers = null;
		// The state helper assets are created inside the build, with their private fields set by
		// name.
		StandIn.Build(() =>
		{
			interrupt = Kit.Asset<AnimatorInterrupt>("Interrupt", "_interrupts", new[] { Interrupter("bMoving", true), Interrupter("bSitting", false) });
			randomInt = Kit.Asset<AnimatorRandomInt>("RandomInt", "_intMax", 2);
			randomFloat = Kit.Asset<AnimatorRandomFloat>("RandomFloat", "_floatMax", 3f, "_roundToInt", true);
			layers = Kit.Asset<AnimatorSetLayerWeights>("Layers", "_boolParameterName", "bCarrying");
		});
		AnimatorStateInfo state = StandIn.StateInfo("State");

		// bSitting is true, which differs from its false entry, and bMoving is still unset, which
		// differs from its true entry. So the first play must raise nothing.
		animator.SetBool("bSitting", true);
		interrupt.OnStateEnter(animator, state, 0);
		Play(interrupt, animator, 0.1f);
		Assert.Empty(StandIn.Triggers(animator));
		animator.SetBool("bMoving", true);
		Play(interrupt, animator, 0.1f);
		// Several frames pass with bMoving matching, yet exactly one tSkip is recorded. The
		// interrupt fires once per state entry, not once per frame.
		Assert.Equal(new[] { "tSkip" }, StandIn.Triggers(animator));
		interrupt.OnStateExit(animator, state, 0);
		// Exit clears tSkip, so a pending skip does not carry into the next state.
		Assert.False(animator.GetBool("tSkip"));
		interrupt.OnStateEnter(animator, state, 0);
		Play(interrupt, animator, 0.1f);
		// Re-entering arms the interrupt again, and bMoving is still true, so a second skip is
		// recorded: two in all.
		Assert.Equal(2, StandIn.Triggers(animator).Count);

		List<int> ints = new List<int>();
		List<float> floats = new List<float>();
		// Twelve rolls of each helper give enough samples for the spread and repeat checks below.
		for (int i = 0; i < 12; i++)
		{
			randomInt.OnStateEnter(animator, state, 0);
			ints.Add(animator.GetInteger("iRandom"));
			randomFloat.OnStateEnter(animator, state, 0);
			// The float is read 0.3 s after entry rather than at once, which leaves time for a
			// value that is not yet in place at entry.
			StandIn.Run(0.3f);
			floats.Add(animator.GetFloat("fRandom"));
		}
		// With _intMax 2 the checks expect the range to be inclusive: every one of 0, 1 and 2 must
		// appear, and nothing else.
		Assert.Equal(new[] { 0, 1, 2 }, ints.Distinct().OrderBy(i => i));
		// No two consecutive rolls are equal, so the int helper never repeats the value it set
		// last time.
		Assert.DoesNotContain(ints.Zip(ints.Skip(1)), pair => pair.First == pair.Second);
		// _roundToInt with _floatMax 3 limits each float to a whole number from 0 to 3, and more
		// than one distinct value must appear.
		Assert.All(floats, f => Assert.Contains(f, new[] { 0f, 1f, 2f, 3f }));
		Assert.True(floats.Distinct().Count() > 1);

		// While bCarrying is true, layer 1 moves toward full weight and layer 2 takes the
		// remainder, so the two always sum to 1.
		animator.SetBool("bCarrying", true);
		Play(layers, animator, 1.5f);
		Assert.InRange(animator.GetLayerWeight(1), 0.99f, 1f);
		Assert.Equal(1f - animator.GetLayerWeight(1), animator.GetLayerWeight(2));
		animator.SetBool("bCarrying", false);
		// Only 0.1 s after bCarrying clears, the weight lies between 0.2 and 0.9. The change is
		// blended over time, not snapped.
		Play(layers, animator, 0.1f);
		Assert.InRange(animator.GetLayerWeight(1), 0.2f, 0.9f);
		Assert.Equal(1f - animator.GetLayerWeight(1), animator.GetLayerWeight(2));
	}

	[Fact]
	public void RandomNavigationIdlesThenWalksToANearbyPointAgainAndAgainUntilTheAgentIsOff()
	{
		NavMeshAgent agent = null;
		Animator animator = null;
		StandIn.Build(() =>
		{
			GameObject npc = Kit.Go("NPC", null, typeof(NavMeshAgent), typeof(Animator));
			agent = npc.GetComponent<NavMeshAgent>();
			animator = npc.GetComponent<Animator>();
			// The speed starts at 2 so the check below shows that the component sets its own
			// walking speed of 1.
			agent.speed = 2f;
			// An idle time of 0.5 to 1 s is drawn before each walk.
			Kit.Add<RandomNavigation>(npc, "_agent", agent, "_animator", animator, "_idleTimeRange", new Vector2(0.5f, 1f));
		});

		// 0.45 s is under the 0.5 s minimum idle, so no path may exist yet.
		StandIn.Run(0.45f);
		Assert.False(agent.hasPath);
		// Walking must begin within the next second. 0.45 + 1 s passes the 1 s maximum idle.
		Assert.True(StandIn.RunUntil(() => animator.GetBool("bMoving"), 1f));
		Vector3 first = agent.destination;
		// The destination lies within 3 units of the start at the origin on both x and z.
		Assert.InRange(first.x, -3f, 3f);
		Assert.InRange(first.z, -3f, 3f);
		Assert.Equal(1f, agent.speed);

		// bMoving clears on arrival, and the agent must then stand within 0.05 of the destination.
		Assert.True(StandIn.RunUntil(() => !animator.GetBool("bMoving"), 5f));
		Assert.True(Vector3.Distance(agent.transform.position, first) <= 0.05f);
		// One frame passes after arrival. A new idle and walk must then pick a different
		// destination within 1.5 s.
		StandIn.Frame();
		Assert.True(StandIn.RunUntil(() => agent.destination != first, 1.5f));

		// For 3 s with the agent disabled, no log line mentions SetDestination, so the component
		// does not steer a disabled agent.
		agent.enabled = false;
		StandIn.Run(3f);
		Assert.DoesNotContain(StandIn.Logs, l => l.Contains("SetDestination"));
		agent.enabled = true;
		// Once the agent is enabled again, a fresh path to a point other than the first must
		// appear within 2 s.
		Assert.True(StandIn.RunUntil(() => agent.hasPath, 2f));
		Assert.NotEqual(first, agent.destination);
	}

	// A humanoid with a playing Animator and a head joint 1.5 up; inside a build, as its Awake reads the head.
	internal static HumanoidLookAt Humanoid(string name, Vector3 position)
	{
		GameObject npc = Kit.Go(name, null, typeof(Animator));
		npc.transform.position = position;
		Animator animator = npc.GetComponent<Animator>();
		// StandIn's controller lets the Animator play, so the look-at weight and position read by
		// the tests have a value.
		animator.runtimeAnimatorController = StandIn.AnimatorController("Humanoid");
		// HumanoidLookAt gets the head through the _headJoint field, not by looking up the name.
		Transform head = Kit.Go("SK_Head", npc.transform).transform;
		head.localPosition = new Vector3(0f, 1.5f, 0f);
		return Kit.Add<HumanoidLookAt>(npc, "_animator", animator, "_headJoint", head);
	}

	[Fact]
	public void TheHeadTurnsToTheNearestThingInFrontAndTheRandomLookTargetHopsBetweenItsPoints()
	{
		HumanoidLookAt lookAt = null;
		Transform group = null, target = null;
		StandIn.Build(() =>
		{
			lookAt = Humanoid("NPC", Vector3.zero);
			group = Kit.Go("Things").transform;
			// Each child's world position is set after parenting, so the z values below are world
			// positions relative to the NPC at the origin.
			group.position = new Vector3(0f, 0f, -5f);
			string[] names = { "Behind", "TooClose", "Near", "Farther", "TooFar" };
			// Seen from the NPC facing +z, one point lies behind, one at 0.2, then 2, 2.5 and 4
			// ahead. The test expects the point at 2 to win.
			float[] z = { -2f, 0.2f, 2f, 2.5f, 4f };
			for (int i = 0; i < names.Length; i++) Kit.Go(names[i], group).transform.position = new Vector3(0.2f, 0.2f, z[i]);
			Kit.Add<HumanoidLookAtStuff>(lookAt.gameObject, "_lookAt", lookAt, "_objectGroup", group);
			target = Kit.Go("LookTarget").transform;
			Transform[] points = { Kit.Go("Left").transform, Kit.Go("Right").transform };
			points[1].position = Vector3.right;
			// The look target hops between the two points at intervals of 0.2 to 0.5 s.
			Kit.Add<RandomLookAtSystem>(Kit.Go("Looker"), "_target", target, "_points", points, "_randomTimeRange", new Vector2(0.2f, 0.5f));
		});
		Animator animator = lookAt.GetComponent<Animator>();
		HashSet<string> perches = new HashSet<string>();
		// Over 90 frames the target must sit exactly on its parent each frame, so it is reparented
		// to the point it hops to. perches records which points it used.
		for (int i = 0; i < 90; i++)
		{
			StandIn.Frame();
			perches.Add(target.parent.name);
			Assert.Equal(target.parent.position, target.position);
		}

		// Near wins over Farther as the nearest valid point. Behind is ruled out by its direction,
		// and TooClose and TooFar by distance.
		Assert.Equal("Near", lookAt.Target.name);
		Assert.InRange(StandIn.LookAtWeight(animator), 0.99f, 1f);
		// The head's look position must fall within 0.18 of the chosen point, at full weight.
		Assert.InRange(Vector3.Distance(StandIn.LookAtPosition(animator), lookAt.Target.position), 0f, 0.18f);
		Assert.Equal(2, perches.Count);

		// Moving the group 10 units to the right takes every child out of reach. Within a second
		// the target clears and the weight fades to at most 0.2.
		group.position += Vector3.right * 10f;
		StandIn.Run(1f);
		Assert.Null(lookAt.Target);
		Assert.InRange(StandIn.LookAtWeight(animator), 0f, 0.2f);
	}

	[Fact]
	public void EyelidsShowTheirStateOnTheirOwnMaterialAndBlinkThroughTheHalfAndFullFrames()
	{
		Material shared = null;
		Renderer face = null;
		HumanoidEyelidController eyelids = null;
		StandIn.Build(() =>
		{
			face = Kit.Go("Face", null, typeof(MeshRenderer)).GetComponent<MeshRenderer>();
			shared = Kit.Material("Eyelids");
			// The eyelid material sits in slot 1, matching _eyelidMaterialID.
			face.sharedMaterials = new[] { Kit.Material("Skin"), shared };
			eyelids = Kit.Add<HumanoidEyelidController>(face.gameObject, "_eyelidRenderer", face, "_eyelidMaterialID", 1);
		});
		eyelids.SetEyelid(HumanoidEyelidController.EyelidState.Sad);
		List<Vector2> shown = new List<Vector2>();
		for (int i = 0; i < 360; i++)
		{
			// The offset is read from the renderer's slot 1 every frame, and only changes are
			// recorded.
			Vector2 offset = face.sharedMaterials[1].GetTextureOffset("_MainTex");
			if (shown.Count == 0 || shown[shown.Count - 1] != offset) shown.Add(offset);
			StandIn.Frame();
		}

		// These are the sheet offsets expected for the sad pose, half-closed and fully closed.
		Vector2 sad = new Vector2(0f, 0.25f), half = new Vector2(0.25f, 0f), full = new Vector2(0.5f, 0f);
		Assert.True(shown.Count >= 4);
		// The recorded offsets repeat sad, half, full in order, so each blink runs from the set
		// state through half and full closed and back. At least four entries means at least one
		// whole blink.
		for (int i = 0; i < shown.Count; i++) Assert.Equal(new[] { sad, half, full }[i % 3], shown[i]);
		// The original material keeps a zero offset, so the controller writes to its own copy in
		// slot 1, not to the shared asset.
		Assert.Equal(Vector2.zero, shared.GetTextureOffset("_MainTex"));
	}

	[Fact]
	public void TheMeetingHandsTheWordAroundAndTheOthersListenLookingAtTheSpeaker()
	{
		HumanoidLookAt[] people = null;
		Transform bubble = null, pointer = null;
		StandIn.Build(() =>
		{
			people = new[] { Humanoid("A", Vector3.left), Humanoid("B", Vector3.right), Humanoid("C", Vector3.forward) };
			// Each Speaker pairs a humanoid's look-at with its Animator.
			AAMeetingTest.Speaker[] speakers = people.Select(p => Kit.Set(new AAMeetingTest.Speaker(), "_lookAt", p, "_animator", p.GetComponent<Animator>())).ToArray();
			bubble = Kit.Go("Bubble").transform;
			pointer = Kit.Go("Pointer").transform;
			// The speakers sit, and each turn lasts 0.5 to 1 s.
			Kit.Add<AAMeetingTest>(Kit.Go("Meeting"), "_speakers", speakers, "_speechBubble", bubble, "_speechThingy", pointer,
				"_sitting", true, "_speakTimeRange", new Vector2(0.5f, 1f));
		});
		HashSet<string> speakersSeen = new HashSet<string>();
		// Ten samples 0.4 s apart cover 4 s, enough for several turns.
		for (int i = 0; i < 10; i++)
		{
			StandIn.Run(0.4f);
			// Single requires exactly one talking NPC at every sample.
			HumanoidLookAt speaker = people.Single(p => p.GetComponent<Animator>().GetBool("bTalking"));
			speakersSeen.Add(speaker.name);
			Assert.All(people, p => Assert.True(p.GetComponent<Animator>().GetBool("bSitting")));
			Assert.All(people.Where(p => p != speaker), p => Assert.Same(speaker.Head, p.Target));
			Assert.All(people.Where(p => p != speaker), p => Assert.True(p.GetComponent<Animator>().GetBool("bListening")));
			Assert.False(speaker.GetComponent<Animator>().GetBool("bListening"));
			// The pointer hangs from the speaker's head, and the bubble sits 0.15 above it.
			Assert.Same(speaker.Head, pointer.parent);
			Assert.Equal(speaker.Head.position + new Vector3(0f, 0.15f, 0f), bubble.position);
		}
		Assert.True(speakersSeen.Count > 1);
	}

	[Fact]
	public void APropThatLiftsBobsTheNPCCarryingItUntilItIsTakenOff()
	{
		// Loading and placing the island creates GameController.Instance.GameContainer, which the
		// NPC and balloon are parented to.
		Load(IslandScene.Name);
		PlaceIsland();
		IslandNPC npc = null;
		Attachment prop = null;
		AttachmentPoint hand = null;
		VerticalSettings lift = null;
		StandIn.Build(() =>
		{
			Transform island = GameController.Instance.GameContainer.transform;
			// The lift settings are liftable, with a maximum lift of 0.5 and a time scale of 2.
			lift = Kit.Asset<VerticalSettings>("Lift", "_liftable", true, "_maxLift", 0.5f, "_timeScale", 2f);
			GameObject body = Kit.Go("NPC", island);
			Transform container = Kit.Go("Container", body.transform).transform;
			hand = Kit.Add<AttachmentPoint>(Kit.Go("Hand", container));
			npc = Kit.Add<IslandNPC>(body, "_settings", Kit.Asset<IslandNPCSettings>("Settings", "_verticalSettings", lift), "_container", container,
				"_shadow", Kit.Add<Shadow>(Kit.Go("Shadow", body.transform)));
			// The NPC's Attachment offers the hand to other attachments, while the balloon
			// attaches through its own grip point.
			Kit.Add<Attachment>(body, "_topTranform", body.transform, "_attachPointsForOthers", new List<AttachmentPoint> { hand });
			GameObject balloon = Kit.Go("Balloon", island);
			prop = Kit.Add<Attachment>(balloon, "_topTranform", balloon.transform, "_attachPointsSelf", Kit.Add<AttachmentPointSelf>(Kit.Go("Grip", balloon.transform)));
			Kit.Add<VerticalBehaviour>(balloon, "_attachment", prop);
		});
		// The NPC's attachment is set up by hand, one frame before the prop is connected.
		npc.GetComponent<Attachment>().Setup();
		StandIn.Frame();

		prop.ConnectToAttachment(hand);
		List<float> heights = new List<float>();
		// Over 90 frames the container bobs between about 0 and 1, touching both ends.
		for (int i = 0; i < 90; i++)
		{
			StandIn.Frame();
			heights.Add(npc.Container.localPosition.y);
		}
		Assert.All(heights, h => Assert.InRange(h, 0f, 1f));
		Assert.InRange(heights.Max(), 0.95f, 1f);
		Assert.InRange(heights.Min(), 0f, 0.05f);

		// Disconnecting returns the container to zero within one frame.
		prop.DisconnectFromAttachment();
		StandIn.Frame();
		Assert.Equal(Vector3.zero, npc.Container.localPosition);

		// An NPC that may not be lifted stays on the ground with it.
		StandIn.Set(lift, "_liftable", false);
		prop.ConnectToAttachment(hand);
		// Setting _liftable to false keeps the container at zero for the whole second.
		StandIn.Run(1f);
		Assert.Equal(Vector3.zero, npc.Container.localPosition);
	}
}
