// The camp-guide book, choosing a mode from the Menu scene, and starting with the camera.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;
using Xunit;

public class CampGuideTests : GameTest
{
	// A book page on its own object, joined to its dialog; it closes the book on the given directions.
	private static CampGuideBookPage Page(Transform parent, UIDialogEvent dialog, UIEvent openEvent, bool closeDown)
	{
		// The settings type is a private nested type, reached by reflection; if it is renamed,
		// GetNestedType returns null and CreateInstance throws.
		Type settings = typeof(CampGuideBookPage).GetNestedType("HierarchyDirectionsSettings", System.Reflection.BindingFlags.NonPublic);
		// Closing upwards is always on; closeDown decides the downward direction, which only the
		// cover page enables.
		object close = Kit.Set(Activator.CreateInstance(settings), "HierarchyUpEnabled", true, "HierarchyDownEnabled", closeDown);
		return Kit.Add<CampGuideBookPage>(DialogTests.Dialog(dialog.name, parent, dialog), "_openEvent", openEvent, "_closeSettings", close);
	}

	[Fact]
	public void TheBookOpensFlipsAndClosesItsPagesAndOpensFirstForAPageEvent()
	{
		UIDialogEvent cover = Kit.Asset<UIDialogEvent>("Cover");
		UIDialogEvent first = Kit.Asset<UIDialogEvent>("First");
		UIDialogEvent second = Kit.Asset<UIDialogEvent>("Second");
		UIEvent close = Kit.Asset<UIEvent>("Close");
		UIEvent openSecond = Kit.Asset<UIEvent>("OpenSecond");
		UIEvent autoOpen = Kit.Asset<UIEvent>("AutoOpen");
		UIEvent onAutoOpen = Kit.Asset<UIEvent>("OnAutoOpen");
		CampGuideBookPage coverPage = null, firstPage = null, secondPage = null;
		GameObject book = null, animator = null, open = null, closed = null;
		StandIn.Build(() =>
		{
			// The cover is a hierarchy node under the root, and both pages are nodes under the
			// cover, each given the Close event.
			GameObject root = Kit.Add<UIHierarchyRoot>(Kit.UI("Root", null)).gameObject;
			GameObject coverNode = DialogTests.Node(root.transform, cover, null);
			DialogTests.Node(coverNode.transform, first, close);
			DialogTests.Node(coverNode.transform, second, close);
			book = Kit.UI("Book", null);
			((RectTransform)book.transform).sizeDelta = new Vector2(100f, 400f);
			coverPage = Page(book.transform, cover, null, true);
			firstPage = Page(book.transform, first, null, false);
			// Only the second page has its own open event, which the book uses to pick that page.
			secondPage = Page(book.transform, second, openSecond, false);
			animator = Kit.UI("Animator", book.transform);
			Func<string, GameObject> frame = name => Kit.UI(name, animator.transform);
			// The animator swaps whole frame objects, two for the cover flip and three for a page
			// flip, at 10 frames a second.
			Kit.Add<CampGuideBookAnimator>(animator, "_bookClosed", frame("Closed"), "_bookBase", frame("Base"), "_bookSpread", frame("Spread"), "_fps", 10,
				"_coverFlipFrames", new[] { frame("Cover0"), frame("Cover1") }, "_pageFlipFrames", new[] { frame("Page0"), frame("Page1"), frame("Page2") });
			Kit.Add<CampGuideBook>(Kit.Go("CampGuideBook"), "_book", book.transform, "_logo", Kit.UI("Logo", null, typeof(Image)).GetComponent<Image>(),
				"_animator", animator.GetComponent<CampGuideBookAnimator>(), "_coverDialog", coverPage, "_pagesDialogs", new[] { firstPage, secondPage },
				"_autoOpenEvent", autoOpen, "_onAutoOpen", onAutoOpen);
			open = Kit.Go("BookOpen");
			closed = Kit.Go("BookClosed");
			// The navigation shows BookOpen while a page dialog is open and BookClosed while the
			// cover is.
			Kit.Add<CampGuideNavigation>(Kit.Go("Navigation"), "_bookOpen", open, "_bookClosed", closed, "_bookOpenDialogs", new[] { first, second }, "_bookClosedDialogs", new[] { cover });
		});
		StandIn.Frame();
		// No page is open until an event opens the book.
		Assert.False(coverPage.gameObject.activeSelf || firstPage.gameObject.activeSelf || secondPage.gameObject.activeSelf);

		List<string> heard = DialogTests.Heard(onAutoOpen);
		// The auto-open comes first, then the page event: the cover opens and the book starts 400
		// below its place, the book's height.
		autoOpen.Raise(null);
		openSecond.Raise(null);
		Assert.True(coverPage.gameObject.activeSelf && closed.activeSelf);
		Assert.Equal(-400f, book.transform.localPosition.y);
		// Within 0.7 seconds the book rises to 0 and opens; within another second it has flipped
		// to the second page.
		StandIn.Run(0.7f);
		Assert.Equal(0f, book.transform.localPosition.y);
		Assert.True(animator.activeSelf && open.activeSelf);
		StandIn.Run(1f);
		Assert.True(secondPage.gameObject.activeSelf);

		// Raising another page flips to it and closes the page that was open.
		first.Raise(null);
		StandIn.Run(1f);
		Assert.True(firstPage.gameObject.activeSelf);
		Assert.False(secondPage.gameObject.activeSelf);

		// Close goes back to the cover and, after 1.5 seconds, hides the book.
		close.Raise(null);
		StandIn.Run(1.5f);
		Assert.True(coverPage.gameObject.activeSelf && closed.activeSelf);
		Assert.False(firstPage.gameObject.activeSelf || book.activeSelf);

		cover.Raise(null);
		StandIn.Run(0.3f);
		Assert.True(book.activeSelf);
		// OnAutoOpen was heard once, from the auto-open alone; opening through the cover did not
		// raise it.
		Assert.Equal(new[] { "OnAutoOpen" }, heard);
	}

	[Fact]
	public void TheBookShownWithoutAutoOpenRisesToItsRotatedPlace()
	{
		UIDialogEvent cover = Kit.Asset<UIDialogEvent>("Cover");
		Transform book = null, rotated = null;
		StandIn.Build(() =>
		{
			DialogTests.Node(Kit.Add<UIHierarchyRoot>(Kit.UI("Root", null)).transform, cover, null);
			book = Kit.UI("Book", null).transform;
			((RectTransform)book).sizeDelta = new Vector2(100f, 400f);
			rotated = Kit.UI("Rotated", null).transform;
			// No auto-open event is set here, so raising the cover should move the book to this
			// reference's place, y = -100.
			rotated.localPosition = new Vector3(0f, -100f, 0f);
			Kit.Add<CampGuideBook>(Kit.Go("CampGuideBook"), "_book", book, "_logo", Kit.UI("Logo", null, typeof(Image)).GetComponent<Image>(),
				"_coverDialog", Page(book, cover, null, true), "_pagesDialogs", new CampGuideBookPage[0], "_bookRotatedRef", rotated);
		});
		StandIn.Frame();
		cover.Raise(null);
		StandIn.Run(1.5f);
		Assert.Equal(rotated.localPosition, book.localPosition);
	}

	private static AchievementStatistic Statistic(string name)
	{
		// Array.Find returns null when no statistic has that name, so a wrong name fails the test
		// with a null reference.
		return Array.Find(Resources.FindObjectsOfTypeAll<AchievementStatistic>(), a => a.name == name);
	}

	[Fact]
	public void TheMenuLoadsTheChosenModeBehindItsTransitionAndOnlyClosesWhenItRunsAlready()
	{
		Load(MenuScene.Name);
		// Time for the menu to appear before its buttons are clicked.
		StandIn.Run(0.6f);
		GameObject island = GameObject.Find("IslandButton");
		StandIn.Click(island);
		// The click counts one island load and one scene load and puts up the scene transition at
		// once.
		Assert.Equal(1, Statistic("IslandLoads").Value);
		Assert.Equal(1, Statistic("SceneLoads").Value);
		Assert.NotNull(Object.FindObjectOfType<CanvasSceneTransition>());
		StandIn.Run(0.4f);
		Assert.NotNull(GameObject.Find("CampGuideMainDialog"));
		// The transition must be gone within a second, leaving the island as the active scene.
		Assert.True(StandIn.RunUntil(() => !Object.FindObjectOfType<CanvasSceneTransition>(), 1f));
		Assert.Equal(IslandScene.Name, SceneManager.GetActiveScene().name);
		GameController game = GameController.Instance;

		// The menu is added on top of the running island; choosing the island again closes the
		// menu without a reload, a new count or a new GameController.
		SceneManager.LoadScene(MenuScene.Name, LoadSceneMode.Additive);
		StandIn.Run(0.6f);
		StandIn.Click(GameObject.Find("IslandButton"));
		StandIn.Run(0.6f);
		Assert.False(GameObject.Find("CampGuideMainDialog"));
		Assert.Equal(1, Statistic("IslandLoads").Value);
		Assert.Same(game, GameController.Instance);
	}

	private static GameObject LabelledButton(string name)
	{
		GameObject button = Kit.UI(name, null, typeof(Image), typeof(Button));
		Kit.UI("Label", button.transform, typeof(Text));
		return button;
	}

	[Fact]
	public void TheLevelSelectQuickButtonsAndTheLoaderSceneLoadScenesAndQuitAppQuits()
	{
		Program.RegisterScenes();
		StandIn.RegisterScene("Loader", () => Kit.Add<IntermediateLoaderScene>(Kit.Go("Loader")));
		int scenes = SceneManager.sceneCountInBuildSettings, menu = SceneUtility.GetBuildIndexByScenePath(MenuScene.Name);
		// One button more than the registered scenes, so the last must be hidden for lack of a
		// scene.
		GameObject[] select = new GameObject[scenes + 1];
		GameObject quick = null;
		StandIn.Build(() =>
		{
			GameObject container = Kit.Go("Levels");
			for (int i = 0; i <= scenes; i++) (select[i] = LabelledButton("Level" + i)).transform.SetParent(container.transform);
			Kit.Add<MainLevelSelect>(container, "_container", container.transform);
			quick = Kit.Add<QuickSceneLoadButton>(LabelledButton("Quick"), "_sceneLoader", Kit.Asset<SceneLoader>("Menu", "_scenes", new[] { MenuScene.Name })).gameObject;
		});
		StandIn.Frame();
		// The button at the menu's build index carries the menu scene's name.
		Assert.Equal(MenuScene.Name, select[menu].GetComponentInChildren<Text>().text);
		Assert.False(select[scenes].activeSelf);
		StandIn.Click(quick);
		StandIn.Frame();
		Assert.Equal(MenuScene.Name, SceneManager.GetActiveScene().name);

		StandIn.Build(() => quick = Kit.Add<QuickSceneLoadSettingsButton>(LabelledButton("Quick"), "_arMode", ARSessionType.ARSession, "_sceneLoader",
			Kit.Asset<SceneLoader>("Island via Loader", "_scenes", new[] { IslandScene.Name }, "_useLoaderScene", true, "_loaderScene", "Loader")).gameObject);
		StandIn.Frame();
		Assert.Equal("Island via Loader", quick.GetComponentInChildren<Text>().text);
		StandIn.Click(quick);
		// The AR session is set at the click itself, before the island has loaded through the
		// loader.
		Assert.Equal(ARSessionType.ARSession, ARSessionHandler.CurrentSession);
		StandIn.Run(0.2f);
		Assert.Equal(IslandScene.Name, SceneManager.GetActiveScene().name);

		Kit.Add<QuitApp>(Kit.Go("Quit")).QuitTheApp();
		Assert.True(StandIn.QuitRequested);
	}

	[Fact]
	public void TheStartButtonAsksForTheCameraAndARefusalOpensTheAlertAndLocksTheButton()
	{
		GameEventBool access = Kit.Asset<GameEventBool>("CameraAccess");
		int starts = 0;
		UnityEngine.Events.UnityEvent onClick = new UnityEngine.Events.UnityEvent();
		// Counts every time the start button passes its click on.
		onClick.AddListener(() => starts++);
		Button button = null;
		NoCameraAccessAlertDialog alert = null;
		StandIn.Build(() =>
		{
			button = Kit.UI("Start", null, typeof(Button)).GetComponent<Button>();
			Kit.Add<SceneStartButton>(button.gameObject, "_onClick", onClick, "_onCameraAccessGranted", access,
				"_cameraPermissionHandler", Kit.Add<CameraPermissionHandler>(Kit.Go("Permissions"), "_onCameraAccess", access));
			alert = DialogTests.Banner<NoCameraAccessAlertDialog>(Kit.Asset<UIDialogEvent>("NoCameraAccess"), "_onNoCameraAccess", access);
		});
		StandIn.Frame();
		Assert.False(alert.IsOpen);

		// No start after the first click, and two after the second: the first click is expected to
		// wait for the camera answer before starting.
		StandIn.Click(button.gameObject);
		Assert.Equal(0, starts);
		StandIn.Frame();
		StandIn.Click(button.gameObject);
		Assert.Equal(2, starts);

		// With the camera denied, another click starts nothing, locks the button and opens the
		// alert with its camera text.
		StandIn.SetPermission("Camera", AuthorizationStatus.Denied);
		StandIn.Click(button.gameObject);
		StandIn.Frame();
		Assert.Equal(2, starts);
		Assert.False(button.interactable);
		Assert.True(alert.IsOpen);
		Assert.Contains("ACCESS TO YOUR CAMERA", alert.GetComponentInChildren<Text>().text);
	}
}
