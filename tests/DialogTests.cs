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
}
