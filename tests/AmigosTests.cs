// The Amigos mode: spawning, selecting, resizing, carrying and deleting Amigos, and their answers to the microphone.
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class AmigosTests : GameTest
{
	/// <summary>
	/// Looked up on every access, so after a scene load it finds the newly loaded flow and not one
	/// from an earlier test.
	/// </summary>
	private static AmigoGameFlow Flow { get { return Object.FindObjectOfType<AmigoGameFlow>(); } }
	private static Transform Cam { get { return AppController.Instance.ArLayer.UserCamera.transform; } }
	/// <summary>
	/// Spawn relies on the newest Amigo being the flow's last child, so index childCount - 1 picks
	/// the one just confirmed.
	/// </summary>
	private static Amigo AmigoAt(int index) { return Flow.transform.GetChild(index).GetComponent<Amigo>(); }
	private static void Press(string button) { StandIn.Click(GameObject.Find(button)); }
	/// <summary>
	/// Reads the private _lookAtTarget field by reflection, so a rename makes GetField return null
	/// and this line throw; a null result means the Amigo looks at nothing, as after a release.
	/// </summary>
	private static Transform LookTarget(Amigo amigo) { return (Transform)typeof(AmigoLookAt).GetField("_lookAtTarget", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(amigo.GetComponent<AmigoLookAt>()); }
	/// <summary>
	/// Counts how often the named trigger was set on the Amigo's Animator, so tests can wait until
	/// a count reaches an exact number.
	/// </summary>
	private static int Count(Amigo amigo, string trigger) { return StandIn.Triggers(amigo.GetComponent<Animator>()).Count(t => t == trigger); }

	// Spawns an Amigo where the camera looks after turning it by yaw degrees, and lets it settle.
	private static Amigo Spawn(float yaw)
	{
		// Turning about the world's up axis keeps the camera level, so every Amigo lands half a
		// metre straight ahead of it at its current yaw.
		Cam.Rotate(0f, yaw, 0f, Space.World);
		StandIn.Frame();
		// The scene opens in SpawningState with ConfirmButton already shown, so SpawnButton is
		// pressed only when no ConfirmButton is found.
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
		// Single throws unless the scene holds exactly one statistic; its Value counts the Amigos
		// currently placed.
		AchievementStatistic placed = Resources.FindObjectsOfTypeAll<AchievementStatistic>().Single();

		Amigo first = Spawn(0f);

		// 0.5 units along the camera's forward direction, checked right after confirming.
		Assert.Equal(Cam.position + Cam.forward * 0.5f, first.transform.position);
		Assert.Equal(1.65f, first.GetComponent<AudioSource>().pitch);
		Assert.Equal(1, placed.Value);
		Assert.True(GameObject.Find("NothingState") && !GameObject.Find("SpawningState"));
		AmigoFaceConfiguration[] faces = Resources.FindObjectsOfTypeAll<AmigoFaceConfiguration>();
		SpriteRenderer leftEye = first.transform.Find("Root/FacePivot/LeftEye").GetComponent<SpriteRenderer>();
		Assert.Contains(leftEye.sprite, faces.Select(f => f.LeftEyeSprite));
		// The eye must blink within 6 seconds and open again within the next second; the iris then
		// sits off its centre.
		Assert.True(StandIn.RunUntil(() => leftEye.sprite.name.StartsWith("Blink"), 6f));
		Assert.True(StandIn.RunUntil(() => leftEye.sprite.name.StartsWith("Eye"), 1f));
		Assert.NotEqual(Vector3.zero, leftEye.transform.Find("Iris").localPosition);
		// A fresh Amigo makes one noise within 2.5 seconds, then resets within 2 more.
		Assert.True(StandIn.RunUntil(() => Count(first, "tMakeNoise") == 1, 2.5f));
		Assert.True(StandIn.RunUntil(() => Count(first, "tReset") == 1, 2f));

		// The second Amigo, spawned 40 degrees to the side, makes its own noise; the first turns
		// to look at it and answers with its second noise within 2.1 seconds.
		Amigo second = Spawn(40f);
		Assert.True(StandIn.RunUntil(() => Count(second, "tMakeNoise") == 1, 2.6f));
		Assert.Same(second.transform, LookTarget(first));
		Assert.True(StandIn.RunUntil(() => Count(first, "tMakeNoise") == 2, 2.1f));
		Assert.Equal(2, placed.Value);

		Press("SpawnButton");
		StandIn.Frame();
		Assert.True(GameObject.Find("SpawningState"));
		// Cancelling from SpawningState returns to NothingState without spawning, so placed stays
		// at 2.
		Press("CancelButton");
		StandIn.Frame();
		Assert.True(GameObject.Find("NothingState") && !GameObject.Find("SpawningState"));

		// A prefab with a single face preset wears that one.
		GameObject prefab = (GameObject)typeof(AmigoGameFlow).GetField("_amigoPrefab", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Flow);
		// Only Amigos spawned after this change wear the lone AmigoFace0 preset; the two already
		// placed keep their faces.
		StandIn.Set(prefab.GetComponent<AmigoFaceSetter>(), "_faceConfigs", faces.Where(f => f.name == "AmigoFace0").ToArray());
		Assert.Equal("Mouth0", Spawn(80f).transform.Find("Root/FacePivot/Mouth").GetComponent<SpriteRenderer>().sprite.name);
	}

	// A short tap of a finger on a screen point.
	private static void Tap(Vector2 screen)
	{
		// Began and Ended come on separate frames, and a third frame lets the selection react to
		// the release.
		StandIn.Touches(StandIn.MakeTouch(0, screen, TouchPhase.Began));
		StandIn.Frame();
		StandIn.Touches(StandIn.MakeTouch(0, screen, TouchPhase.Ended));
		StandIn.Frame();
		StandIn.Frame();
	}

	// A finger held on a screen point for half a second, then dragged by a step a frame.
	private static void LongPressDrag(Vector2 screen, Vector2 step, int frames)
	{
		// With frames = 10 this runs 25 times: 15 still frames make the long press, then 10 moves
		// of step, e.g. 10 × 40 px = 400 px in all.
		for (int i = 0; i < 15 + frames; i++)
		{
			// A zero delta during the hold keeps the touch a press rather than a drag; only the
			// first frame reports Began.
			Vector2 delta = i < 15 ? Vector2.zero : step;
			screen += delta;
			StandIn.Touches(StandIn.MakeTouch(0, screen, i == 0 ? TouchPhase.Began : TouchPhase.Moved, delta));
			StandIn.Frame();
		}
		// Two frames without a new touch let the release be noticed before the caller checks the
		// result.
		StandIn.Frame();
		StandIn.Frame();
	}

	[Fact]
	public void TapsSelectLongPressesResizeTheMoveEventsCarryAndDeleteDestroys()
	{
		Load(AmigosScene.Name);
		AchievementStatistic placed = Resources.FindObjectsOfTypeAll<AchievementStatistic>().Single();
		Amigo amigo = Spawn(0f);
		Assert.True(StandIn.RunUntil(() => Count(amigo, "tReset") == 1, 4.5f)); // its first noise is over
		GameObject hovered = amigo.transform.Find("Root/HoveredOutline").gameObject, grabbed = amigo.transform.Find("Root/GrabbedOutline").gameObject;
		ReticleBehaviour reticle = Object.FindObjectOfType<ReticleBehaviour>();
		// Reused for the later Amigo at the end, which also spawns straight ahead of the camera
		// and so lands on the same screen point.
		Vector2 centre = AppController.Instance.ArLayer.UserCamera.WorldToScreenPoint(amigo.Root.position);

		// The first tap selects: both outlines, the resize frame and an active reticle; a second
		// tap on the same point deselects.
		Tap(centre);
		Assert.True(GameObject.Find("HoveringState") && GameObject.Find("SelectingState"));
		Assert.True(hovered.activeSelf && grabbed.activeSelf && amigo.ResizeFrame.enabled);
		Assert.Equal(ReticleBehaviour.State.Active, reticle.CurrentState);
		Tap(centre);
		Assert.False(hovered.activeSelf || GameObject.Find("HoveringState"));

		// Reselect first, since the resize drag works on the selected Amigo.
		Tap(centre);
		Vector2 frame = amigo.ResizeFrame.size;
		// Starts 50 px right of the centre and drags 400 px outwards; the Root is expected to end
		// at scale 0.4.
		LongPressDrag(centre + new Vector2(50f, 0f), new Vector2(40f, 0f), 10);
		Assert.Equal(Vector3.one * 0.4f, amigo.Root.localScale);
		Assert.True(amigo.ResizeFrame.size.x > frame.x);
		// Starts where the last drag ended (50 + 10 × 40 = 450 px) and drags the same 400 px back,
		// ending at scale 0.05.
		LongPressDrag(centre + new Vector2(450f, 0f), new Vector2(-40f, 0f), 10);
		Assert.Equal(Vector3.one * 0.05f, amigo.Root.localScale);

		// The position in camera space before the grab, so after turning the camera the test can
		// check that the Amigo moved rigidly with it.
		Vector3 offset = Cam.InverseTransformPoint(amigo.transform.position);
		// The pointer is kept so PointerUp can release the same press; while held the Amigo is a
		// child of the camera and looks at it.
		var grab = StandIn.PointerDown(GameObject.Find("GrabButton"));
		StandIn.Frame();
		Assert.Same(Cam, amigo.transform.parent);
		Assert.Equal(ReticleBehaviour.State.Holding, reticle.CurrentState);
		Assert.False(amigo.ResizeFrame.enabled);
		Cam.Rotate(0f, 60f, 0f, Space.World);
		StandIn.Frame();
		Assert.Equal(Cam.TransformPoint(offset), amigo.transform.position);
		Assert.Same(Cam, LookTarget(amigo));
		StandIn.PointerUp(grab);
		StandIn.Frame();
		// Releasing hands the Amigo back to the flow and clears its look target.
		Assert.Same(Flow.transform, amigo.transform.parent);
		Assert.Null(LookTarget(amigo));

		GameObject faceUser = amigo.transform.Find("Canvas/AmigoFaceUserButton").gameObject, adjust = amigo.transform.Find("Canvas/AmigoAdjustButton").gameObject;
		// Reset so that facing the user must actually turn the Amigo.
		amigo.transform.rotation = Quaternion.identity;
		StandIn.Click(faceUser);
		Assert.Equal((Cam.position - amigo.transform.position).normalized, amigo.transform.forward);
		// The adjust button toggles which Amigo the flow controls: the first click sets it, the
		// second clears it.
		StandIn.Click(adjust);
		Assert.Same(amigo, Flow.ControllingAmigo);
		StandIn.Click(adjust);
		Assert.Null(Flow.ControllingAmigo);
		StandIn.Click(amigo.transform.Find("Canvas/AmigoDeleteButton").gameObject);
		StandIn.Frame();
		// Unity's bool conversion on a destroyed object gives false, and deleting takes placed
		// from 1 back to 0.
		Assert.False(amigo);
		Assert.Equal(0, placed.Value);

		Amigo other = Spawn(0f);
		// A tap selects the new Amigo, and the HUD's DeleteButton then removes the selected one,
		// so placed goes 1 and back to 0.
		Tap(centre);
		Press("DeleteButton");
		StandIn.Frame();
		Assert.False(other);
		Assert.Equal(0, placed.Value);
	}

	// Half a second of voice at the microphone's 44100 Hz.
	private static void Feed(float amplitude) { StandIn.FeedMicrophone(null, Enumerable.Repeat(amplitude, 22050).ToArray()); }

	[Fact]
	public void AVoiceAboveTheSensitivityMakesAnAmigoNoiseAtTheCameraOncePerLockoutAndTheOthersAnswer()
	{
		Load(AmigosScene.Name);
		Amigo first = Spawn(0f);
		// Eight seconds let the spawn noise and the scene's startup finish before the microphone
		// is tested.
		StandIn.Run(8f);
		Assert.True(Microphone.IsRecording("Built-in Microphone"));
		Assert.Same(Cam, MicController.Instance.transform.parent);

		// Amplitude 0.05 is expected to read as level 50 yet stay under the sensitivity, so the
		// count stays at the spawn noise.
		Feed(0.05f);
		StandIn.Run(0.2f);
		Assert.Equal(50f, MicController.level, 3);
		StandIn.Run(2f);
		Assert.Equal(1, Count(first, "tMakeNoise"));
		// Amplitude 0.2 is above the sensitivity: within 1.6 seconds the Amigo makes its second
		// noise while looking at the camera.
		Feed(0.2f);
		Assert.True(StandIn.RunUntil(() => Count(first, "tMakeNoise") == 2, 1.6f));
		Assert.Same(Cam, LookTarget(first));
		// Three more seconds bring no third noise, since the half-second voice fell within a
		// single lockout.
		StandIn.Run(3f);
		Assert.Equal(2, Count(first, "tMakeNoise"));
		Assert.Equal(0f, MicController.level); // the silence after the voice

		// Three Amigos, spawned at 0, 40 and -80 degrees, share the same microphone.
		Amigo[] amigos = { first, Spawn(40f), Spawn(-80f) };
		StandIn.Run(8f);
		int[] noises = amigos.Select(a => Count(a, "tMakeNoise")).ToArray();
		Feed(0.2f);
		StandIn.Run(5f);
		// Single demands that exactly one Amigo gained exactly one noise over the baseline; at
		// least one of the others must laugh or talk in answer.
		Amigo noisy = amigos.Single(a => Count(a, "tMakeNoise") == noises[System.Array.IndexOf(amigos, a)] + 1);
		Assert.Contains(amigos, a => a != noisy && Count(a, "tLaugh") + Count(a, "tTalk") > 0);
	}

	[Fact]
	public void ARefusedMicrophoneShowsTheSettingsHintUntilTheButtonFindsItAllowed()
	{
		// Set before loading so the scene's first permission request is refused.
		StandIn.PermissionRequestAnswer = AuthorizationStatus.Denied;
		Load(AmigosScene.Name);
		MicStartButton button = Resources.FindObjectsOfTypeAll<MicStartButton>().Single();
		Assert.False(button.gameObject.activeSelf);
		// After about two seconds the start button and its dialog appear, and nothing records.
		StandIn.Run(2.1f);
		Assert.True(button.gameObject.activeSelf);
		Assert.True(button.GetComponentInChildren<ButtonAlertDialog>().gameObject.activeSelf);
		Assert.False(MicController.isRecording);

		// Permission is granted without a new request; clicking the button is expected to notice
		// it, hide itself and start recording within 0.1 seconds.
		StandIn.SetPermission("Microphone", AuthorizationStatus.Authorized);
		StandIn.Click(button.GetComponentInChildren<StandardButton>().gameObject);
		StandIn.Run(0.1f);
		Assert.False(button.gameObject.activeSelf);
		Assert.True(MicController.isRecording);
	}

	[Fact]
	public void HoldingTheRecordButtonRecordsTheVoiceFromTheListenersDeviceWhileTheAmigosStayQuiet()
	{
		// Headset is listed first; the test expects the listener to use it while MicController
		// keeps the built-in microphone.
		StandIn.Microphones("Headset", "Built-in Microphone");
		Load(AmigosScene.Name);
		MicrophoneListener listener = Object.FindObjectOfType<MicrophoneListener>();
		Assert.Same(Cam, listener.transform.parent);
		Amigo amigo = Spawn(0f);
		StandIn.Run(8f);
		// The baseline count of all triggers, so any trigger during recording would show as a
		// difference.
		int triggers = StandIn.Triggers(amigo.GetComponent<Animator>()).Count;

		var record = StandIn.PointerDown(GameObject.Find("RecordButton"));
		Assert.True(Microphone.IsRecording("Headset"));
		// A second of the player's voice, heard by the listener's device and by MicController's.
		float[] voice = Enumerable.Range(0, 44100).Select(i => 0.1f + i / 100000f).ToArray();
		// The rising ramp gives every sample a distinct value, so the final comparison can tell
		// which half of the buffer was kept.
		StandIn.FeedMicrophone("Headset", voice);
		StandIn.FeedMicrophone("Built-in Microphone", voice);
		StandIn.Run(0.6f);
		// Taken mid-recording, to check later that the clip object was kept and filled, not
		// swapped.
		AudioClip clip = listener.RecordedAudio.clip;
		StandIn.Run(0.5f);
		StandIn.PointerUp(record);
		Assert.False(Microphone.IsRecording("Headset"));
		StandIn.Run(1f);
		// No trigger was added, although MicController's device heard the same voice.
		Assert.Equal(triggers, StandIn.Triggers(amigo.GetComponent<Animator>()).Count);
		// Exactly two state lines, in this order: one for the press and one for the release.
		Assert.Equal(new[] { "Recording State: Recording", "Recording State: Idle" }, StandIn.Logs.Where(l => l.StartsWith("Recording State")));

		// The last half of the one-second buffer that the listener copied, into the clip that took the first.
		Assert.Same(clip, listener.RecordedAudio.clip);
		// 22050 samples are half of the 44100-sample second fed in, so Skip(22050) is the buffer's
		// second half.
		float[] recorded = new float[22050];
		listener.RecordedAudio.clip.GetData(recorded, 0);
		Assert.Equal(voice.Skip(22050), recorded);
	}
}
