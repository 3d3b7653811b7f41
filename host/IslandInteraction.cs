// The Island scene's part for the player's hands: the grabbing UFO with its attachment previews and statistics, the reticle's hold button
// with its lock and hints, the hover tooltip, the sparkles, the island mover, and the props that answer taps.
using UnityEngine;
using UnityEngine.UI;

public static partial class IslandScene
{
	private static readonly string[] s_InteractionSounds =
	{
		"PropFace_Poke", "PropFace_Appear", "SoundHouse_Flute0", "SoundHouse_Flute1", "SoundHouse_Flute2",
		"piano_note_1", "piano_note_2", "piano_note_3", "piano_note_4", "piano_note_5", "piano_note_6", "piano_note_7", "piano_note_8"
	};

	private static void BuildInteraction(Transform ui, Transform island, LooseInstanceARLayer arInstance, ObjectGrabLogic grabLogic,
		IslandReticleBehaviour reticle, GameEventGameObject hover, GameEvent grabStart, GameEvent grabStop, GameEvent reticleTap)
	{
		foreach (string id in s_InteractionSounds) StandIn.AddAudioItem(id, AudioClip.Create(id, 4410, 1, 44100, false));
		GameEvent rotateStart = Kit.Asset<GameEvent>("OnIslandRotateStart"), rotateStop = Kit.Asset<GameEvent>("OnIslandRotateStop");
		GameEvent zoomStart = Kit.Asset<GameEvent>("OnIslandZoomStart"), zoomStop = Kit.Asset<GameEvent>("OnIslandZoomStop");

		// The grab: the UFO above the island, the previews of the points in reach, and what releases count.
		GameObject previewPrefab = StandIn.Prefab("AttachmentPointPreview");
		Kit.Add<AttachmentPointPreview>(previewPrefab, "_ringTransform", Prop("Ring", previewPrefab.transform, Vector3.zero).transform,
			"_ringRenderer", previewPrefab.transform.Find("Ring").GetComponent<MeshRenderer>(), "_arrowRenderer", Prop("Arrow", previewPrefab.transform, Vector3.up).GetComponent<MeshRenderer>());
		Kit.Set(grabLogic, "_ufo", UFO("UFO", island), "_objectGrabPreviews",
			Kit.Add<ObjectGrabPreviews>(Kit.Go("ObjectGrabPreviews", grabLogic.transform), "_previewPrefab", previewPrefab.GetComponent<AttachmentPointPreview>()));
		Kit.Add<NPCAchievementStatistics>(grabLogic.gameObject, "_objectGrabLogic", grabLogic,
			"_releasedOnLandStatistic", Kit.Asset<AchievementStatistic>("NPCsReleasedOnLand"), "_releasedOnWaterStatistic", Kit.Asset<AchievementStatistic>("NPCsReleasedInWater"));

		// The reticle's button: tap to poke, hold to grab, swipe a hold up into the lock area; the unlock button at its top; the hints about it.
		GameEvent interactable = Kit.Asset<GameEvent>("OnReticleInteractable"), notInteractable = Kit.Asset<GameEvent>("OnReticleNotInteractable");
		Kit.Set(reticle, "_onInteractable", interactable, "_onNotInteractable", notInteractable);
		GameObject lockRoot = Kit.UI("UFOLockButton", ui);
		lockRoot.transform.localPosition = new Vector3(0f, -700f, 0f);
		RectTransform lockArea = (RectTransform)Kit.UI("LockArea", lockRoot.transform, typeof(Image)).transform;
		lockArea.sizeDelta = new Vector2(200f, 500f);
		lockArea.localPosition = new Vector3(0f, 150f, 0f);
		RectTransform dragArea = (RectTransform)Kit.UI("DragArea", lockRoot.transform).transform;
		StandardButton hold = StandardButtonOn(Kit.UI("HoldButton", lockRoot.transform));
		StandardButton unlock = StandardButtonOn(Kit.UI("UnlockButton", lockRoot.transform));
		unlock.transform.localPosition = new Vector3(0f, 300f, 0f);
		UFOLockButton lockButton = Kit.Add<UFOLockButton>(lockRoot, "_lockArea", lockArea, "_arrowUp", Kit.UI("ArrowUp", lockRoot.transform, typeof(Image)),
			"_arrowDown", Kit.UI("ArrowDown", lockRoot.transform, typeof(Image)), "_ufo", Kit.UI("UFO", lockRoot.transform, typeof(Image)).transform,
			"_ufoOffset", new Vector2(0f, -50f), "_dragArea", dragArea, "_dragHeight", 300f, "_unlockButton", unlock,
			"_holdButton", Kit.Add<TapHoldButton>(hold.gameObject, "_tapAction", reticleTap, "_holdStartAction", grabStart, "_holdStopAction", grabStop),
			"_activeIcon", Kit.Sprite("GrabActive", 120), "_inactiveIcon", Kit.Sprite("GrabInactive", 120), "_lockIcon", Kit.Sprite("Lock", 120),
			"_unlockIcon", Kit.Sprite("Unlock", 120), "_lockBackground", Kit.Sprite("LockBackground", 160), "_unlockBackground", Kit.Sprite("UnlockBackground", 160),
			"_tapEvent", reticleTap, "_holdEvent", grabStart, "_releaseEvent", grabStop, "_interactableEvent", interactable, "_notInteractableEvent", notInteractable);
		Kit.Set(reticle, "_ufoLockButton", lockButton);
		Kit.Add<UFOLockButtonTutorial>(Kit.UI("UFOLockButtonTutorial", lockRoot.transform), "_lockButton", lockButton,
			"_buttonInfoDialog", Hint("ButtonInfo", lockRoot.transform, 180f), "_lockInfoDialog", Hint("LockInfo", lockRoot.transform, 480f),
			"_unlockInfoDialog", Hint("UnlockInfo", lockRoot.transform, 480f), "_reticleTap", Kit.Asset<UIEvent>("OnReticleTapUI"),
			"_onIslandRotateStart", rotateStart, "_onIslandRotateStop", rotateStop, "_onIslandZoomStart", zoomStart, "_onIslandZoomStop", zoomStop);

		// The hover tooltip: the name of what the reticle is on, in a tooltip sized to its text.
		GameObject tooltipDialog = Kit.UI("InteractableHoverAlertDialog", ui);
		tooltipDialog.transform.localPosition = new Vector3(0f, -150f, 0f);
		Kit.Add<UIDialog>(tooltipDialog, "_dialog", Kit.Asset<UIDialogEvent>("InteractableHover"));
		GameObject tooltip = Kit.UI("Tooltip", tooltipDialog.transform, typeof(ContentSizeFitter));
		Kit.Add<InteractableHoverAlertDialog>(tooltipDialog, "_tooltip", tooltip.transform, "_onInteractableHover", hover,
			"_text", Kit.UI("Text", Kit.UI("Mask", tooltip.transform, typeof(Mask)).transform, typeof(Text)).GetComponent<Text>());

		Kit.Add<InteractablePreviews>(Kit.Go("InteractablePreviews", island), "_sparklePrefab", ParticlePrefab("Sparkle"),
			"_interactableMode", DataManager.InteractableMode.OnlyClickable);
		Kit.Add<ArCenterTransform>(Kit.Go("ArCenterTransform"), "_arController", arInstance, "_onZoomStart", zoomStart, "_onZoomStop", zoomStop,
			"_onRotateStart", rotateStart, "_onRotateStop", rotateStop);

		HeroProp(island, new Vector3(16f, 0f, -2f));
		SoundHouse(island, new Vector3(-15f, 0f, -9f));
		FloorPiano(island, new Vector3(5f, 0f, -14f), grabLogic);
	}

	// A hint by the button, joined to its dialog event; it waits closed until opened.
	private static ButtonAlertDialog Hint(string name, Transform parent, float height)
	{
		GameObject go = Kit.UI(name, parent);
		go.transform.localPosition = new Vector3(0f, height, 0f);
		Kit.Add<UIDialog>(go, "_dialog", Kit.Asset<UIDialogEvent>(name));
		return Kit.Add<ButtonAlertDialog>(go, "_text", Kit.UI("Text", go.transform, typeof(Text)).GetComponent<Text>(),
			"_background", Kit.UI("Background", go.transform, typeof(Image)).GetComponent<Image>(), "_arrows", new[] { Kit.UI("Arrow1", go.transform), Kit.UI("Arrow2", go.transform) });
	}

	// A hero prop: the first tap grows it a face that looks at the player, with a poof and a flower; later taps poke it. Alive, it has another name.
	private static void HeroProp(Transform parent, Vector3 position)
	{
		GameObject go = Kit.Go("HeroProp", parent);
		go.transform.localPosition = position;
		GameObject model = Prop("Rock", go.transform, Vector3.up);
		Transform lookPivot = Kit.Go("FaceLookAt", model.transform).transform, face = Spot("Face", lookPivot, new Vector3(0f, 0f, 0.5f), 0f);
		Interactable interactable = Kit.Add<Interactable>(go, "_clickable", true, "_model", model);
		Kit.Add<HeroPropGrowsFaceOnInteractableClick>(go, "_interactable", interactable, "_propTransform", model.transform,
			"_hatAttachPoint", Spot("HatPoint", model.transform, Vector3.up * 0.5f, 0f), "_prop", Prop("Flower", model.transform, Vector3.up).transform,
			"_faceAnimator", Kit.Go("FacePivot", face, typeof(Animator)).GetComponent<Animator>(), "_faceBaseTransform", face,
			"_faceLookAt", true, "_faceLookAtPivot", lookPivot, "_facePivotLookAt", true, "_facePivot", face.Find("FacePivot"),
			"_punchRotationAmount", new Vector3(5f, 10f, 5f), "_shakeParticlePrefab", ParticlePrefab("PropShake"));
		Kit.Add<HeroPropInteractableName>(go, "_name", "Rock", "_aliveName", "Rocky");
		Kit.Add<AchievementStatOnInteractableClick>(go, "_interactable", interactable, "_achievementStatistic", Kit.Asset<AchievementStatistic>("RockTaps"));
	}

	// The sound house: a tapped flute toots notes, the house punches, and now and then a flute toots by itself.
	private static void SoundHouse(Transform parent, Vector3 position)
	{
		GameObject house = Prop("SoundHouse", parent, position + Vector3.up);
		Interactable[] flutes = new Interactable[3];
		for (int i = 0; i < flutes.Length; i++)
		{
			GameObject flute = Prop("Flute" + i, house.transform, new Vector3(i - 1f, 1f, 0f));
			flutes[i] = Kit.Add<Interactable>(flute, "_clickable", true, "_model", flute);
			Kit.Add<ParticleOnInteractableClick>(flute, "_interactable", flutes[i], "_particleEffect", Particles("Notes", flute.transform), "_audioEffect", "SoundHouse_Flute" + i);
		}
		Kit.Add<SoundHouseFlute>(house, "_interactables", flutes, "_punchTransform", house.transform, "_punchAmount", new Vector3(0.1f, 0.2f, 0.1f));
	}

	// The floor piano: its keys lie in a flat collider; an NPC on them plays the key under it, one set down on them by the UFO too.
	private static void FloorPiano(Transform parent, Vector3 position, ObjectGrabLogic grabLogic)
	{
		GameObject go = Kit.Go("FloorPiano", parent);
		go.transform.localPosition = position;
		GameObject keys = Prop("Keys", go.transform, Vector3.down * 0.05f);
		keys.AddComponent<MeshCollider>().sharedMesh = new Mesh { bounds = new Bounds(Vector3.zero, new Vector3(7f, 0.02f, 2f)) };
		FloorPiano piano = Kit.Add<FloorPiano>(go, "_pianoCollider", keys.GetComponent<MeshCollider>(), "_activityRange", 3.5f, "_particleSystem", Particles("Notes", go.transform));
		Kit.Add<FloorPianoAchievementStatistics>(go, "_objectGrabLogic", grabLogic, "_floorPiano", piano,
			"_playKeyStatistic", Kit.Asset<AchievementStatistic>("FloorPianoKeys"), "_placeNPCStatistic", Kit.Asset<AchievementStatistic>("FloorPianoNPCs"));
	}
}
