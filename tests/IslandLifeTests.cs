// NPC life on the island as the start builds it: NPCs and their choices, conversations and group relax, the sports, the rides, the piano.
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Its static helpers are also used by InteractionTests through a static import.
/// </summary>
public class IslandLifeTests : GameTest
{
	// Loads and places the island, Susie's shenanigans and the abducting UFO held off (their own tests let them go); the scene may be set before placing.
	public static void LoadIsland(System.Action beforePlacing = null)
	{
		Load(IslandScene.Name);
		// Runs after the scene loads and before placement, so settings it changes are in place
		// when the island starts.
		beforePlacing?.Invoke();
		PlaceIsland();
		// Turned off only after placement, so these two run while the island is placed.
		NPC("Susie").GetComponent<SusieShenanigans>().enabled = false;
		Object.FindObjectOfType<AbductingUFO>().enabled = false;
	}

	/// <summary>
	/// List.Find returns null when no NPC has the name.
	/// </summary>
	public static IslandNPC NPC(string name) { return DataManager.Instance.IslandNPCs.Find(n => n.name == name); }

	/// <summary>
	/// The cast throws when the named activity is of another type; an activity not found gives
	/// null.
	/// </summary>
	public static T Activity<T>(string name) where T : IslandActivity { return (T)DataManager.Instance.Activities.Find(a => a.name == name); }

	public static bool Bool(IslandNPC npc, string name) { return npc.Animation.Animator.GetBool(name); }

	public static List<string> Triggers(IslandNPC npc) { return StandIn.Triggers(npc.Animation.Animator); }

	public static bool Joined(IslandNPC npc, IslandActivity activity)
	{
		// The NPC must be in JoinedActivity and joined to this activity; either alone is not
		// enough.
		return npc.CurrentState == IslandNPC.State.JoinedActivity && npc.CurrentActivity == activity;
	}

	public static bool Wears(IslandNPC npc, string hat)
	{
		// Looks only at the first wearable slot's first point, the head in the setup test, and
		// matches child renderers by name prefix.
		return npc.Wearables.WearableSlots[0].AttachPointsOthers[0].GetComponentsInChildren<MeshRenderer>().Any(r => r.name.StartsWith(hat));
	}

	[Fact]
	public void NPCsSetUpIdleWalkToAnActivityJoinItsPointAndHopBackWhenTheirTimeIsUp()
	{
		// The speed is set on the NPC's settings before placement, so the NPC starts with it.
		LoadIsland(() => StandIn.Set(NPC("Camper3").Settings, "_agentSpeed", 2f));
		IslandNPC npc = NPC("Camper3");
		Assert.Equal(IslandNPC.State.Idle, npc.CurrentState);
		Assert.Same(npc.ModelSlot, npc.Animation.Animator.transform.parent);
		Assert.NotNull(npc.Animation.Animator.runtimeAnimatorController);
		// Two wearable slots, on the head and on the right hand bone.
		Assert.Equal(new[] { "SK_Head", "SKR_Hand" }, npc.Wearables.WearableSlots.Select(s => s.transform.parent.name));
		Assert.NotNull(npc.HeadJoint.GetComponent<NPCLookable>());
		Assert.Equal(0, npc.BodyMaterialIndex);
		Vector3 start = npc.transform.position;
		// Putting the merry-go-round on the priority list is what sends the idle NPC there.
		ActivityManager.Instance.AddPrio(Activity<IslandActivity>("MerryGoRound"));

		Assert.True(StandIn.RunUntil(() => npc.CurrentState == IslandNPC.State.GoToActivity, 10f));
		Assert.Equal(2f, npc.Movement.Agent.speed); // it runs to a priority activity at its own speed
		Assert.True(StandIn.RunUntil(() => npc.CurrentState == IslandNPC.State.JoinedActivity, 60f));
		IslandActivity activity = npc.CurrentActivity;
		Assert.NotEqual(start, npc.transform.position);
		Assert.Same(activity.AttachmentRules, npc.Attachment.ConnectedTo);
		// A joined NPC is parented to its own attach point, which is connected to the activity's
		// attachment rules.
		Assert.Same(npc.Attachment.AttachPointSelf.transform, npc.transform.parent);
		Assert.Contains(activity.Settings.NPCAnimTrigger, Triggers(npc));
		Assert.True(Bool(npc, activity.Settings.NPCAnimBoolean));

		Assert.True(StandIn.RunUntil(() => npc.CurrentState == IslandNPC.State.LeavingActivity, 120f));
		Assert.False(Bool(npc, activity.Settings.NPCAnimBoolean));
		Assert.Null(npc.Attachment.ConnectedTo);
		Assert.True(StandIn.RunUntil(() => npc.CurrentState == IslandNPC.State.Idle, 2f));
		// The leaving point is snapped to the navmesh within 1, as the NPC's path ends there; the
		// NPC must be within 0.01 of it.
		Vector3 leavingPoint = RaycastControl.Instance.GetClosestNavmeshPosition(activity.GetLeavingPoint(npc), 1f, true);
		Assert.True(Vector3.Distance(leavingPoint, npc.transform.position) < 0.01f);
	}

	[Fact]
	public void ActivityChoicePrefersTheHatsActivityThenThePriorityListThenAlternatesRelaxingAndActive()
	{
		LoadIsland();
		ActivityManager manager = ActivityManager.Instance;
		IslandNPC camper = NPC("Camper2");
		IslandActivity merryGoRound = Activity<IslandActivity>("MerryGoRound"), boat = Activity<IslandActivity>("BoatRide");
		// With no priority set, Camper1 picks Tennis.
		Assert.Equal("Tennis", manager.GetRandomLegitActivity(NPC("Camper1"), null).name);

		manager.AddPrio(merryGoRound);
		Assert.Same(merryGoRound, manager.GetRandomLegitActivity(camper, null));
		// Passing the priority activity as the second argument keeps it from being chosen.
		Assert.NotSame(merryGoRound, manager.GetRandomLegitActivity(camper, merryGoRound));
		manager.RemovePrio(merryGoRound);

		camper.PastActivities[0] = camper.PastActivities[1] = boat;
		// With both recent activities the boat ride, ten picks in a row are never relaxing.
		for (int i = 0; i < 10; i++) Assert.False(manager.GetRandomLegitActivity(camper, boat).Settings.RelaxingType);
		camper.PastActivities[0] = camper.PastActivities[1] = merryGoRound;
		for (int i = 0; i < 10; i++)
		{
			IslandActivity relaxing = manager.GetRandomLegitActivity(camper, merryGoRound);
			Assert.True(relaxing.Settings.RelaxingType);
			Assert.NotEqual("PlayInTheDirt", relaxing.name);
		}
	}

	[Fact]
	public void ConversationsGatherFreeNPCsNearbyTheTalkerChangesListenersLookAtItAndItEndsInTime()
	{
		LoadIsland();
		IslandNPC a = NPC("Camper2"), b = NPC("Camper3");
		// Put two apart so the second NPC is near enough to be gathered.
		a.transform.position = b.transform.position + Vector3.right * 2f;
		Assert.True(ActivityManager.Instance.TryStartNPCConversation(a));
		SocializeActivity conversation = Activity<SocializeActivity>("Conversation1");
		Assert.Equal(IslandActivity.Phase.Running, conversation.CurrentPhase);
		Assert.True(StandIn.RunUntil(() => Joined(a, conversation) && Joined(b, conversation), 10f));
		Assert.NotSame(a.Attachment.ConnectedToPoint, b.Attachment.ConnectedToPoint);
		Vector3[] spots = conversation.AttachmentRules.AttachPointsOthers.Select(p => p.transform.position).ToArray();
		// Each spot has only itself within 1, so no two NPCs share a place.
		Assert.All(spots, s => Assert.Single(spots, o => Vector3.Distance(s, o) < 1f));

		// 2.5 s lets one of the two start talking.
		StandIn.Run(2.5f);
		IslandNPC talker = Bool(a, "bTalking") ? a : b, listener = talker == a ? b : a;
		Assert.True(Bool(listener, "bListening") && !Bool(listener, "bTalking"));
		Vector3 look = StandIn.LookAtPosition(listener.Animation.Animator) - listener.HeadJoint.position;
		// The listener's head aims at the talker's head to within five degrees.
		Assert.True(Vector3.Angle(look, talker.HeadJoint.position - listener.HeadJoint.position) < 5f);
		// Within 8 s the roles swap.
		Assert.True(StandIn.RunUntil(() => Bool(listener, "bTalking") && Bool(talker, "bListening"), 8f));

		Assert.True(StandIn.RunUntil(() => !Joined(a, conversation) && !Joined(b, conversation), 20f));
		Assert.Equal(IslandActivity.Phase.Unavailable, conversation.CurrentPhase);
		Assert.True(StandIn.RunUntil(() => a.CurrentState != IslandNPC.State.LeavingActivity && b.CurrentState != IslandNPC.State.LeavingActivity, 2f));
	}

	[Fact]
	public void AGroupRelaxEndsAfterItsTimeAndTheActivityManagersTimerStartsItAgain()
	{
		LoadIsland();
		GroupRelaxActivity relax = Activity<GroupRelaxActivity>("CampfireRelax");
		IslandNPC a = NPC("Camper4"), b = NPC("Camper5");
		a.GoToActivity(relax);
		b.GoToActivity(relax);
		Assert.True(StandIn.RunUntil(() => Joined(a, relax) && Joined(b, relax), 10f));
		// The relax runs out within 10.5 s of both joining.
		Assert.True(StandIn.RunUntil(() => relax.CurrentPhase == IslandActivity.Phase.Unavailable, 10.5f));
		Assert.True(StandIn.RunUntil(() => !Joined(a, relax) && !Joined(b, relax), 2.5f));

		// The wait is until 40.5 s of game time; the restart comes no earlier than 20 s.
		Assert.True(StandIn.RunUntil(() => relax.CurrentPhase == IslandActivity.Phase.Running, 40.5f - Time.time));
		Assert.True(Time.time >= 20f);
		Assert.Contains(relax, ActivityManager.Instance.PrioActivities);
	}

	[Fact]
	public void AnNPCWhoseActivityClosesOnItsWayAndFindsNoOtherGoesIdle()
	{
		LoadIsland();
		IslandNPC npc = NPC("Camper3");
		// Every activity is unwanted, so no other activity can be found.
		npc.UnwantedActivities = DataManager.Instance.Activities.ToArray();
		npc.GoToActivity(Activity<GroupRelaxActivity>("CampfireRelax"));
		StandIn.Frame();
		// Clicking the campfire closes the relax while the NPC is on its way.
		GameObject.Find("Campfire").GetComponent<Interactable>().OnClicked();
		StandIn.Run(2f); // past a look at the user, which holds the camper for 1.5 s
		Assert.Equal(IslandNPC.State.Idle, npc.CurrentState);
	}

	[Fact]
	public void TennisPlayersServeRallyAndScoreToFourWhileSpectatorsCheerAndLeaveWithoutTheirTennisParts()
	{
		LoadIsland();
		TennisActivity tennis = Activity<TennisActivity>("Tennis");
		SportSpectatorActivity spectators = Activity<SportSpectatorActivity>("TennisSpectators");
		// Tennis starts on its own within 90 s of placement.
		Assert.True(StandIn.RunUntil(() => tennis.CurrentPhase == IslandActivity.Phase.Running, 90f));
		IslandNPC[] players = DataManager.Instance.IslandNPCs.Where(n => n.GetComponent<NPCTennis>()).ToArray();
		Assert.Equal(2, players.Length);
		Assert.All(players, p => Assert.True(Wears(p, "TennisVisor")));
		// The one player whose CurrentHat is null still wears a visor, so the visor is part of its
		// tennis kit and must be gone once the game is over.
		IslandNPC costumed = players.Single(p => p.Wearables.CurrentHat == null);
		Assert.Equal(IslandActivity.Phase.Running, spectators.CurrentPhase);
		Assert.Contains(spectators, ActivityManager.Instance.PrioActivities);
		// Free NPCs may pick a group relax, or nothing, before the game is over: the free one nearest the stands is sent there.
		IslandNPC fan = null;
		Assert.True(StandIn.RunUntil(() => (fan = DataManager.Instance.IslandNPCs.Where(n => n.AvaliableForNewActivity() && !players.Contains(n))
			.OrderBy(n => Vector3.Distance(n.transform.position, spectators.transform.position)).FirstOrDefault()) != null, 10f));
		fan.GoToActivity(spectators);

		HashSet<IslandNPC> watchers = new HashSet<IslandNPC>();
		Assert.True(StandIn.RunUntil(() =>
		{
			watchers.UnionWith(DataManager.Instance.IslandNPCs.Where(n => Joined(n, spectators)));
			return tennis.CurrentPhase == IslandActivity.Phase.Available;
		}, 150f));
		// One side on 4 and the other on 0 to 3, as the score text shows it.
		Assert.Matches("^(4 - [0-3]|[0-3] - 4)$", tennis.GetComponentInChildren<Text>().text);
		Assert.True(StandIn.AudioPlayed.Count(id => id == "TennisHit") >= 4);
		Assert.Contains(players, p => Triggers(p).Contains("tServe"));
		Assert.Single(players, p => Triggers(p).Contains("tWinner"));
		Assert.Single(players, p => Triggers(p).Contains("tLoser"));
		Assert.NotEmpty(watchers);
		Assert.Contains(watchers, w => Triggers(w).Contains("tCheer"));
		Assert.Equal(IslandActivity.Phase.Unavailable, spectators.CurrentPhase);
		// One frame for the tennis components to be removed.
		StandIn.Frame();
		Assert.All(players, p => Assert.Null(p.GetComponent<NPCTennis>()));
		Assert.False(Wears(costumed, "TennisVisor"));
	}

	[Fact]
	public void SoftballPitchesAndSwingsSwitchesRolesAfterThreeStrikesAndStopsAfterTheWin()
	{
		LoadIsland();
		SoftballActivity softball = Activity<SoftballActivity>("Softball");
		// The batters' timing: swings too early strike the first batter out, late ones hit the landed pitch.
		StandIn.Set(softball, "_batterSwingTimeRange", new Vector2(0.15f, 0.15f));
		NPC("Camper5").GoToActivity(softball);
		NPC("Camper6").GoToActivity(softball);
		Assert.True(StandIn.RunUntil(() => softball.CurrentPhase == IslandActivity.Phase.Running, 30f));
		IslandNPC batter = DataManager.Instance.IslandNPCs.Single(n => Joined(n, softball) && Bool(n, "bBatter"));
		IslandNPC pitcher = DataManager.Instance.IslandNPCs.Single(n => Joined(n, softball) && n != batter);
		Assert.True(Wears(batter, "BatterHelmet") && Wears(pitcher, "PitcherCap"));
		Assert.Equal(IslandActivity.Phase.Running, Activity<IslandActivity>("SoftballSpectators").CurrentPhase);

		// Roles have switched when the former pitcher bats with the helmet on.
		Assert.True(StandIn.RunUntil(() => Bool(pitcher, "bBatter") && Wears(pitcher, "BatterHelmet"), 60f));
		Assert.Equal(IslandActivity.Phase.Running, softball.CurrentPhase);
		// A swing time of 1 hits the landed pitch, so the game can end.
		StandIn.Set(softball, "_batterSwingTimeRange", Vector2.one);
		Assert.True(StandIn.RunUntil(() => softball.CurrentPhase == IslandActivity.Phase.Available, 60f));
		Assert.Contains("tPitcherWindup", Triggers(pitcher));
		Assert.Contains("tPitcherThrow", Triggers(batter));
		Assert.Contains("tBatterSwing", Triggers(pitcher));
		Assert.Contains("SoftballHit", StandIn.AudioPlayed);
		Assert.Single(new[] { batter, pitcher }, p => Triggers(p).Contains("tWinner"));
		// Some score text reads 3.
		Assert.Contains("3", softball.GetComponentsInChildren<Text>().Select(t => t.text));
		Assert.Equal(IslandActivity.Phase.Unavailable, Activity<IslandActivity>("SoftballSpectators").CurrentPhase);
		Assert.False(Joined(batter, softball) || Joined(pitcher, softball));
	}

	[Fact]
	public void RidesCarryTheirRiderAlongTheirPathATapBoostsAndARiderPulledOffResetsTheVehicle()
	{
		// Load instead of LoadIsland so the wake can be built before placing; Susie and the UFO
		// stay enabled in this test.
		Load(IslandScene.Name);
		OnRailsActivity boat = Activity<OnRailsActivity>("BoatRide");
		SlideActivity slide = Activity<SlideActivity>("Slide");
		Transform boatVehicle = boat.transform.Find("Vehicle"), slideVehicle = slide.transform.Find("Vehicle");
		Vector3 slideStart = slideVehicle.position;
		ParticleSystem wake = null;
		StandIn.Build(() =>
		{
			wake = Kit.Go("Wake", boat.transform, typeof(ParticleSystem)).GetComponent<ParticleSystem>();
			// The boat's active particles become just the wake.
			Kit.Set(boat, "_activeParticles", new[] { wake });
		});
		PlaceIsland();
		IslandNPC rider = NPC("Camper6"), slider = NPC("Camper5");
		rider.GoToActivity(boat);
		slider.GoToActivity(slide);
		Assert.True(StandIn.RunUntil(() => Joined(rider, boat) && Joined(slider, slide), 20f));
		Assert.Same(boatVehicle, rider.Attachment.ConnectedToPoint.transform.parent);
		// The rider's offset from the vehicle, checked later to show the rider moves with the
		// boat.
		Vector3 seat = rider.transform.position - boatVehicle.position;
		StandIn.Run(2.5f);

		Assert.True(slideVehicle.GetComponent<DOTweenPath>().tween.IsPlaying());
		// Pulling the slider off mid-ride stops the slide's path and puts the vehicle back at its
		// start.
		slider.Interactable.GetGrabbed();
		StandIn.Run(0.5f);
		Assert.False(slideVehicle.GetComponent<DOTweenPath>().tween.IsPlaying());
		Assert.Equal(slideStart, slideVehicle.position);
		Assert.Equal(IslandActivity.Phase.Available, slide.CurrentPhase);

		Assert.True(Vector3.Distance(boatVehicle.localPosition, Vector3.zero) > 0.5f);
		Assert.Equal(boatVehicle.position + seat, rider.transform.position);
		Tween ride = boatVehicle.GetComponent<DOTweenPath>().tween;
		boat.GetComponent<Interactable>().OnClicked();
		StandIn.Run(0.2f);
		// A tap on the boat raises its tween's time scale above 4.
		Assert.True(ride.timeScale > 4f);
		Assert.True(StandIn.RunUntil(() => !Joined(rider, boat), 8f));
		Assert.Contains("tCheer", Triggers(rider));
		Assert.Equal(IslandActivity.Phase.Available, boat.CurrentPhase);
		// A rider pulled off before the boat sets off stops its wake.
		Assert.True(StandIn.RunUntil(() => rider.CurrentState == IslandNPC.State.Idle, 2f));
		rider.GoToActivity(boat);
		Assert.True(StandIn.RunUntil(() => Joined(rider, boat), 20f));
		// The wake emits once the rider is seated, before the boat sets off.
		Assert.True(wake.emission.enabled);
		rider.Interactable.GetGrabbed();
		StandIn.Frame();
		Assert.False(wake.emission.enabled);
	}

	[Fact]
	public void PlayInTheDirtLocksTheLookOnItsTargetAndTheMerryGoRoundLeavesItsRidersDizzy()
	{
		LoadIsland();
		IslandActivity dirt = Activity<IslandActivity>("PlayInTheDirt"), merryGoRound = Activity<IslandActivity>("MerryGoRound");
		IslandNPC digger = NPC("Camper4"), rider = NPC("Camper3");
		digger.GoToActivity(dirt);
		rider.GoToActivity(merryGoRound);
		Assert.True(StandIn.RunUntil(() => Joined(digger, dirt) && Joined(rider, merryGoRound), 20f));
		Assert.True(Bool(rider, "bSitting"));
		StandIn.Run(2f);
		Vector3 look = StandIn.LookAtPosition(digger.Animation.Animator) - digger.HeadJoint.position;
		Vector3 castle = GameController.Instance.GameContainer.transform.Find("SandCastle").position - digger.HeadJoint.position;
		Assert.True(Vector3.Angle(look, castle) < 5f);

		Assert.True(StandIn.RunUntil(() => !Joined(rider, merryGoRound), 20f));
		Assert.True(Bool(rider, "bDizzy"));
		Assert.Contains("Voice_Suffer", StandIn.AudioPlayed);
		Assert.True(StandIn.RunUntil(() => !Bool(rider, "bDizzy"), 15.5f));
		Assert.True(StandIn.RunUntil(() => !Joined(digger, dirt), 10f));
	}

	[Fact]
	public void PianoPlayersJumpFromKeyToKeyPlayingItsSongAndEachLandingPlaysItsNote()
	{
		LoadIsland();
		BeachPiano piano = Activity<BeachPiano>("BeachPiano");
		// Notes played before now are skipped, so only this game's are checked.
		int played = StandIn.AudioPlayed.Count;
		NPC("Camper3").GoToActivity(piano);
		NPC("Camper4").GoToActivity(piano);
		Assert.True(StandIn.RunUntil(() => piano.CurrentPhase == IslandActivity.Phase.Unavailable, 20f));
		StandIn.Run(8f);
		List<string> notes = StandIn.AudioPlayed.Skip(played).Where(id => id.StartsWith("Floorpiano_")).ToList();
		Assert.True(notes.Count > 8);
		// Nine times in ten the piano starts on its song.
		if (StandIn.Logs.Exists(l => l.EndsWith("Playing Song"))) Assert.Equal(new[] { "c", "d", "e", "c", "e", "f#" }.Select(n => "Floorpiano_" + n), notes.Take(6));

		// Note names in the order the keys come from GetComponentsInChildren; key index i plays
		// keyNotes[i].
		string[] keyNotes = { "f", "g", "a", "b", "c", "d", "e", "f#", "g#", "a#", "c#", "d#" };
		Transform[] keys = piano.GetComponentsInChildren<MeshRenderer>().Where(r => r.name.Contains("Key")).Select(r => r.transform).ToArray();
		foreach (IslandNPC player in DataManager.Instance.IslandNPCs.Where(n => Joined(n, piano)))
		{
			Assert.True(StandIn.RunUntil(() => !Bool(player, "bJumping"), 2f));
			// A white key's landing spot is 0.2 up in its local space and a black key's 0.3; the
			// player must be within 0.05.
			int key = System.Array.FindIndex(keys, k => Vector3.Distance(k.TransformPoint(0f, k.name.StartsWith("White") ? 0.2f : 0.3f, 0f), player.transform.position) < 0.05f);
			Assert.Contains("Floorpiano_" + keyNotes[key], StandIn.AudioPlayed);
		}
	}
}
