// The buttons: standard buttons made at runtime, hold and tap buttons, the small buttons with the audio toggle, and the reset.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ButtonTests : GameTest
{
	// The info dialog prefab a RuntimeStandardButton instantiates; it stays hidden until opened.
	public static ButtonAlertDialog InfoPrefab()
	{
		// The prefab is deactivated, so every copy starts hidden until the dialog is opened.
		GameObject prefab = StandIn.Prefab("InfoDialog", typeof(RectTransform), typeof(UIDialog));
		prefab.SetActive(false);
		Text text = Kit.UI("Text", prefab.transform, typeof(Text)).GetComponent<Text>();
		Image background = Kit.UI("Background", prefab.transform, typeof(Image)).GetComponent<Image>();
		// The text, background and single arrow go into private fields by name, so a renamed field
		// breaks this helper.
		return Kit.Add<ButtonAlertDialog>(prefab, "_text", text, "_background", background, "_arrows", new[] { Kit.UI("Arrow", prefab.transform) });
	}

	public static RuntimeStandardButton RuntimeButton(string name, params object[] fields)
	{
		// The default button prefab is set first, and the name–value pairs in fields are applied
		// after it, so a "_prefab" pair replaces it.
		RuntimeStandardButton button = Kit.Add<RuntimeStandardButton>(Kit.UI(name, null), "_prefab", IslandScene.StandardButtonPrefab());
		return Kit.Set(button, fields);
	}

	/// <summary>
	/// Returns a list that fills with each event's name, in the order the events are raised.
	/// </summary>
	public static List<string> Heard(params GameEvent[] events)
	{
		List<string> heard = new List<string>();
		Component listener = Kit.Go("Listener").transform;
		// The foreach variable is a fresh one each pass in C# 5 and later, so each action adds its
		// own event's name; one listener object serves every event.
		foreach (GameEvent e in events) e.AddAction(listener, sender => heard.Add(e.name));
		return heard;
	}

	[Fact]
	public void ARuntimeStandardButtonPlaysItsFeedbackRaisesItsEventsAndShowsAndHides()
	{
		GameEvent down = Kit.Asset<GameEvent>("Down");
		GameEvent up = Kit.Asset<GameEvent>("Up");
		GameEvent clicked = Kit.Asset<GameEvent>("Clicked");
		Sprite icon = Kit.Sprite("Icon");
		RuntimeStandardButton runtime = null;
		StandIn.Build(() =>
		{
			// The prefab gets its events before the runtime button copies it, so the copy carries
			// them.
			StandardButton prefab = Kit.Set(IslandScene.StandardButtonPrefab(), "_onButtonDown", down, "_onButtonUp", up, "_gameEventCallbacks", new[] { clicked });
			runtime = RuntimeButton("Button", "_prefab", prefab, "_icon", icon, "_backgroundColor", Color.red);
		});
		StandardButton button = runtime.GetComponentInChildren<StandardButton>();
		Image feedback = button.transform.Find("ClickFeedback").GetComponent<Image>();
		Assert.Same(icon, button.transform.Find("Icon").GetComponent<Image>().sprite);
		Assert.Equal(Color.red, button.GetComponent<Image>().color);
		// Subscribed after the build, so only events raised by the click below are heard.
		List<string> heard = Heard(down, up, clicked);

		StandIn.Click(button.gameObject);
		Assert.Equal(new[] { "Down", "Up", "Clicked" }, heard);
		// The click feedback is fully opaque right after the click and must fade to 0 within 0.4
		// seconds.
		Assert.Equal(1f, feedback.color.a);
		StandIn.Run(0.4f);
		Assert.Equal(0f, feedback.color.a);

		CanvasGroup group = button.GetComponent<CanvasGroup>();
		// Hiding turns off interaction at once, while the alpha reaches 0 only after the fade.
		button.Hide(false);
		Assert.False(group.interactable);
		StandIn.Run(0.3f);
		Assert.Equal(0f, group.alpha);
		// Making the button non-interactable sets alpha 0.5 even though it is hidden; hiding and
		// then showing brings it back to 1.
		button.Interactable(false);
		Assert.Equal(0.5f, group.alpha);
		button.Hide(false);
		button.Show(true);
		StandIn.Run(0.3f);
		Assert.Equal(1f, group.alpha);
	}

	private static void Press(GameObject button, float seconds)
	{
		// A zero-second hold gives a plain tap, since the pointer goes down and up without time
		// passing.
		var press = StandIn.PointerDown(button);
		StandIn.Run(seconds);
		StandIn.PointerUp(press);
	}

	[Fact]
	public void HoldTapAndSmallButtonsRaiseTheirEventsScaleFollowTheirDialogAndToggleTheAudio()
	{
		GameEvent start = Kit.Asset<GameEvent>("Start");
		GameEvent success = Kit.Asset<GameEvent>("Success");
		GameEvent cancel = Kit.Asset<GameEvent>("Cancel");
		GameEvent tap = Kit.Asset<GameEvent>("Tap");
		GameEvent holdStart = Kit.Asset<GameEvent>("HoldStart");
		GameEvent holdStop = Kit.Asset<GameEvent>("HoldStop");
		GameEventFloat progress = Kit.Asset<GameEventFloat>("Progress");
		UIEvent first = Kit.Asset<UIEvent>("First");
		UIEvent second = Kit.Asset<UIEvent>("Second");
		UIDialogEvent book = Kit.Asset<UIDialogEvent>("Book");
		UIDialogEvent page = Kit.Asset<UIDialogEvent>("Page");
		GameObject hold = null, tapHold = null, tapHoldTap = null, scaled = null, clickEvent = null, bookButton = null, active = null, inactive = null;
		GameObject toggle = null, onIcon = null, offIcon = null;
		StandIn.Build(() =>
		{
			hold = Kit.Add<HoldButton>(Kit.UI("Hold", null), "_holdTime", 1f, "_holdStartAction", start, "_holdProgressAction", progress, "_holdSuccessAction", success, "_holdCancelAction", cancel).gameObject;
			tapHold = Kit.Add<TapHoldButton>(Kit.UI("TapHold", null), "_tapAction", tap, "_holdStartAction", holdStart, "_holdStopAction", holdStop).gameObject;
			tapHoldTap = Kit.Add<TapHoldTapButton>(Kit.UI("TapHoldTap", null), "_tapAction", tap, "_holdStartAction", holdStart, "_holdStopAction", holdStop).gameObject;
			scaled = Kit.Add<OnButtonDownScale>(Kit.UI("Scaled", null, typeof(Button))).gameObject;
			clickEvent = Kit.Add<ButtonClickEvent>(Kit.UI("ClickEvent", null, typeof(Button)), "_raise", new[] { first, second }).gameObject;
			bookButton = Kit.Add<BookButton>(RuntimeButton("BookButton").gameObject, "_bookOpenEvent", book).gameObject;
			active = Kit.Go("Active");
			inactive = Kit.Go("Inactive");
			Kit.Add<NavigationButton>(Kit.Go("Navigation"), "_dialog", page, "_active", active, "_inactive", inactive);
			toggle = Kit.UI("AudioToggle", null);
			Kit.UI("Button", toggle.transform, typeof(Button));
			onIcon = Kit.UI("On", toggle.transform, typeof(Image));
			offIcon = Kit.UI("Off", toggle.transform, typeof(Image));
			Kit.Add<AudioToggleButton>(toggle, "_onIcon", onIcon.GetComponent<Image>(), "_offIcon", offIcon.GetComponent<Image>());
		});
		// One frame so the built components run their start-up before events are subscribed.
		StandIn.Frame();
		List<string> heard = Heard(start, success, cancel, tap, holdStart, holdStop);
		float last = 0f;
		// Keeps the last progress value, so the assertions can see how far each hold got.
		progress.AddAction(hold.transform, (sender, value) => last = value);
		// Half of the one-second hold: progress near 0.5 to two decimals, then Cancel on release;
		// holding 1.1 seconds reaches 1 and Success.
		Press(hold, 0.5f);
		Assert.Equal(0.5f, last, 2);
		Press(hold, 1.1f);
		Assert.Equal(1f, last);
		Press(tapHold, 0f);
		Press(tapHold, 0.3f);
		Press(tapHoldTap, 0f);
		Press(tapHoldTap, 0.3f);
		Press(tapHoldTap, 0f);
		// TapHold gives Tap for the 0 s press and HoldStart/HoldStop for the 0.3 s one; TapHoldTap
		// gives the same three for its tap and hold, and its final 0 s press adds nothing.
		Assert.Equal(new[] { "Start", "Cancel", "Start", "Success", "Tap", "HoldStart", "HoldStop", "Tap", "HoldStart", "HoldStop" }, heard);

		// Held down and never released; after 0.3 seconds x and y are scaled to 0.8 while z stays
		// 1.
		StandIn.PointerDown(scaled);
		StandIn.Run(0.3f);
		Assert.Equal(new Vector3(0.8f, 0.8f, 1f), scaled.transform.localScale);

		// Replaces the list with one that hears UI events; ButtonClickEvent raises First and
		// Second in array order, then the book button raises Book.
		heard = DialogTests.Heard(first, second, book);
		StandIn.Click(clickEvent);
		StandIn.Click(bookButton.GetComponentInChildren<StandardButton>().gameObject);
		Assert.Equal(new[] { "First", "Second", "Book" }, heard);

		// Opening and then closing the page downwards shows the inactive object; a close raised
		// upwards shows the active one again.
		page.OpenListeners.Raise(new UIEventRaiseData(null), UIHierarchyDirection.Down);
		page.CloseListeners.Raise(new UIEventRaiseData(null), UIHierarchyDirection.Down);
		Assert.False(active.activeSelf);
		Assert.True(inactive.activeSelf);
		page.CloseListeners.Raise(new UIEventRaiseData(null), UIHierarchyDirection.Up);
		Assert.True(active.activeSelf);

		// Muting sets the listener volume to 0, stores 0 under audio_enabled and shows the off
		// icon.
		StandIn.Click(toggle.GetComponentInChildren<Button>().gameObject);
		StandIn.Run(0.4f);
		Assert.Equal(0f, AudioListener.volume);
		Assert.Equal(0, PlayerPrefs.GetInt("audio_enabled", 1));
		Assert.True(offIcon.activeSelf);

		// Storing 1 and reactivating the toggle makes it apply the stored choice again, turning
		// the audio back on.
		PlayerPrefs.SetInt("audio_enabled", 1);
		toggle.SetActive(false);
		toggle.SetActive(true);
		StandIn.Run(0.4f);
		Assert.Equal(1f, AudioListener.volume);
		Assert.True(onIcon.activeSelf);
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
			// After the first tap the button waits _revertDelay, 2 seconds, for a second tap
			// before reverting.
			Kit.Add<ResetButton>(runtime.gameObject, "_resetSprite", resetIcon, "_confirmSprite", confirmIcon, "_revertDelay", 2f, "_resetEvent", reset);
			Kit.Add<AchievementsManager>(Kit.Go("Achievements"), "_statistics", new[] { statistic });
		});
		ResetSettingsDialog settings = Kit.Add<ResetSettingsDialog>(Kit.Go("ResetSettings"));
		// The settings dialog's reset runs whenever the Reset event is raised.
		reset.AddAction(settings, sender => settings.OnResetConfirmed());
		StandIn.Frame();
		// State that the reset must clear: a statistic above zero and a stored audio preference.
		statistic.Value = 3;
		PlayerPrefs.SetInt("audio_enabled", 0);
		GameObject button = runtime.GetComponentInChildren<StandardButton>().gameObject;
		Image icon = button.transform.Find("Icon").GetComponent<Image>();
		ButtonAlertDialog info = runtime.GetComponentInChildren<ButtonAlertDialog>(true);
		List<string> heard = Heard(reset);

		// One tap arms the reset: confirm icon and the info dialog open; after 2.7 seconds, past
		// the 2-second delay, both revert.
		StandIn.Click(button);
		Assert.Same(confirmIcon, icon.sprite);
		Assert.True(info.IsOpen);
		StandIn.Run(2.7f);
		Assert.Same(resetIcon, icon.sprite);
		Assert.False(info.IsOpen);

		// Two taps within the delay confirm: Reset is raised once, the audio key is deleted and
		// the statistic returns to 0.
		StandIn.Click(button);
		StandIn.Click(button);
		Assert.Equal(new[] { "Reset" }, heard);
		Assert.False(PlayerPrefs.HasKey("audio_enabled"));
		Assert.Equal(0, statistic.Value);
	}
}
