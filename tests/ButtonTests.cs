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
		GameEvent down = Kit.Asset<GameEvent>("Down");
		GameEvent up = Kit.Asset<GameEvent>("Up");
		GameEvent clicked = Kit.Asset<GameEvent>("Clicked");
		UIDialogEvent info = Kit.Asset<UIDialogEvent>("Info");
		Sprite icon = Kit.Sprite("Icon");
		RuntimeStandardButton runtime = null;
		StandIn.Build(() =>
		{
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
		button.Hide(false);
		Assert.False(group.interactable);
		StandIn.Run(0.3f);
		Assert.Equal(0f, group.alpha);
		button.Interactable(false);
		Assert.Equal(0.5f, group.alpha);
	}

	[Fact]
	public void HoldAndTapButtonsTellTapsFromHoldsAndRaiseTheirEvents()
	{
		GameEvent start = Kit.Asset<GameEvent>("Start");
		GameEvent success = Kit.Asset<GameEvent>("Success");
		GameEvent cancel = Kit.Asset<GameEvent>("Cancel");
		GameEvent tap = Kit.Asset<GameEvent>("Tap");
		GameEvent holdStart = Kit.Asset<GameEvent>("HoldStart");
		GameEvent holdStop = Kit.Asset<GameEvent>("HoldStop");
		GameEventFloat progress = Kit.Asset<GameEventFloat>("Progress");
		HoldButton hold = null;
		TapHoldButton tapHold = null;
		TapHoldTapButton tapHoldTap = null;
		StandIn.Build(() =>
		{
			hold = Kit.Add<HoldButton>(Kit.UI("Hold", null), "_holdTime", 1f, "_holdStartAction", start, "_holdProgressAction", progress, "_holdSuccessAction", success, "_holdCancelAction", cancel);
			tapHold = Kit.Add<TapHoldButton>(Kit.UI("TapHold", null), "_tapAction", tap, "_holdStartAction", holdStart, "_holdStopAction", holdStop);
			tapHoldTap = Kit.Add<TapHoldTapButton>(Kit.UI("TapHoldTap", null), "_tapAction", tap, "_holdStartAction", holdStart, "_holdStopAction", holdStop);
		});
		List<string> heard = Heard(start, success, cancel, tap, holdStart, holdStop);
		float last = 0f;
		progress.AddAction(hold, (sender, value) => last = value);
		Press(hold.gameObject, 0.5f);
		Assert.Equal(0.5f, last, 2);
		Press(hold.gameObject, 1.1f);
		Assert.Equal(1f, last);
		Press(tapHold.gameObject, 0f);
		Press(tapHold.gameObject, 0.3f);
		Press(tapHoldTap.gameObject, 0f);
		Press(tapHoldTap.gameObject, 0.3f);
		Press(tapHoldTap.gameObject, 0f);
		Assert.Equal(new[] { "Start", "Cancel", "Start", "Success", "Tap", "HoldStart", "HoldStop", "Tap", "HoldStart", "HoldStop" }, heard);
	}

	private static void Press(GameObject button, float seconds)
	{
		var press = StandIn.PointerDown(button);
		StandIn.Run(seconds);
		StandIn.PointerUp(press);
	}

	[Fact]
	public void SmallButtonsScaleFanOutRaiseTheirEventsAndFollowTheirDialog()
	{
		UIEvent first = Kit.Asset<UIEvent>("First");
		UIEvent second = Kit.Asset<UIEvent>("Second");
		UIDialogEvent book = Kit.Asset<UIDialogEvent>("Book");
		UIDialogEvent page = Kit.Asset<UIDialogEvent>("Page");
		GameObject scaled = null, clickEvent = null, active = null, inactive = null;
		RuntimeStandardButton bookButton = null;
		ButtonFan fan = null;
		RectTransform[] fanned = new RectTransform[3];
		StandIn.Build(() =>
		{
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

		StandIn.Click(clickEvent);
		StandIn.Click(bookButton.GetComponentInChildren<StandardButton>().gameObject);
		Assert.Equal(new[] { "First", "Second", "Book" }, heard);

		fan.Show(true);
		Assert.Equal(-175f, fanned[1].anchoredPosition.x, 3);
		fan.Hide();
		StandIn.Run(0.3f);
		Assert.False(fanned[1].gameObject.activeSelf);
		Assert.Equal(new Vector2(0f, -50f), fanned[1].anchoredPosition);

		page.OpenListeners.Raise(new UIEventRaiseData(null), UIHierarchyDirection.Down);
		page.CloseListeners.Raise(new UIEventRaiseData(null), UIHierarchyDirection.Down);
		Assert.False(active.activeSelf);
		Assert.True(inactive.activeSelf);
		page.CloseListeners.Raise(new UIEventRaiseData(null), UIHierarchyDirection.Up);
		Assert.True(active.activeSelf);
	}

	[Fact]
	public void TheAudioToggleMutesAndUnmutesAndKeepsItInThePrefs()
	{
		GameEvent show = Kit.Asset<GameEvent>("Show");
		GameEvent hide = Kit.Asset<GameEvent>("Hide");
		GameObject toggle = null, onIcon = null, offIcon = null;
		StandIn.Build(() =>
		{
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
		GameEvent reset = Kit.Asset<GameEvent>("Reset");
		AchievementStatistic statistic = Kit.Asset<AchievementStatistic>("Taps");
		RuntimeStandardButton runtime = null;
		StandIn.Build(() =>
		{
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
