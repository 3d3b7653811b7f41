// The camera buttons' tutorial hints and the small UI helpers.
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class UIHelperTests : GameTest
{
	/// <summary>
	/// This builds a photo button and a video button, each with its own info prefab and dialog
	/// event, under a tutorial. The tutorial waits 2 s before the first hint and 1 s between hints.
	/// </summary>
	private static CameraButtonsTutorial Tutorial()
	{
		CameraButtonsTutorial tutorial = null;
		StandIn.Build(() =>
		{
			CameraButton photo = Kit.Add<PhotoButton>(ButtonTests.RuntimeButton("Photo", "_infoAlertDialog", ButtonTests.InfoPrefab(), "_dialogEvent", Kit.Asset<UIDialogEvent>("PhotoInfo")).gameObject);
			CameraButton video = Kit.Add<VideoButton>(ButtonTests.RuntimeButton("Video", "_infoAlertDialog", ButtonTests.InfoPrefab(), "_dialogEvent", Kit.Asset<UIDialogEvent>("VideoInfo")).gameObject,
				"_onStartRecording", Kit.Asset<GameEvent>("StartRecording"), "_onStopRecording", Kit.Asset<GameEvent>("StopRecording"));
			tutorial = Kit.Add<CameraButtonsTutorial>(Kit.Go("Tutorial"), "_photoButton", photo, "_videoButton", video, "_tutorialDelay", 2f, "_nextDialogDelay", 1f);
		});
		return tutorial;
	}

	[Fact]
	public void TheCameraTutorialShowsThePhotoThenTheVideoHintOnceEach()
	{
		StandIn.SetPermission("Photos", AuthorizationStatus.Authorized);
		CameraButtonsTutorial tutorial = Tutorial();
		bool completed = false;
		tutorial.OnTutorialCompleted += () => completed = true;
		PhotoButton photo = Object.FindObjectOfType<PhotoButton>();
		VideoButton video = Object.FindObjectOfType<VideoButton>();
		// At 1.9 s the photo hint is still closed and at 2.1 s it is open, which brackets the 2 s
		// _tutorialDelay.
		StandIn.Run(1.9f);
		Assert.False(photo.InfoDialog.IsOpen);
		StandIn.Run(0.2f);
		Assert.True(photo.InfoDialog.IsOpen);
		Assert.Equal("<COLOR=#EDA6D8>TAP</COLOR>\nTO SNAP A PHOTO", photo.InfoDialog.GetComponentInChildren<Text>().text);
		Assert.False(video.InfoDialog.IsOpen);

		StandIn.Click(photo.Button.gameObject);
		// Tapping the photo button closes its hint, and 1.1 s later, past the 1 s
		// _nextDialogDelay, the video hint is open.
		StandIn.Run(1.1f);
		Assert.False(photo.InfoDialog.IsOpen);
		Assert.True(video.InfoDialog.IsOpen);
		StandIn.Click(video.Button.gameObject);
		Assert.True(completed);
		// Tapping the video button completes the tutorial and stores 1 under
		// "camera_tutorial:video_info".
		Assert.Equal(1, PlayerPrefs.GetInt("camera_tutorial:video_info"));

		Object.Destroy(tutorial.gameObject);
		// A fresh tutorial opens no hint, even 3 s later and past its 2 s delay, so the progress
		// kept in PlayerPrefs carries over to new tutorial instances.
		Tutorial();
		StandIn.Run(3f);
		Assert.All(Object.FindObjectsOfType<ButtonAlertDialog>(), d => Assert.False(d.IsOpen));
	}

	[Fact]
	public void SmallHelpersScaleTheCanvasAnimateCatchRaycastsShowValuesCentreAndInstantiate()
	{
		GameObject prefab = StandIn.Prefab("Prefab", typeof(RectTransform));
		// The prefab is moved off zero so that the effect of _localPositionZero on the spawned
		// copy can be seen.
		prefab.transform.localPosition = new Vector3(5f, 5f, 0f);
		CanvasScaler scaler = null;
		Transform arrow = null, parent = null;
		Slider slider = null;
		Text text = null;
		RectTransform centred = null;
		StandIn.Build(() =>
		{
			scaler = Kit.Add<PhysicalCanvasScaleSetter>(Kit.UI("Canvas", null, typeof(Canvas), typeof(CanvasScaler))).GetComponent<CanvasScaler>();
			RectTransform catcher = (RectTransform)Kit.UI("Catcher", scaler.transform, typeof(RaycastCatcher)).transform;
			catcher.anchorMin = Vector2.zero;
			catcher.anchorMax = Vector2.one;
			catcher.sizeDelta = Vector2.zero;
			Kit.Go("EventSystem", null, typeof(UnityEngine.EventSystems.EventSystem));
			arrow = Kit.Add<PolaroidArrowAnimator>(Kit.Go("Arrow"), "_positionOffset", new Vector2(0f, 10f), "_inTime", 0.5f, "_outTime", 0.5f, "inEase", DG.Tweening.Ease.Linear).transform;
			slider = Kit.UI("Slider", null, typeof(Slider)).GetComponent<Slider>();
			text = Kit.UI("Value", null, typeof(Text)).GetComponent<Text>();
			Kit.Add<TextSliderValue>(slider.gameObject, "_slider", slider, "_text", text);
			centred = (RectTransform)Kit.UI("Centred", null).transform;
			centred.anchoredPosition = new Vector2(30f, 40f);
			Kit.Add<CenterOnScreen>(centred.gameObject);
			parent = Kit.Go("Parent").transform;
			Kit.Add<InstantiatePrefab>(Kit.Go("Instantiate"), "_prefab", prefab, "_parent", parent, "_localPositionZero", true);
			Kit.Add<InstantiatePrefab>(Kit.Go("Disabled"), "_prefab", prefab, "_parent", parent).enabled = false;
		});
		// By the end of the build, CenterOnScreen has moved the anchored position from (30, 40) to
		// zero, and only the enabled InstantiatePrefab has spawned a copy.
		Assert.Equal(Vector2.zero, centred.anchoredPosition);
		Assert.Equal(1, parent.childCount);
		Assert.Equal(Vector2.zero, ((RectTransform)parent.GetChild(0)).anchoredPosition);
		StandIn.Run(0.5f);
		// At the starting screen the scaler's reference resolution is 900 by 900. After a 2048 by
		// 2732 screen at 264 dpi and a call to UpdateSize, it becomes 1600 by 1600.
		Assert.Equal(new Vector2(900f, 900f), scaler.referenceResolution);
		StandIn.Run(1f);
		// About 1.5 s in, the arrow sits at its 10-unit offset.
		Assert.Equal(10f, arrow.localPosition.y, 3);

		// A touch at (500, 900) lands on the full-screen catcher, so the event system reports the
		// pointer as over UI.
		StandIn.Touches(StandIn.MakeTouch(0, new Vector2(500f, 900f), TouchPhase.Began));
		StandIn.Frame();
		Assert.True(UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject(0));

		slider.maxValue = 10f;
		slider.value = 3f;
		// A slider value of 3 is shown as "3".
		Assert.Equal("3", text.text);
		StandIn.SetScreen(2048, 2732, 264f);
		scaler.GetComponent<PhysicalCanvasScaleSetter>().UpdateSize();
		Assert.Equal(new Vector2(1600f, 1600f), scaler.referenceResolution);
	}
}
