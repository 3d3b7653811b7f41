// Statistics, achievements and their persistence; the badges and the scrapbook with their dialogs, alerts and icons.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class AchievementTests : GameTest
{
	/// <summary>
	/// Searches every loaded GameEvent object by name; if none matches, Array.Find returns null and
	/// the following Raise call would throw.
	/// </summary>
	private static GameEvent Event(string name) { return System.Array.Find(Resources.FindObjectsOfTypeAll<GameEvent>(), e => e.name == name); }

	// A UIHierarchyRoot with one node for the dialog event, as the UI scene routes a raised dialog event to its dialog's open listeners.
	private static UIDialogEvent DialogEvent(string name)
	{
		// The node sits under the root, and the event is returned so the test can raise it to open
		// the dialog.
		UIDialogEvent dialog = StandIn.Asset<UIDialogEvent>(name);
		GameObject root = Kit.UI(name + "Hierarchy", null, typeof(UIHierarchyRoot));
		Kit.Add<UIHierarchyNode>(Kit.UI("Node", root.transform), "_dialogEvent", dialog);
		return dialog;
	}

	[Fact]
	public void ModeChoicesConnectionsTapsAndDialogOpensCountAndTheToggleSwitchesAtItsThreshold()
	{
		AchievementStatistic island = StandIn.Asset<AchievementStatistic>("IslandLoads"), scenes = StandIn.Asset<AchievementStatistic>("SceneLoads");
		AchievementStatistic count = StandIn.Asset<AchievementStatistic>("Count");
		Program.RegisterScenes();
		// The loader lists only the island scene.
		SceneLoader loader = Kit.Asset<SceneLoader>("Island SceneLoader", "_scenes", new[] { IslandScene.Name });
		// The island button click is expected to add one to both the island-load and scene-load
		// statistics (1 and 1 below) and to bring up the game, so a GameController exists after
		// one frame.
		Kit.Add<CampGuideMainDialog>(Kit.Go("CampGuide"), "_islandLoader", loader, "_islandLoadStatistic", island, "_sceneLoadStatistic", scenes)
			.OnIslandButtonClicked(false);
		StandIn.Frame();
		Assert.Equal(new[] { 1, 1 }, new[] { island.Value, scenes.Value });
		Assert.NotNull(GameController.Instance);

		Interactable prop = null;
		UIDialogEvent dialog = null;
		GameObject shown = null, fixedAtStart = null;
		// The build callback assigns the variables declared above through the closure, so they are
		// null until it runs.
		StandIn.Build(() =>
		{
			Transform container = GameController.Instance.GameContainer.transform;
			// Rack and hat are placed under the game container; the rack offers an attachment
			// point to others, and the hat carries its own self point.
			GameObject rack = Kit.Go("Rack", container), hat = Kit.Go("Hat", container);
			AttachmentPoint point = Kit.Add<AttachmentPoint>(Kit.Go("Point", rack.transform));
			Kit.Add<WearableAttachment>(rack, "_topTranform", rack.transform, "_attachPointsForOthers", new List<AttachmentPoint> { point });
			AttachmentPointSelf self = Kit.Add<AttachmentPointSelf>(Kit.Go("Self", hat.transform));
			WearableAttachment wearable = Kit.Add<WearableAttachment>(hat, "_topTranform", hat.transform, "_attachPointsSelf", self);
			// Each attachment of the hat adds to the shared count statistic; this is the first of
			// the three increments this test expects.
			Kit.Add<AchievementStatOnAttachment>(hat, "_attachment", wearable, "_achievementStatistic", count);
			// The pre-connector pairs the hat's self point with the rack's point, which is what
			// makes the island start connect them.
			Kit.Add<AttachPreConnector>(Kit.Go("PreConnector"), "_attachmentPointChild", self, "_attachmentPointParent", point);

			// The model carries a MeshRenderer and serves as the interactable's own model.
			GameObject model = Kit.Go("Model", null, typeof(MeshRenderer));
			prop = Kit.Add<Interactable>(model, "_clickable", true, "_model", model);
			// A click on the prop adds to the same count statistic, the second increment.
			Kit.Add<AchievementStatOnInteractableClick>(model, "_interactable", prop, "_achievementStatistic", count);

			dialog = DialogEvent("Guide");
			GameObject guide = Kit.UI("Guide", null);
			Kit.Add<UIDialog>(guide, "_dialog", dialog);
			// Opening the guide dialog is the third increment.
			Kit.Add<AchievementStatOnDialogOpen>(guide, "_statistic", count);

			shown = Kit.Go("ShownAtThree");
			// With a threshold of 3, becoming active on reaching it and following updates, this
			// object starts inactive and switches on when the count reaches 3.
			Kit.Add<ToggleActiveOnAchievementStatistic>(shown, "_statistic", count, "_threshold", 3, "_activeOnThresholdReached", true, "_listenToUpdateCallback", true);
			fixedAtStart = Kit.Go("NotListening");
			// This one is set up with the same threshold but without the update flag, and is
			// expected to stay active from start through count 3.
			Kit.Add<ToggleActiveOnAchievementStatistic>(fixedAtStart, "_statistic", count, "_threshold", 3);
		});
		// The count is still 0 here, below the threshold of 3.
		Assert.False(shown.activeSelf);
		Assert.True(fixedAtStart.activeSelf);

		// The island's start connects the hat to its rack.
		PlaceIsland();
		Assert.Equal(1, count.Value);

		// The reticle tap on the selected prop, above the ground and before the randomly spawned hats.
		Transform eye = AppController.Instance.ArLayer.SelectionCamera.transform;
		// The prop is placed 2 units along the selection camera's forward direction, and 0.3
		// seconds are then run before the tap event is raised.
		prop.transform.position = eye.position + eye.forward * 2f;
		StandIn.Run(0.3f);
		Event("OnReticleTap").Raise(null);
		Assert.Equal(2, count.Value);
		Assert.False(shown.activeSelf);

		// Raising the event reaches the guide through its hierarchy node, so the count goes from 2
		// to 3 and the listening toggle switches on.
		dialog.Raise(null);
		Assert.Equal(3, count.Value);
		Assert.True(shown.activeSelf);
		Assert.True(fixedAtStart.activeSelf);
	}

	private static AchievementStatisticCondition Condition(AchievementStatistic statistic, int target)
	{
		// Builds a condition met once the statistic reaches the target value.
		return new AchievementStatisticCondition { Statistic = statistic, TargetValue = target };
	}

	[Fact]
	public void AnAchievementIsAchievedOnceWhenAllItsConditionsAreMetAndMarkAsOldClearsNew()
	{
		AchievementStatistic photos = null, rides = null;
		Achievement both = null, plain = null;
		StandIn.Build(() =>
		{
			photos = StandIn.Asset<AchievementStatistic>("Photos");
			rides = StandIn.Asset<AchievementStatistic>("Rides");
			both = Kit.Asset<Achievement>("Both", "_statisticConditions", new[] { Condition(photos, 2), Condition(rides, 1) });
			plain = StandIn.Asset<Achievement>("Plain");
		});
		List<string> heard = new List<string>();
		// Every notification is recorded in order, so the exact sequence can be checked.
		both.OnAchieved += a => heard.Add("achieved " + a.name);
		both.OnUpdated += a => heard.Add("updated " + a.name);

		photos.Value = 5;
		// Photos at 5 meets its target of 2, but rides at 0 misses 1, so Achieve does nothing and
		// one of two conditions gives 0.5 complete.
		both.Achieve();
		Assert.False(both.IsAchieved);
		Assert.Equal(0.5f, both.PercentCompleted);

		// The UTC time is taken before the change to bound the recorded achievement time.
		System.DateTime before = System.DateTime.UtcNow;
		// Meeting the last condition achieves at once, without a call to Achieve.
		rides.Value = 1;
		Assert.True(both.IsAchieved);
		Assert.True(both.IsNew);
		Assert.InRange(both.AchievedDateTime, before, System.DateTime.UtcNow);
		rides.Value = 2;
		// Across the changes so far and the early Achieve call, only two notifications arrive,
		// updated before achieved; raising rides to 2 adds none.
		Assert.Equal(new[] { "updated Both", "achieved Both" }, heard);

		both.MarkAsOld();
		// The two MarkAsOld calls together add exactly one notification (count 3), and the
		// achievement stays achieved.
		both.MarkAsOld();
		Assert.False(both.IsNew);
		Assert.True(both.IsAchieved);
		Assert.Equal(3, heard.Count);

		// Without conditions only Achieve achieves.
		plain.Achieve();
		Assert.True(plain.IsAchieved && plain.IsNew);
	}

	private static AchievementsManager Manager(Achievement[] achievements, params AchievementStatistic[] statistics)
	{
		return Kit.Add<AchievementsManager>(Kit.Go("AchievementsManager"), "_achievements", achievements, "_statistics", statistics);
	}

	[Fact]
	public void TheManagerSavesEachChangeTheGameFindsItAfterARestartAndResetClearsIt()
	{
		AchievementStatistic taps = null, session = null;
		Achievement tapper = null, later = null;
		AchievementsManager manager = null;
		// Each start rebuilds the same assets and manager and reassigns the outer variables, so
		// after a reset the manager must reload what was saved.
		System.Action start = () => StandIn.Build(() =>
		{
			taps = StandIn.Asset<AchievementStatistic>("Taps");
			session = Kit.Asset<AchievementStatistic>("Session", "_isPersistent", false);
			tapper = Kit.Asset<Achievement>("Tapper", "_statisticConditions", new[] { Condition(taps, 2) });
			later = Kit.Asset<Achievement>("Later", "_statisticConditions", new[] { Condition(taps, 10) });
			manager = Manager(new[] { tapper, later }, taps, session);
		});
		// The device's region changes between the save and the restart.
		System.Globalization.CultureInfo culture = System.Globalization.CultureInfo.CurrentCulture;
		// Saving runs under de-DE and loading under en-US, and the achievement time must still
		// come back equal.
		System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
		start();
		taps.Value = 3;
		session.Value = 4;
		// Kept to compare with the value loaded after the restart.
		System.DateTime achievedAt = tapper.AchievedDateTime;
		tapper.MarkAsOld();

		// The reset stands for the restart; the saved state must outlive it.
		StandIn.Reset();
		System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("en-US");
		// The finally block restores the caller's culture even if start throws.
		try { start(); }
		finally { System.Globalization.CultureInfo.CurrentCulture = culture; }
		// Taps is restored to 3, while session, set as not persistent, comes back as 0.
		Assert.Equal(new[] { 3, 0 }, new[] { taps.Value, session.Value });
		Assert.True(tapper.IsAchieved);
		// The MarkAsOld made before the restart is kept too.
		Assert.False(tapper.IsNew);
		Assert.Equal(achievedAt, tapper.AchievedDateTime);
		// A target of 10 is not met by 3 taps.
		Assert.False(later.IsAchieved);

		// Reset clears both values and achievements; the restart below shows the cleared state is
		// what is loaded.
		manager.ResetAchievements();
		Assert.Equal(0, taps.Value);
		Assert.False(tapper.IsAchieved);
		StandIn.Reset();
		start();
		Assert.Equal(0, taps.Value);
		Assert.False(tapper.IsAchieved);
	}

	private static Image Image(string name, Transform parent) { return Kit.UI(name, parent, typeof(Image)).GetComponent<Image>(); }

	private static Text Text(string name, Transform parent) { return Kit.UI(name, parent, typeof(Text)).GetComponent<Text>(); }

	// A book dialog with two entry slots on its UIDialog, opened by its DefaultDialogOpener when its hierarchy node hears the event.
	private static T Dialog<T>(UIDialogEvent dialog, string slotsField, params object[] fields) where T : Component
	{
		// Builds the dialog object, adds a Slots container with two child slots, then adds T with
		// the given fields and sets its slots field to that container.
		GameObject go = Kit.UI(typeof(T).Name, null);
		Kit.Add<UIDialog>(go, "_dialog", dialog);
		Kit.Add<DefaultDialogOpener>(go);
		Transform slots = Kit.UI("Slots", go.transform).transform;
		Kit.UI("Slot0", slots);
		Kit.UI("Slot1", slots);
		return Kit.Set(Kit.Add<T>(go, fields), slotsField, slots);
	}

	// A banner alert on its UIDialog, alone in a sequential group of the queue controller.
	private static T Banner<T>(params object[] fields) where T : AlertBannerDialog
	{
		GameObject go = Kit.UI(typeof(T).Name, null);
		Kit.Add<UIDialog>(go, "_dialog", StandIn.Asset<UIDialogEvent>(typeof(T).Name));
		T alert = Kit.Add<T>(go, "_background", Image("Background", go.transform), "_border", Image("Border", go.transform), "_text", Text("Text", go.transform));
		// Each call adds its own queue controller, holding one group with just this alert.
		AlertDialogQueueController.AlertDialogGroup group = new AlertDialogQueueController.AlertDialogGroup { Dialogs = new AlertDialog[] { alert } };
		Kit.Add<AlertDialogQueueController>(Kit.Go("AlertQueue"), "_dialogGroups", new[] { group });
		// The given fields are set on the alert last.
		return Kit.Set(alert, fields);
	}

	private static BadgeEntry BadgeEntryPrefab()
	{
		GameObject prefab = StandIn.Prefab("BadgeEntry", typeof(RectTransform));
		Image hint = Image("Hint", prefab.transform);
		Kit.UI("Button", prefab.transform, typeof(Button));
		return Kit.Add<BadgeEntry>(prefab, "_emptyBadge", Image("Empty", prefab.transform), "_fullBadge", Image("Full", prefab.transform),
			"_hint", hint, "_hintText", Text("HintText", hint.transform), "_fillFeedback", Image("Fill", prefab.transform));
	}

	[Fact]
	public void EarnedBadgesShowTheirBannerInTurnAndTheIconThenTheBadgesDialogRevealsThemAndATapShowsAHint()
	{
		AchievementStatistic hats = null;
		Badge hat = null, slide = null;
		UIDialogEvent open = null;
		BadgesDialog dialog = null;
		BadgeAlertDialog alert = null;
		Image badge = null;
		GameObject icon = null;
		StandIn.Build(() =>
		{
			hats = StandIn.Asset<AchievementStatistic>("Hats");
			// The hat badge is earned once the hats statistic reaches 1.
			hat = Kit.Asset<Badge>("Hat Badge", "_name", "Hat", "_hint", "Place a hat", "_fullSprite", Kit.Sprite("HatFull"), "_emptySprite", Kit.Sprite("HatEmpty"),
				"_statisticConditions", new[] { Condition(hats, 1) });
			// The slide badge has no conditions, so only Achieve earns it.
			slide = Kit.Asset<Badge>("Slide Badge", "_hint", "Ride the slide", "_fullSprite", Kit.Sprite("SlideFull"), "_emptySprite", Kit.Sprite("SlideEmpty"));
			// The manager also holds a scrapbook photo; the badges dialog later shows only the two
			// badges, slide then hat, which is not the manager's order.
			Manager(new Achievement[] { hat, StandIn.Asset<ScrapbookPhoto>("Photo"), slide }, hats);
			open = DialogEvent("Badges");
			dialog = Dialog<BadgesDialog>(open, "_badgeLocations", "_badgeEntryPrefab", BadgeEntryPrefab());
			badge = Image("Badge", null);
			alert = Banner<BadgeAlertDialog>("_badgeImage", badge, "_linesCircleImage", Image("Lines", null));
			icon = Kit.UI("BadgeIcon", null, typeof(BadgeAlertIcon));
		});
		StandIn.Frame();
		// Nothing has been earned yet, so the icon is hidden.
		Assert.False(icon.activeSelf);

		hats.Value = 1;
		// Two badges are earned: the banner shows the hat first, then the slide within 5 seconds,
		// and then closes.
		slide.Achieve();
		Assert.True(alert.IsOpen);
		Assert.True(icon.activeSelf);
		Text text = alert.GetComponentInChildren<Text>();
		// The badge name "Hat" appears upper-cased inside a colour tag.
		Assert.Equal("YOU GOT THE <COLOR=#EDA6D8>HAT</COLOR> BADGE!", text.text);
		Assert.Equal("HatFull", badge.sprite.name);
		Assert.True(StandIn.RunUntil(() => text.text.Contains("SLIDE BADGE"), 5f));
		Assert.True(alert.IsOpen);
		Assert.Equal("SlideFull", badge.sprite.name);
		Assert.True(StandIn.RunUntil(() => !alert.IsOpen, 5f));

		open.Raise(null);
		BadgeEntry[] entries = dialog.GetComponentsInChildren<BadgeEntry>();
		Assert.Equal(new[] { slide, hat }, System.Array.ConvertAll(entries, e => e.Badge));
		Assert.Equal(new[] { "HatEmpty", "HatFull" }, new[] { Child(entries[1], "Empty").sprite.name, Child(entries[1], "Full").sprite.name });
		// The full badge stays hidden at first and is revealed once both badges are marked old
		// within 3 seconds; with nothing new left, the icon hides.
		Assert.False(Child(entries[1], "Full").gameObject.activeSelf);
		Assert.True(StandIn.RunUntil(() => !hat.IsNew && !slide.IsNew, 3f));
		Assert.True(Child(entries[1], "Full").gameObject.activeSelf);
		Assert.False(icon.activeSelf);

		// A tap shows the hint upper-cased; tapping another entry moves the hint there after 0.3
		// seconds and hides the first one.
		StandIn.Click(entries[1].transform.Find("Button").gameObject);
		Assert.True(entries[1].IsHintShown);
		Assert.Equal("PLACE A HAT", entries[1].GetComponentInChildren<Text>().text);
		StandIn.Click(entries[0].transform.Find("Button").gameObject);
		StandIn.Run(0.3f);
		Assert.False(Child(entries[1], "Hint").gameObject.activeSelf);
		Assert.True(Child(entries[0], "Hint").gameObject.activeSelf);
	}

	private static Image Child(Component entry, string name) { return entry.transform.Find(name).GetComponent<Image>(); }

	private static ScrapbookPhotoEntry ScrapbookEntryPrefab()
	{
		GameObject prefab = StandIn.Prefab("ScrapbookEntry", typeof(RectTransform));
		GameObject empty = Kit.UI("Empty", prefab.transform), full = Kit.UI("Full", prefab.transform);
		Kit.UI("Button", prefab.transform, typeof(Button));
		// The photo image sits under Full, which starts hidden.
		return Kit.Add<ScrapbookPhotoEntry>(prefab, "_photoImage", Kit.UI("Photo", full.transform, typeof(RawImage)).GetComponent<RawImage>(),
			"_emptyPhoto", empty, "_fullPhoto", full, "_emptyPhotoText", Text("EmptyText", empty.transform), "_fullPhotoText", Text("FullText", full.transform));
	}

	[Fact]
	public void AnEarnedPhotoShowsItsBannerAndIconThenTheScrapbookRevealsItAndItsTapOpensThePhotoViewThatLocksThePage()
	{
		AchievementStatistic whales = null;
		// The same texture is checked by reference on the banner and on the entry.
		Texture2D thumbnail = new Texture2D(4, 4);
		ScrapbookPhoto whale = null, moon = null;
		UIDialogEvent open = null, view = null;
		ScrapbookDialog dialog = null;
		ScrapbookPhotoAlertDialog alert = null;
		RawImage polaroid = null;
		GameObject icon = null;
		UIDialog viewDialog = null;
		ScrapbookBookPage page = null;
		StandIn.Build(() =>
		{
			whales = StandIn.Asset<AchievementStatistic>("Whales");
			whale = Kit.Asset<ScrapbookPhoto>("Whale Photo", "_hint", "the whale", "_thumbnail", thumbnail, "_statisticConditions", new[] { Condition(whales, 1) });
			// The moon photo has no conditions and is not earned in this test.
			moon = Kit.Asset<ScrapbookPhoto>("Moon Photo", "_hint", "the moon");
			Manager(new Achievement[] { whale, moon }, whales);
			open = DialogEvent("Scrapbook");
			view = DialogEvent("PhotoView");
			dialog = Dialog<ScrapbookDialog>(open, "_scrapbookLocations", "_scrapbookEntryPrefab", ScrapbookEntryPrefab(), "_viewPhotoEvent", view);
			viewDialog = Kit.Add<UIDialog>(Kit.UI("PhotoView", null, typeof(DefaultDialogOpener)), "_dialog", view);
			// The page is tied to the photo view dialog; it is expected to lock when that view
			// opens.
			page = Kit.Add<ScrapbookBookPage>(Kit.UI("ScrapbookPage", null), "_photoViewDialog", viewDialog);
			polaroid = Kit.UI("Polaroid", null, typeof(RawImage)).GetComponent<RawImage>();
			alert = Banner<ScrapbookPhotoAlertDialog>("_polaroid", polaroid.transform, "_photo", polaroid);
			icon = Kit.UI("PhotoIcon", null, typeof(ScrapbookPhotoAlertIcon));
		});
		StandIn.Frame();
		Assert.False(icon.activeSelf);

		whales.Value = 1;
		// Earning the whale photo opens the banner with its hint upper-cased and puts its
		// thumbnail on the polaroid.
		Assert.True(alert.IsOpen);
		Assert.Equal("WHAT A BEAUTIFUL SNAP OF <COLOR=#EDA6D8>THE WHALE!</COLOR>", alert.GetComponentInChildren<Text>().text);
		Assert.Same(thumbnail, polaroid.texture);
		Assert.True(icon.activeSelf);
		Assert.True(StandIn.RunUntil(() => !alert.IsOpen, 5f));

		open.Raise(null);
		ScrapbookPhotoEntry[] entries = dialog.GetComponentsInChildren<ScrapbookPhotoEntry>();
		Assert.Equal(new[] { whale, moon }, System.Array.ConvertAll(entries, e => e.ScrapbookPhoto));
		Transform earned = entries[0].transform;
		// In the scrapbook the hint is shown as written, not upper-cased.
		Assert.Equal("the whale", earned.Find("Empty").GetComponentInChildren<Text>().text);
		// Inactive children are included because Full is still hidden before the reveal.
		Assert.Same(thumbnail, earned.GetComponentInChildren<RawImage>(true).texture);
		Assert.False(earned.Find("Full").gameObject.activeSelf);
		Assert.True(StandIn.RunUntil(() => !whale.IsNew, 3f));
		Assert.True(earned.Find("Full").gameObject.activeSelf);
		Assert.False(earned.Find("Empty").gameObject.activeSelf);
		Assert.False(icon.activeSelf);

		List<ScrapbookPhoto> viewed = new List<ScrapbookPhoto>();
		// Records the photo carried by each raise of the view event.
		view.AddAction(data => viewed.Add(((ScrapbookPhotoRaiseData)data.data).ScrapbookPhoto), dialog);
		StandIn.Click(entries[1].transform.Find("Button").gameObject);
		// Tapping the unearned moon entry raises no view and leaves the page unlocked; tapping the
		// whale raises the view with it, and the page locks.
		Assert.False(page.IsPageLocked());
		StandIn.Click(earned.Find("Button").gameObject);
		Assert.Equal(new[] { whale }, viewed);
		Assert.True(page.IsPageLocked());
	}
}
