// The player's hands on the island as the start builds it: pointing the phone selects, the reticle button taps and grabs with the UFO,
// the lock button and its hints, the sparkles, moving the island, and the small UI handlers.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using static IslandLifeTests;

/// <summary>
/// Every test here starts from LoadIsland, taken from IslandLifeTests by the static import, so
/// Susie's shenanigans and the abducting UFO are off before any hand touches the island.
/// </summary>
public class InteractionTests : GameTest
{
	/// <summary>
	/// The placed island's root; objects built under it, like the bare interactable below, become
	/// part of what pointing can hit.
	/// </summary>
	private static Transform Island { get { return GameController.Instance.GameContainer.transform; } }

	/// <summary>
	/// The camera that stands for the phone; moving and turning it is how every test here aims the
	/// reticle.
	/// </summary>
	private static Camera User { get { return AppController.Instance.ArLayer.UserCamera; } }

	/// <summary>
	/// GameObject.Find returns null when no active object has the name, so a renamed prop fails
	/// here with a NullReferenceException rather than at a later assert.
	/// </summary>
	private static T Find<T>(string name) where T : Component { return GameObject.Find(name).GetComponent<T>(); }

	// Moves the phone: the user camera back and up from the spot (or at the given place), looking at it; the selection settles in a few frames.
	private static void Point(Vector3 spot, Vector3? from = null)
	{
		// With no place given, the camera sits 3 up and 5 back along z from the spot: spot (3, 0,
		// -4) puts it at (3, 3, -9).
		User.transform.position = from ?? spot + new Vector3(0f, 3f, -5f);
		User.transform.LookAt(spot);
		// The selection, tooltip and reticle asserts that follow each Point rely on this 0.3 s of
		// frames having run.
		StandIn.Run(0.3f);
	}

	/// <summary>
	/// Aims at the centre of the renderer's world bounds, not at the object's pivot.
	/// </summary>
	private static void Point(Interactable target) { Point(target.Renderer.bounds.center); }

	/// <summary>
	/// FindObjectsOfTypeAll also sees assets not in the scene; Single throws when no statistic or
	/// more than one has the name.
	/// </summary>
	private static int Statistic(string name) { return Resources.FindObjectsOfTypeAll<AchievementStatistic>().Single(s => s.name == name).Value; }

	// Points at the interactable and holds the reticle button until the hold starts.
	private static PointerEventData Grab(Interactable target)
	{
		Point(target);
		// The same event data must go back to PointerUp or PointerMove so the one pointer ends or
		// drags this hold.
		PointerEventData press = StandIn.PointerDown(GameObject.Find("HoldButton"));
		// Without this wait the press would be released as a tap; ReleaseAt and the lock button
		// hints need the hold to have started.
		StandIn.Run(0.3f);
		return press;
	}

	// Turns the phone to the spot, the grabbed thing following, and lets go of the button there.
	private static void ReleaseAt(PointerEventData press, Vector3 spot)
	{
		// The camera turns first so the grabbed object, following the view, is over the spot when
		// the button goes up.
		Point(spot);
		StandIn.PointerUp(press);
	}

	[Fact]
	public void PointingSelectsTheSeenInteractableNearestTheScreenCentreAndTheTooltipNamesIt()
	{
		LoadIsland();
		// An interactable without a model is passed over, not the end of the search.
		Interactable bare = Kit.Add<Interactable>(Kit.Go("Bare", Island), "_clickable", true);
		GameObject hovered = null;
		// Keeps the last object the hover event passed; the later Assert.Null checks show it
		// passes null when the selection ends.
		Resources.FindObjectsOfTypeAll<GameEventGameObject>().Single(e => e.name == "OnInteractableHover").AddAction(bare, (sender, go) => hovered = go);
		IslandReticleBehaviour reticle = Object.FindObjectOfType<IslandReticleBehaviour>();
		InteractableHoverAlertDialog tooltip = Resources.FindObjectsOfTypeAll<InteractableHoverAlertDialog>().Single();
		Text name = tooltip.GetComponentInChildren<Text>(true);

		IslandNPC npc = NPC("Camper2");
		Point(npc.Interactable);
		Assert.Same(npc.gameObject, hovered);
		Assert.Equal(IslandReticleBehaviour.State.CanInteract, reticle.CurrentState);
		// An NPC is highlighted by turning on the Vertex pass of its body material, while a prop
		// gets the shared SelectionMat as its first material.
		Assert.True(npc.Renderer.materials[npc.BodyMaterialIndex].GetShaderPassEnabled("Vertex"));
		Assert.True(tooltip.IsOpen);
		// The tooltip shows the name in capitals; HeroProp shows ROCK until a tap wakes it and it
		// reads ROCKY.
		Assert.Equal("CAMPER2", name.text);

		Interactable hat = Find<Interactable>("SailorCap");
		Point(hat);
		Assert.Same(hat.gameObject, hovered);
		Assert.Same(GameController.Instance.SelectionMat, hat.Renderer.sharedMaterials[0]);
		Assert.False(npc.Renderer.materials[npc.BodyMaterialIndex].GetShaderPassEnabled("Vertex"));
		Assert.Equal("SAILORCAP", name.text);
		Point(Find<Interactable>("BoatRide"));
		Assert.Equal("BOATRIDE", name.text);
		// Once the hat is no longer selected its renderer is back to one material, so the
		// highlight left no extra slot behind.
		Assert.Single(hat.Renderer.sharedMaterials);
		Point(Find<Interactable>("HeroProp"));
		Assert.Equal("ROCK", name.text);

		// Seen from below the ground, the island hides the NPC; the sky holds nothing.
		Point(npc.Interactable.Renderer.bounds.center, npc.transform.position + new Vector3(0f, -5f, -3f));
		Assert.Null(hovered);
		// Nothing under the reticle puts it in Inactive, not just out of CanInteract.
		Assert.Equal(IslandReticleBehaviour.State.Inactive, reticle.CurrentState);
		// The tooltip closes some time after the selection ends, so it is checked only after
		// another 0.5 s.
		StandIn.Run(0.5f);
		Assert.False(tooltip.IsOpen);
		Point(npc.Interactable);
		Assert.Same(npc.gameObject, hovered);
		Point(new Vector3(0f, 60f, 0f));
		Assert.Null(hovered);
	}

	[Fact]
	public void AReticleTapPokesTheSelectedInteractableAndThePropsAnswer()
	{
		LoadIsland();
		GameObject button = GameObject.Find("HoldButton");
		Interactable hat = Find<Interactable>("PartyHat");
		Point(hat);
		// A click is a down and up at once, a tap for the button rather than a hold.
		StandIn.Click(button);
		StandIn.Frame();
		// The tapped hat is squashed or punched in scale; one frame later its renderer is off unit
		// scale.
		Assert.NotEqual(Vector3.one, hat.Renderer.transform.localScale);

		Interactable flute = Find<Interactable>("Flute1");
		Point(flute);
		StandIn.Click(button);
		StandIn.Frame();
		Assert.True(flute.GetComponentInChildren<ParticleSystem>().isPlaying);
		Assert.Contains("SoundHouse_Flute1", StandIn.AudioPlayed);
		// Poking a flute also bounces the SoundHouse it belongs to.
		Assert.NotEqual(Vector3.one, Island.Find("SoundHouse").localScale);

		Interactable key = Find<Interactable>("WhiteKey3");
		Point(key);
		StandIn.Click(button);
		// The key needs 0.1 s to tip more than one degree about x.
		StandIn.Run(0.1f);
		Assert.Contains("Floorpiano_b", StandIn.AudioPlayed);
		Assert.True(key.transform.localEulerAngles.x > 1f);

		// The hero prop: the first tap grows its face with a poof, then its flower, and it takes its alive name; the next tap pokes the face.
		Interactable rock = Find<Interactable>("HeroProp");
		Transform face = rock.transform.Find("Rock/FaceLookAt/Face");
		Point(rock);
		StandIn.Click(button);
		Assert.Contains("PropFace_Poke", StandIn.AudioPlayed);
		// Right after the first tap the face is still hidden; it shows within 0.7 s.
		Assert.False(face.gameObject.activeSelf);
		StandIn.Run(0.7f);
		Assert.True(face.gameObject.activeSelf);
		Assert.Contains("PropFace_Appear", StandIn.AudioPlayed);
		Assert.Contains("VanishPoof", StandIn.AudioPlayed);
		Assert.NotNull(Object.FindObjectOfType<EffectsController>().GetComponentInChildren<ParticleSystem>());
		StandIn.Run(1.5f);
		Assert.Equal(Vector3.one, rock.transform.Find("Rock/Flower").localScale);
		Assert.Equal("ROCKY", Object.FindObjectOfType<InteractableHoverAlertDialog>().GetComponentInChildren<Text>().text);
		StandIn.Click(button);
		Assert.Contains("tPoke", StandIn.Triggers(face.GetComponentInChildren<Animator>()));
		// Both taps count, the one that woke the rock and the poke.
		Assert.Equal(2, Statistic("RockTaps"));
	}

	[Fact]
	public void HoldingGrabsWithTheUFOItFloatsAlongTheViewThePointsInReachShowAndReleasingAttachesToTheOneInView()
	{
		LoadIsland();
		IslandNPC npc = NPC("Camper3");
		PointerEventData press = Grab(npc.Interactable);
		Assert.Equal(IslandNPC.State.Grabbed, npc.CurrentState);
		Assert.True(Island.Find("UFO").GetComponent<Animator>().GetBool("bBeamEnabled"));
		Assert.Contains("sci_ufo_pickup", StandIn.AudioPlayed);
		Assert.Equal(IslandReticleBehaviour.State.IsHolding, Object.FindObjectOfType<IslandReticleBehaviour>().CurrentState);

		BeachPiano piano = Activity<BeachPiano>("BeachPiano");
		// Two points of the same piano: the camera aims at the first, so only its preview should
		// look aimed at.
		AttachmentPoint seat = piano.AttachmentRules.AttachPointsOthers[0], other = piano.AttachmentRules.AttachPointsOthers[1];
		Point(seat.transform.position);
		Vector3 offset = npc.transform.position - seat.transform.position;
		// The grabbed NPC hangs about 1 above the aimed point, within 0.3 horizontally and
		// vertically.
		Assert.True(new Vector2(offset.x, offset.z).magnitude < 0.3f && Mathf.Abs(offset.y - 1f) < 0.3f);
		Assert.True(Island.Find("UFO").position.y > npc.transform.position.y + 2f);
		AttachmentPointPreview seatPreview = seat.GetComponentInChildren<AttachmentPointPreview>(), otherPreview = other.GetComponentInChildren<AttachmentPointPreview>();
		Assert.True(seatPreview.gameObject.activeInHierarchy && otherPreview.gameObject.activeInHierarchy);
		// The aimed point's ring takes this exact white with partial alpha; the other open ring
		// shows some other colour.
		Assert.Equal(new Color(1f, 1f, 1f, 0.78125f), seatPreview.transform.Find("Ring").GetComponent<MeshRenderer>().material.color);
		Assert.NotEqual(new Color(1f, 1f, 1f, 0.78125f), otherPreview.transform.Find("Ring").GetComponent<MeshRenderer>().material.color);

		ReleaseAt(press, seat.transform.position);
		Assert.Same(seat, npc.Attachment.ConnectedToPoint);
		Assert.Equal(IslandActivity.Phase.Running, piano.CurrentPhase);
		// Dropping an NPC on a free seat starts the activity, and the start counts as the user's.
		Assert.Equal(1, Statistic("BeachPianoStartedByUser"));
		Assert.Contains("sci_ufo_let_go", StandIn.AudioPlayed);
		StandIn.Run(0.5f);
		// The previews are gone 0.5 s after the NPC is seated.
		Assert.Null(seat.GetComponentInChildren<AttachmentPointPreview>());
	}

	[Fact]
	public void ReleasesJumpToTheGroundSplashInTheWaterPutAHatOnAHeadAndAnNPCOnTheFloorPianoPlaysItsKey()
	{
		LoadIsland();
		IslandNPC npc = NPC("Camper4");
		Vector3 ground = new Vector3(-2f, 0f, -10f);
		// A spot on the ground at height 0; the NPC lands there within 2 s.
		ReleaseAt(Grab(npc.Interactable), ground);
		Assert.True(StandIn.RunUntil(() => Vector3.Distance(ground, npc.transform.position) < 0.05f, 2f));
		Assert.Equal(1, Statistic("NPCsReleasedOnLand"));
		// A spot far out at x 30 and below ground level, which the statistic shows counts as
		// water.
		ReleaseAt(Grab(npc.Interactable), new Vector3(30f, -2f, 0f));
		Assert.True(StandIn.RunUntil(() => StandIn.AudioPlayed.Contains("WaterSplash"), 1f));
		Assert.Equal(1, Statistic("NPCsReleasedInWater"));

		Interactable hat = Find<Interactable>("PartyHat");
		Vector3 land = new Vector3(3f, 0f, -4f), sea = new Vector3(30f, -2f, 0f);
		PointerEventData press = Grab(hat);
		Point(land);
		// The hat is carried over land and let go over the sea; it comes back to the last land
		// spot, hence the check against land.
		ReleaseAt(press, sea);
		Assert.True(StandIn.RunUntil(() => Vector3.Distance(land, hat.transform.position) < 0.05f, 1f));
		// Two VanishPoof plays are expected by this point in the test.
		Assert.Equal(2, StandIn.AudioPlayed.Count(id => id == "VanishPoof"));
		IslandNPC wearer = NPC("Camper5");
		press = Grab(hat);
		Transform head = wearer.Wearables.WearableSlots[0].AttachPointsOthers[0].transform;
		Point(head.position);
		User.transform.LookAt(head.position);
		StandIn.PointerUp(press);
		// Released over the first head slot of another NPC, the hat becomes that NPC's current
		// hat.
		Assert.Same(hat.GetComponent<WearableAttachment>(), wearer.Wearables.CurrentHat);
		Assert.Equal(1, Statistic("PartyHatPlacedByUser"));

		// Set down on the right half of the first key, it plays that key's note.
		IslandNPC player = NPC("Camper6");
		// 3.3 along negative x from the FloorPiano's centre, the spot the comment above puts on
		// the right half of the first key.
		ReleaseAt(Grab(player.Interactable), Island.Find("FloorPiano").position + new Vector3(-3.3f, 0f, 0f));
		Assert.Equal(1, Statistic("FloorPianoNPCs"));
		Assert.True(Statistic("FloorPianoKeys") > 0);
		Assert.Equal("piano_note_1", StandIn.AudioPlayed.First(id => id.StartsWith("piano_note_")));
		// Every piano note played so far is counted by FloorPianoKeys, one for one.
		Assert.Equal(StandIn.AudioPlayed.Count(id => id.StartsWith("piano_note_")), Statistic("FloorPianoKeys"));
	}

	// A finger tapping the scene, away from the UI, or the given point.
	private static void TapScene(Vector2? at = null)
	{
		// Touch id 0 beginning at the point; one frame lets the game read it.
		StandIn.Touches(StandIn.MakeTouch(0, at ?? new Vector2(540f, 1300f), TouchPhase.Began));
		StandIn.Frame();
	}

	[Fact]
	public void TheUFOLockButtonLocksAHoldSwipedUpAfterEnoughHoldsAndItsHintsOpenInTurnAreSavedAndResetAfterFiveMissedTaps()
	{
		LoadIsland();
		UFOLockButton lockButton = Object.FindObjectOfType<UFOLockButton>();
		UFOLockButtonTutorial tutorial = Object.FindObjectOfType<UFOLockButtonTutorial>();
		Transform root = lockButton.transform;
		CanvasGroup lockArea = root.Find("LockArea").GetComponent<CanvasGroup>();
		ButtonAlertDialog buttonInfo = root.Find("button_info").GetComponent<ButtonAlertDialog>(), lockInfo = root.Find("lock_info").GetComponent<ButtonAlertDialog>();
		IslandNPC npc = NPC("Camper2");
		Point(npc.Interactable);
		// With an NPC selected the lock button can be used.
		Assert.True(lockButton.IsInteractable);
		TapScene();
		// The first tap on the scene opens the hint for the reticle button.
		Assert.True(buttonInfo.IsOpen);

		// Three holds grab and let go; the fourth opens the lock area a while later, and the swipe-up hint with it.
		for (int i = 0; i < 3; i++)
		{
			// Grab and let go at once; 1.5 s between holds lets the UFO finish before the next
			// one.
			StandIn.PointerUp(Grab(npc.Interactable));
			StandIn.Run(1.5f);
		}
		// After three holds the button hint is stored as seen, 1 under its PlayerPrefs key, and
		// closed.
		Assert.Equal(1, PlayerPrefs.GetInt("ufo_tutorial:button_info"));
		Assert.False(buttonInfo.IsOpen);
		Assert.Equal(0f, lockArea.alpha);
		PointerEventData press = Grab(npc.Interactable);
		// On this fourth hold the lock area and its hint open after about 2.2 s.
		StandIn.Run(2.2f);
		Assert.True(lockArea.alpha == 1f && lockInfo.IsOpen);
		StandIn.PointerMove(press, press.position + Vector2.up * 10f);
		// Two moves up, a small one and then a long one, before the pointer is lifted over the
		// lock area.
		StandIn.PointerMove(press, press.position + Vector2.up * 290f);
		StandIn.PointerUp(press);
		StandIn.Run(1f);
		Animator ufo = Island.Find("UFO").GetComponent<Animator>();
		Assert.True(ufo.GetBool("bBeamEnabled"));
		// After the first lock the forced lock action is stored as 0, and the lock hint as seen.
		Assert.Equal(0, PlayerPrefs.GetInt("ufo:force_lock_action"));
		Assert.Equal(1, PlayerPrefs.GetInt("ufo_tutorial:lock_info"));
		Assert.True(root.Find("unlock_info").GetComponent<ButtonAlertDialog>().IsOpen);
		StandIn.Click(root.Find("UnlockButton").gameObject);
		// Pressing the unlock button turns the beam off and finishes the tutorial.
		Assert.False(ufo.GetBool("bBeamEnabled"));
		Assert.True(tutorial.IsTutorialFinished());
		StandIn.Run(1.5f);

		// Without the forced lock action the lock area opens with the hold.
		Grab(npc.Interactable);
		StandIn.Run(0.2f);
		// Now the lock area is fully shown 0.2 s into the hold, without the long wait.
		Assert.Equal(1f, lockArea.alpha);

		// A tap of the button resets the missed taps, and a touch on the lock area is none; five in a row start the tutorial over.
		for (int i = 0; i < 4; i++) TapScene();
		StandIn.Click(root.Find("HoldButton").gameObject);
		// The button click reset the count, so these are four missed taps, not eight.
		for (int i = 0; i < 4; i++) TapScene();
		TapScene(lockArea.transform.position);
		// The touch on the lock area is not a miss, so four misses still leave the tutorial
		// finished.
		Assert.True(tutorial.IsTutorialFinished());
		TapScene();
		// The fifth miss clears the tutorial and its saved button hint key.
		Assert.False(tutorial.IsTutorialFinished() || PlayerPrefs.HasKey("ufo_tutorial:button_info"));
	}

	[Fact]
	public void TheSimpleLockButtonLocksAHoldOverItsAreaAndTheNextPressUnlocksIt()
	{
		GameEvent hold = Kit.Asset<GameEvent>("Hold"), release = Kit.Asset<GameEvent>("Release");
		TapHoldButton button = null;
		LockButton lockButton = null;
		// A minimal canvas built by hand, with no island scene loaded.
		StandIn.Build(() =>
		{
			Transform canvas = IslandScene.BuildCanvas("UI").transform;
			// The button raises Tap on a tap, Hold when a hold starts and Release when it stops;
			// the lock button listens to the last two.
			button = Kit.Add<TapHoldButton>(Kit.UI("Button", canvas, typeof(Image)), "_tapAction", Kit.Asset<GameEvent>("Tap"), "_holdStartAction", hold, "_holdStopAction", release);
			Kit.UI("LockArea", canvas).transform.localPosition = new Vector3(0f, 400f, 0f);
			lockButton = Kit.Add<LockButton>(Kit.UI("LockButton", canvas, typeof(CanvasGroup)), "_button", button, "_lockArea", canvas.Find("LockArea"),
				"_holdEvent", hold, "_releaseEvent", release, "_lockedPos", new Vector2(0f, 400f));
			// Set after Add because the value is a component of the lock button's own object.
			Kit.Set(lockButton, "_canvasGroup", lockButton.GetComponent<CanvasGroup>());
		});
		int released = 0;
		// Counts Release raises to show a locked hold does not send one until the next press.
		release.AddAction(button, sender => released++);
		CanvasGroup group = lockButton.GetComponent<CanvasGroup>();
		Assert.Equal(0f, group.alpha);
		PointerEventData press = StandIn.PointerDown(button.gameObject);
		StandIn.Run(0.3f);
		Assert.Equal(1f, group.alpha);
		// The pointer goes to where the test puts the lock area on screen before the press is
		// lifted.
		StandIn.MousePosition(new Vector2(540f, 1360f));
		StandIn.Frame();
		StandIn.PointerUp(press);
		StandIn.Run(0.3f);
		Assert.True(button.Locked);
		Assert.Equal(0, released);
		// A locked button sits at _lockedPos, the lock area's place.
		Assert.Equal(new Vector2(0f, 400f), ((RectTransform)button.transform).anchoredPosition);

		StandIn.PointerDown(button.gameObject);
		Assert.False(button.Locked);
		// The next press unlocks at once and sends the held-back release.
		Assert.Equal(1, released);
		StandIn.Run(0.3f);
		Assert.Equal(Vector2.zero, ((RectTransform)button.transform).anchoredPosition);
		// After 0.3 s the button is back at its origin and the lock button hidden.
		Assert.Equal(0f, group.alpha);
	}

	[Fact]
	public void SparklesVisitRandomInteractablesOfTheirModeForAFewSecondsEach()
	{
		LoadIsland();
		Transform previews = Object.FindObjectOfType<InteractablePreviews>().transform;
		ParticleSystem[] sparkles = previews.GetComponentsInChildren<ParticleSystem>(true);
		// Ten sparkle systems, inactive ones included, live under the previews object.
		Assert.Equal(10, sparkles.Length);
		Dictionary<ParticleSystem, float> away = sparkles.ToDictionary(p => p, p => 0f);
		HashSet<Interactable> visited = new HashSet<Interactable>();
		for (int frame = 0; frame < 600; frame++)
		{
			StandIn.Frame();
			foreach (ParticleSystem sparkle in sparkles)
			{
				Interactable on = sparkle.transform.parent.GetComponent<Interactable>();
				// Time spent on the current interactable, set back to 0 whenever the sparkle is
				// back under the previews object.
				away[sparkle] = on ? away[sparkle] + Time.deltaTime : 0f;
				// A sparkle on an interactable must be on one that is clickable but not grabbable,
				// be playing, and stay under 5.1 s; otherwise it must sit under the previews
				// object.
				Assert.True(on ? on.IsClickable() && !on.IsGrabbable() && sparkle.isPlaying && away[sparkle] < 5.1f : sparkle.transform.parent == previews);
				if (on) visited.Add(on);
			}
		}
		Assert.True(visited.Count > 3);
		// At the end at least one sparkle is resting under the previews object and not playing.
		Assert.Contains(sparkles, sparkle => sparkle.transform.parent == previews && !sparkle.isPlaying);
	}

	// A finger moving a step a frame from the start and lifted; with a spread, two fingers either side moving apart.
	private static void Swipe(Vector2 start, Vector2 step, float spread = 0f)
	{
		// Thirteen frames, 0 to 12; frame 0 begins the touches and the rest move them.
		for (int i = 0; i <= 12; i++)
		{
			TouchPhase phase = i == 0 ? TouchPhase.Began : TouchPhase.Moved;
			// With a spread the fingers start 100 either side of the point and part by spread each
			// frame: spread 30 puts them 460 either side by frame 12.
			Vector2 at = start + step * i, apart = Vector2.right * (100f + spread * i);
			StandIn.Touches(spread == 0f ? new[] { StandIn.MakeTouch(0, at, phase, step) }
				: new[] { StandIn.MakeTouch(0, at - apart, phase, Vector2.left * spread), StandIn.MakeTouch(1, at + apart, phase, Vector2.right * spread) });
			StandIn.Frame();
		}
		// A frame with no touches ends the gesture.
		StandIn.Frame();
	}

	[Fact]
	public void SwipesTurnAndLiftTheIslandAPinchMovesAlongTheViewAndTouchesAtTheEdgeOrOverTheUIDoNothing()
	{
		LoadIsland();
		Dictionary<string, int> raised = new Dictionary<string, int>();
		foreach (GameEvent e in Resources.FindObjectsOfTypeAll<GameEvent>().Where(e => e.name.StartsWith("OnIsland")))
			e.AddAction(GameController.Instance, sender => raised[e.name] = raised.GetValueOrDefault(e.name) + 1);
		Transform turn = AppController.Instance.ArLayer.ArTransformRotation;
		Quaternion facing = turn.rotation;
		// Through the screen centre, where the placement confirm button stood.
		StandIn.Run(0.5f);
		// A sideways swipe of 50 a frame turns the island by more than ten degrees.
		Swipe(new Vector2(240f, 960f), new Vector2(50f, 0f));
		Assert.True(Quaternion.Angle(facing, turn.rotation) > 10f);
		Assert.Equal(1, raised["OnIslandRotateStart"]);
		Assert.Equal(1, raised["OnIslandRotateStop"]);

		Vector3 camera = User.transform.position;
		Swipe(new Vector2(300f, 300f), new Vector2(0f, 100f));
		// A swipe up lowers the camera by more than 0.15 and leaves its x as it was, to three
		// places.
		Assert.True(User.transform.position.y < camera.y - 0.15f);
		Assert.Equal(camera.x, User.transform.position.x, 3);

		camera = User.transform.position;
		// Two fingers parting 30 a frame with no travel is a pinch.
		Swipe(new Vector2(540f, 900f), Vector2.zero, 30f);
		Assert.True(Vector3.Distance(camera, User.transform.position) > 0.1f);
		Assert.Equal(1, raised["OnIslandZoomStart"]);
		Assert.Equal(1, raised["OnIslandZoomStop"]);

		// At the screen edge, and on the grab button, a swipe leaves the island.
		camera = User.transform.position;
		// Near the left edge of the screen.
		Swipe(new Vector2(20f, 600f), new Vector2(0f, 60f));
		// Over the grab button.
		Swipe(new Vector2(480f, 260f), new Vector2(10f, 0f));
		Assert.Equal(camera, User.transform.position);
		Assert.Equal(2, raised["OnIslandRotateStart"]);
	}

	[Fact]
	public void TheGrabButtonAndTheDragHandlerPassPointerAndDragEventsOnToTheirListeners()
	{
		GrabButton grab = null;
		DragHandler handle = null;
		StandIn.Build(() =>
		{
			Transform canvas = IslandScene.BuildCanvas("UI").transform;
			grab = Kit.UI("GrabButton", canvas, typeof(Image), typeof(GrabButton)).GetComponent<GrabButton>();
			handle = Kit.UI("Handle", canvas, typeof(Image), typeof(DragHandler)).GetComponent<DragHandler>();
		});
		// With no listeners set yet, the click must not log an exception, which GameTest checks
		// after every test.
		StandIn.Click(grab.gameObject);
		List<string> heard = new List<string>();
		grab.ButtonDown = () => heard.Add("down");
		grab.ButtonUp = () => heard.Add("up");
		handle.BeginDragCallback += (sender, data) => heard.Add("begin " + data.position.y);
		handle.DragCallback += (sender, data) => heard.Add("drag " + data.position.y);
		handle.EndDragCallback += (sender, data) => heard.Add("end " + data.position.y);
		StandIn.Click(grab.gameObject);
		PointerEventData press = StandIn.PointerDown(handle.gameObject);
		StandIn.PointerMove(press, new Vector2(540f, 970f));
		StandIn.PointerMove(press, new Vector2(540f, 990f));
		StandIn.PointerUp(press);
		// The begin and the first drag both report the first move's position, 970.
		Assert.Equal(new[] { "down", "up", "begin 970", "drag 970", "drag 990", "end 990" }, heard);
	}
}
