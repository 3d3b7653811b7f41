// Builds the Island scene in code as its scene file would: the AR layer, the controllers and flows, the placement UI, and the island
// with its NPCs, activities and props, each built as its prefab is (one builder each, placeholder art).
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static partial class IslandScene
{
	/// <summary>
	/// Used as the only entry of the Island SceneLoader's scene list.
	/// </summary>
	public const string Name = "Island";

	// Layers of the island's ground, sea and roads, and of what NPCs look at.
	public const int IslandLayer = 8, WaterLayer = 4, NavRoadLayer = 9, LookableLayer = 10;

	// Assets the island builders share, made at the start of each build.
	private static AttachmentType s_NPCType, s_HatType;
	/// <summary>
	/// These fields are set in BuildIsland. The public NPC and Hat builders read them, so they hold
	/// their default null until BuildIsland has run.
	/// </summary>
	private static GameObject s_NPCModel;
	private static RuntimeAnimatorController s_NPCController;
	private static NPCAudioSettings s_Voices;

	/// <summary>
	/// The order matters for wiring. Events and assets come first, then the AR layer and
	/// AppController, the game container, managers, the UI reticle, the grab logic, the flows, the
	/// GameController, the placement confirm button, and finally the island and its interaction.
	/// BuildInteraction runs after BuildIsland and needs the game container, the grab logic and the
	/// reticle created here.
	/// </summary>
	public static void Build()
	{
		// Assets the scene references.
		LooseInstanceARLayer arInstance = Kit.Asset<LooseInstanceARLayer>("ARLayer Instance");
		// Three events are each passed both to ObjectGrabLogic and, via BuildInteraction, to the
		// lock button and its hold button: the grab start and stop events and the reticle tap.
		GameEvent resetTap = Kit.Asset<GameEvent>("OnIslandResetTap");
		GameEvent grabStart = Kit.Asset<GameEvent>("OnReticleGrabStart");
		GameEvent grabStop = Kit.Asset<GameEvent>("OnReticleGrabStop");
		GameEvent reticleTap = Kit.Asset<GameEvent>("OnReticleTap");
		GameEventGameObject hover = Kit.Asset<GameEventGameObject>("OnInteractableHover");
		// The five placement events are each shared: ARPlacement takes them as its own fields, and
		// the confirm button and its fade take the same objects.
		UIEvent placementStart = Kit.Asset<UIEvent>("ARPlacementStart");
		UIEvent placementStop = Kit.Asset<UIEvent>("ARPlacementStop");
		UIEvent positionFound = Kit.Asset<UIEvent>("ARValidPositionFound");
		UIEvent positionLost = Kit.Asset<UIEvent>("ARValidPositionLost");
		UIEvent positionConfirm = Kit.Asset<UIEvent>("ARPositionConfirm");
		GameEventFloat positionProgress = Kit.Asset<GameEventFloat>("ARPositionProgress");
		// The scene list holds just this scene's Name. GameController takes this loader as
		// _sceneLoader.
		SceneLoader sceneLoader = Kit.Asset<SceneLoader>("Island SceneLoader", "_scenes", new[] { Name });

		ARLayer arLayer = Kit.ARLayer();
		Kit.AppController(arInstance, arLayer);

		// Everything on the island is built under this container. GameController receives it as
		// _gameContainer.
		GameObject gameContainer = Kit.Go("GameContainer");

		GameObject managers = Kit.Go("Managers");
		// The mask is one bit for the lookable layer: 1 << 10 = 1024. The index 10 is passed
		// separately.
		Kit.Add<DataManager>(managers, "_lookableMask", 1 << LookableLayer, "_lookableLayerIndex", LookableLayer);
		// The managers take two min–max gap ranges: 15–30 for random conversations and 20–40 for
		// random relaxing.
		ActivityManager activityManager = Kit.Add<ActivityManager>(managers, "_randomConversationGapMinMax", new Vector2(15f, 30f), "_randomRelaxGapMinMax", new Vector2(20f, 40f));
		// One bit per layer: island 1 << 8 = 256, water 1 << 4 = 16, nav roads 1 << 9 = 512.
		Kit.Add<RaycastControl>(managers, "_islandMask", 1 << IslandLayer, "_waterMask", 1 << WaterLayer, "_navRoadMask", 1 << NavRoadLayer);

		GameObject ui = BuildCanvas("UI");
		// The reticle object is created with an Image. Its active and inactive sprites are named
		// assets.
		IslandReticleBehaviour reticle = Kit.Add<IslandReticleBehaviour>(Kit.UI("Reticle", ui.transform, typeof(Image)),
			"_reticleActive", Kit.Sprite("ReticleActive"), "_reticleInactive", Kit.Sprite("ReticleInactive"));
		// _reticle is set after Add because it is the Image on the very object the component was
		// just added to.
		Kit.Set(reticle, "_reticle", reticle.GetComponent<Image>());

		GameObject grab = Kit.Go("ObjectGrabLogic");
		// The grab logic raises the hover, grab and tap events. It also gets the canvas transform
		// as _rectUI.
		ObjectGrabLogic grabLogic = Kit.Add<ObjectGrabLogic>(grab, "_arController", arInstance, "_rectUI", ui.transform, "_reticle", reticle,
			"_interactableHoverAction", hover, "_reticleGrabStartAction", grabStart, "_reticleGrabStopAction", grabStop, "_reticleTapAction", reticleTap);

		GameObject flows = Kit.Go("Flows");
		GameObject placementObject = Kit.Go("ARPlacement", flows.transform);
		ARPlacement placement = Kit.Add<ARPlacement>(placementObject, "_arPlacementStart", placementStart, "_arPlacementStop", placementStop,
			"_arValidPositionFound", positionFound, "_arValidPositionLost", positionLost, "_arPositionConfirm", positionConfirm);
		// The placement flow gets its ARPlacement now. Its _gameController is filled in once
		// GameController exists.
		IslandPlacementFlow placementFlow = Kit.Add<IslandPlacementFlow>(Kit.Go("PlacementFlow", flows.transform), "_arPlacement", placement);
		IslandFlow islandFlow = Kit.Add<IslandFlow>(Kit.Go("IslandFlow", flows.transform), "_activityManager", activityManager, "_objectGrabLogic", grabLogic);

		// GameController takes the placement flow and the island flow. This is why both flows are
		// built before it.
		GameController game = Kit.Add<GameController>(Kit.Go("GameController"), "_arController", arInstance, "_gameContainer", gameContainer,
			"_placementFlow", placementFlow, "_IslandFlow", islandFlow, "_onIslandResetTap", resetTap, "_sceneLoader", sceneLoader,
			"_selectionMat", Kit.Material("Selection"), "_selectionMat_TapOnly", Kit.Material("SelectionTapOnly"));
		// This closes the loop between GameController and the placement flow, which each reference
		// the other.
		Kit.Set(placementFlow, "_gameController", game);

		GameObject confirm = Kit.UI("ARPlacementConfirmButton", ui.transform);
		// The confirm button takes a freshly built StandardButton prefab.
		Kit.Add<RuntimeStandardButton>(confirm, "_prefab", StandardButtonPrefab());
		// The progress bar fills over _fillTime 1.5. The button listens for valid position found
		// and lost, and is given the confirm and progress events.
		Kit.Add<ARPlacementConfirmButton>(confirm, "_progressBar", Kit.UI("ProgressBar", confirm.transform, typeof(Image)).GetComponent<Image>(),
			"_fillTime", 1.5f, "_onARValidPositionFound", positionFound, "_onARValidPositionLost", positionLost,
			"_onARPositionConfirm", positionConfirm, "_onARPositionProgress", positionProgress);
		// The button is shown on ARPlacementStart and hidden on ARPlacementStop.
		Kit.Add<ActiveSwitchFadeOnEvent>(confirm, "_onSetActive", placementStart, "_onSetInactive", placementStop);

		BuildIsland(gameContainer.transform, activityManager, arInstance);
		BuildInteraction(ui.transform, gameContainer.transform, arInstance, grabLogic, reticle, hover, grabStart, grabStop, reticleTap);
	}

	/// <summary>
	/// This builder is public and shared: the Amigos scene builds its UI with it too.
	/// </summary>
	public static GameObject BuildCanvas(string name)
	{
		// A null parent puts the canvas at the scene root. Each call also adds its own EventSystem
		// object there.
		GameObject canvas = Kit.Go(name, null, typeof(RectTransform), typeof(Canvas), typeof(CanvasScaler));
		Kit.Go("EventSystem", null, typeof(EventSystem));
		return canvas;
	}

	// The StandardButton prefab: a Button with background, icon, click feedback and arrow images.
	public static StandardButton StandardButtonPrefab()
	{
		// The prefab root is created with a RectTransform. StandardButtonOn then adds the button
		// parts to it.
		return StandardButtonOn(StandIn.Prefab("StandardButton", typeof(RectTransform)));
	}

	// The StandardButton parts on the given root.
	public static StandardButton StandardButtonOn(GameObject prefab)
	{
		// The background Image has to be on the root before the final line runs, because
		// _background comes from prefab.GetComponent<Image>(). The Icon, ClickFeedback and Arrow
		// Images are on children, so that call finds the root one.
		prefab.AddComponent<Image>();
		Image icon = Kit.UI("Icon", prefab.transform, typeof(Image)).GetComponent<Image>();
		Image feedback = Kit.UI("ClickFeedback", prefab.transform, typeof(Image)).GetComponent<Image>();
		Image arrow = Kit.UI("Arrow", prefab.transform, typeof(Image)).GetComponent<Image>();
		// The CanvasGroup is added here too. The click feedback uses duration 0.3, button scale
		// 0.9 and feedback size 1.5.
		return Kit.Add<StandardButton>(prefab, "_icon", icon, "_background", prefab.GetComponent<Image>(), "_canvasGroup", prefab.AddComponent<CanvasGroup>(),
			"_clickFeedbackDuration", 0.3f, "_clickFeedbackButtonScale", 0.9f, "_clickFeedbackSize", 1.5f, "_clickFeedbackImage", feedback, "_arrowImage", arrow);
	}

	// ---- The island ----

	// The island in the game container (at the world origin): its ground, sea and roads and the sounds, then the NPCs, their activities and the props.
	private static void BuildIsland(Transform island, ActivityManager activityManager, LooseInstanceARLayer arInstance)
	{
		// These shared assets must be set before the first NPC call below. NPC() reads the types,
		// model, controller and voices from them.
		s_NPCType = Kit.Asset<AttachmentType>("NPC");
		s_HatType = Kit.Asset<AttachmentType>("Hat");
		s_NPCModel = NPCModel();
		s_NPCController = StandIn.AnimatorController("NPC");
		// Each voice field is given a sound id. All of these ids are in s_Sounds, which the next
		// line registers as audio items.
		s_Voices = Kit.Asset<NPCAudioSettings>("NPC Voices", "_winning", "Voice_Win", "_losing", "Voice_Lose", "_cheering", "Voice_Cheer",
			"_fistPumping", "Voice_FistPump", "_shrugging", "Voice_Shrug", "_disappointed", "Voice_Sad", "_listening", "Voice_Listen", "_talking", "Voice_Talk",
			"_falling", "Voice_Fall", "_panicking", "Voice_Panic", "_suffering", "Voice_Suffer", "_waving", "Voice_Wave", "_poked", "Voice_Poke");
		// Each placeholder clip is 4410 samples at 44100 Hz, mono: 0.1 s of silence.
		foreach (string id in s_Sounds) StandIn.AddAudioItem(id, AudioClip.Create(id, 4410, 1, 44100, false));
		Ground(island);
		// The splash, poof and sparkle prefabs are each built as their own particle prefab.
		Kit.Add<EffectsController>(Kit.Go("EffectsController", island), "_waterSpashPrefab", ParticlePrefab("WaterSplash"),
			"_vanishPoofPrefab", ParticlePrefab("VanishPoof"), "_sparklyStuffPrefab", ParticlePrefab("SparklyStuff"));

		List<IslandNPC> campers = new List<IslandNPC>();
		// Six campers stand on a ring of radius 7 at 60° steps. For example, i = 1 rotates (0, 0,
		// 7) by 60° about y, giving about (6.06, 0, 3.5).
		for (int i = 0; i < 6; i++) campers.Add(NPC("Camper" + (i + 1), island, Quaternion.Euler(0f, i * 60f, 0f) * new Vector3(0f, 0f, 7f)));
		// Susie is kept out of the campers list. That list becomes her _targetableNPCs.
		IslandNPC susie = NPC("Susie", island, new Vector3(2f, 0f, 2f));

		// Activities. The dirt pit, tennis and softball dress their players; the sand hat, the tennis visor and the sailor cap make the dirt pit,
		// tennis and the boat ride their wearer's preferred activity.
		IslandActivitySettings dirt = ActivitySettings("PlayInTheDirt", true, 10f, "tKneel", "bDigging");
		// The settings differ in the relaxing flag, the NPC duration (10 for the dirt pit, −1
		// here) and the animation trigger and bool names.
		IslandActivitySettings tennisSettings = ActivitySettings("Tennis", false, -1f, "tReady", "bTennis");
		IslandActivitySettings boatSettings = ActivitySettings("BoatRide", true, -1f, "tSitDown", "bRiding");
		// The third argument decides whether a HandItem prefab is built. It is true for the sand
		// hat, visor, pitcher cap and batter helmet, and false for the sailor cap and party hat.
		HatTypeSettings sandHat = HatType("SandHat", dirt, true), visor = HatType("TennisVisor", tennisSettings, true);
		HatTypeSettings pitcherCap = HatType("PitcherCap", null, true), batterHelmet = HatType("BatterHelmet", null, true);
		HatTypeSettings sailorCap = HatType("SailorCap", boatSettings, false), partyHat = HatType("PartyHat", null, false);
		// _hatsRequired is set only now because the hat types were made with these settings as
		// their preferred activity. Each side references the other.
		Kit.Set(dirt, "_hatsRequired", new[] { sandHat });
		// The visor is listed twice, so both tennis players wear one.
		Kit.Set(tennisSettings, "_hatsRequired", new[] { visor, visor });

		// The dirt pit has two sitting points on a ring of radius 1. The sand castle is created at
		// the same spot, parented to the island rather than the activity, and passed through the
		// trailing field pair as _target.
		Activity<PlayInTheDirtActivity>("PlayInTheDirt", island, new Vector3(-10f, 0f, -8f), dirt, Ring(2, 1f), true,
			"_target", Prop("SandCastle", island, new Vector3(-10f, 0f, -8f)).transform);
		// The merry-go-round settings are built inline: not relaxing, duration 12, and three
		// sitting points on a ring of radius 1.5.
		Activity<MerryGoRoundActivity>("MerryGoRound", island, new Vector3(-3f, 0f, -13f), ActivitySettings("MerryGoRound", false, 12f, "tSitDown", "bSpinning"), Ring(3, 1.5f), true);
		Piano(island, new Vector3(10f, 0f, -8f));
		// The boat's waypoints are local to its vehicle, and the path takes 8. The boat's settings
		// are the ones the sailor cap makes preferred.
		Ride<OnRailsActivity>("BoatRide", island, new Vector3(-6f, 0f, 14f), boatSettings, 8f, new Vector3(6f, 0f, 0f), new Vector3(6f, 0f, 4f), new Vector3(12f, 0f, 4f));
		// The slide's path runs to (0, 2, 2), then (0, 0, 6), in 3.
		SlideActivity slide = Ride<SlideActivity>("Slide", island, new Vector3(-16f, 0f, 0f), ActivitySettings("Slide", false, -1f, "tSlide", "bSliding"), 3f,
			new Vector3(0f, 2f, 2f), new Vector3(0f, 0f, 6f));
		// The slide component gets two more fields after Ride returns: a speed increase of 0.5,
		// and a splash particle system under the slide.
		Kit.Set(slide, "_speedIncrease", 0.5f, "_particles", Particles("SlideSplash", slide.transform));
		// The spectator activities are built first, because the sports take them as
		// _spectatorActivity.
		TennisActivity tennis = Tennis(island, new Vector3(10f, 0f, 8f), tennisSettings, Spectators("TennisSpectators", island, new Vector3(16f, 0f, 8f)));
		SoftballActivity softball = Softball(island, new Vector3(-10f, 0f, 6f), Spectators("SoftballSpectators", island, new Vector3(-16f, 0f, 6f)),
			pitcherCap, batterHelmet);
		Campfire(island, new Vector3(0f, 0f, -6f));
		// The conversation settings are shared by both dynamic conversations. _activityDuration 20
		// is set separately from the settings builder.
		IslandActivitySettings conversation = ActivitySettings("Conversation", true, -1f, "tGreet", "bChatting");
		Kit.Set(conversation, "_activityDuration", 20f);
		// Both conversations sit at the island origin with three points all at zero. They start in
		// phase Unavailable. Because T is SocializeActivity, their attachment rules are
		// SocializeActivityAttachment.
		Kit.Set(activityManager, "_dynamicSocializeActivities", new List<SocializeActivity>
		{
			Activity<SocializeActivity>("Conversation1", island, Vector3.zero, conversation, new Vector3[3], false, "_currentPhase", IslandActivity.Phase.Unavailable),
			Activity<SocializeActivity>("Conversation2", island, Vector3.zero, conversation, new Vector3[3], false, "_currentPhase", IslandActivity.Phase.Unavailable)
		});

		// Hats: three on the stand and the visor on Camper1's head, pre-connected at island start; two more from the spawner.
		GameObject standObject = Prop("HatStand", island, new Vector3(4f, 0f, -2f));
		// Three hat-only hooks sit at x −1, 0 and 1, at height 1.5 on the stand.
		List<AttachmentPoint> hooks = new List<AttachmentPoint>();
		for (int i = 0; i < 3; i++) hooks.Add(Point("Hook" + i, standObject.transform, new Vector3(i - 1f, 1.5f, 0f), false, s_HatType));
		Kit.Add<WearableAttachment>(standObject, "_topTranform", standObject.transform, "_attachPointsForOthers", hooks);
		// The list order is sailor cap, pitcher cap, party hat, on hooks 0, 1 and 2. These three
		// are the hats HatShenanigan can act on.
		List<Interactable> standHats = new List<Interactable>
		{
			PlacedHat("SailorCap", island, sailorCap, hooks[0]), PlacedHat("PitcherCap", island, pitcherCap, hooks[1]), PlacedHat("PartyHat", island, partyHat, hooks[2])
		};
		// The visor goes on index 0 of Camper1's WearableSlots. NPC() passes the head slot first
		// in _wearableSlots.
		PlacedHat("TennisVisor", island, visor, campers[0].Wearables.WearableSlots[0].AttachPointsOthers[0]);
		Kit.Add<HatSpawner>(Kit.Go("HatSpawner", island), "_hatTypeSettings", new[] { sandHat, batterHelmet },
			"_hatPrefab", Hat(StandIn.Prefab("Hat"), null).gameObject, "_tempSpawnPoint", Kit.Go("SpawnPoint", island).transform);

		// The Shenanigans child under Susie holds all three shenanigan components. Their particles
		// and Susie's wand, ring and cloud are made under her.
		Transform tricks = Kit.Go("Shenanigans", susie.transform).transform;
		// The shenanigan tuning: chance 0.5, 20 between shenanigans, 60 before the same target
		// again, range 6. Tension wait is 1, and the float goes to height 1.5 in 0.5.
		Kit.Add<SusieShenanigans>(susie.gameObject, "_shenaniganChance", 0.5f, "_timeBetweenShenanigans", 20f, "_timeBetweenSameTarget", 60f, "_shenaniganRange", 6f,
			"_tensionWaitTime", 1f, "_floatHeight", 1.5f, "_floatIntoAirTime", 0.5f, "_targetableNPCs", campers.ToArray(),
			"_shenanigans", new Shenanigan[]
			{
				Kit.Add<HatShenanigan>(tricks.gameObject, "_grabbables", standHats.ToArray(), "_particles", Particles("HatPoof", tricks)),
				Kit.Add<RotateShenanigan>(tricks.gameObject, "_time", 1f, "_rotationVector", Vector3.up, "_numRotationsMin", 1, "_numRotationsMax", 2),
				Kit.Add<ShakeShenanigan>(tricks.gameObject, "_shakeTime", 1f)
			},
			"_magicWand", Prop("MagicWand", susie.transform, Vector3.zero).transform, "_magicRing", Particles("MagicRing", susie.transform),
			"_magicCloud", Particles("MagicCloud", susie.transform));

		// The sea and the sky.
		GameObject whale = Kit.Go("KillerWhale", island);
		// The whale's Animator is added on this graphic child. The component gets the child both
		// as _graphic and as the Animator's owner.
		GameObject whaleGraphic = Prop("Graphic", whale.transform, Vector3.zero);
		// The whale sits 6 from shore, with surface and submerge clips of 1 each and its hole
		// offset 2 above the graphic.
		Kit.Add<KillerWhaleEjaculation>(whale, "_distanceFromShore", 6f, "_animator", whaleGraphic.AddComponent<Animator>(),
			"_surfaceClip", StandIn.AnimClip("Surface", 1f), "_submergeClip", StandIn.AnimClip("Submerge", 1f), "_graphic", whaleGraphic.transform,
			"_holeOffset", new Vector3(0f, 2f, 0f), "_punchScale", new Vector3(0.2f, 0.2f, 0.2f));
		// The abducting UFO uses a gap range of 20–40 between visits. It has two landing spots, at
		// (5, 0, 5) and (−6, 0, −3).
		Kit.Add<AbductingUFO>(Kit.Go("AbductingUFO", island), "_minMaxGapTime", new Vector2(20f, 40f), "_ufo", UFO("AbductingUFO Ship", island),
			"_landingPointObjects", new[] { Spot("Landing1", island, new Vector3(5f, 0f, 5f), 0f), Spot("Landing2", island, new Vector3(-6f, 0f, -3f), 0f) });

		// Props.
		DiamondMountain(island, new Vector3(16f, 0f, -16f));
		// Tennis and softball are the activities the sun and moon look at first.
		CelestialBodies(island, arInstance, new IslandActivity[] { tennis, softball });
		UnicornGoRound(island, new Vector3(-16f, 0f, -16f));
	}

	/// <summary>
	/// The ids registered as placeholder audio items at island build: the NPC voices, the activity
	/// and prop sounds, the UFO sounds and the floor piano notes.
	/// </summary>
	private static readonly string[] s_Sounds =
	{
		"Voice_Win", "Voice_Lose", "Voice_Cheer", "Voice_FistPump", "Voice_Shrug", "Voice_Sad", "Voice_Listen", "Voice_Talk", "Voice_Fall", "Voice_Panic",
		"Voice_Suffer", "Voice_Wave", "Voice_Poke", "Footstep", "VanishPoof", "WaterSplash", "TennisHit", "TennisScored", "SoftballOrgan", "SoftballThrow",
		"SoftballSwing", "SoftballHit", "SoftballScored", "ConfettiPop", "CampfireIgnite", "CampfireLoop", "CampfireExtinguish", "DiamondCharge", "DiamondPop",
		"DiamondConfetti", "KillerWhale_Surface", "KillerWhale_Pop", "KillerWhale_Submerge", "sci_ufo_loop_move", "sci_ufo_pickup", "sci_ufo_let_go",
		"Floorpiano_f", "Floorpiano_g", "Floorpiano_a", "Floorpiano_b", "Floorpiano_c", "Floorpiano_d", "Floorpiano_e", "Floorpiano_f#", "Floorpiano_g#",
		"Floorpiano_a#", "Floorpiano_c#", "Floorpiano_d#"
	};

	// The island's ground (top at y 0, its NavMesh), the roads NPCs talk on, and the sea below all around.
	private static void Ground(Transform island)
	{
		// The island box is centred at y −1 with height 2, so its top is at y 0. It is the one box
		// given to NavMeshSurfaces.
		StandIn.NavMeshSurfaces(Box("Island", island, IslandLayer, new Vector3(0f, -1f, 0f), new Vector3(40f, 2f, 40f)));
		// The roads box is centred at −0.05 with height 0.1, so its top is also at 0. It is 38
		// wide, just inside the island's 40.
		Box("NavRoads", island, NavRoadLayer, new Vector3(0f, -0.05f, 0f), new Vector3(38f, 0.1f, 38f));
		// The sea box's top is at −2.5 + 0.5 = −2, two below the island top. It reaches 100 out
		// each way.
		Box("Sea", island, WaterLayer, new Vector3(0f, -2.5f, 0f), new Vector3(200f, 1f, 200f));
	}

	/// <summary>
	/// Creates a BoxCollider child on the given layer, centred by its local position and sized in
	/// its own space.
	/// </summary>
	private static BoxCollider Box(string name, Transform parent, int layer, Vector3 center, Vector3 size)
	{
		GameObject go = Kit.Go(name, parent, typeof(BoxCollider));
		go.layer = layer;
		go.transform.localPosition = center;
		go.GetComponent<BoxCollider>().size = size;
		return go.GetComponent<BoxCollider>();
	}

	// ---- NPCs ----

	// An NPC as its prefab is: the logic on the root, the model slot in a container, the shadow, the self point, and the hat and hand slots.
	public static IslandNPC NPC(string name, Transform parent, Vector3 position)
	{
		// The root carries the NavMeshAgent that NPCMovement drives.
		GameObject go = Kit.Go(name, parent, typeof(NavMeshAgent));
		go.transform.localPosition = position;
		Transform container = Kit.Go("Container", go.transform).transform;
		// The head slot only takes hats. The hand slot passes no types, so its point gets an empty
		// allowed list.
		WearableAttachment head = Slot("HeadSlot", go.transform, s_HatType), hand = Slot("HandSlot", go.transform);
		// Each NPC gets its own settings asset, named after it. The wearable spots name the joints
		// SK_Head and SKR_Hand, which NPCModel creates with those exact names.
		IslandNPCSettings settings = Kit.Asset<IslandNPCSettings>(name, "_name", name, "_modelPrefab", s_NPCModel, "_audioSettings", s_Voices,
			"_wearableSettings", new[] { WearSpot("SK_Head", new Vector3(0f, 0.25f, 0f)), WearSpot("SKR_Hand", Vector3.zero) });
		// The NPC's own attachment type is NPC. Activity points allow this type, so NPCs can be
		// attached to them.
		NPCAttachment attachment = Kit.Add<NPCAttachment>(go, "_topTranform", go.transform, "_typeSelf", new[] { s_NPCType },
			"_attachPointsSelf", Kit.Add<AttachmentPointSelf>(Kit.Go("AttachPointSelf", go.transform)));
		Interactable interactable = Kit.Add<Interactable>(go, "_grabable", true, "_clickable", true, "_attachment", attachment);
		// Movement, animation, wearables, eyelids, effects, audio and shadow are all added inline
		// to the NPC root. The shadow is the exception: it goes on a Shadow prop child that looks
		// for the island layer.
		IslandNPC npc = Kit.Add<IslandNPC>(go, "_settings", settings, "_container", container, "_modelSlot", Kit.Go("ModelSlot", container).transform,
			"_movement", Kit.Add<NPCMovement>(go, "_agent", go.GetComponent<NavMeshAgent>(), "_wanderRadius", 5f, "_footstepsEnabled", true),
			"_animation", Kit.Add<NPCAnimator>(go, "_defaultAnimatorController", s_NPCController),
			"_wearables", Kit.Add<NPCWearable>(go, "_wearableSlots", new[] { head, hand }, "_headAttachment", head, "_handAttachment", hand),
			"_attachment", attachment, "_eyeLids", Kit.Add<NPCEyelidController>(go), "_effects", Kit.Add<NPCParticleEffects>(go),
			"_audio", Kit.Add<NPCAudio>(go, "_interactable", interactable), "_interactable", interactable,
			"_shadow", Kit.Add<Shadow>(Prop("Shadow", go.transform, Vector3.zero), "_groundLayer", 1 << IslandLayer));
		// The attachment and the interactable need the IslandNPC, which only exists after the line
		// above. They are back-filled here.
		Kit.Set(attachment, "_npc", npc);
		Kit.Set(interactable, "_npc", npc);
		return npc;
	}

	// The NPC model: an animated body with the character and eyelid materials, and the joints the game looks up by name.
	private static GameObject NPCModel()
	{
		// One model prefab is built per island build. Every NPC settings asset references it
		// through s_NPCModel.
		GameObject model = StandIn.Prefab("CamperModel", typeof(Animator));
		// The body is a 0.6 × 2 × 0.6 skinned renderer centred at y 1, so it spans from 0 to 2.
		GameObject body = Kit.Go("Body", model.transform, typeof(SkinnedMeshRenderer));
		body.transform.localPosition = Vector3.up;
		body.transform.localScale = new Vector3(0.6f, 2f, 0.6f);
		// Two materials, found by shader name: the character shader first, then the eyelid shader.
		body.GetComponent<SkinnedMeshRenderer>().sharedMaterials = new[]
		{
			new Material(Shader.Find("SummerCamp/Characters/Character")), new Material(Shader.Find("Custom/CharacterEyelid"))
		};
		// Each ankle is a child of its upper leg at −0.75. That puts it at 0.8 − 0.75 = 0.05 above
		// the model origin.
		Joint("SKL_Ankle", Joint("SKL_UpperLeg", model.transform, new Vector3(-0.15f, 0.8f, 0f)), new Vector3(0f, -0.75f, 0f));
		Joint("SKR_Ankle", Joint("SKR_UpperLeg", model.transform, new Vector3(0.15f, 0.8f, 0f)), new Vector3(0f, -0.75f, 0f));
		Joint("SKL_Hand", model.transform, new Vector3(-0.4f, 1f, 0.1f));
		Joint("SKR_Hand", model.transform, new Vector3(0.4f, 1f, 0.1f));
		// The head joint at 1.7 carries a sphere collider of radius 0.3.
		Transform headJoint = Joint("SK_Head", model.transform, new Vector3(0f, 1.7f, 0f));
		headJoint.gameObject.AddComponent<SphereCollider>().radius = 0.3f;
		return model;
	}

	private static Transform Joint(string name, Transform parent, Vector3 position)
	{
		Transform joint = Kit.Go(name, parent).transform;
		joint.localPosition = position;
		return joint;
	}

	private static WearableSettings WearSpot(string joint, Vector3 position)
	{
		// Unit scale and a point size of 0.5, parented to the named joint at the given offset.
		return new WearableSettings { ParentName = joint, LocalPos = position, LocalScale = Vector3.one, PointSize = 0.5f };
	}

	// A wearable slot of an NPC: one point for what it may carry.
	private static WearableAttachment Slot(string name, Transform parent, params AttachmentType[] allowed)
	{
		// One child point at the slot's origin, not sitting, limited to the given attachment
		// types.
		GameObject go = Kit.Go(name, parent);
		AttachmentPoint point = Point("Point", go.transform, Vector3.zero, false, allowed);
		return Kit.Add<WearableAttachment>(go, "_topTranform", go.transform, "_attachPointsForOthers", new List<AttachmentPoint> { point });
	}

	// ---- Hats ----

	// A hat kind: its model, the hand item of its costume, the activity it makes preferred.
	private static HatTypeSettings HatType(string name, IslandActivitySettings preferred, bool handItem)
	{
		// The hand item prefab exists only when handItem is true. Its statistic asset is named
		// from the hat, for example SandHatPlacedByUser.
		return Kit.Asset<HatTypeSettings>(name, "_name", name, "_hatDefault", PropPrefab(name), "_handItem", handItem ? PropPrefab(name + "HandItem") : null,
			"_prefferedActivity", preferred, "_placedByUserStatistic", Kit.Asset<AchievementStatistic>(name + "PlacedByUser"));
	}

	// A hat as its prefab is, on the given root: the hat system, its wearable, interactable and punch, and the self point.
	public static HatSystem Hat(GameObject go, HatTypeSettings type)
	{
		// The hat's own type is Hat, which the NPC head slot and the stand hooks allow.
		WearableAttachment wearable = Kit.Add<WearableAttachment>(go, "_topTranform", go.transform, "_typeSelf", new[] { s_HatType },
			"_attachPointsSelf", Kit.Add<AttachmentPointSelf>(Kit.Go("AttachPointSelf", go.transform)));
		Interactable interactable = Kit.Add<Interactable>(go, "_grabable", true, "_clickable", true, "_attachment", wearable);
		return Kit.Add<HatSystem>(go, "_hatTypeSettings", type, "_wearable", wearable, "_interactable", interactable,
			"_punchOnInteractable", Kit.Add<PunchOnInteractableClick>(go, "_interactable", interactable), "_vanishFXPrefab", ParticlePrefab("HatVanish"));
	}

	// A hat in the scene, pre-connected to its place at island start, where it respawns when lost.
	private static Interactable PlacedHat(string name, Transform parent, HatTypeSettings type, AttachmentPoint place)
	{
		// The hat is created at the parent's origin. AttachPreConnector links its self point to
		// the given place. Both HatSystem and the wearable receive the same connector.
		HatSystem hat = Hat(Kit.Go(name, parent), type);
		WearableAttachment wearable = hat.GetComponent<WearableAttachment>();
		AttachPreConnector connector = Kit.Add<AttachPreConnector>(hat.gameObject, "_attachmentPointChild", wearable.AttachPointSelf, "_attachmentPointParent", place);
		Kit.Set(hat, "_preconnector", connector);
		Kit.Set(wearable, "_preConnector", connector);
		return hat.GetComponent<Interactable>();
	}

	// ---- Activities ----

	private static IslandActivitySettings ActivitySettings(string name, bool relaxing, float npcDuration, string trigger, string boolean)
	{
		// Every activity is entered by Location. Its statistic asset is named from the activity,
		// for example TennisStartedByUser.
		return Kit.Asset<IslandActivitySettings>(name, "_name", name, "_entryType", IslandActivitySettings.EntryMethod.Location, "_relaxingType", relaxing,
			"_npcDuration", npcDuration, "_npcAnimTrigger", trigger, "_npcAnimBoolean", boolean, "_startedByUserStatistic", Kit.Asset<AchievementStatistic>(name + "StartedByUser"));
	}

	// An activity as its prefab is: the activity and its attachment rules on the root, the NPC points facing its centre, a leaving point in front.
	private static T Activity<T>(string name, Transform parent, Vector3 position, IslandActivitySettings settings, Vector3[] points, bool sitting,
		params object[] fields) where T : IslandActivity
	{
		GameObject go = Kit.Go(name, parent);
		go.transform.localPosition = position;
		// The check is exact type equality. Only T = SocializeActivity gets
		// SocializeActivityAttachment; every other T gets a plain ActivityAttachment.
		ActivityAttachment rules = (ActivityAttachment)go.AddComponent(typeof(T) == typeof(SocializeActivity) ? typeof(SocializeActivityAttachment) : typeof(ActivityAttachment));
		List<AttachmentPoint> others = new List<AttachmentPoint>();
		// All points allow the NPC type and share the sitting flag. They are named Point0, Point1
		// and so on.
		for (int i = 0; i < points.Length; i++) others.Add(Point("Point" + i, go.transform, points[i], sitting, s_NPCType));
		// Each non-zero point turns to face the activity centre. A point at (0, 0, 1) looks along
		// −z, which is 180° about y. Points at the origin keep their rotation, since LookRotation
		// needs a non-zero direction.
		foreach (AttachmentPoint point in others) if (point.transform.localPosition != Vector3.zero) point.transform.localRotation = Quaternion.LookRotation(-point.transform.localPosition);
		Kit.Set(rules, "_topTranform", go.transform, "_attachPointsForOthers", others);
		// The extra name-value pairs are applied when T is added. Settings, rules and a leaving
		// point 3 behind the centre are set afterwards.
		return Kit.Set(Kit.Add<T>(go, fields), "_settings", settings, "_attachmentRules", rules, "_leavingPoint", Spot("LeavingPoint", go.transform, new Vector3(0f, 0f, -3f), 0f));
	}

	private static AttachmentPoint Point(string name, Transform parent, Vector3 position, bool sitting, params AttachmentType[] allowed)
	{
		// An attachment point is a Spot with no yaw, carrying the allowed types and the sitting
		// flag.
		return Kit.Add<AttachmentPoint>(Spot(name, parent, position, 0f).gameObject, "_allowedConnections", allowed, "_npcSitting", sitting);
	}

	private static Vector3[] Ring(int count, float radius)
	{
		Vector3[] points = new Vector3[count];
		// The angle is computed in float, so there is no integer division. For count 4 and radius
		// 2 the points are (0, 0, 2), (2, 0, 0), (0, 0, −2) and (−2, 0, 0).
		for (int i = 0; i < count; i++) points[i] = Quaternion.Euler(0f, 360f * i / count, 0f) * new Vector3(0f, 0f, radius);
		return points;
	}

	private static BeachPiano Piano(Transform parent, Vector3 position)
	{
		// The piano has two standing points, both 2 in front of the keys at x ±1.
		BeachPiano piano = Activity<BeachPiano>("BeachPiano", parent, position, ActivitySettings("BeachPiano", false, 15f, "tHop", "bDancing"),
			new[] { new Vector3(-1f, 0f, -2f), new Vector3(1f, 0f, -2f) }, false);
		Transform[] white = new Transform[7], black = new Transform[5];
		// Seven white keys run from x −3 to 3. Five black keys run from x −2 to 2, raised 0.1 and
		// set 1 back.
		for (int i = 0; i < white.Length; i++) white[i] = Prop("WhiteKey" + i, piano.transform, new Vector3(i - 3f, 0f, 0f)).transform;
		for (int i = 0; i < black.Length; i++) black[i] = Prop("BlackKey" + i, piano.transform, new Vector3(i - 2f, 0.1f, 1f)).transform;
		// One six-note sequence, held in the asset named Song.
		BeachPianoSequence song = Kit.Asset<BeachPianoSequence>("Song", "_sequence",
			new[] { BeachPianoNotes.c, BeachPianoNotes.d, BeachPianoNotes.e, BeachPianoNotes.c, BeachPianoNotes.e, BeachPianoNotes.fsharp });
		// Pressed keys shift by the given offsets, 0.2 for white and 0.3 for black. Each colour
		// has its own particle effect. The sequence chance is 90.
		return Kit.Set(piano, "_whiteKeys", white, "_whiteOffset", new Vector3(0f, 0.2f, 0f), "_whiteKeyParticleFXPrefab", ParticlePrefab("WhiteKeyFX"),
			"_blackKeys", black, "_blackOffset", new Vector3(0f, 0.3f, 0f), "_blackKeyParticleFXPrefab", ParticlePrefab("BlackKeyFX"),
			"_chanceToPlaySequence", 90f, "_musicSequences", new[] { song });
	}

	// A ride: the vehicle with its seat moves along its path (local waypoints), whose end the scene wires to OnPathComplete; a tap boosts it.
	private static T Ride<T>(string name, Transform parent, Vector3 position, IslandActivitySettings settings, float duration, params Vector3[] waypoints)
		where T : OnRailsActivity
	{
		// The ride starts with no points. The line after the vehicle is made replaces its
		// attachment list with the single sitting seat on the vehicle, so the seat moves with it.
		T ride = Activity<T>(name, parent, position, settings, new Vector3[0], true);
		GameObject vehicle = Prop("Vehicle", ride.transform, Vector3.zero);
		Kit.Set(ride.AttachmentRules, "_attachPointsForOthers", new List<AttachmentPoint> { Point("Seat", vehicle.transform, Vector3.up * 0.5f, true, s_NPCType) });
		DOTweenPath path = vehicle.AddComponent<DOTweenPath>();
		// The waypoints are used as given and read as local positions (isLocal). The vehicle
		// starts at the ride's origin, so the path runs out from there.
		path.wps = new List<Vector3>(waypoints);
		path.isLocal = true;
		path.duration = duration;
		path.easeType = Ease.Linear;
		path.orientType = DG.Tweening.Plugins.Options.OrientType.ToPath;
		// The path neither plays on start nor is killed when it ends, so the ride can start it and
		// run it again.
		path.autoPlay = false;
		path.autoKill = false;
		// Path completion calls the ride's OnPathComplete.
		path.onComplete.AddListener(ride.OnPathComplete);
		// The clickable Interactable sits on the ride root, with the vehicle as its model.
		Kit.Add<Interactable>(ride.gameObject, "_clickable", true, "_model", vehicle);
		return Kit.Set(ride, "_vehicle", vehicle.transform, "_path", path, "_vanishFX", Particles("VanishFX", ride.transform));
	}

	private static SportSpectatorActivity Spectators(string name, Transform parent, Vector3 position)
	{
		// Spectator seats are three sitting points on a ring of radius 1.5. They start in phase
		// Unavailable.
		return Activity<SportSpectatorActivity>(name, parent, position, ActivitySettings(name, true, -1f, "tSitDown", "bWatching"), Ring(3, 1.5f), true,
			"_currentPhase", IslandActivity.Phase.Unavailable);
	}

	// The tennis court: the players' ready and serve spots at both ends, the ball, its effects and the scoreboard.
	private static TennisActivity Tennis(Transform parent, Vector3 position, IslandActivitySettings settings, SportSpectatorActivity spectators)
	{
		// The two player points at z ±4 match the ready spots ReadyA and ReadyB set below.
		TennisActivity tennis = Activity<TennisActivity>("Tennis", parent, position, settings, new[] { new Vector3(0f, 0f, -4f), new Vector3(0f, 0f, 4f) }, false);
		// The ball is an empty transform with a BallGraphic prop under it. The scoreboard is a
		// canvas child of the court.
		Transform court = tennis.transform, ball = Kit.Go("Ball", court).transform, board = Kit.UI("Scoreboard", court, typeof(Canvas)).transform;
		// A world-space scoreboard at 0.01 scale, so 100 canvas units span 1 court unit.
		board.GetComponent<Canvas>().renderMode = RenderMode.WorldSpace;
		board.localScale = Vector3.one * 0.01f;
		// Side B's spots are turned 180° to face side A.
		return Kit.Set(tennis, "_tennisAnimController", StandIn.AnimatorController("Tennis"),
			"_confettiParticleSystem", Particles("Confetti", court), "_tennisField", court,
			"_servePositionA", Spot("ServeA", court, new Vector3(1f, 0f, -5f), 0f), "_readyPositionA", Spot("ReadyA", court, new Vector3(0f, 0f, -4f), 0f),
			"_servePositionB", Spot("ServeB", court, new Vector3(-1f, 0f, 5f), 180f), "_readyPositionB", Spot("ReadyB", court, new Vector3(0f, 0f, 4f), 180f),
			"_ball", ball, "_ballGraphic", Prop("BallGraphic", ball, Vector3.zero), "_ballHitFX", Particles("BallHit", court), "_ballVanishFX", Particles("BallVanish", court),
			"_scoreLabel", Kit.UI("Score", board, typeof(Text)).GetComponent<Text>(), "_playerServeA", Kit.UI("ServeA", board, typeof(Image)).GetComponent<Image>(),
			"_playerServeB", Kit.UI("ServeB", board, typeof(Image)).GetComponent<Image>(), "_spectatorActivity", spectators);
	}

	// The softball field: the pitcher's and batter's spots facing each other, where the pitch and the hit fly, the ball, the mitt and the scoreboard.
	// Pitcher and batter wear the cap and the helmet: HatsRequired holds player A's pitcher and batter costume, then player B's.
	private static SoftballActivity Softball(Transform parent, Vector3 position, SportSpectatorActivity spectators, HatTypeSettings cap, HatTypeSettings helmet)
	{
		IslandActivitySettings settings = ActivitySettings("Softball", false, -1f, "tReady", "bSoftball");
		Kit.Set(settings, "_hatsRequired", new[] { cap, helmet, cap, helmet });
		// The pitcher point at (−1, 0, 2) and the batter point at (1, 0, −2) each sit beside their
		// spot on the field.
		SoftballActivity softball = Activity<SoftballActivity>("Softball", parent, position, settings, new[] { new Vector3(-1f, 0f, 2f), new Vector3(1f, 0f, -2f) }, false);
		Transform field = softball.transform, ball = Kit.Go("Ball", field).transform, board = Kit.UI("Scoreboard", field, typeof(Canvas)).transform;
		board.GetComponent<Canvas>().renderMode = RenderMode.WorldSpace;
		board.localScale = Vector3.one * 0.01f;
		// Three strike icons are children of the Strikes holder, which is passed as well.
		Image[] strikes = new Image[3];
		GameObject strikeHolder = Kit.UI("Strikes", board);
		for (int i = 0; i < strikes.Length; i++) strikes[i] = Kit.UI("Strike" + i, strikeHolder.transform, typeof(Image)).GetComponent<Image>();
		// The pitch speed range is 8–12. The batter's hit target is 14 ahead of the field centre,
		// and the pitch target is 0.8 high, just in front of the batter spot.
		return Kit.Set(softball, "_pitcherBallSpeedRange", new Vector2(8f, 12f), "_softballAnimatorController", StandIn.AnimatorController("Softball"),
			"_spectatorActivity", spectators,
			"_confettiParticleSystem", Particles("Confetti", field), "_batterSpot", Spot("BatterSpot", field, new Vector3(0f, 0f, -4f), 0f),
			"_batterTarget", Spot("BatterTarget", field, new Vector3(0f, 0f, 14f), 0f), "_pitcherSpot", Spot("PitcherSpot", field, new Vector3(0f, 0f, 4f), 180f),
			"_pitcherTarget", Spot("PitcherTarget", field, new Vector3(0f, 0.8f, -3.5f), 0f), "_ball", ball, "_ballGraphic", Prop("BallGraphic", ball, Vector3.zero),
			"_ballTrail", ball.gameObject.AddComponent<TrailRenderer>(), "_ballHitFX", Particles("BallHit", field), "_ballVanishFX", Particles("BallVanish", field),
			"_pitcherMitt", Prop("Mitt", field, new Vector3(2f, 0f, 4f)).transform, "_scoreLabelA", Kit.UI("ScoreA", board, typeof(Text)).GetComponent<Text>(),
			"_scoreLabelB", Kit.UI("ScoreB", board, typeof(Text)).GetComponent<Text>(), "_strikeIconHolder", strikeHolder, "_strikeIcons", strikes);
	}

	// The campfire: a tap lights or puts it out, and with it the group relax around it.
	private static void Campfire(Transform parent, Vector3 position)
	{
		// Four sitting points on a ring of radius 2 around the fire.
		GroupRelaxActivity relax = Activity<GroupRelaxActivity>("CampfireRelax", parent, position, ActivitySettings("CampfireRelax", true, -1f, "tSitDown", "bRelaxing"),
			Ring(4, 2f), true);
		// The fire prop is created at the same position as the relax activity, as a sibling under
		// the island rather than its child.
		GameObject fire = Prop("Campfire", parent, position);
		// The fire starts enabled. Its Interactable sits on the fire prop, and CampfireSite gets
		// the relax activity as _sittingActivity.
		Kit.Add<CampfireSite>(fire, "_sittingActivity", relax, "_smokePlume", Prop("SmokePlume", fire.transform, Vector3.up * 2f).transform,
			"_campfireParticleSystem", Kit.Go("Fire", fire.transform, typeof(ParticleSystem)).GetComponent<ParticleSystem>(), "_startEnabled", true,
			"_interactable", Kit.Add<Interactable>(fire, "_clickable", true, "_model", fire));
	}

	// ---- Props ----

	// The diamond mountain: taps charge it, it wiggles, pops confetti and plays its charge notes ever higher.
	private static void DiamondMountain(Transform parent, Vector3 position)
	{
		GameObject mountain = Prop("DiamondMountain", parent, position);
		ParticleSystem confetti = Particles("Confetti", mountain.transform);
		// A single burst of 10 particles at time 0.
		confetti.emission.SetBursts(new[] { new ParticleSystem.Burst(0f, 10) });
		// The diamond is made under the island at the mountain's position rather than under the
		// mountain. The particle count curve is linear from (0, 0) to (1, 1).
		Kit.Add<DiamondMountainPoke>(mountain, "_interactables", new[] { Kit.Add<Interactable>(mountain, "_clickable", true, "_model", mountain) },
			"_wiggleTransform", Prop("Peak", mountain.transform, Vector3.up * 3f).transform, "_diamondSpot", Spot("DiamondSpot", mountain.transform, Vector3.up * 5f, 0f),
			"_diamondTransform", Prop("Diamond", parent, position).transform, "_diamondRotateSpeed", new Vector3(0f, 45f, 0f), "_popPunch", new Vector3(0.3f, 0.3f, 0.3f),
			"_wiggleScale", new Vector3(0.1f, 0.1f, 0.1f), "_wiggleSpeed", new Vector2(2f, 20f), "_particleCountCurve", AnimationCurve.Linear(0f, 0f, 1f, 1f),
			"_particleSystem", confetti, "_chargeSound", "DiamondCharge", "_popSound", "DiamondPop", "_confettiSound", "DiamondConfetti");
	}

	// The sun and the moon: a tap swaps them and turns day to night; each face looks at the user camera and at NPCs, at those of a sport first.
	private static void CelestialBodies(Transform parent, LooseInstanceARLayer arInstance, IslandActivity[] sports)
	{
		// The sun and moon are both placed at the shown spot (0, 25, −30). CelestialBodyChange
		// moves them between that spot and the hidden one 30 lower.
		Interactable[] bodies = new Interactable[2];
		string[] names = { "Sun", "Moon" };
		for (int i = 0; i < bodies.Length; i++)
		{
			GameObject body = Prop(names[i], parent, new Vector3(0f, 25f, -30f));
			bodies[i] = Kit.Add<Interactable>(body, "_clickable", true, "_model", body);
			// Each body looks for 2 to 5 at a time and turns at 90. The tennis and softball
			// activities go in its priority list.
			Kit.Add<CelestialBodyNPC>(body, "_arController", arInstance, "_lookTimeMin", 2f, "_lookTimeMax", 5f, "_lookSpeed", 90f, "prioActivities", sports);
		}
		// Night colour and the Water material go to SetGlobalShaderValues, which
		// CelestialBodyChange takes as _setGlobalShaderValues.
		Kit.Add<CelestialBodyChange>(Kit.Go("CelestialBodyChange", parent), "_interactables", bodies, "_shownPos", Spot("Shown", parent, new Vector3(0f, 25f, -30f), 0f),
			"_hiddenPos", Spot("Hidden", parent, new Vector3(0f, -5f, -30f), 0f),
			"_setGlobalShaderValues", Kit.Add<SetGlobalShaderValues>(Kit.Go("GlobalShaderValues", parent), "_nightColor", new Color(0.2f, 0.2f, 0.5f), "_waterMaterial", Kit.Material("Water")));
	}

	// The unicorn go-round: three unicorns bob around a pole; a tap on one speeds them up for a while.
	private static void UnicornGoRound(Transform parent, Vector3 position)
	{
		// The group root is what UnicornGoRound gets as _unicornGroup.
		Transform group = Kit.Go("UnicornGoRound", parent).transform;
		group.localPosition = position;
		Transform[] unicorns = new Transform[3];
		Interactable[] taps = new Interactable[3];
		for (int i = 0; i < unicorns.Length; i++)
		{
			// The unicorns stand 120° apart on a ring of radius 2 around the group origin.
			GameObject unicorn = Prop("Unicorn" + i, group, Quaternion.Euler(0f, 120f * i, 0f) * new Vector3(0f, 0f, 2f));
			unicorns[i] = unicorn.transform;
			taps[i] = Kit.Add<Interactable>(unicorn, "_clickable", true, "_model", unicorn);
		}
		Kit.Add<UnicornGoRound>(group.gameObject, "_unicornGroup", group, "_unicorns", unicorns, "_unicornInteractables", taps, "_offset", 2f);
	}

	// A UFO: hovering, tilting and spinning parts, the beam, the shadow below and the exhaust.
	public static UFO UFO(string name, Transform parent)
	{
		// Hover, Tilt and Spin are nested in that order, so the body under Spin picks up all three
		// motions.
		GameObject go = Kit.Go(name, parent, typeof(Animator));
		Transform hover = Kit.Go("Hover", go.transform).transform, tilt = Kit.Go("Tilt", hover).transform, spin = Kit.Go("Spin", tilt).transform;
		GameObject beam = Prop("Beam", go.transform, Vector3.zero);
		// The beam is one prop, passed both as _beamBot and for its renderer. The beam colours are
		// green for valid and red for invalid.
		return Kit.Add<UFO>(go, "_shadow", Kit.Add<Shadow>(Prop("Shadow", go.transform, Vector3.zero), "_groundLayer", 1 << IslandLayer),
			"_animator", go.GetComponent<Animator>(), "_hoverTransform", hover, "_tiltTransform", tilt, "_spinTransform", spin, "_beamBot", beam.transform,
			"_beamRenderer", beam.GetComponent<MeshRenderer>(), "_validColor", Color.green, "_invalidColor", Color.red,
			"_renderers", new Renderer[] { Prop("Body", spin, Vector3.zero).GetComponent<MeshRenderer>() }, "_exhaustParticleSystem", Particles("Exhaust", go.transform));
	}

	// ---- Placeholder parts ----

	// A placeholder model: a unit box mesh renderer with a blank material.
	public static GameObject Prop(string name, Transform parent, Vector3 position)
	{
		// The material is fetched by the prop's name.
		GameObject go = Kit.Go(name, parent, typeof(MeshRenderer));
		go.transform.localPosition = position;
		go.GetComponent<MeshRenderer>().sharedMaterial = Kit.Material(name);
		return go;
	}

	private static GameObject PropPrefab(string name)
	{
		GameObject prefab = StandIn.Prefab(name, typeof(MeshRenderer));
		prefab.GetComponent<MeshRenderer>().sharedMaterial = Kit.Material(name);
		return prefab;
	}

	// A marker transform, turned about y.
	public static Transform Spot(string name, Transform parent, Vector3 position, float yaw)
	{
		// The marker is turned only about y by yaw degrees.
		Transform spot = Kit.Go(name, parent).transform;
		spot.localPosition = position;
		spot.localRotation = Quaternion.Euler(0f, yaw, 0f);
		return spot;
	}

	// A particle system the game plays when something happens (not on awake).
	public static ParticleSystem Particles(string name, Transform parent)
	{
		ParticleSystem particles = Kit.Go(name, parent, typeof(ParticleSystem)).GetComponent<ParticleSystem>();
		// MainModule is a struct that writes through to the particle system, so setting
		// playOnAwake on the copy still takes effect.
		ParticleSystem.MainModule main = particles.main;
		main.playOnAwake = false;
		return particles;
	}

	private static ParticleSystem ParticlePrefab(string name)
	{
		return StandIn.Prefab(name, typeof(ParticleSystem)).GetComponent<ParticleSystem>();
	}
}
