// Dialog navigation through the UI hierarchy, the show and hide helpers, and the alert dialogs.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The helpers here build dialogs, hierarchy nodes and alerts for these tests and for other test
/// classes.
/// </summary>
public class DialogTests : GameTest
{
	// A dialog object joined to its event, with the given handler components.
	public static GameObject Dialog(string name, Transform parent, UIDialogEvent dialog, params Type[] handlers)
	{
		// The given handler types are added to the new UI object along with it.
		GameObject go = Kit.UI(name, parent, handlers);
		Kit.Add<UIDialog>(go, "_dialog", dialog);
		return go;
	}

	public static GameObject Node(Transform parent, UIDialogEvent dialog, UIEvent close)
	{
		// The node is returned as its GameObject so that further nodes can be nested under it.
		return Kit.Add<UIHierarchyNode>(Kit.UI("Node", parent), "_dialogEvent", dialog, "_defaultCloseEvent", close).gameObject;
	}

	public static List<string> Heard(params UIEvent[] events)
	{
		List<string> heard = new List<string>();
		// This throwaway transform only serves as the owner of the actions added below.
		Component listener = Kit.Go("Listener").transform;
		// The foreach variable is fresh in each pass, so each action records its own event's name.
		// The returned list grows as the events are raised.
		foreach (UIEvent e in events) e.AddAction(data => heard.Add(e.name), listener);
		return heard;
	}

	[Fact]
	public void NodesOpenDownAndSideCloseUpAndHandEachMoveToTheirDialogs()
	{
		UIDialogEvent main = Kit.Asset<UIDialogEvent>("Main");
		UIDialogEvent child = Kit.Asset<UIDialogEvent>("Child");
		UIDialogEvent side = Kit.Asset<UIDialogEvent>("Side");
		UIEvent closeChild = Kit.Asset<UIEvent>("CloseChild");
		UIEvent closeSide = Kit.Asset<UIEvent>("CloseSide");
		UIEvent enabled = Kit.Asset<UIEvent>("UIEnabled");
		UIEvent disabled = Kit.Asset<UIEvent>("UIDisabled");
		UIDialogEvent other = Kit.Asset<UIDialogEvent>("Other");
		UIEvent closeOther = Kit.Asset<UIEvent>("CloseOther");
		AchievementStatistic opens = Kit.Asset<AchievementStatistic>("MainOpens");
		GameObject mainDialog = null, childDialog = null, sideDialog = null;
		StandIn.Build(() =>
		{
			GameObject canvas = IslandScene.BuildCanvas("UI");
			GameObject root = Kit.UI("Root", canvas.transform);
			// The root opens main at start and raises the enabled and disabled events.
			Kit.Add<UIHierarchyRoot>(root, "_startEvents", new[] { main }, "_UIEnabledRaise", enabled, "_UIDisabledRaise", disabled);
			// The child node is nested under main's node, so opening child moves down from main
			// and closing it moves back up.
			Node(Node(root.transform, main, null).transform, child, closeChild);
			// The side node is main's sibling.
			Node(root.transform, side, closeSide);
			// A second root raises only its enabled event.
			Node(Kit.Add<UIHierarchyRoot>(Kit.UI("OtherRoot", canvas.transform), "_UIEnabledRaise", enabled).transform, other, closeOther);
			mainDialog = Dialog("MainDialog", canvas.transform, main, typeof(DefaultDialogOpener), typeof(DefaultDialogCloser), typeof(AchievementStatOnDialogOpen));
			// Main ignores opens that come back up and closes that go down.
			Kit.Add<DefaultDialogOpener>(mainDialog, "_ignoreHierarchyUp", true);
			Kit.Add<DefaultDialogCloser>(mainDialog, "_ignoreHierarchyDown", true);
			Kit.Add<AchievementStatOnDialogOpen>(mainDialog, "_statistic", opens);
			childDialog = Dialog("ChildDialog", canvas.transform, child, typeof(DefaultDialogOpener), typeof(DefaultDialogCloser));
			sideDialog = Dialog("SideDialog", canvas.transform, side, typeof(DefaultDialogOpener), typeof(DefaultDialogCloser));
			// The side dialog starts at scale zero, so its open must bring it to full scale.
			sideDialog.transform.localScale = Vector3.zero;
		});
		List<string> heard = Heard(enabled, disabled);
		// After 0.6 s main is open at full scale, its open is counted once and only UIEnabled has
		// been heard.
		StandIn.Run(0.6f);
		Assert.Equal(Vector3.one, mainDialog.transform.localScale);
		Assert.Equal(1, opens.Value);
		Assert.Equal(new[] { "UIEnabled" }, heard);

		// Opening the child keeps main active but not interactable.
		child.Raise(null);
		StandIn.Run(0.6f);
		Assert.True(childDialog.activeSelf && mainDialog.activeSelf);
		Assert.False(mainDialog.GetComponent<CanvasGroup>().interactable);

		// Closing the child makes main interactable again at once, and this return counts as a
		// second open of main.
		closeChild.Raise(null);
		Assert.True(mainDialog.GetComponent<CanvasGroup>().interactable);
		Assert.Equal(2, opens.Value);
		StandIn.Run(0.6f);
		Assert.False(childDialog.activeSelf);

		// Opening the sibling side dialog closes main at once.
		side.Raise(null);
		Assert.False(mainDialog.activeSelf);
		Assert.Equal(Vector3.one, sideDialog.transform.localScale);
		closeSide.Raise(null);
		StandIn.Run(0.6f);
		Assert.False(sideDialog.activeSelf);
		// Closing side leaves nothing open under the first root, which then raises UIDisabled.
		Assert.Equal(new[] { "UIEnabled", "UIDisabled" }, heard);

		// The second root has no disabled event, so opening and closing its dialog adds only one
		// more UIEnabled.
		other.Raise(null);
		StandIn.Frame();
		closeOther.Raise(null);
		StandIn.Frame();
		Assert.Equal(new[] { "UIEnabled", "UIDisabled", "UIEnabled" }, heard);
	}

	[Fact]
	public void ActiveStatesAndSwitchesShowHideAndMoveTheirObjectsOnTheirEvents()
	{
		GameEvent show = Kit.Asset<GameEvent>("Show");
		GameEvent hide = Kit.Asset<GameEvent>("Hide");
		UIEvent on = Kit.Asset<UIEvent>("On");
		UIEvent off = Kit.Asset<UIEvent>("Off");
		UIDialogEvent dialog = Kit.Asset<UIDialogEvent>("Dialog");
		GameObject[] shown = null;
		RectTransform moved = null;
		int responses = 0;
		StandIn.Build(() =>
		{
			GameObject states = Kit.Go("States");
			// game follows the show and hide events. closed follows the dialog and counts as
			// active while the dialog is closed.
			ActiveStateBase game = Kit.Add<ActiveStateGameEvent>(states, "_onSetActive", show, "_onSetInactive", hide);
			ActiveStateBase closed = Kit.Add<ActiveStateUIDialogEvent>(states, "_dialogEvent", dialog);
			moved = (RectTransform)Kit.UI("Moved", null).transform;
			moved.anchoredPosition = new Vector2(50f, 0f);
			// Only y moves: the inactive position drops it to -300 while x keeps 50.
			Kit.Add<ActiveStateMoveHandler>(moved.gameObject, "_rect", moved, "_yMovement", true, "_inactivePos", new Vector2(0f, -300f),
				"_activeState", Kit.Add<ActiveStateUIEvent>(states, "_onSetActive", on, "_onSetInactive", off));
			shown = new[]
			{
				Kit.Add<ActiveStateFadeHandler>(Kit.UI("Group", null), "_activeState", Kit.Add<ActiveStateGroup>(states, "_items", Items(game, true, closed, true))).gameObject,
				Kit.Add<ActiveSwitchFadeOnGameEvent>(Kit.UI("OnGameEvent", null), "_onSetActive", show, "_onSetInactive", hide).gameObject,
				Kit.Add<ActiveSwitchFadeOnDialogEvent>(Kit.UI("OnDialog", null), "_dialogEvent", dialog).gameObject,
				Kit.Add<ActiveSwitchFadeOnEvent>(Kit.UI("OnEvent", null), "_onSetActive", on, "_onSetInactive", off).gameObject,
				Kit.Add<ActiveSwitchOnEvent>(Kit.Go("Switch"), "_onSetActive", on, "_onSetInactive", off).gameObject,
				Kit.Add<UIHide>(Kit.Add<UIShow>(Kit.Go("ShowHide"), "_events", new[] { on }).gameObject, "_events", new[] { off }).gameObject
			};
			// The listener's _response field is private, so reflection adds the counter to it.
			UIEventListener listener = Kit.Add<UIEventListener>(Kit.Go("Listener"), "_events", new[] { on, off });
			((UnityEngine.Events.UnityEvent<UIEventRaiseData>)typeof(UIEventListener).GetField("_response", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
				.GetValue(listener)).AddListener(data => responses++);
		});
		StandIn.Frame();
		// Showing raises show, on and a dialog close going up. Hiding raises hide, off and a
		// dialog open.
		Action<bool> raise = visible =>
		{
			(visible ? show : hide).Raise(null);
			(visible ? on : off).Raise(null);
			(visible ? dialog.CloseListeners : dialog.OpenListeners).Raise(new UIEventRaiseData(null), UIHierarchyDirection.Up);
			StandIn.Run(0.3f);
		};

		raise(false);
		Assert.All(shown, go => Assert.False(go.activeSelf));
		Assert.Equal(new Vector2(50f, -300f), moved.anchoredPosition);
		raise(true);
		Assert.All(shown, go => Assert.True(go.activeSelf && (!go.GetComponent<CanvasGroup>() || go.GetComponent<CanvasGroup>().alpha == 1f && go.GetComponent<CanvasGroup>().interactable)));
		Assert.Equal(new Vector2(50f, 0f), moved.anchoredPosition);
		// Each call to raise fires one of on and off, so two calls give two responses.
		Assert.Equal(2, responses);

		// An open going down turns the dialog state inactive. The group hides, while the game
		// event switch stays shown.
		dialog.OpenListeners.Raise(new UIEventRaiseData(null), UIHierarchyDirection.Down);
		StandIn.Run(0.3f);
		Assert.False(shown[0].activeSelf);
		Assert.True(shown[1].activeSelf);
	}

	public static Image Img(string name = "Image") { return Kit.UI(name, null, typeof(Image)).GetComponent<Image>(); }

	// An alert dialog built inside a scene build; it wakes, then waits closed until opened.
	public static T Alert<T>(UIDialogEvent dialog, params object[] fields) where T : AlertDialog
	{
		// The alert object is named after its type and joined to its dialog event.
		GameObject go = Kit.UI(typeof(T).Name, null);
		Kit.Add<UIDialog>(go, "_dialog", dialog);
		// The Text child reaches the alert through its _text field. The given fields are then set
		// by name.
		StandIn.Set(go.AddComponent<T>(), "_text", Kit.UI("Text", go.transform, typeof(Text)).GetComponent<Text>());
		return Kit.Add<T>(go, fields);
	}

	public static T Banner<T>(UIDialogEvent dialog, params object[] fields) where T : AlertBannerDialog
	{
		// Banners also need background and border images.
		return Kit.Set(Alert<T>(dialog, fields), "_background", Img("Background"), "_border", Img("Border"));
	}

	[Fact]
	public void AlertsOpenAutoCloseCloseOnATapColourTheirMarksAndThePlacementAlertFollowsItsEvents()
	{
		UIEvent clicked = Kit.Asset<UIEvent>("Clicked");
		UIEvent start = Kit.Asset<UIEvent>("ARPlacementStart");
		UIEvent found = Kit.Asset<UIEvent>("ARValidPositionFound");
		UIEvent bookOpen = Kit.Asset<UIEvent>("BookOpen");
		UIEvent bookClose = Kit.Asset<UIEvent>("BookClose");
		UIEvent tutorialStart = Kit.Asset<UIEvent>("DeviceTutorialStart");
		AlertBannerDialog banner = null;
		ARPlacementAlertDialog placement = null;
		DeviceTutorialAlertDialog tutorial = null;
		StandIn.Build(() =>
		{
			// The tutorial does not close by itself; it waits for its confirm button.
			tutorial = Alert<DeviceTutorialAlertDialog>(Kit.Asset<UIDialogEvent>("Tutorial"), "_autoClose", false, "_bottomText", Kit.UI("Bottom", null, typeof(Text)).GetComponent<Text>(),
				"_confirmButton", ButtonTests.RuntimeButton("Confirm"), "_deviceTutorialStart", tutorialStart, "_deviceTutorialStop", Kit.Asset<UIEvent>("DeviceTutorialStop"));
			banner = Banner<AlertBannerDialog>(Kit.Asset<UIDialogEvent>("Banner"), "_clickEvent", clicked);
			placement = Banner<ARPlacementAlertDialog>(Kit.Asset<UIDialogEvent>("Placement"), "_autoClose", false, "_arPlacementStart", start,
				"_arPlacementStop", Kit.Asset<UIEvent>("ARPlacementStop"), "_arValidPositionFound", found, "_arValidPositionLost", Kit.Asset<UIEvent>("ARValidPositionLost"), "_bookOpen", bookOpen, "_bookClose", bookClose);
		});
		StandIn.Frame();
		tutorialStart.Raise(null);
		StandIn.Frame();
		Assert.True(tutorial.IsOpen);
		// The shown text is uppercased, with part of it wrapped in a colour tag.
		Assert.Equal("HOLD YOUR DEVICE <COLOR=#FF00C6FF>LIKE THIS</COLOR>", tutorial.GetComponentInChildren<Text>().text);
		// Clicking confirm closes the tutorial within 0.5 s.
		StandIn.Click(UnityEngine.Object.FindObjectOfType<RuntimeStandardButton>().GetComponentInChildren<Button>().gameObject);
		StandIn.Run(0.5f);
		Assert.False(tutorial.IsOpen);
		List<string> heard = Heard(clicked);

		banner.OpenSelf();
		Assert.True(banner.IsOpen);
		// The banner is still open at 2.9 s and closed by 3.4 s.
		StandIn.Run(2.9f);
		Assert.True(banner.IsOpen);
		StandIn.Run(0.5f);
		Assert.False(banner.IsOpen);

		banner.OpenSelf();
		// A tap straight after opening is ignored. A tap 0.4 s later closes the banner and raises
		// Clicked once.
		StandIn.Click(banner.gameObject);
		Assert.True(banner.IsOpen);
		StandIn.Run(0.4f);
		StandIn.Click(banner.gameObject);
		StandIn.Run(0.3f);
		Assert.False(banner.IsOpen);
		Assert.Equal(new[] { "Clicked" }, heard);

		// SetText uppercases the text and turns the bold and italic parts into colour tags.
		banner.SetText("tap <b>here</b> or <i>there</i>", AlertDialog.BoldColor.Dark);
		Assert.Equal("TAP <COLOR=#FF00C6FF>HERE</COLOR> OR <COLOR=#76A5D9FF>THERE</COLOR>", banner.GetComponentInChildren<Text>(true).text);

		// The placement alert opens on the start event, and a found position closes it.
		start.Raise(null);
		Assert.True(placement.IsOpen);
		Assert.Equal("FIND A FLAT, TEXTURED AND WELL LIT SURFACE", placement.GetComponentInChildren<Text>().text);
		StandIn.Run(0.5f);
		found.Raise(null);
		StandIn.Run(0.5f);
		Assert.False(placement.IsOpen);
		// While the book is open the alert is hidden through its CanvasGroup, with no raycast
		// blocking; closing the book restores both.
		bookOpen.Raise(null);
		StandIn.Run(0.3f);
		CanvasGroup group = placement.GetComponent<CanvasGroup>();
		Assert.Equal(0f, group.alpha);
		Assert.False(group.blocksRaycasts);
		bookClose.Raise(null);
		StandIn.Run(0.3f);
		Assert.Equal(1f, group.alpha);
		Assert.True(group.blocksRaycasts);
	}

	[Fact]
	public void TheQueueOpensOneDialogOfAGroupAtATimeAndAnOverrideGroupClosesTheOpenOne()
	{
		AlertBannerDialog first = null, second = null;
		ButtonAlertDialog hint = null, other = null;
		StandIn.Build(() =>
		{
			first = Banner<AlertBannerDialog>(Kit.Asset<UIDialogEvent>("First"));
			second = Banner<AlertBannerDialog>(Kit.Asset<UIDialogEvent>("Second"));
			hint = Alert<ButtonAlertDialog>(Kit.Asset<UIDialogEvent>("Hint"), "_background", Img());
			other = Alert<ButtonAlertDialog>(Kit.Asset<UIDialogEvent>("Other"), "_background", Img());
			// The first group opens its dialogs one at a time. The override group also holds a
			// null entry, which the queue must step over.
			Kit.Add<AlertDialogQueueController>(Kit.Go("Queue"), "_dialogGroups", new[]
			{
				new AlertDialogQueueController.AlertDialogGroup { Dialogs = new AlertDialog[] { first, second } },
				new AlertDialogQueueController.AlertDialogGroup { Behaviour = AlertDialogQueueController.AlertDialogGroup.Behaviours.Override, Dialogs = new AlertDialog[] { hint, null, other } }
			});
		});
		StandIn.Frame();

		first.OpenSelf();
		second.OpenSelf();
		// While first is open, second waits, and it opens once first is tapped closed.
		Assert.False(second.IsOpen);
		StandIn.Run(0.4f);
		StandIn.Click(first.gameObject);
		StandIn.Run(0.4f);
		Assert.False(first.IsOpen);
		Assert.True(second.IsOpen);

		// In the override group, other opening closes hint: after 0.4 s hint is still open, and
		// 0.4 s later other has taken over with its text uppercased.
		hint.OpenSelf("one");
		other.OpenSelf("two");
		StandIn.Run(0.4f);
		Assert.True(hint.IsOpen);
		Assert.False(other.IsOpen);
		StandIn.Run(0.4f);
		Assert.False(hint.IsOpen);
		Assert.True(other.IsOpen);
		Assert.Equal("TWO", other.GetComponentInChildren<Text>().text);
	}

	[Fact]
	public void AlertsHeldInASceneWaitClosedUntilOpenedAndASequentialGroupOpensOneAtATime()
	{
		AlertBannerDialog banner = null, first = null, second = null;
		AlertDialogQueueController queue = null;
		StandIn.Build(() =>
		{
			banner = Banner<AlertBannerDialog>(Kit.Asset<UIDialogEvent>("Banner"));
			first = Banner<AlertBannerDialog>(Kit.Asset<UIDialogEvent>("First"));
			second = Banner<AlertBannerDialog>(Kit.Asset<UIDialogEvent>("Second"));
			queue = Kit.Add<AlertDialogQueueController>(Kit.Go("Queue"), "_dialogGroups", new[] { new AlertDialogQueueController.AlertDialogGroup { Dialogs = new AlertDialog[] { first, second } } });
			// The queue is disabled during the build.
			queue.enabled = false;
		});
		StandIn.Frame();
		// The queue starts disabled, as a scene may leave it, and is enabled later.
		queue.enabled = true;
		StandIn.Frame();
		// Enabling the queue opens nothing by itself.
		Assert.False(banner.IsOpen || first.IsOpen || second.IsOpen);

		// The banner is in no group, so it opens alongside first while second waits.
		banner.OpenSelf();
		first.OpenSelf();
		second.OpenSelf();
		Assert.True(banner.IsOpen && first.IsOpen);
		Assert.False(second.IsOpen);
		// After 3.5 s the banner and first have closed by themselves, and second has opened.
		StandIn.Run(3.5f);
		Assert.False(banner.IsOpen || first.IsOpen);
		Assert.True(second.IsOpen);
	}

	// ActiveStateGroup's items, given as state, required state pairs.
	private static Array Items(params object[] pairs)
	{
		// GroupItem is a private nested type, so its array and items are built by reflection.
		Type item = typeof(ActiveStateGroup).GetNestedType("GroupItem", System.Reflection.BindingFlags.NonPublic);
		// The pairs are read two at a time, so an odd last value is dropped.
		Array items = Array.CreateInstance(item, pairs.Length / 2);
		for (int i = 0; i < items.Length; i++)
			items.SetValue(Kit.Set(Activator.CreateInstance(item), "ActiveState", pairs[2 * i], "RequiredState", pairs[2 * i + 1]), i);
		return items;
	}
}
