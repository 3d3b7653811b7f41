// Builds the Amigos scene in code as its scene file would: the AR layer, the microphone, the Amigo flow with its UI and button events, the Amigo prefab and its sounds.
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds the Amigos scene entirely in code. Build creates every object at the scene root or under
/// the UI canvas. Name is the scene's name.
/// </summary>
public static class AmigosScene
{
	/// <summary>
	/// The scene's name, as a public constant.
	/// </summary>
	public const string Name = "Amigos";

	/// <summary>
	/// The order runs as follows: assets, AR layer and microphone, app controller, sounds, canvas
	/// with reticle and state panels, the buttons, the microphone start button, and last
	/// AmigoGameFlow. AmigoGameFlow comes last because it takes almost every object made before it,
	/// plus the Amigo prefab built inline.
	/// </summary>
	public static void Build()
	{
		// Assets the scene references.
		LooseInstanceARLayer arInstance = Kit.Asset<LooseInstanceARLayer>("ARLayer Instance");
		// Each GameEvent object is handed both to the button that raises it and to the matching
		// AmigoGameFlow field. A button and the flow therefore share one event object per action.
		GameEvent spawnClick = Kit.Asset<GameEvent>("OnAmigoSpawnClick");
		GameEvent confirmClick = Kit.Asset<GameEvent>("OnAmigoConfirmClick");
		GameEvent cancelClick = Kit.Asset<GameEvent>("OnAmigoCancelClick");
		GameEvent deleteClick = Kit.Asset<GameEvent>("OnAmigoDeleteClick");
		GameEvent moveStart = Kit.Asset<GameEvent>("OnAmigoMoveStart");
		GameEvent moveStop = Kit.Asset<GameEvent>("OnAmigoMoveStop");
		GameEvent recordingStart = Kit.Asset<GameEvent>("OnMicrophoneRecordingStart");
		GameEvent recordingStop = Kit.Asset<GameEvent>("OnMicrophoneRecordingStop");
		GameEvent volumeDetected = Kit.Asset<GameEvent>("OnVolumeDetected");
		AchievementStatistic amigosStatistic = Kit.Asset<AchievementStatistic>("AmigosPlaced");
		UIDialogEvent micInfoDialog = Kit.Asset<UIDialogEvent>("MicrophoneSettingsDialog");

		// The ARLayer goes to AppController together with the ARLayer Instance asset, two lines
		// below.
		ARLayer arLayer = Kit.ARLayer();
		// The microphone objects come before the AppController: the listener hears the app's initialisation from its Start.
		MicrophoneListener listener = Kit.Add<MicrophoneListener>(Kit.Go("MicrophoneListener"));
		// MicController gets the same OnVolumeDetected event that AmigoGameFlow receives as
		// _onVolumeDetected.
		Kit.Add<MicController>(Kit.Go("MicController"), "_volumeDetected", volumeDetected);
		Kit.AppController(arInstance, arLayer);

		// AmigoNoise is one audio item with two placeholder clips, of 1 s and 1.5 s. The other two
		// items have one clip each.
		StandIn.AddAudioItem("AmigoNoise", Clip("AmigoNoise1", 1f), Clip("AmigoNoise2", 1.5f));
		StandIn.AddAudioItem("AmigoLaughBaby", Clip("AmigoLaughBaby", 1f));
		StandIn.AddAudioItem("AmigoGreet", Clip("AmigoGreet", 1f));

		// BuildCanvas also creates an EventSystem object at the scene root.
		GameObject ui = IslandScene.BuildCanvas("UI");
		GameObject reticleObject = Kit.UI("Reticle", ui.transform);
		// The reticle's three looks are separate UI children named Active, Inactive and Hold, each
		// passed to its own field.
		ReticleBehaviour reticle = Kit.Add<ReticleBehaviour>(reticleObject, "_reticleActive", Kit.UI("Active", reticleObject.transform),
			"_reticleInactive", Kit.UI("Inactive", reticleObject.transform), "_reticleHold", Kit.UI("Hold", reticleObject.transform));

		// There are four state panels, all direct children of the canvas. AmigoGameFlow receives
		// each one as its _UI…State field.
		GameObject nothing = Kit.UI("NothingState", ui.transform);
		GameObject spawning = Kit.UI("SpawningState", ui.transform);
		GameObject selecting = Kit.UI("SelectingState", ui.transform);
		GameObject hovering = Kit.UI("HoveringState", ui.transform);
		// The face frame is a child of the spawning panel. Because raycastTarget is false, the UI
		// raycaster ignores it and touches reach the buttons beneath it.
		Image previewFaceFrame = Kit.UI("PreviewFaceFrame", spawning.transform, typeof(Image)).GetComponent<Image>();
		previewFaceFrame.raycastTarget = false;
		// One StandardButton prefab is built here. Each ScreenButton call instantiates a copy of
		// it, and RuntimeStandardButton also takes it as _prefab.
		StandardButton buttonPrefab = IslandScene.StandardButtonPrefab();
		// Spawn and Record sit on the nothing panel at x −150 and +150. Spawn raises its event on
		// click. Record raises recordingStart on press and recordingStop on release.
		ScreenButton(buttonPrefab, "SpawnButton", nothing.transform, -150f, "_gameEventCallbacks", new[] { spawnClick });
		ScreenButton(buttonPrefab, "RecordButton", nothing.transform, 150f, "_onButtonDown", recordingStart, "_onButtonUp", recordingStop);
		// The Confirm, Delete and Grab instances are kept because AmigoGameFlow takes them as
		// _confirmButton, _deleteButton and _grabButton.
		StandardButton confirm = ScreenButton(buttonPrefab, "ConfirmButton", spawning.transform, -150f, "_gameEventCallbacks", new[] { confirmClick });
		ScreenButton(buttonPrefab, "CancelButton", spawning.transform, 150f, "_gameEventCallbacks", new[] { cancelClick });
		StandardButton delete = ScreenButton(buttonPrefab, "DeleteButton", hovering.transform, -150f, "_gameEventCallbacks", new[] { deleteClick });
		// Like Record, Grab uses down/up events, so moveStart and moveStop bracket a
		// press-and-hold.
		StandardButton grab = ScreenButton(buttonPrefab, "GrabButton", hovering.transform, 150f, "_onButtonDown", moveStart, "_onButtonUp", moveStop);

		// The microphone button object carries two components: RuntimeStandardButton, which gets
		// the button prefab and the dialog settings, and MicStartButton.
		GameObject micButton = Kit.UI("MicStartButton", ui.transform);
		// The info dialog prefab is built fresh by InfoDialogPrefab. Its text is the fixed string
		// given as _dialogText, shown through the MicrophoneSettingsDialog event.
		Kit.Add<RuntimeStandardButton>(micButton, "_prefab", buttonPrefab, "_infoAlertDialog", InfoDialogPrefab(), "_dialogEvent", micInfoDialog,
			"_dialogText", "Allow the microphone in the settings to talk to the Amigos.");
		Kit.Add<MicStartButton>(micButton);

		// ReferenceGrid is created inline at the scene root. The Amigo scale limits are uniform,
		// 0.05 and 0.4 on every axis.
		Kit.Add<AmigoGameFlow>(Kit.Go("AmigoGameFlow"), "_arController", arInstance, "_microphoneListener", listener, "_reticle", reticle,
			"_refrenceGrid", Kit.Go("ReferenceGrid"), "_previewFaceFrame", previewFaceFrame,
			"_UINothingState", nothing, "_UISpawningState", spawning, "_UISelectingState", selecting, "_UIHoveringState", hovering,
			"_amigoPrefab", AmigoPrefab(), "_confirmButton", confirm, "_deleteButton", delete, "_grabButton", grab,
			"_spawnButtonClick", spawnClick, "_confirmButtonClick", confirmClick, "_cancelButtonClick", cancelClick, "_deleteButtonClick", deleteClick,
			"_amigoMoveStart", moveStart, "_amigoMoveStop", moveStop, "_microphoneRecordingStart", recordingStart, "_microphoneRecordingStop", recordingStop,
			"_onVolumeDetected", volumeDetected, "_amigoMinScale", Vector3.one * 0.05f, "_amigoMaxScale", Vector3.one * 0.4f, "_amigosStatistic", amigosStatistic);
	}

	// A StandardButton of the prefab on the bottom row of the screen, with its events.
	private static StandardButton ScreenButton(StandardButton prefab, string name, Transform parent, float x, params object[] fields)
	{
		// Instantiating with a parent places the copy under that panel. Setting the name replaces
		// the "(Clone)" suffix Unity adds.
		StandardButton button = Object.Instantiate(prefab, parent);
		button.name = name;
		((RectTransform)button.transform).anchoredPosition = new Vector2(x, -700f);
		// Kit.Set takes the remaining name-value pairs and returns the button itself, which is
		// what this method returns.
		return Kit.Set(button, fields);
	}

	// The button's hint dialog, closed until something opens it.
	private static ButtonAlertDialog InfoDialogPrefab()
	{
		// The prefab root has a RectTransform and is deactivated, so the dialog starts hidden.
		GameObject prefab = StandIn.Prefab("ButtonAlertDialog", typeof(RectTransform));
		prefab.SetActive(false);
		return Kit.Add<ButtonAlertDialog>(prefab, "_text", Kit.UI("Text", prefab.transform, typeof(Text)).GetComponent<Text>(),
			"_background", Kit.UI("Background", prefab.transform, typeof(Image)).GetComponent<Image>());
	}

	// The Amigo prefab: a face of sprites that takes a configuration, blinks and looks around; a hit box, resize frame and outlines
	// under its scaled root; its own buttons on a world canvas above its head.
	private static GameObject AmigoPrefab()
	{
		// The Animator and AudioSource live on the prefab root. AmigoLookAt, AmigoFaceSetter and
		// Amigo all receive this same Animator.
		GameObject amigo = StandIn.Prefab("Amigo", typeof(Animator), typeof(AudioSource));
		Transform root = Kit.Go("Root", amigo.transform).transform;
		// Everything under Root is scaled by 0.15: the face, resize frame, outlines, cube and hit
		// box. The button canvas is a child of the Amigo itself, not of Root, so this scale does
		// not reach it.
		root.localScale = Vector3.one * 0.15f;
		Transform face = Kit.Go("FacePivot", root).transform;
		// A local helper that makes a child with a SpriteRenderer and returns that renderer.
		SpriteRenderer Part(string name, Transform parent) { return Kit.Go(name, parent, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>(); }
		// The mask is a child of the eye renderer passed in, so each eye gets its own mask.
		SpriteMask Mask(SpriteRenderer eye) { return Kit.Go("Mask", eye.transform, typeof(SpriteMask)).GetComponent<SpriteMask>(); }
		SpriteRenderer leftEye = Part("LeftEye", face), rightEye = Part("RightEye", face);
		SpriteMask leftMask = Mask(leftEye), rightMask = Mask(rightEye);
		// Both irises are named Iris; they are told apart only by their parent eye.
		SpriteRenderer leftIris = Part("Iris", leftEye.transform), rightIris = Part("Iris", rightEye.transform);

		// AmigoLookAt is added before AmigoFaceSetter, because the setter fetches it below with
		// GetComponent.
		Kit.Add<AmigoLookAt>(amigo, "_animator", amigo.GetComponent<Animator>(), "_facePivot", face, "_leftIris", leftIris.transform, "_rightIris", rightIris.transform);
		// There are three face configurations. Configuration i uses sprite Eye i for both eyes,
		// Iris i for both irises and Mouth i. For example, i = 2 gives asset AmigoFace2 with Eye2,
		// Iris2 and Mouth2.
		AmigoFaceConfiguration[] faces = new AmigoFaceConfiguration[3];
		for (int i = 0; i < faces.Length; i++)
		{
			Sprite eye = Kit.Sprite("Eye" + i), iris = Kit.Sprite("Iris" + i);
			faces[i] = Kit.Asset<AmigoFaceConfiguration>("AmigoFace" + i, "_leftEyeSprite", eye, "_rightEyeSprite", eye, "_leftIrisSprite", iris,
				"_rightIrisSprite", iris, "_mouthSprite", Kit.Sprite("Mouth" + i));
		}
		// The eyebrows, blush, nose, mouth and base are created inline under FacePivot. The eyes,
		// masks and irises are the ones made above, so AmigoLookAt, AmigoFaceSetter and AmigoBlink
		// share the same renderers.
		Kit.Add<AmigoFaceSetter>(amigo, "_animator", amigo.GetComponent<Animator>(), "_lookAt", amigo.GetComponent<AmigoLookAt>(),
			"_animatorController", StandIn.AnimatorController("Amigo", StandIn.AnimClip("Idle", 1f)),
			"_leftEyebrow", Part("LeftEyebrow", face), "_leftEye", leftEye, "_leftEyeMask", leftMask, "_leftIris", leftIris, "_leftBlush", Part("LeftBlush", face),
			"_rightEyebrow", Part("RightEyebrow", face), "_rightEye", rightEye, "_rightEyeMask", rightMask, "_rightIris", rightIris, "_rightBlush", Part("RightBlush", face),
			"_nose", Part("Nose", face), "_mouth", Part("Mouth", face), "_base", Part("Base", face), "_faceConfigs", faces);
		// After the face setter, so that the eyes blink back to the configured sprites.
		Kit.Add<AmigoBlink>(amigo, "_eyes", new[] { Eye(leftEye, leftMask), Eye(rightEye, rightMask) },
			"_blinkSprites", new[] { Kit.Sprite("Blink0"), Kit.Sprite("Blink1"), Kit.Sprite("Blink2") });

		// The button canvas is a child of the Amigo root, so it moves with the Amigo but not with
		// Root's scale.
		GameObject canvas = Kit.UI("Canvas", amigo.transform, typeof(Canvas));
		canvas.GetComponent<Canvas>().renderMode = RenderMode.WorldSpace;
		// The canvas sits 0.2 above the Amigo. Its 0.001 scale turns canvas units into small local
		// units: a button at x −120 ends up at −0.12.
		canvas.transform.localPosition = new Vector3(0f, 0.2f, 0f);
		canvas.transform.localScale = Vector3.one * 0.001f;
		// A local helper that creates an Image and Button child on the world canvas at the given
		// x, and returns the Button.
		Button AmigoButton(string name, float x)
		{
			GameObject button = Kit.UI(name, canvas.transform, typeof(Image), typeof(Button));
			((RectTransform)button.transform).anchoredPosition = new Vector2(x, 0f);
			return button.GetComponent<Button>();
		}
		// The resize frame, the two outline objects, the cube and the BoxCollider hit box are all
		// made under Root. The method returns the GameObject that carries the Amigo component.
		return Kit.Add<Amigo>(amigo, "_animator", amigo.GetComponent<Animator>(), "_root", root, "_resizeFrame", Part("ResizeFrame", root),
			"_faceUserButton", AmigoButton("AmigoFaceUserButton", -120f), "_deleteButton", AmigoButton("AmigoDeleteButton", 0f), "_adjustButton", AmigoButton("AmigoAdjustButton", 120f),
			"_canvas", canvas.GetComponent<Canvas>(), "_hoveredOutline", Kit.Go("HoveredOutline", root), "_grabbedOutline", Kit.Go("GrabbedOutline", root),
			"_cube", Kit.Go("Cube", root), "_hitBox", Kit.Go("HitBox", root, typeof(BoxCollider)).GetComponent<BoxCollider>()).gameObject;
	}

	/// <summary>
	/// Builds one AmigoEye entry for AmigoBlink from an eye renderer and its mask.
	/// </summary>
	private static AmigoBlink.AmigoEye Eye(SpriteRenderer eye, SpriteMask mask)
	{
		return Kit.Set(new AmigoBlink.AmigoEye(), "_spriteRenderer", eye, "_spriteMask", mask);
	}

	// A silent placeholder clip.
	private static AudioClip Clip(string name, float seconds)
	{
		// The clip is mono at 8000 Hz with seconds × 8000 samples, so 1.5 s gives 12000 samples.
		// The final false makes it a non-streamed clip.
		return AudioClip.Create(name, (int)(seconds * 8000), 1, 8000, false);
	}
}
