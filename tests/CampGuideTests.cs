// The camp-guide book, choosing a mode from the Menu scene, and starting with the camera.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class CampGuideTests : GameTest
{
	// A book page on its own object, joined to its dialog; it closes the book on the given directions.
	private static CampGuideBookPage Page(Transform parent, UIDialogEvent dialog, UIEvent openEvent, bool closeDown)
	{
		Type settings = typeof(CampGuideBookPage).GetNestedType("HierarchyDirectionsSettings", System.Reflection.BindingFlags.NonPublic);
		object close = Kit.Set(Activator.CreateInstance(settings), "HierarchyUpEnabled", true, "HierarchyDownEnabled", closeDown);
		return Kit.Add<CampGuideBookPage>(DialogTests.Dialog(dialog.name, parent, dialog), "_openEvent", openEvent, "_closeSettings", close);
	}

	[Fact]
	public void TheBookOpensFlipsAndClosesItsPagesAndOpensFirstForAPageEvent()
	{
		UIDialogEvent cover = null, first = null, second = null;
		UIEvent close = null, openSecond = null, autoOpen = null, onAutoOpen = null;
		CampGuideBookPage coverPage = null, firstPage = null, secondPage = null;
		GameObject book = null, animator = null, open = null, closed = null;
		StandIn.Build(() =>
		{
			cover = Kit.Asset<UIDialogEvent>("Cover");
			first = Kit.Asset<UIDialogEvent>("First");
			second = Kit.Asset<UIDialogEvent>("Second");
			close = Kit.Asset<UIEvent>("Close");
			openSecond = Kit.Asset<UIEvent>("OpenSecond");
			autoOpen = Kit.Asset<UIEvent>("AutoOpen");
			onAutoOpen = Kit.Asset<UIEvent>("OnAutoOpen");
			GameObject root = Kit.Add<UIHierarchyRoot>(Kit.UI("Root", null)).gameObject;
			GameObject coverNode = DialogTests.Node(root.transform, cover, null);
			DialogTests.Node(coverNode.transform, first, close);
			DialogTests.Node(coverNode.transform, second, close);
			book = Kit.UI("Book", null);
			((RectTransform)book.transform).sizeDelta = new Vector2(100f, 400f);
			coverPage = Page(book.transform, cover, null, true);
			firstPage = Page(book.transform, first, null, false);
			secondPage = Page(book.transform, second, openSecond, false);
			animator = Kit.UI("Animator", book.transform);
			Func<string, GameObject> frame = name => Kit.UI(name, animator.transform);
			Kit.Add<CampGuideBookAnimator>(animator, "_bookClosed", frame("Closed"), "_bookBase", frame("Base"), "_bookSpread", frame("Spread"), "_fps", 10,
				"_coverFlipFrames", new[] { frame("Cover0"), frame("Cover1") }, "_pageFlipFrames", new[] { frame("Page0"), frame("Page1"), frame("Page2") });
			Kit.Add<CampGuideBook>(Kit.Go("CampGuideBook"), "_book", book.transform, "_logo", Kit.UI("Logo", null, typeof(Image)).GetComponent<Image>(),
				"_animator", animator.GetComponent<CampGuideBookAnimator>(), "_coverDialog", coverPage, "_pagesDialogs", new[] { firstPage, secondPage },
				"_autoOpenEvent", autoOpen, "_onAutoOpen", onAutoOpen);
			open = Kit.Go("BookOpen");
			closed = Kit.Go("BookClosed");
			Kit.Add<CampGuideNavigation>(Kit.Go("Navigation"), "_bookOpen", open, "_bookClosed", closed, "_bookOpenDialogs", new[] { first, second }, "_bookClosedDialogs", new[] { cover });
		});
		foreach (CampGuideBookPage page in new[] { coverPage, firstPage, secondPage }) page.gameObject.SetActive(false);
		StandIn.Frame();

		List<string> heard = DialogTests.Heard(onAutoOpen);
		autoOpen.Raise(null);
		openSecond.Raise(null);
		Assert.True(coverPage.gameObject.activeSelf);
		Assert.True(closed.activeSelf);
		Assert.Equal(-400f, book.transform.localPosition.y);
		StandIn.Run(0.7f);
		Assert.Equal(0f, book.transform.localPosition.y);
		Assert.False(coverPage.gameObject.activeSelf);
		Assert.True(animator.activeSelf);
		Assert.True(open.activeSelf);
		StandIn.Run(1f);
		Assert.True(secondPage.gameObject.activeSelf);
		Assert.False(animator.activeSelf);

		first.Raise(null);
		StandIn.Run(1f);
		Assert.True(firstPage.gameObject.activeSelf);
		Assert.False(secondPage.gameObject.activeSelf);

		close.Raise(null);
		StandIn.Run(1.5f);
		Assert.False(firstPage.gameObject.activeSelf);
		Assert.True(coverPage.gameObject.activeSelf);
		Assert.False(book.activeSelf);
		Assert.True(closed.activeSelf);

		cover.Raise(null);
		StandIn.Run(0.3f);
		Assert.True(book.activeSelf);
		Assert.Equal(new[] { "OnAutoOpen" }, heard);
	}
}
