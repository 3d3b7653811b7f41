// Around the NPCs on the island as the start builds it: hats and Susie, the sea and the sky, the props, looking and sounds.
using System.Linq;
using UnityEngine;
using Xunit;
using static IslandLifeTests;

public class IslandPropsTests : GameTest
{
	/// <summary>
	/// The transform of the game container. Points are placed with TransformPoint and children are
	/// reached by path through Find, so positions and lookups follow the island wherever it stands.
	/// </summary>
	private static Transform Island { get { return GameController.Instance.GameContainer.transform; } }

	/// <summary>
	/// GameObject.Find only sees active objects and returns null when nothing matches. A missing or
	/// inactive name therefore fails the test here with a NullReferenceException rather than at a
	/// later assert.
	/// </summary>
	private static T Find<T>(string name) where T : Component { return GameObject.Find(name).GetComponent<T>(); }

	/// <summary>
	/// Single throws when no hat, or more than one, has a type settings asset of that name. Each
	/// hat type asked for must exist exactly once among the active HatSystem objects.
	/// </summary>
	private static WearableAttachment Hat(string type)
	{
		return Object.FindObjectsOfType<HatSystem>().Select(h => h.GetComponent<WearableAttachment>()).Single(w => w.TypeSettings.name == type);
	}

	[Fact]
	public void HatsSetTheirWearersPreferredActivityCostumesSwapInAndBackAndALostHatRespawnsOnItsPlace()
	{
		LoadIsland();
		IslandNPC sailor = NPC("Camper2"), digger = NPC("Camper4");
		WearableAttachment sailorCap = Hat("SailorCap"), partyHat = Hat("PartyHat");
		// Giving the cap makes it the current hat and copies the cap type's PrefferedActivity into
		// the wearer's PreferredActivity. Within 12 simulated seconds Camper2 must then be on the
		// activity named BoatRide.
		sailor.Wearables.GiveHat(sailorCap);
		Assert.Same(sailorCap, sailor.Wearables.CurrentHat);
		Assert.Same(sailorCap.TypeSettings.PrefferedActivity, sailor.Wearables.PreferredActivity);
		Assert.True(StandIn.RunUntil(() => sailor.CurrentActivity && sailor.CurrentActivity.name == "BoatRide", 12f));

		// The dirt pit's first player is dressed in its first set.
		IslandActivity dirt = Activity<IslandActivity>("PlayInTheDirt");
		// Sets the private "_hatsRequired" list to two entries: the pit's own first entry, then
		// the PitcherCap settings. The SandHat checked below is the hat of that unchanged first
		// entry.
		StandIn.Set(dirt.Settings, "_hatsRequired", new[] { dirt.Settings.HatsRequired[0], Hat("PitcherCap").TypeSettings });
		digger.Wearables.GiveHat(partyHat);
		digger.GoToActivity(dirt);
		Assert.True(StandIn.RunUntil(() => Joined(digger, dirt), 20f));
		// While the digger plays, its own party hat object is switched off and it wears SandHat
		// with the animator bool bHoldingObject set.
		Assert.False(partyHat.gameObject.activeSelf);
		Assert.True(Wears(digger, "SandHat") && Bool(digger, "bHoldingObject"));
		Assert.True(StandIn.RunUntil(() => !Joined(digger, dirt), 15f));
		// One more frame passes after the digger leaves the pit, and only then are the restored
		// hat and the removed costume checked.
		StandIn.Frame();
		Assert.True(partyHat.gameObject.activeInHierarchy);
		Assert.Same(partyHat, digger.Wearables.CurrentHat);
		Assert.False(Wears(digger, "SandHat") || Bool(digger, "bHoldingObject"));
		// Its hat taken away, it comes back in the pit's costume without it.
		partyHat.GetComponent<Interactable>().GetGrabbed();
		partyHat.GetComponent<Interactable>().HasBeenReleased(false);
		// Taking the hat sends the digger back to Idle within 2 seconds, and only then is it sent
		// to the pit again.
		Assert.True(StandIn.RunUntil(() => digger.CurrentState == IslandNPC.State.Idle, 2f));
		digger.GoToActivity(dirt);
		Assert.True(StandIn.RunUntil(() => Joined(digger, dirt), 20f));
		Assert.True(StandIn.RunUntil(() => !Joined(digger, dirt), 15f));
		StandIn.Frame();
		// After the second visit the digger has no hat at all, because nothing was taken off that
		// could be given back.
		Assert.Null(digger.Wearables.CurrentHat);

		// The hook the pitcher cap hangs on at start is kept, so the test can check that the cap
		// comes back to that same point.
		WearableAttachment cap = Hat("PitcherCap");
		AttachmentPoint hook = cap.ConnectedToPoint;
		cap.GetComponent<Interactable>().GetGrabbed();
		cap.GetComponent<Interactable>().HasBeenReleased(false);
		// After 299 seconds the released cap is still loose, and after 2 more it is on its hook
		// again. The respawn therefore falls between 299 and 301 seconds after the release.
		StandIn.Run(299f, 1f);
		Assert.Null(cap.ConnectedToPoint);
		StandIn.Run(2f, 1f);
		Assert.Same(hook, cap.ConnectedToPoint);
		// Lists the HatSystem children under HatSpawner in hierarchy order. They must be exactly
		// SandHat, then BatterHelmet.
		Assert.Equal(new[] { "SandHat", "BatterHelmet" }, Island.Find("HatSpawner").GetComponentsInChildren<HatSystem>().Select(h => h.name));
	}

	[Fact]
	public void SusieLiftsAnNPCNearHerOnItsWayPlaysAShenaniganAndSetsItDownAgain()
	{
		LoadIsland();
		IslandNPC susie = NPC("Susie"), target = null;
		// Turns the SusieShenanigans component on for this test.
		susie.GetComponent<SusieShenanigans>().enabled = true;
		ActivityManager.Instance.enabled = false; // no conversation takes the two off their way
		// Susie and Camper2 start one unit apart on x and go to the same Slide, so Camper2 stays
		// beside her on the way.
		susie.transform.position = new Vector3(18f, 0f, -18f);
		NPC("Camper2").transform.position = new Vector3(19f, 0f, -18f);
		susie.GoToActivity(Activity<IslandActivity>("Slide"));
		NPC("Camper2").GoToActivity(Activity<IslandActivity>("Slide"));
		// The wand wave must not come in the first 17 seconds but must come in the next 3. It
		// therefore happens between 17 and 20 seconds after both set off.
		Assert.False(StandIn.RunUntil(() => Triggers(susie).Contains("tWaveWand"), 17f));
		Assert.True(StandIn.RunUntil(() => Triggers(susie).Contains("tWaveWand"), 3f));
		// Starts below any height, so the first frame's y always replaces it.
		float top = float.MinValue;
		// The target is the first NPC seen in the Grabbed state within 2 seconds. The lambda
		// assigns it so the later checks use that NPC.
		Assert.True(StandIn.RunUntil(() => (target = DataManager.Instance.IslandNPCs.Find(n => n.CurrentState == IslandNPC.State.Grabbed)) != null, 2f));
		Assert.Contains("tWave", Triggers(target));
		// Records the highest y the target reaches while held, until it is Idle again within 6
		// seconds.
		Assert.True(StandIn.RunUntil(() =>
		{
			top = Mathf.Max(top, target.transform.position.y);
			return target.CurrentState == IslandNPC.State.Idle;
		}, 6f));
		// The lift must exceed 1.49 units above where the target is set down. For example, a peak
		// of 1.6 and a landing at 0.0 give 1.6, which passes.
		Assert.True(top - target.transform.position.y > 1.49f);
		Assert.True(target.Interactable.IsGrabbable());
	}

	[Fact]
	public void SusiesTrickOnAWalkerNearAJoinedCamperLeavesNoActivityListingACamperThatHasLeftIt()
	{
		LoadIsland();
		IslandNPC susie = NPC("Susie"), joined = null, walker = null, target = null;
		// Brings the simulated clock up to 20 seconds since the start before the search begins.
		StandIn.Run(20f - Time.time);
		// Waits up to 120 seconds for a moment when Susie is free, some NPC has joined an activity
		// that is not an OnRailsActivity, and another NPC is free. The assignments inside the
		// condition keep the NPCs found at that moment.
		Assert.True(StandIn.RunUntil(() => susie.AvaliableForNewActivity()
			&& (joined = DataManager.Instance.IslandNPCs.Find(n => n.CurrentState == IslandNPC.State.JoinedActivity && !(n.CurrentActivity is OnRailsActivity))) != null
			&& (walker = DataManager.Instance.IslandNPCs.Find(n => n != susie && n.AvaliableForNewActivity())) != null, 120f));
		susie.GetComponent<SusieShenanigans>().enabled = true;
		// Susie and the walker both start 1.5 units off the joined camper on x and z, so the
		// joined camper is within reach as well.
		susie.transform.position = walker.transform.position = joined.transform.position + new Vector3(1.5f, 0f, 1.5f);
		susie.GoToActivity(Activity<IslandActivity>("Slide"));
		walker.GoToActivity(Activity<IslandActivity>("Slide"));
		Assert.True(StandIn.RunUntil(() => (target = DataManager.Instance.IslandNPCs.Find(n => n.CurrentState == IslandNPC.State.Grabbed)) != null, 3f));
		// The NPC Susie grabs must be the walker or another NPC, never the camper that has joined
		// an activity.
		Assert.NotSame(joined, target);
		// RunUntil returning false means that for all 180 seconds no activity reported
		// NPCIsConnected for an NPC that Joined does not confirm.
		Assert.False(StandIn.RunUntil(() => DataManager.Instance.Activities.Any(a => DataManager.Instance.IslandNPCs.Any(n => a.NPCIsConnected(n) && !Joined(n, a))), 180f));
	}

	[Fact]
	public void AnNPCDroppedInDeepWaterIsThrownBackOntoTheIslandByTheKillerWhale()
	{
		LoadIsland();
		IslandNPC npc = NPC("Camper4");
		// The shore point lies 20 units along the island's x axis. The water point comes from a
		// downward ray cast from 30 units out and 5 up, and it must hit below a height of 1.
		Vector3 shore = Island.TransformPoint(new Vector3(20f, 0f, 0f));
		RayCastResult water = RaycastControl.Instance.CheckIfAboveWater(Island.TransformPoint(new Vector3(30f, 5f, 0f)), Vector3.down);
		Assert.True(water.TargetHit && water.Point.y < 1f);
		// The NPC is grabbed, held 3 units above the water hit and released. The release is given
		// the shore point and the water point.
		npc.Interactable.GetGrabbed();
		npc.transform.position = water.Point + Vector3.up * 3f;
		npc.Interactable.HasBeenReleased(shore, water.Point, true);

		Animator whale = Island.Find("KillerWhale").GetComponentInChildren<Animator>();
		// Within a second the whale's animator sets bAppear and the WaterSplash sound is played.
		Assert.True(StandIn.RunUntil(() => whale.GetBool("bAppear"), 1f));
		Assert.Contains("WaterSplash", StandIn.AudioPlayed);
		// The NPC is Idle within 4 seconds, lies within 0.01 of the shore point, and the
		// KillerWhale_Pop sound has played. The whale then clears bAppear within 2 more seconds.
		Assert.True(StandIn.RunUntil(() => npc.CurrentState == IslandNPC.State.Idle, 4f));
		Assert.True(Vector3.Distance(shore, npc.transform.position) < 0.01f);
		Assert.Contains("KillerWhale_Pop", StandIn.AudioPlayed);
		Assert.True(StandIn.RunUntil(() => !whale.GetBool("bAppear"), 2f));
	}

	[Fact]
	public void TheAbductingUFOTakesAFreeNPCAfterItsGapAndSetsItDownOnALandingPoint()
	{
		LoadIsland();
		Object.FindObjectOfType<AbductingUFO>().enabled = true;
		Animator ufo = Find<Animator>("AbductingUFO Ship");
		NPC("Camper4").Movement.enabled = false; // never arriving anywhere, it stays free for the UFO
		// The timeout 41 - Time.time makes 41 seconds on the clock the deadline. The next line
		// requires the beam to start after 20 seconds, so it switches on between 20 and 41.
		Assert.True(StandIn.RunUntil(() => ufo.GetBool("bBeamEnabled"), 41f - Time.time));
		Assert.True(Time.time > 20f);
		// NPCs floating at the moment the beam comes on are the only candidates for the taken one.
		IslandNPC[] floating = DataManager.Instance.IslandNPCs.Where(n => Bool(n, "bFloating")).ToArray();
		Assert.True(StandIn.RunUntil(() => !ufo.GetBool("bBeamEnabled"), 8.1f));
		// Exactly one of those NPCs must end within 0.3 units of Landing1 or Landing2. It must no
		// longer float and must be grabbable again.
		IslandNPC taken = floating.Single(n => new[] { "Landing1", "Landing2" }.Any(l => Vector3.Distance(Island.Find(l).position, n.transform.position) < 0.3f));
		Assert.False(Bool(taken, "bFloating"));
		Assert.True(taken.Interactable.IsGrabbable());
	}

	[Fact]
	public void PropsAnswerTapsTheCampfireTheDiamondMountainTheSunAndMoonAndTheUnicorns()
	{
		LoadIsland();
		// At start every other attach point on the HatStand is claimed, and Camper1 already wears
		// the TennisVisor.
		Assert.All(Find<WearableAttachment>("HatStand").AttachPointsOthers, hook => Assert.True(hook.Claimed));
		Assert.Same(Hat("TennisVisor"), NPC("Camper1").Wearables.CurrentHat);

		Interactable fire = Find<Interactable>("Campfire");
		ParticleSystem flames = fire.GetComponentInChildren<ParticleSystem>();
		Assert.True(flames.isEmitting);
		// A first click stops the flames and makes CampfireRelax Unavailable. After a second the
		// smoke plume's x scale is above 0.5.
		fire.OnClicked();
		Assert.False(flames.isEmitting);
		Assert.Equal(IslandActivity.Phase.Unavailable, Activity<IslandActivity>("CampfireRelax").CurrentPhase);
		StandIn.Run(1f);
		Assert.True(fire.transform.Find("SmokePlume").localScale.x > 0.5f);
		// A second click relights the fire and makes the activity Available again.
		fire.OnClicked();
		Assert.True(flames.isEmitting);
		Assert.Equal(IslandActivity.Phase.Available, Activity<IslandActivity>("CampfireRelax").CurrentPhase);

		Interactable mountain = Find<Interactable>("DiamondMountain");
		// Three quick clicks bring the first sub-item of DiamondCharge to a pitch shift of 2.
		// DiamondPop follows within 2 seconds, and a frame later particles are alive.
		for (int i = 0; i < 3; i++) mountain.OnClicked();
		Assert.Equal(2f, AudioController.GetAudioItem("DiamondCharge").subItems[0].PitchShift);
		Assert.True(StandIn.RunUntil(() => StandIn.AudioPlayed.Contains("DiamondPop"), 2f));
		StandIn.Frame();
		Assert.True(mountain.GetComponentInChildren<ParticleSystem>().particleCount > 0);

		Transform sun = Island.Find("Sun"), moon = Island.Find("Moon"), shown = Island.Find("Shown");
		// Clicking the sun switches to night within 2 seconds: the global night value is 1, the
		// Shown transform sits at the moon, and the sun is scaled to zero.
		sun.GetComponent<Interactable>().OnClicked();
		StandIn.Run(2f);
		Assert.Equal(1f, Shader.GetGlobalFloat("_GobalNightValue"));
		Assert.True(Vector3.Distance(shown.position, moon.position) < 0.01f && sun.localScale == Vector3.zero);

		Transform unicorn = Island.Find("UnicornGoRound/Unicorn0");
		// The first unicorn starts level, to two decimal places, and tilts more than 5 degrees on
		// z within half a second of a click.
		Assert.Equal(0f, unicorn.localEulerAngles.z, 2);
		unicorn.GetComponent<Interactable>().OnClicked();
		StandIn.Run(0.5f);
		Assert.True(unicorn.localEulerAngles.z > 5f);
	}

	[Fact]
	public void TheSunAndMoonFacesLookAtNPCsOfASportFirst()
	{
		LoadIsland();
		IslandNPC player = NPC("Camper1");
		Transform sun = Island.Find("Sun");
		// Once Camper1 is playing Tennis, the sun's forward must come within 1 degree of the
		// direction to it within 8 seconds.
		Assert.True(StandIn.RunUntil(() => player.CurrentActivity == Activity<IslandActivity>("Tennis"), 12f));
		Assert.True(StandIn.RunUntil(() => Vector3.Angle(sun.forward, player.transform.position - sun.position) < 1f, 8f));
	}

	[Fact]
	public void ACelestialBodyWithNoNPCsAroundKeepsLookingAtTheUser()
	{
		// Builds a scene with only an AR layer, an app controller and a Sun. The Sun has short
		// look times, a 720 degree per second look speed and no priority activities.
		LooseInstanceARLayer arInstance = Kit.Asset<LooseInstanceARLayer>("ARLayer Instance");
		ARLayer arLayer = null;
		Transform sun = null;
		StandIn.Build(() =>
		{
			arLayer = Kit.ARLayer();
			Kit.AppController(arInstance, arLayer);
			sun = Kit.Add<CelestialBodyNPC>(Kit.Go("Sun"), "_arController", arInstance, "_lookTimeMin", 0.1f, "_lookTimeMax", 0.2f, "_lookSpeed", 720f,
				"prioActivities", new IslandActivity[0]).transform;
		});
		// After one second the lone sun faces the user camera within 1 degree.
		StandIn.Run(1f);
		Assert.True(Vector3.Angle(sun.forward, arLayer.UserCamera.transform.position - sun.position) < 1f);
	}

	[Fact]
	public void NPCsLookAtTheUserCameraNearbyAndElsewhereBlinkTalkStepAndKeepTheirShadowsBelow()
	{
		LoadIsland();
		IslandNPC npc = NPC("Camper2"), other = NPC("Camper3");
		Camera user = AppController.Instance.ArLayer.UserCamera;
		// Moves the user camera 200 units up so it is far from the NPC.
		user.transform.position = Vector3.up * 200f;
		npc.Interactable.GetGrabbed();
		npc.transform.position = new Vector3(0f, 0f, 40f);
		npc.Interactable.HasBeenReleased(false);
		StandIn.Run(2f);
		// The look target is the animator's look-at position relative to the head. It must lie
		// within 5 degrees of the NPC's forward while nothing is near.
		Vector3 look = StandIn.LookAtPosition(npc.Animation.Animator) - npc.HeadJoint.position;
		Assert.True(Vector3.Angle(look, npc.transform.forward) < 5f);
		// Places another NPC 3 units ahead and 1.5 to the right, and within 2.5 seconds the NPC
		// must look at that NPC's head.
		other.transform.position = npc.transform.position + npc.transform.forward * 3f + npc.transform.right * 1.5f;
		Assert.True(StandIn.RunUntil(() => Vector3.Angle(StandIn.LookAtPosition(npc.Animation.Animator) - npc.HeadJoint.position,
			other.HeadJoint.position - npc.HeadJoint.position) < 5f, 2.5f));

		// With the camera 3 units ahead and 2 above the head, the NPC waves with Voice_Wave and
		// then looks at the camera within a second.
		user.transform.position = npc.HeadJoint.position + npc.transform.forward * 3f + Vector3.up * 2f;
		Assert.True(StandIn.RunUntil(() => Triggers(npc).Contains("tWave"), 1f));
		Assert.Contains("Voice_Wave", StandIn.AudioPlayed);
		Assert.True(StandIn.RunUntil(() => Vector3.Angle(StandIn.LookAtPosition(npc.Animation.Animator) - npc.HeadJoint.position,
			user.transform.position - npc.HeadJoint.position) < 5f, 1f));

		// The second material is read as the eyelids. A blink moves its texture offset to (0.5, 0)
		// within 6 seconds and back to zero within one more.
		Material eyelids = npc.Renderer.materials[1];
		Assert.True(StandIn.RunUntil(() => eyelids.GetTextureOffset("_MainTex") == new Vector2(0.5f, 0f), 6f));
		Assert.True(StandIn.RunUntil(() => eyelids.GetTextureOffset("_MainTex") == Vector2.zero, 1f));

		StandIn.Run(1.5f);
		// After walking starts, the audio objects that already exist are saved. Only the one made
		// by the raised and lowered left foot counts.
		npc.GoToSpot(npc.transform.position + Vector3.left * 5f);
		StandIn.Frame();
		AudioObject[] sounds = Object.FindObjectsOfType<AudioObject>();
		Transform foot = npc.FootLeft;
		foot.localPosition += Vector3.up * 0.3f;
		StandIn.Frame();
		foot.localPosition -= Vector3.up * 0.3f;
		StandIn.Frame();
		// Exactly one new AudioObject must match: a Footstep within 0.5 units of the NPC.
		Assert.Single(Object.FindObjectsOfType<AudioObject>().Except(sounds),
			s => s.audioID == "Footstep" && Vector3.Distance(s.transform.position, npc.transform.position) < 0.5f);

		// Held over the island at (5, 3, 5), the shadow sits at the island's height. Held over
		// (30, 3, 0), it sits 2 units below the island.
		npc.Interactable.GetGrabbed();
		npc.transform.position = Island.TransformPoint(new Vector3(5f, 3f, 5f));
		StandIn.Frame();
		Assert.Equal(Island.position.y, npc.Shadow.transform.position.y, 3);
		npc.transform.position = Island.TransformPoint(new Vector3(30f, 3f, 0f));
		StandIn.Frame();
		Assert.Equal(Island.TransformPoint(new Vector3(0f, -2f, 0f)).y, npc.Shadow.transform.position.y, 3);
	}
}
