// The buttons: standard buttons made at runtime, hold and tap buttons, the small buttons, the audio toggle and the reset.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ButtonTests : GameTest
{
	// The info dialog prefab a RuntimeStandardButton instantiates; it stays hidden until opened.
	public static ButtonAlertDialog InfoPrefab()
	{
		GameObject prefab = StandIn.Prefab("InfoDialog", typeof(RectTransform), typeof(UIDialog));
		prefab.SetActive(false);
		Text text = Kit.UI("Text", prefab.transform, typeof(Text)).GetComponent<Text>();
		Image background = Kit.UI("Background", prefab.transform, typeof(Image)).GetComponent<Image>();
		return Kit.Add<ButtonAlertDialog>(prefab, "_text", text, "_background", background, "_arrows", new[] { Kit.UI("Arrow", prefab.transform) });
	}

	public static RuntimeStandardButton RuntimeButton(string name, params object[] fields)
	{
		RuntimeStandardButton button = Kit.Add<RuntimeStandardButton>(Kit.UI(name, null), "_prefab", IslandScene.StandardButtonPrefab());
		return Kit.Set(button, fields);
	}

	public static List<string> Heard(params GameEvent[] events)
	{
		List<string> heard = new List<string>();
		Component listener = Kit.Go("Listener").transform;
		foreach (GameEvent e in events) e.AddAction(listener, sender => heard.Add(e.name));
		return heard;
	}

	[Fact]
	public void ARuntimeStandardButtonPlaysItsFeedbackRaisesItsEventsAndShowsAndHides()
	{
		GameEvent down = null, up = null, clicked = null;
		UIDialogEvent info = null;
		Sprite icon = Kit.Sprite("Icon");
		RuntimeStandardButton runtime = null;
		StandIn.Build(() =>
		{
			down = Kit.Asset<GameEvent>("Down");
			up = Kit.Asset<GameEvent>("Up");
			clicked = Kit.Asset<GameEvent>("Clicked");
			info = Kit.Asset<UIDialogEvent>("Info");
			StandardButton prefab = Kit.Set(IslandScene.StandardButtonPrefab(), "_onButtonDown", down, "_onButtonUp", up, "_gameEventCallbacks", new[] { clicked });
			runtime = RuntimeButton("Button", "_prefab", prefab, "_icon", icon, "_backgroundColor", Color.red, "_infoAlertDialog", InfoPrefab(), "_dialogEvent", info, "_dialogText", "a <b>hint</b>");
		});
		StandardButton button = runtime.GetComponentInChildren<StandardButton>();
		ButtonAlertDialog dialog = runtime.GetComponentInChildren<ButtonAlertDialog>(true);
		Image feedback = button.transform.Find("ClickFeedback").GetComponent<Image>();
		Assert.Same(icon, button.transform.Find("Icon").GetComponent<Image>().sprite);
		Assert.Equal(Color.red, button.GetComponent<Image>().color);
		Assert.Same(info, dialog.GetComponent<UIDialog>().Dialog);
		Assert.Equal("A <COLOR=#EDA6D8>HINT</COLOR>", dialog.GetComponentInChildren<Text>(true).text);
		Assert.Equal(0f, feedback.color.a);
		List<string> heard = Heard(down, up, clicked);

		StandIn.Click(button.gameObject);
		Assert.Equal(new[] { "Down", "Up", "Clicked" }, heard);
		Assert.Equal(1f, feedback.color.a);
		StandIn.Run(0.4f);
		Assert.Equal(0f, feedback.color.a);
		Assert.Equal(Vector3.one, button.transform.localScale);

		CanvasGroup group = button.GetComponent<CanvasGroup>();
		button.Hide(true);
		Assert.Equal(0f, group.alpha);
		Assert.False(group.interactable);
		button.Show(false);
		Assert.True(group.interactable);
		StandIn.Run(0.3f);
		Assert.Equal(1f, group.alpha);
		button.Interactable(false);
		Assert.Equal(0.5f, group.alpha);
		Assert.False(group.blocksRaycasts);
	}

	[Fact]
	public void HoldAndTapButtonsTellTapsFromHoldsAndRaiseTheirEvents()
	{
		GameEvent start = null, success = null, cancel = null, tap = null, holdStart = null, holdStop = null;
		GameEventFloat progress = null;
		HoldButton hold = null;
		TapHoldButton tapHold = null;
		TapHoldTapButton tapHoldTap = null;
		StandIn.Build(() =>
		{
			start = Kit.Asset<GameEvent>("Start");
			success = Kit.Asset<GameEvent>("Success");
			cancel = Kit.Asset<GameEvent>("Cancel");
			tap = Kit.Asset<GameEvent>("Tap");
			holdStart = Kit.Asset<GameEvent>("HoldStart");
			holdStop = Kit.Asset<GameEvent>("HoldStop");
			progress = Kit.Asset<GameEventFloat>("Progress");
			hold = Kit.Add<HoldButton>(Kit.UI("Hold", null), "_holdTime", 1f, "_holdStartAction", start, "_holdProgressAction", progress, "_holdSuccessAction", success, "_holdCancelAction", cancel);
			tapHold = Kit.Add<TapHoldButton>(Kit.UI("TapHold", null), "_tapAction", tap, "_holdStartAction", holdStart, "_holdStopAction", holdStop);
			tapHoldTap = Kit.Add<TapHoldTapButton>(Kit.UI("TapHoldTap", null), "_tapAction", tap, "_holdStartAction", holdStart, "_holdStopAction", holdStop);
		});
		List<string> heard = Heard(start, success, cancel);
		float last = 0f;
		progress.AddAction(hold, (sender, value) => last = value);
		var press = StandIn.PointerDown(hold.gameObject);
		StandIn.Run(0.5f);
		StandIn.PointerUp(press);
		Assert.Equal(0.5f, last, 2);
		press = StandIn.PointerDown(hold.gameObject);
		StandIn.Run(1.1f);
		StandIn.PointerUp(press);
		Assert.Equal(1f, last);
		Assert.Equal(new[] { "Start", "Cancel", "Start", "Success" }, heard);

		heard = Heard(tap, holdStart, holdStop);
		StandIn.Click(tapHold.gameObject);
		press = StandIn.PointerDown(tapHold.gameObject);
		StandIn.Run(0.3f);
		StandIn.PointerUp(press);
		Assert.Equal(new[] { "Tap", "HoldStart", "HoldStop" }, heard);

		heard.Clear();
		StandIn.Click(tapHoldTap.gameObject);
		press = StandIn.PointerDown(tapHoldTap.gameObject);
		StandIn.Run(0.3f);
		StandIn.PointerUp(press);
		Assert.Equal(new[] { "Tap", "HoldStart" }, heard);
		StandIn.PointerDown(tapHoldTap.gameObject);
		Assert.Equal(new[] { "Tap", "HoldStart", "HoldStop" }, heard);
	}

	[Fact]
	public void SmallButtonsScaleFanOutRaiseTheirEventsAndFollowTheirDialog()
	{
		UIEvent first = null, second = null;
		UIDialogEvent book = null, page = null;
		GameObject scaled = null, clickEvent = null, active = null, inactive = null;
		RuntimeStandardButton bookButton = null;
		ButtonFan fan = null;
		RectTransform[] fanned = new RectTransform[3];
		StandIn.Build(() =>
		{
			first = Kit.Asset<UIEvent>("First");
			second = Kit.Asset<UIEvent>("Second");
			book = Kit.Asset<UIDialogEvent>("Book");
			page = Kit.Asset<UIDialogEvent>("Page");
			scaled = Kit.Add<OnButtonDownScale>(Kit.UI("Scaled", null, typeof(Button))).gameObject;
			clickEvent = Kit.Add<ButtonClickEvent>(Kit.UI("ClickEvent", null, typeof(Button)), "_raise", new[] { first, second }).gameObject;
			bookButton = RuntimeButton("BookButton");
			Kit.Add<BookButton>(bookButton.gameObject, "_bookOpenEvent", book);
			for (int i = 0; i < 3; i++) fanned[i] = (RectTransform)Object.Instantiate(IslandScene.StandardButtonPrefab()).transform;
			fan = Kit.Add<ButtonFan>(Kit.UI("Fan", null), "_buttons", fanned, "_buttonHiddenPosition", new Vector2(0f, -50f));
			active = Kit.Go("Active");
			inactive = Kit.Go("Inactive");
			Kit.Add<NavigationButton>(Kit.Go("Navigation"), "_dialog", page, "_active", active, "_inactive", inactive);
		});
		StandIn.Frame();
		List<string> heard = DialogTests.Heard(first, second, book);

		var press = StandIn.PointerDown(scaled);
		StandIn.Run(0.3f);
		Assert.Equal(new Vector3(0.8f, 0.8f, 1f), scaled.transform.localScale);
		StandIn.PointerUp(press);
		StandIn.Run(0.3f);
		Assert.Equal(Vector3.one, scaled.transform.localScale);

		StandIn.Click(clickEvent);
		StandIn.Click(bookButton.GetComponentInChildren<StandardButton>().gameObject);
		Assert.Equal(new[] { "First", "Second", "Book" }, heard);

		fan.Show(true);
		Assert.Equal(175f, fanned[0].anchoredPosition.y, 3);
		Assert.Equal(-175f, fanned[1].anchoredPosition.x, 3);
		Assert.Equal(-175f, fanned[2].anchoredPosition.y, 3);
		fan.Hide();
		StandIn.Run(0.3f);
		Assert.All(fanned, b => Assert.False(b.gameObject.activeSelf));
		Assert.Equal(new Vector2(0f, -50f), fanned[2].anchoredPosition);

		page.OpenListeners.Raise(new UIEventRaiseData(null), UIHierarchyDirection.Down);
		Assert.False(active.activeSelf);
		Assert.True(inactive.activeSelf);
		page.CloseListeners.Raise(new UIEventRaiseData(null), UIHierarchyDirection.Down);
		Assert.True(inactive.activeSelf);
		page.CloseListeners.Raise(new UIEventRaiseData(null), UIHierarchyDirection.Up);
		Assert.True(active.activeSelf);
		Assert.False(inactive.activeSelf);
	}

	[Fact]
	public void TheAudioToggleMutesAndUnmutesAndKeepsItInThePrefs()
	{
		GameEvent show = null, hide = null;
		GameObject toggle = null, onIcon = null, offIcon = null;
		StandIn.Build(() =>
		{
			show = Kit.Asset<GameEvent>("Show");
			hide = Kit.Asset<GameEvent>("Hide");
			toggle = Kit.UI("AudioToggle", null);
			Kit.UI("Button", toggle.transform, typeof(Button));
			onIcon = Kit.UI("On", toggle.transform, typeof(Image));
			offIcon = Kit.UI("Off", toggle.transform, typeof(Image));
			Kit.Add<AudioToggleButton>(toggle, "_onIcon", onIcon.GetComponent<Image>(), "_offIcon", offIcon.GetComponent<Image>(),
				"_activeState", Kit.Add<ActiveStateGameEvent>(Kit.Go("State"), "_onSetActive", show, "_onSetInactive", hide));
		});
		show.Raise(null);
		StandIn.Run(0.4f);
		Assert.Equal(1f, AudioListener.volume);

		StandIn.Click(toggle.GetComponentInChildren<Button>().gameObject);
		StandIn.Run(0.4f);
		Assert.Equal(0f, AudioListener.volume);
		Assert.Equal(0, PlayerPrefs.GetInt("audio_enabled", 1));
		Assert.True(offIcon.activeSelf);
		Assert.False(onIcon.activeSelf);

		PlayerPrefs.SetInt("audio_enabled", 1);
		toggle.SetActive(false);
		toggle.SetActive(true);
		StandIn.Run(0.4f);
		Assert.Equal(1f, AudioListener.volume);
		Assert.True(onIcon.activeSelf);
		hide.Raise(null);
		StandIn.Run(0.4f);
		Assert.Equal(0f, AudioListener.volume);
	}

	[Fact]
	public void TheResetButtonAsksForASecondTapThenResetsTheSettingsAndAchievements()
	{
		Sprite resetIcon = Kit.Sprite("Reset"), confirmIcon = Kit.Sprite("Confirm");
		GameEvent reset = null;
		AchievementStatistic statistic = null;
		RuntimeStandardButton runtime = null;
		StandIn.Build(() =>
		{
			reset = Kit.Asset<GameEvent>("Reset");
			statistic = Kit.Asset<AchievementStatistic>("Taps");
			runtime = RuntimeButton("ResetButton", "_infoAlertDialog", InfoPrefab(), "_dialogEvent", Kit.Asset<UIDialogEvent>("ResetInfo"));
			Kit.Add<ResetButton>(runtime.gameObject, "_resetSprite", resetIcon, "_confirmSprite", confirmIcon, "_revertDelay", 2f, "_resetEvent", reset);
			Kit.Add<AchievementsManager>(Kit.Go("Achievements"), "_statistics", new[] { statistic });
		});
		ResetSettingsDialog settings = Kit.Add<ResetSettingsDialog>(Kit.Go("ResetSettings"));
		reset.AddAction(settings, sender => settings.OnResetConfirmed());
		StandIn.Frame();
		statistic.Value = 3;
		PlayerPrefs.SetInt("audio_enabled", 0);
		GameObject button = runtime.GetComponentInChildren<StandardButton>().gameObject;
		Image icon = button.transform.Find("Icon").GetComponent<Image>();
		ButtonAlertDialog info = runtime.GetComponentInChildren<ButtonAlertDialog>(true);
		List<string> heard = Heard(reset);

		StandIn.Click(button);
		Assert.Same(confirmIcon, icon.sprite);
		Assert.True(info.IsOpen);
		StandIn.Run(2.7f);
		Assert.Same(resetIcon, icon.sprite);
		Assert.False(info.IsOpen);
		Assert.Empty(heard);

		StandIn.Click(button);
		StandIn.Click(button);
		Assert.Equal(new[] { "Reset" }, heard);
		Assert.Same(resetIcon, icon.sprite);
		Assert.False(PlayerPrefs.HasKey("audio_enabled"));
		Assert.Equal(0, statistic.Value);
	}
}
