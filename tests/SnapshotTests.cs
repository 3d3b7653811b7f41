// Photos and videos: the camera buttons with the photo permission, the picture and video takers, and the effects and alerts that show them.
using System.Collections.Generic;
using System.IO;
using NatCorderU.Core;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SnapshotTests : GameTest
{
	/// <summary>
	/// The photo and video tests assert the exact number of files in this folder after saving,
	/// either one or two, so it must hold nothing else when a test starts.
	/// </summary>
	private static string Album { get { return Path.Combine(StandIn.GalleryPath, "Summer Camp Island"); } }

	/// <summary>
	/// Adds a UI child with an Image to the parent and returns that Image, which Kit.Set then
	/// stores in the serialized image fields below.
	/// </summary>
	private static Image Image(string name, GameObject parent) { return Kit.UI(name, parent.transform, typeof(Image)).GetComponent<Image>(); }

	/// <summary>
	/// Always names the child "Text". The dialog tests read it back with
	/// GetComponentInChildren&lt;Text&gt;.
	/// </summary>
	private static Text Text(GameObject parent) { return Kit.UI("Text", parent.transform, typeof(Text)).GetComponent<Text>(); }

	/// <summary>
	/// Finds the child named "Icon" under the button's Button transform, so a test can compare the
	/// sprite the button shows with Assert.Same.
	/// </summary>
	private static Image Icon(CameraButton button) { return button.Button.transform.Find("Icon").GetComponent<Image>(); }

	// A camera button as the scene holds one: its RuntimeStandardButton brings in the button prefab and the (inactive) info-dialog prefab.
	private static T CameraButton<T>(params object[] fields) where T : CameraButton
	{
		GameObject button = StandIn.Prefab("Button", typeof(RectTransform), typeof(CanvasGroup), typeof(StandardButton));
		// Kit.Set takes the field names and values in alternating pairs, and here it points the
		// prefab's StandardButton at the child images just made.
		Kit.Set(button.GetComponent<StandardButton>(), "_icon", Image("Icon", button), "_background", Image("Background", button),
			"_canvasGroup", button.GetComponent<CanvasGroup>(), "_clickFeedbackImage", Image("Feedback", button), "_arrowImage", Image("Arrow", button));
		GameObject info = StandIn.Prefab("Info", typeof(RectTransform), typeof(ButtonAlertDialog));
		Kit.Set(info.GetComponent<ButtonAlertDialog>(), "_background", Image("Background", info), "_text", Text(info));
		info.SetActive(false);
		GameObject go = Kit.UI(typeof(T).Name, null, typeof(T));
		// The dialog event asset is named after the button type plus "Info", so PhotoButton gets
		// "PhotoButtonInfo" and each button type has its own event.
		Kit.Add<RuntimeStandardButton>(go, "_prefab", button.GetComponent<StandardButton>(), "_infoAlertDialog", info.GetComponent<ButtonAlertDialog>(),
			"_dialogEvent", StandIn.Asset<UIDialogEvent>(typeof(T).Name + "Info"));
		// The caller's name-value pairs go straight to Kit.Add, for example "_photoTaken", photo
		// for a PhotoButton.
		return Kit.Add<T>(go, fields);
	}

	// A notification dialog on its UIDialog; it wakes, then waits closed until opened.
	private static T Dialog<T>(params object[] fields) where T : AlertNotificationDialog
	{
		GameObject go = Kit.UI(typeof(T).Name, null, typeof(T));
		// This event asset is named after the dialog type itself, for example
		// "PhotoTakenAlertDialog".
		Kit.Add<UIDialog>(go, "_dialog", StandIn.Asset<UIDialogEvent>(typeof(T).Name));
		return Kit.Set(Kit.Add<T>(go, "_background", Image("Background", go), "_text", Text(go)), fields);
	}

	/// <summary>
	/// The red background lets the photo test check that the thumbnail's centre pixel is Color.red.
	/// The picture taker listens on photo and raises taken with the snapshot data.
	/// </summary>
	private static void BuildPictureTaker(GameEvent photo, GameEventSnapshot taken)
	{
		Kit.Camera("Camera", null, true).backgroundColor = Color.red;
		Kit.Add<SnapshotPictureTaker>(Kit.Go("PictureTaker"), "_onTakeSnapshot", photo, "_raiseSnapshotTaken", taken);
	}

	[Fact]
	public void APhotoTapAsksForThePermissionThenSavesTheThumbnailAndPutsThePictureInTheGalleryLettingGoOfItsTextures()
	{
		// These are declared outside StandIn.Build so the build lambda can assign them and the
		// test body can use them afterwards.
		GameEvent photo = null;
		GameEventSnapshot taken = null;
		PhotoButton button = null;
		StandIn.Build(() =>
		{
			photo = StandIn.Asset<GameEvent>("OnPhotoTaken");
			taken = StandIn.Asset<GameEventSnapshot>("OnSnapshotTaken");
			button = CameraButton<PhotoButton>("_photoTaken", photo);
			BuildPictureTaker(photo, taken);
		});
		List<SnapshotData> heard = new List<SnapshotData>();
		// Every SnapshotData raised is collected, so the test can require exactly one.
		taken.AddAction(button, (sender, data) => heard.Add(data));
		StandIn.Frame();

		StandIn.Click(button.Button.gameObject);
		// The status is already Authorized right after the click, before any time runs, because no
		// PermissionRequestAnswer is set in this test.
		Assert.Equal(AuthorizationStatus.Authorized, NativePermissionChecks.GetPhotosAuthorizationStatus());
		// This runs until the listener has heard a snapshot or one second has passed, and fails in
		// the second case.
		Assert.True(StandIn.RunUntil(() => heard.Count > 0, 1f));

		// Once the snapshot is handed on, no Texture2D may remain, so the thumbnail and full-size
		// textures must both be gone. The test's own textures are made only after this check.
		Assert.Empty(Resources.FindObjectsOfTypeAll<Texture2D>());
		string thumbnailPath = Assert.Single(heard).ThumbnailPath;
		Assert.Equal(Application.persistentDataPath, Path.GetDirectoryName(thumbnailPath));
		Texture2D thumbnail = new Texture2D(2, 2);
		Assert.True(thumbnail.LoadImage(File.ReadAllBytes(thumbnailPath)));
		// The thumbnail is 400 by 400 whatever the screen size, and its centre pixel (200, 200)
		// shows the red camera background.
		Assert.Equal(new Vector2(400, 400), new Vector2(thumbnail.width, thumbnail.height));
		Assert.Equal(Color.red, thumbnail.GetPixel(200, 200));
		string saved = Assert.Single(Directory.GetFiles(Album));
		// The gallery file has the thumbnail's name with "Thumbnail" replaced by "Snapshot", so
		// xThumbnail.jpg pairs with xSnapshot.jpg.
		Assert.Equal(Path.GetFileName(thumbnailPath).Replace("Thumbnail", "Snapshot"), Path.GetFileName(saved));
		Texture2D picture = new Texture2D(2, 2);
		Assert.True(picture.LoadImage(File.ReadAllBytes(saved)));
		// The gallery picture keeps the full screen size, unlike the 400-pixel thumbnail.
		Assert.Equal(new Vector2(Screen.width, Screen.height), new Vector2(picture.width, picture.height));
		// The thumbnail must be the only .jpg left in persistentDataPath.
		Assert.Equal(new[] { thumbnailPath }, Directory.GetFiles(Application.persistentDataPath, "*.jpg"));
	}

	[Fact]
	public void ARefusedPermissionShowsTheSettingsIconAndHintUntilThePlayerAllowsStorage()
	{
		Sprite photoSprite = Kit.Sprite("Photo"), settings = Kit.Sprite("Settings");
		GameEvent photo = null;
		PhotoButton button = null;
		StandIn.Build(() =>
		{
			photo = StandIn.Asset<GameEvent>("OnPhotoTaken");
			button = CameraButton<PhotoButton>("_photoTaken", photo, "_photoSprite", photoSprite, "_settingsSprite", settings);
		});
		int photos = 0;
		photo.AddAction(button, sender => photos++);
		// Every permission request in this test is answered Denied until SetPermission below sets
		// the stored status directly.
		StandIn.PermissionRequestAnswer = AuthorizationStatus.Denied;
		StandIn.Frame();

		StandIn.Click(button.Button.gameObject);
		// After 0.1 s the refusal has reached the button: its icon is the settings sprite and its
		// info dialog is open with the photo hint.
		StandIn.Run(0.1f);
		Assert.Same(settings, Icon(button).sprite);
		Assert.True(button.InfoDialog.IsOpen);
		Assert.Contains("SNAP PHOTOS", button.InfoDialog.GetComponentInChildren<Text>().text);

		// Still refused: the tap asks again and takes the hint away.
		StandIn.Click(button.Button.gameObject);
		// A second refused tap, followed by one second, closes the hint, and the icon still shows
		// the settings sprite.
		StandIn.Run(1f);
		Assert.False(button.InfoDialog.IsOpen);
		Assert.Same(settings, Icon(button).sprite);

		// With the status set directly, the next tap goes through at once: the icon returns to the
		// photo sprite within the click itself. The count of one photo over the whole test shows
		// that neither refused tap raised the event.
		StandIn.SetPermission("Photos", AuthorizationStatus.Authorized);
		StandIn.Click(button.Button.gameObject);
		Assert.Same(photoSprite, Icon(button).sprite);
		Assert.Equal(1, photos);
	}

	[Fact]
	public void ThePhotoFlashesPopsUpAsAPolaroidAndGoesAwayWhileTheAlertOpens()
	{
		GameEvent photo = null;
		Transform effects = null;
		PhotoTakenAlertDialog alert = null;
		StandIn.Build(() =>
		{
			photo = StandIn.Asset<GameEvent>("OnPhotoTaken");
			GameEventSnapshot taken = StandIn.Asset<GameEventSnapshot>("OnSnapshotTaken");
			BuildPictureTaker(photo, taken);
			GameObject prefab = StandIn.Prefab("ShowSnapshot", typeof(RectTransform), typeof(ShowSnapshotEffect));
			GameObject frame = Kit.UI("Frame", prefab.transform);
			Kit.Set(prefab.GetComponent<ShowSnapshotEffect>(), "_frame", frame.transform, "_image", Kit.UI("Photo", frame.transform, typeof(RawImage)).GetComponent<RawImage>());
			Kit.UI("Flash", prefab.transform, typeof(SnapshotClickEffect));
			effects = Kit.UI("Effects", null).transform;
			Kit.Add<InstantiateShowSnapshotEffect>(effects.gameObject, "_onInstantiate", taken, "_prefab", prefab.GetComponent<ShowSnapshotEffect>(),
				"_parent", effects, "_localPositionZero", true);
			alert = Dialog<PhotoTakenAlertDialog>("_onPhotoTaken", photo);
		});
		StandIn.Frame();

		// The alert opens inside this Raise call. The effect appears only after the picture taker
		// raises taken, which is why the test waits for it.
		photo.Raise(null);
		Assert.True(alert.IsOpen);
		Assert.True(StandIn.RunUntil(() => effects.childCount > 0, 1f));
		Transform shown = effects.GetChild(0), frame = shown.Find("Frame");
		CanvasGroup flash = shown.Find("Flash").GetComponent<CanvasGroup>();
		StandIn.Run(0.1f);
		// At 0.1 s the flash is part way through its fade, strictly between 0.01 and 0.99 alpha,
		// and the polaroid frame is still hidden.
		Assert.InRange(flash.alpha, 0.01f, 0.99f);
		Assert.False(frame.gameObject.activeSelf);

		StandIn.Run(0.6f);
		// About 0.7 s in, the flash object has been destroyed, since Unity's == null is true for
		// destroyed objects. The frame now shows the 400-pixel thumbnail texture.
		Assert.True(flash == null);
		Assert.True(frame.gameObject.activeSelf);
		Assert.Equal(400, frame.GetComponentInChildren<RawImage>().texture.width);
		Assert.Equal(Vector2.zero, ((RectTransform)shown).anchoredPosition);

		StandIn.Run(2f);
		// By about 2.7 s the whole effect is destroyed, and the alert then closes within two more
		// seconds.
		Assert.True(shown == null);
		Assert.True(StandIn.RunUntil(() => !alert.IsOpen, 2f));
	}

	/// <summary>
	/// These fields are shared by the two video tests and filled by BuildVideo. _videos holds each
	/// handed-on path and _heardVideos the file's text as read when it arrived.
	/// </summary>
	private GameEvent _start, _stop;
	private VideoButton _videoButton;
	private Sprite _record, _stopSprite;
	private VideoRecordingAlertDialog _recording;
	private VideoRecordedAlertDialog _recorded;
	private readonly List<string> _videos = new List<string>(), _heardVideos = new List<string>();

	private void BuildVideo()
	{
		_record = Kit.Sprite("Record");
		_stopSprite = Kit.Sprite("Stop");
		GameEventVideoSnapshot videoRecorded = null;
		// The permission is granted before the build, so the first tap starts recording with no
		// request.
		StandIn.SetPermission("Photos", AuthorizationStatus.Authorized);
		StandIn.Build(() =>
		{
			Kit.Camera("Camera", null, true);
			_start = StandIn.Asset<GameEvent>("OnStartRecording");
			_stop = StandIn.Asset<GameEvent>("OnStopRecording");
			videoRecorded = StandIn.Asset<GameEventVideoSnapshot>("OnVideoRecorded");
			_videoButton = CameraButton<VideoButton>("_recordSprite", _record, "_stopSprite", _stopSprite, "_onStartRecording", _start, "_onStopRecording", _stop);
			Kit.Add<SnapshotVideoTaker>(Kit.Go("VideoTaker"), "_onStartRecording", _start, "_onStopRecording", _stop, "_raiseVideoRecorded", videoRecorded);
			_recording = Dialog<VideoRecordingAlertDialog>("_onVideoRecordStart", _start, "_onVideoRecordStop", _stop, "_onvideoRecorded", videoRecorded, "_autoClose", false);
			Kit.Set(_recording, "_recPulse1", Image("Pulse1", _recording.gameObject), "_recPulse2", Image("Pulse2", _recording.gameObject));
			// The recorded dialog's _onVideoRecorded field gets the stop event, so it opens on the
			// stop itself, either from a tap or from the timeout.
			_recorded = Dialog<VideoRecordedAlertDialog>("_onVideoRecorded", _stop);
		});
		// The file is read inside the listener because the file at VideoPath no longer exists once
		// the video is in the album.
		videoRecorded.AddAction(_videoButton, (sender, data) => { _videos.Add(data.VideoPath); _heardVideos.Add(File.ReadAllText(data.VideoPath)); });
		StandIn.Frame();
	}

	[Fact]
	public void TwoVideoTapsRecordWithACountdownHandTheVideoOnAndPutItInTheGallery()
	{
		BuildVideo();

		StandIn.Click(_videoButton.Button.gameObject);
		Assert.True(Replay.IsRecording);
		Assert.Same(_stopSprite, Icon(_videoButton).sprite);
		StandIn.Run(1.5f);
		Assert.True(_recording.IsOpen);
		// After 1.5 s the recording dialog shows a countdown that reads "00:13".
		Assert.Contains("00:13", _recording.GetComponentInChildren<Text>().text);

		StandIn.Click(_videoButton.Button.gameObject);
		Assert.False(Replay.IsRecording);
		Assert.Same(_record, Icon(_videoButton).sprite);
		Assert.True(_recorded.IsOpen);
		Assert.True(StandIn.RunUntil(() => _videos.Count > 0, 1f));
		string saved = Assert.Single(Directory.GetFiles(Album));
		Assert.Equal(Path.GetFileName(Assert.Single(_videos)), Path.GetFileName(saved));
		// The saved video is text here and must contain "height=720".
		Assert.Contains("height=720", File.ReadAllText(saved));
		Assert.Equal(File.ReadAllText(saved), Assert.Single(_heardVideos));
		// The gallery file matches what the listener read, and the file at the handed-on path is
		// gone, so the video ends up only in the album.
		Assert.False(File.Exists(_videos[0]));
		StandIn.Run(1f);
		Assert.False(_recording.IsOpen);
	}

	[Fact]
	public void ARecordingStopsByItselfAfterItsTimeoutAndTheNextTapRecordsASecondVideoBesideIt()
	{
		BuildVideo();

		StandIn.Click(_videoButton.Button.gameObject);
		// After 16 s with no second tap, the recording has stopped by itself and exactly one video
		// has been handed on.
		StandIn.Run(16f);

		Assert.False(Replay.IsRecording);
		Assert.Single(_videos);
		Assert.Same(_record, Icon(_videoButton).sprite);
		Assert.False(_recording.IsOpen);
		// The recorded dialog opening here shows that the timeout also raises the stop event.
		Assert.True(_recorded.IsOpen);
		StandIn.Click(_videoButton.Button.gameObject);
		Assert.True(Replay.IsRecording);
		StandIn.Run(5f);
		StandIn.Click(_videoButton.Button.gameObject);
		Assert.True(StandIn.RunUntil(() => _videos.Count == 2, 1f));
		// Two files in the album show that the second recording does not overwrite the first.
		Assert.Equal(2, Directory.GetFiles(Album).Length);
	}
}
