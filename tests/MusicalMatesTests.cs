// The MusicalMates mode, played as a player does: the device turned so the reticle rests on a cell or a 3D button, the action button tapped.
using System.Collections.Generic;
using System.Linq;
using MusicalMates;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MusicalMatesTests : GameTest
{
	/// <summary>
	/// The scene is loaded anew in the constructor, so each test starts from the scene's own sheets
	/// and selection.
	/// </summary>
	public MusicalMatesTests() { Load(MusicalMatesScene.Name); }

	private static Transform UserCamera { get { return AppController.Instance.ArLayer.UserCamera.transform; } }

	// Turns the device so the reticle, the middle of the camera, rests on the target, and runs a frame for the raycaster to see it.
	private static void Point(Component target)
	{
		UserCamera.rotation = Quaternion.LookRotation(target.transform.position - UserCamera.position);
		StandIn.Frame();
	}

	private static void PointAtTheSky()
	{
		// Pitches the camera 60 degrees up so the reticle rests on nothing.
		UserCamera.rotation = Quaternion.Euler(-60f, 0f, 0f);
		StandIn.Frame();
	}

	/// <summary>
	/// The button is looked up on each use, so it is always the one in the currently loaded scene.
	/// </summary>
	private static StandardButton ActionButton { get { return Object.FindObjectOfType<MusicalMatesActionButton>().GetComponentInChildren<StandardButton>(); } }

	private static void Tap() { StandIn.Click(ActionButton.gameObject); }

	private static void TapOn(Component target)
	{
		Point(target);
		Tap();
	}

	private static T Find<T>(string name) where T : Component { return GameObject.Find(name).GetComponent<T>(); }

	/// <summary>
	/// Single throws unless exactly one cell has that grid, column and row.
	/// </summary>
	private static MusicalMatesMusicSheetCell Cell(int grid, int column, int row)
	{
		return Object.FindObjectsOfType<MusicalMatesMusicSheetCell>().Single(c => c.NotesGridIndex == grid && c.ColumnIndex == column && c.RowIndex == row);
	}

	/// <summary>
	/// Reads the grid at that index from the notes player's NoteGrids.
	/// </summary>
	private static MusicalMatesNotesGrid Grid(int index) { return Object.FindObjectOfType<MusicalMatesNotesPlayer>().NoteGrids[index]; }

	// The names of the given events, in the order they are raised.
	private static List<string> Record(params string[] events)
	{
		List<string> raised = new List<string>();
		foreach (GameEvent e in Resources.FindObjectsOfTypeAll<GameEvent>().Where(e => events.Contains(e.name)))
		{
			// Each named event found, including ones not placed in the scene, gets an action that
			// appends its name. A name that matches no event adds nothing, so the list stays short
			// and the equality checks fail.
			e.AddAction(UserCamera, sender => raised.Add(e.name));
		}
		return raised;
	}

	/// <summary>
	/// Reads the name of the sprite on the component's Image.
	/// </summary>
	private static string Sprite(Component image) { return image.GetComponent<Image>().sprite.name; }

	[Fact]
	public void PointingAtASheetOpensTheInstrumentMenuAndAClickSelectsTheInstrumentTheActionButtonShows()
	{
		StandardButton glass = Object.FindObjectOfType<MusicalMatesRadialMenu>().GetComponentsInChildren<StandardButton>(true).Single(b => b.name == "Glass");
		List<string> raised = Record("OnGlassSelected");
		Assert.False(glass.gameObject.activeSelf);

		// Resting on a cell of grid 1 opens the radial menu. The action button shows the Bass icon
		// on the edit mode background.
		Point(Cell(1, 4, 5));
		Assert.True(glass.gameObject.activeSelf);
		Assert.Equal("BassActionIcon", Sprite(ActionButton.transform.Find("Icon")));
		Assert.Equal("editModeActiveBackground", Sprite(ActionButton));

		// Clicking Glass raises its event once, makes it the menu's selection with its arrow
		// shown, and changes the action icon.
		StandIn.Click(glass.gameObject);
		Assert.Equal(new[] { "OnGlassSelected" }, raised);
		Assert.Same(glass, Object.FindObjectOfType<MusicalMatesRadialMenu>().Selected.StandardButton);
		Assert.True(glass.transform.Find("Arrow").gameObject.activeSelf);
		Assert.Equal("GlassActionIcon", Sprite(ActionButton.transform.Find("Icon")));
		// The tap writes Glass into grid 1 at column 4, row 5.
		Tap();
		Assert.Equal(MusicalMatesInstrumentTypes.Glass, Grid(1).GetNote(4, 5));

		// Resting on the Clear button for half a second closes the menu and shows the active icon
		// and background. Pointing at the sky shows the inactive ones.
		Point(Find<MusicalMates3DButton>("Clear"));
		StandIn.Run(0.5f);
		Assert.False(glass.gameObject.activeSelf);
		Assert.Equal("activeIcon", Sprite(ActionButton.transform.Find("Icon")));
		Assert.Equal("activeBackground", Sprite(ActionButton));
		PointAtTheSky();
		Assert.Equal("inactiveIcon", Sprite(ActionButton.transform.Find("Icon")));
		Assert.Equal("inactiveBackground", Sprite(ActionButton));
	}

	[Fact]
	public void ATapSetsOrClearsTheSelectedInstrumentsNoteWhichTheSheetShowsAndClearAndUndoWorkOnAllGrids()
	{
		MusicalMatesMusicSheetCell first = Cell(0, 2, 3), second = Cell(2, 15, 10);
		List<string> raised = Record("OnEditModeStart", "OnEditModeStop");

		Point(first);
		// Resting on a cell turns the reticle active, highlights the cell and raises
		// OnEditModeStart once.
		Assert.Equal("ReticleActive", Sprite(Object.FindObjectOfType<MusicalMatesReticleBehaviour>()));
		Assert.True(first.Highlighted);
		Assert.True(first.transform.Find("Highlight").GetComponent<Image>().enabled);
		Assert.Equal(new[] { "OnEditModeStart" }, raised);
		// A tap on an empty cell writes the selected Bass and colours the cell red.
		Tap();
		Assert.Equal(MusicalMatesInstrumentTypes.Bass, Grid(0).GetNote(2, 3));
		Assert.Equal(Color.red, first.GetComponent<Image>().color);

		// Moving to the second cell unhighlights the first. There a tap sets Bass, the next clears
		// it to None and grey, and the third sets it again.
		TapOn(second);
		Assert.False(first.transform.Find("Highlight").GetComponent<Image>().enabled);
		Tap();
		Assert.Equal(MusicalMatesInstrumentTypes.None, Grid(2).GetNote(15, 10));
		Assert.Equal(Color.gray, second.GetComponent<Image>().color);
		Tap();
		Assert.Equal(Color.red, second.GetComponent<Image>().color);

		// Leaving the sheet for Clear raises OnEditModeStop. Clear empties both cells, and every
		// grid serialises with no digit from 1 to 9.
		TapOn(Find<MusicalMates3DButton>("Clear"));
		Assert.Equal(new[] { "OnEditModeStart", "OnEditModeStop" }, raised);
		Assert.All(new[] { first, second }, c => Assert.Equal(MusicalMatesInstrumentTypes.None, c.Instrument));
		Assert.All(Enumerable.Range(0, MusicalMatesScene.Grids), g => Assert.DoesNotMatch("[1-9]", Grid(g).Serialize()));

		// Undo restores both notes. A second Undo removes only the last edit on the second cell,
		// so it is grey again while the first cell keeps Bass.
		TapOn(Find<MusicalMates3DButton>("Undo"));
		Assert.Equal(MusicalMatesInstrumentTypes.Bass, Grid(0).GetNote(2, 3));
		Assert.Equal(MusicalMatesInstrumentTypes.Bass, Grid(2).GetNote(15, 10));
		Tap();
		Assert.Equal(MusicalMatesInstrumentTypes.Bass, Grid(0).GetNote(2, 3));
		Assert.Equal(MusicalMatesInstrumentTypes.None, Grid(2).GetNote(15, 10));
		Assert.Equal(Color.gray, second.GetComponent<Image>().color);

		PointAtTheSky();
		Assert.Equal("ReticleInactive", Sprite(Object.FindObjectOfType<MusicalMatesReticleBehaviour>()));
	}

	[Fact]
	public void TheFileSlotsLoadAndSaveTheSheetsInThePrefsAndTheSaveAndUndoButtonsFollowWhatThereIsToSaveOrUndo()
	{
		MusicalMates3DButton save = Find<MusicalMates3DButton>("Save"), undo = Find<MusicalMates3DButton>("Undo");
		// At start neither Save nor Undo is interactable, and saving then writes no key for slot
		// 0.
		Assert.False(save.Interactable || undo.Interactable);
		TapOn(save);
		Assert.False(PlayerPrefs.HasKey("musicalmates:musicsheet_0"));
		TapOn(Cell(0, 0, 0));
		// A first note makes both buttons interactable. Saving writes a string starting with "1,"
		// and leaves only Undo active.
		Assert.True(save.Interactable && undo.Interactable);
		TapOn(save);
		Assert.StartsWith("1,", PlayerPrefs.GetString("musicalmates:musicsheet_0"));
		Assert.False(save.Interactable);
		Assert.True(undo.Interactable);

		// FileSlot2 is stored as index 1. Its sheets are empty, and both buttons go off.
		TapOn(Find<MusicalMates3DButton>("FileSlot2"));
		Assert.Equal(1, PlayerPrefs.GetInt("musicalmates:selectedfileslot"));
		Assert.Equal(MusicalMatesInstrumentTypes.None, Grid(0).GetNote(0, 0));
		Assert.False(save.Interactable || undo.Interactable);

		// With auto-save on, a note in grid 1 is written to slot 1 at once. Save stays off while
		// Undo turns on.
		StandIn.Set(Object.FindObjectOfType<MusicalMatesFileSlotsController>(), "_autoSaveEnabled", true);
		TapOn(Cell(1, 0, 0));
		Assert.Contains("|1,", PlayerPrefs.GetString("musicalmates:musicsheet_1"));
		Assert.False(save.Interactable);
		Assert.True(undo.Interactable);

		// Going back to FileSlot1 loads Bass in grid 0 and nothing in grid 1.
		TapOn(Find<MusicalMates3DButton>("FileSlot1"));
		Assert.Equal(MusicalMatesInstrumentTypes.Bass, Grid(0).GetNote(0, 0));
		Assert.Equal(MusicalMatesInstrumentTypes.None, Grid(1).GetNote(0, 0));
		// After a scene reload the note in grid 0 is still there, read back from the prefs.
		UnityEngine.SceneManagement.SceneManager.LoadScene(MusicalMatesScene.Name);
		StandIn.Frame();
		Assert.Equal(MusicalMatesInstrumentTypes.Bass, Grid(0).GetNote(0, 0));
	}

	private static string[] Played(string source) { return StandIn.PlayedClips(Find<AudioSource>(source)).Select(c => c.name).ToArray(); }

	[Fact]
	public void APerformancePlaysEachBeatsNotesOnTheirMusiciansInTheAccordMovesTheBarTicksAndTurnsTheAudienceUntilStopped()
	{
		// The first tap uses the default Bass at column 0, row 2. Piano is chosen from the menu
		// for column 9, row 4.
		TapOn(Cell(0, 0, 2));
		Point(Cell(0, 9, 4));
		StandIn.Click(Object.FindObjectOfType<MusicalMatesRadialMenu>().GetComponentsInChildren<StandardButton>().Single(b => b.name == "Piano").gameObject);
		Tap();
		MusicalMatesMetronome metronome = Object.FindObjectOfType<MusicalMatesMetronome>();
		Transform audience = GameObject.Find("RotatePivot").transform;
		Assert.False(metronome.IsPlaying);

		// Starting the performance sets up five musicians, and the metronome, off before, begins.
		TapOn(Find<MusicalMatesPerformanceStartButton>("Perform"));
		Assert.True(MusicalMatesMusiciansManager.Instance.MusiciansArePerforming);
		Assert.Equal(5, MusicalMatesMusiciansManager.Instance.Musicians.Count);
		// After 5.1 seconds each musician has played only its own note, the glass one nothing, and
		// the notes player three ticks.
		StandIn.Run(5.1f);
		Assert.Equal(new[] { "Bass C 2" }, Played("Bass Musician"));
		Assert.Equal(new[] { "Piano F 4" }, Played("Piano Musician"));
		Assert.Empty(Played("Glass Musician"));
		// Only the played cell's particles run, not those of the empty cell in the same row.
		Assert.Equal(new[] { "MetronomeTick", "MetronomeTick", "MetronomeTick" }, Played("NotesPlayer"));
		Assert.True(Cell(0, 0, 2).GetComponent<ParticleSystem>().isPlaying);
		Assert.False(Cell(0, 9, 2).GetComponent<ParticleSystem>().isPlaying);
		// Exactly one beat bar is active. It moves under the same parent as the sheet's cells,
		// here at x = -750.
		MusicalMatesBeatBar[] bars = Resources.FindObjectsOfTypeAll<MusicalMatesBeatBar>();
		Transform bar = bars.Single(b => b.gameObject.activeSelf).transform;
		Assert.Same(Cell(0, 0, 2).transform.parent.parent, bar.parent);
		Assert.Equal(-750f, bar.localPosition.x, 3);
		Assert.True(Quaternion.Angle(Quaternion.identity, audience.localRotation) < 0.1f);

		// Still resting on the start button, a tap stops the performance and the metronome.
		Tap();
		Assert.False(MusicalMatesMusiciansManager.Instance.MusiciansArePerforming);
		Assert.False(metronome.IsPlaying);
		// A second later no further bass note has played, and the audience has turned 180 degrees
		// about y.
		StandIn.Run(1f);
		Assert.Single(Played("Bass Musician"));
		Assert.True(Quaternion.Angle(Quaternion.Euler(0f, 180f, 0f), audience.localRotation) < 0.1f);
	}

	[Fact]
	public void TheHovered3DButtonIsHighlightedATapRaisesItsEventAndItsGroupKeepsOneSelected()
	{
		MusicalMates3DButton[] slots = { Find<MusicalMates3DButton>("FileSlot1"), Find<MusicalMates3DButton>("FileSlot2"), Find<MusicalMates3DButton>("FileSlot3") };
		CanvasGroup action = ActionButton.GetComponent<CanvasGroup>();
		List<string> raised = Record("OnSelectFileSlot3");
		// Of the three slots only the first is selected at start.
		Assert.Equal(new[] { true, false, false }, slots.Select(s => s.IsSelected));

		// The hovered slot is highlighted and scaled to 1.1, and the action button becomes
		// interactable.
		Point(slots[2]);
		Assert.True(slots[2].Highlighted);
		Assert.Equal(Vector3.one * 1.1f, slots[2].transform.localScale);
		Assert.True(action.interactable);
		// The tap raises OnSelectFileSlot3, moves the selection to the third slot, and sets its
		// alpha to 1 and the others' to 0.5.
		Tap();
		Assert.Equal(new[] { "OnSelectFileSlot3" }, raised);
		Assert.Equal(new[] { false, false, true }, slots.Select(s => s.IsSelected));
		Assert.Equal(1f, slots[2].GetComponent<Image>().color.a);
		Assert.Equal(0.5f, slots[0].GetComponent<Image>().color.a);

		// Hovering another slot returns the previous one to scale 1. Pointing at the sky clears
		// every highlight and disables the action button, so a tap there changes nothing.
		Point(slots[1]);
		Assert.False(slots[2].Highlighted);
		Assert.Equal(Vector3.one, slots[2].transform.localScale);
		Assert.True(slots[1].Highlighted);
		PointAtTheSky();
		Assert.False(slots[1].Highlighted);
		Assert.False(action.interactable);
		Tap();
		Assert.Equal(new[] { false, false, true }, slots.Select(s => s.IsSelected));
	}

	[Fact]
	public void TheTuningPanelsButtonsSetTheSheetsScaleHeightAngleAndDistance()
	{
		// The panel first shows a scale of 01.00.
		Assert.Contains("scale: 01.00", StandIn.GuiText);
		Transform sheet = GameObject.Find("MusicSheet 1").transform, stand = sheet.GetChild(0);

		// Four "+" clicks are made, and the checks come after two frames.
		for (int i = 0; i < 4; i++) StandIn.ClickGUIButton("+");
		StandIn.Frame();
		StandIn.Frame();

		// The four labels must read as listed. The sheet's scale and z position and the stand's z
		// angle and y scale must follow them.
		Assert.Equal(new[] { "scale: 01.05", "height: 01.25", "angle: 26", "distance: 02.60" }, StandIn.GuiText.Where(t => t.Contains(":")));
		Assert.Equal(1.05f, sheet.localScale.x, 4);
		Assert.Equal(2.6f, sheet.localPosition.z, 4);
		Assert.Equal(26f, stand.localEulerAngles.z, 3);
		Assert.Equal(1.25f, stand.localScale.y, 4);
	}
}
