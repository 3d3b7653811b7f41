// Dialog navigation through the UI hierarchy, the show and hide helpers, and the alert dialogs.
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class DialogTests : GameTest
{
	// A dialog object joined to its event, with the given handler components.
	public static GameObject Dialog(string name, Transform parent, UIDialogEvent dialog, params Type[] handlers)
	{
		GameObject go = Kit.UI(name, parent, handlers);
		Kit.Add<UIDialog>(go, "_dialog", dialog);
		return go;
	}

	public static GameObject Node(Transform parent, UIDialogEvent dialog, UIEvent close)
	{
		return Kit.Add<UIHierarchyNode>(Kit.UI("Node", parent), "_dialogEvent", dialog, "_defaultCloseEvent", close).gameObject;
	}

	public static List<string> Heard(params UIEvent[] events)
	{
		List<string> heard = new List<string>();
		Component listener = Kit.Go("Listener").transform;
		foreach (UIEvent e in events) e.AddAction(data => heard.Add(e.name), listener);
		return heard;
	}

	[Fact]
	public void NodesOpenDownAndSideCloseUpAndHandEachMoveToTheirDialogs()
	{
		UIDialogEvent main = null, child = null, side = null;
		UIEvent closeChild = null, closeSide = null, enabled = null, disabled = null;
		AchievementStatistic opens = null;
		GameObject mainDialog = null, childDialog = null, sideDialog = null;
		StandIn.Build(() =>
		{
			main = Kit.Asset<UIDialogEvent>("Main");
			child = Kit.Asset<UIDialogEvent>("Child");
			side = Kit.Asset<UIDialogEvent>("Side");
			closeChild = Kit.Asset<UIEvent>("CloseChild");
			closeSide = Kit.Asset<UIEvent>("CloseSide");
			enabled = Kit.Asset<UIEvent>("UIEnabled");
			disabled = Kit.Asset<UIEvent>("UIDisabled");
			opens = Kit.Asset<AchievementStatistic>("MainOpens");
			GameObject canvas = IslandScene.BuildCanvas("UI");
			GameObject root = Kit.UI("Root", canvas.transform);
			Kit.Add<UIHierarchyRoot>(root, "_startEvents", new[] { main }, "_UIEnabledRaise", enabled, "_UIDisabledRaise", disabled);
			Node(Node(root.transform, main, null).transform, child, closeChild);
			Node(root.transform, side, closeSide);
			mainDialog = Dialog("MainDialog", canvas.transform, main, typeof(DefaultDialogOpener), typeof(DefaultDialogCloser), typeof(AchievementStatOnDialogOpen));
			Kit.Add<DefaultDialogOpener>(mainDialog, "_ignoreHierarchyUp", true);
			Kit.Add<DefaultDialogCloser>(mainDialog, "_ignoreHierarchyDown", true);
			Kit.Add<AchievementStatOnDialogOpen>(mainDialog, "_statistic", opens);
			childDialog = Dialog("ChildDialog", canvas.transform, child, typeof(DefaultDialogOpener), typeof(DefaultDialogCloser));
			sideDialog = Dialog("SideDialog", canvas.transform, side, typeof(DefaultDialogOpener), typeof(DefaultDialogCloser));
			sideDialog.transform.localScale = Vector3.zero;
			sideDialog.GetComponent<CanvasGroup>().interactable = false;
		});
		List<string> heard = Heard(enabled, disabled);
		StandIn.Run(0.6f);
		Assert.Equal(Vector3.one, mainDialog.transform.localScale);
		Assert.True(mainDialog.GetComponent<CanvasGroup>().interactable);
		Assert.Equal(1, opens.Value);
		Assert.Equal(new[] { "UIEnabled" }, heard);

		child.Raise(null);
		StandIn.Run(0.6f);
		Assert.True(childDialog.activeSelf);
		Assert.True(mainDialog.activeSelf);
		Assert.False(mainDialog.GetComponent<CanvasGroup>().interactable);

		closeChild.Raise(null);
		Assert.True(mainDialog.GetComponent<CanvasGroup>().interactable);
		Assert.Equal(2, opens.Value);
		StandIn.Run(0.6f);
		Assert.False(childDialog.activeSelf);

		side.Raise(null);
		Assert.False(mainDialog.activeSelf);
		Assert.True(sideDialog.GetComponent<CanvasGroup>().interactable);
		Assert.Equal(Vector3.one, sideDialog.transform.localScale);
		closeSide.Raise(null);
		StandIn.Run(0.6f);
		Assert.False(sideDialog.activeSelf);
		Assert.Equal(new[] { "UIEnabled", "UIDisabled" }, heard);
	}

	[Fact]
	public void ActiveStatesCombineInAGroupAndFadeOrMoveTheirObjects()
	{
		GameEvent show = null, hide = null;
		UIEvent moveIn = null, moveOut = null;
		UIDialogEvent dialog = null;
		GameObject faded = null;
		RectTransform moved = null;
		StandIn.Build(() =>
		{
			show = Kit.Asset<GameEvent>("Show");
			hide = Kit.Asset<GameEvent>("Hide");
			moveIn = Kit.Asset<UIEvent>("MoveIn");
			moveOut = Kit.Asset<UIEvent>("MoveOut");
			dialog = Kit.Asset<UIDialogEvent>("Dialog");
			GameObject states = Kit.Go("States");
			ActiveStateBase shown = Kit.Add<ActiveStateGameEvent>(states, "_onSetActive", show, "_onSetInactive", hide);
			ActiveStateBase closed = Kit.Add<ActiveStateUIDialogEvent>(states, "_dialogEvent", dialog);
			ActiveStateBase moving = Kit.Add<ActiveStateUIEvent>(states, "_onSetActive", moveIn, "_onSetInactive", moveOut);
			faded = Kit.UI("Faded", null);
			Kit.Add<ActiveStateFadeHandler>(faded, "_activeState", Kit.Add<ActiveStateGroup>(states, "_items", Items(shown, true, closed, true)));
			moved = (RectTransform)Kit.UI("Moved", null).transform;
			moved.anchoredPosition = new Vector2(50f, 0f);
			Kit.Add<ActiveStateMoveHandler>(moved.gameObject, "_activeState", moving, "_rect", moved, "_yMovement", true, "_inactivePos", new Vector2(0f, -300f));
		});
		show.Raise(null);
		StandIn.Run(0.3f);
		Assert.False(faded.activeSelf);
		dialog.CloseListeners.Raise(new UIEventRaiseData(null), UIHierarchyDirection.Up);
		StandIn.Run(0.3f);
		Assert.True(faded.activeSelf);
		Assert.Equal(1f, faded.GetComponent<CanvasGroup>().alpha);
		Assert.True(faded.GetComponent<CanvasGroup>().interactable);

		dialog.OpenListeners.Raise(new UIEventRaiseData(null), UIHierarchyDirection.Down);
		Assert.False(faded.GetComponent<CanvasGroup>().interactable);
		StandIn.Run(0.3f);
		Assert.False(faded.activeSelf);

		moveOut.Raise(null);
		StandIn.Run(0.3f);
		Assert.Equal(new Vector2(50f, -300f), moved.anchoredPosition);
		moveIn.Raise(null);
		StandIn.Run(0.3f);
		Assert.Equal(new Vector2(50f, 0f), moved.anchoredPosition);
	}

	[Fact]
	public void SwitchesShowAndHideTheirObjectsOnTheirEvents()
	{
		GameEvent show = null, hide = null;
		UIEvent on = null, off = null;
		UIDialogEvent dialog = null;
		GameObject[] switched = null;
		List<string> heard = new List<string>();
		StandIn.Build(() =>
		{
			show = Kit.Asset<GameEvent>("Show");
			hide = Kit.Asset<GameEvent>("Hide");
			on = Kit.Asset<UIEvent>("On");
			off = Kit.Asset<UIEvent>("Off");
			dialog = Kit.Asset<UIDialogEvent>("Dialog");
			switched = new[]
			{
				Kit.Add<ActiveSwitchFadeOnDialogEvent>(Kit.UI("OnDialog", null), "_dialogEvent", dialog, "_activeOnOpen", true).gameObject,
				Kit.Add<ActiveSwitchFadeOnEvent>(Kit.UI("OnEvent", null), "_onSetActive", on, "_onSetInactive", off).gameObject,
				Kit.Add<ActiveSwitchFadeOnGameEvent>(Kit.UI("OnGameEvent", null), "_onSetActive", show, "_onSetInactive", hide).gameObject,
				Kit.Add<ActiveSwitchOnEvent>(Kit.Go("Switch"), "_onSetActive", on, "_onSetInactive", off).gameObject,
				Kit.Add<UIHide>(Kit.Add<UIShow>(Kit.Go("ShowHide"), "_events", new[] { on }).gameObject, "_events", new[] { off }).gameObject
			};
			UIEventListener listener = Kit.Add<UIEventListener>(Kit.Go("Listener"), "_events", new[] { on, off });
			((UnityEngine.Events.UnityEvent<UIEventRaiseData>)typeof(UIEventListener).GetField("_response", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
				.GetValue(listener)).AddListener(data => heard.Add(data.uiEvent.name));
		});
		StandIn.Frame();

		off.Raise(null);
		hide.Raise(null);
		dialog.CloseListeners.Raise(new UIEventRaiseData(null), UIHierarchyDirection.Up);
		StandIn.Run(0.3f);
		Assert.All(switched, go => Assert.False(go.activeSelf));

		on.Raise(null);
		show.Raise(null);
		dialog.OpenListeners.Raise(new UIEventRaiseData(null), UIHierarchyDirection.Down);
		StandIn.Run(0.3f);
		Assert.All(switched, go => Assert.True(go.activeSelf));
		Assert.All(switched, go => Assert.True(!go.GetComponent<CanvasGroup>() || go.GetComponent<CanvasGroup>().alpha == 1f && go.GetComponent<CanvasGroup>().interactable));
		Assert.Equal(new[] { "Off", "On" }, heard);
	}

	// ActiveStateGroup's items, given as state, required state pairs.
	private static Array Items(params object[] pairs)
	{
		Type item = typeof(ActiveStateGroup).GetNestedType("GroupItem", System.Reflection.BindingFlags.NonPublic);
		Array items = Array.CreateInstance(item, pairs.Length / 2);
		for (int i = 0; i < items.Length; i++)
			items.SetValue(Kit.Set(Activator.CreateInstance(item), "ActiveState", pairs[2 * i], "RequiredState", pairs[2 * i + 1]), i);
		return items;
	}
}
