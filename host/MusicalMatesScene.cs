// Builds the MusicalMates scene in code as its scene file would: the music sheets with their grids and cells, the notes player
// and metronome, the 3D buttons and their controllers, the radial menu and action button, the file slots, the audience and the musicians.
using MusicalMates;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Build wires the whole scene in one pass, handing each component its serialized fields as name
/// and value pairs through Kit.Add and Kit.Set, so the same event assets link the objects that
/// raise them with those that listen. Objects other components need, such as the notes player,
/// reticle, radial menu, action button and raycaster, are created before the components that take
/// them. Grids, Columns and Rows size both the notes grids and the sheet cells, and Rows and
/// Accords also set how many clips each musician gets.
/// </summary>
public static class MusicalMatesScene
{
	public const string Name = "MusicalMates";
	/// <summary>
	/// Each sheet holds Columns by Rows cells, 16 × 11 = 176, so the three sheets hold 528; Rows is
	/// also the number of clips per accord for each musician.
	/// </summary>
	public const int Grids = 3, Columns = 16, Rows = 11;
	/// <summary>
	/// Each musician gets one MusicalMatesAccordNotes per entry, in this order, and the player
	/// takes the same array.
	/// </summary>
	public static readonly MusicalMatesAccordTypes[] Accords = { MusicalMatesAccordTypes.C, MusicalMatesAccordTypes.Am, MusicalMatesAccordTypes.F, MusicalMatesAccordTypes.G };
	/// <summary>
	/// Side of one cell in canvas units; at the canvas scale of 0.001 a 100-unit cell is 0.1 world
	/// units, so a sheet is 1.6 by 1.1.
	/// </summary>
	private const float Cell = 100f;

	public static void Build()
	{
		// The user camera of the AR layer the app binds, as in the island.
		LooseInstanceARLayer arInstance = Kit.Asset<LooseInstanceARLayer>("ARLayer Instance");
		ARLayer arLayer = Kit.ARLayer();
		Kit.AppController(arInstance, arLayer);

		GameEvent reticleTap = Kit.Asset<GameEvent>("OnReticleTap"), editCell = Kit.Asset<GameEvent>("OnEditCell");
		GameEvent editStart = Kit.Asset<GameEvent>("OnEditModeStart"), editStop = Kit.Asset<GameEvent>("OnEditModeStop");
		GameEvent clear = Kit.Asset<GameEvent>("OnSheetClear"), undo = Kit.Asset<GameEvent>("OnSheetUndo"), save = Kit.Asset<GameEvent>("OnSaveFileSlot");
		GameEvent performanceStart = Kit.Asset<GameEvent>("OnPerformanceStart"), performanceStop = Kit.Asset<GameEvent>("OnPerformanceStop");
		string[] instruments = { "Bass", "Glass", "Piano", "Saxophone", "Xylophone" };
		GameEvent[] instrumentSelected = new GameEvent[instruments.Length];
		// Asset names are built from the instrument names, such as "OnPianoSelected", so
		// instrumentSelected shares its indexes with instruments; the notes grid controller later
		// takes them in that order, Bass first.
		for (int i = 0; i < instruments.Length; i++) instrumentSelected[i] = Kit.Asset<GameEvent>("On" + instruments[i] + "Selected");
		GameEvent[] selectFileSlot = new GameEvent[3];
		// Slots are numbered from 1, "OnSelectFileSlot1" to "OnSelectFileSlot3", and this array's
		// length also sets how many file slot buttons are built.
		for (int i = 0; i < selectFileSlot.Length; i++) selectFileSlot[i] = Kit.Asset<GameEvent>("OnSelectFileSlot" + (i + 1));

		// The notes player: a metronome and one notes grid per sheet, four beats to each accord.
		GameObject music = Kit.Go("NotesPlayer", null, typeof(AudioSource));
		MusicalMatesMetronome metronome = Kit.Add<MusicalMatesMetronome>(music, "_beatsPerMinute", 120);
		MusicalMatesNotesGrid[] grids = new MusicalMatesNotesGrid[Grids];
		for (int i = 0; i < Grids; i++)
		{
			grids[i] = Kit.Add<MusicalMatesNotesGrid>(Kit.Go("NotesGrid " + i, music.transform));
			// Each grid is sized before the array goes to the player.
			grids[i].Initialize(Columns, Rows);
		}
		MusicalMatesNotesPlayer player = Kit.Add<MusicalMatesNotesPlayer>(music, "_metronome", metronome, "_noteGrids", grids, "_beatsPerAccord", 4, "_accords", Accords);
		// The background beat plays through the AudioSource that was added along with the
		// NotesPlayer object.
		Kit.Add<MusicalMatesBackgroundBeat>(music, "_notesPlayer", player, "_audioSource", music.GetComponent<AudioSource>(),
			"_metronomeTick", Clip("MetronomeTick"), "_metronomeEveryNBeat", 4);
		// This one active state, driven by the start and stop events, is shared by the sheets, the
		// audience and the musicians.
		ActiveStateGameEvent performance = Kit.Add<ActiveStateGameEvent>(Kit.Go("PerformanceActiveState"),
			"_onSetActive", performanceStart, "_onSetInactive", performanceStop);

		// The sheets stand around the player, the tuning panel's default scale, height, angle and distance.
		MusicalMatesMusicSheetCellSettings settings = Kit.Asset<MusicalMatesMusicSheetCellSettings>("SheetCellSettings");
		Color[] colors = { Color.gray, Color.red, Color.cyan, Color.yellow, Color.magenta, Color.green };
		for (int i = 0; i < colors.Length; i++)
		{
			// The field name comes from the enum value's name at index i; the glow halves every
			// channel, alpha included, so red (1, 0, 0, 1) glows as (0.5, 0, 0, 0.5).
			Kit.Set(settings, ((MusicalMatesInstrumentTypes)i).ToString(), new MusicalMatesMusicSheetCellSettings.InstrumentSettings { Color = colors[i], Glow = colors[i] * 0.5f });
		}
		GameObject sheets = Kit.Go("MusicSheets");
		Kit.Add<MusicalMatesMusicSheetTestGUI>(sheets).musicSheets = sheets.transform;
		// The sheet index is also the index of the notes grid it shows.
		for (int i = 0; i < Grids; i++) BuildSheet(i, sheets.transform, player, settings, performance);

		// The screen UI: the reticle, the radial menu of instruments and the action button the player taps.
		GameObject ui = IslandScene.BuildCanvas("UI");
		MusicalMatesReticleBehaviour reticle = Kit.Add<MusicalMatesReticleBehaviour>(Kit.UI("Reticle", ui.transform, typeof(Image)),
			"_reticleActive", Kit.Sprite("ReticleActive"), "_reticleInactive", Kit.Sprite("ReticleInactive"));
		// Set after the add, since the Image is the one created with the reticle object.
		Kit.Set(reticle, "_reticle", reticle.GetComponent<Image>());
		StandardButton prefab = IslandScene.StandardButtonPrefab();
		GameObject menu = Kit.UI("RadialMenu", ui.transform);
		MusicalMatesRadialMenu radialMenu = Kit.Add<MusicalMatesRadialMenu>(menu);
		MusicalMateInstrumentButtonLink[] links = new MusicalMateInstrumentButtonLink[instruments.Length];
		RectTransform[] fanButtons = new RectTransform[instruments.Length];
		for (int i = 0; i < instruments.Length; i++)
		{
			// Each instrument button is a copy of the standard prefab under the menu, told which
			// radial menu it belongs to.
			StandardButton button = Kit.Set(Object.Instantiate(prefab, menu.transform), "_radialMenu", radialMenu);
			button.name = instruments[i];
			fanButtons[i] = (RectTransform)button.transform;
			// The background colour is colors[i + 1], the same offset the musicians use below when
			// they cast i + 1 to the instrument type.
			links[i] = new MusicalMateInstrumentButtonLink
			{
				Icon = Kit.Sprite(instruments[i] + "Icon"), Background = Kit.Sprite(instruments[i] + "Background"), BackgroundColor = colors[i + 1],
				ActionIconActive = Kit.Sprite(instruments[i] + "ActionIcon"), GameEvent = instrumentSelected[i], StandardButton = button
			};
		}
		// The fan buttons and the links share their indexes with instruments; the hidden position
		// is the menu's origin.
		Kit.Set(radialMenu, "_buttonFan", Kit.Add<ButtonFan>(menu, "_buttonHiddenPosition", Vector2.zero, "_buttons", fanButtons), "_buttonLinks", links);
		GameObject actionObject = Kit.UI("ActionButton", ui.transform);
		// One tap on the action button raises both the reticle tap and the edit cell events.
		StandardButton action = Kit.Set(Object.Instantiate(prefab, actionObject.transform), "_gameEventCallbacks", new[] { reticleTap, editCell });
		MusicalMatesActionButton actionButton = Kit.Add<MusicalMatesActionButton>(actionObject, "_editModeStart", editStart, "_editModeStop", editStop,
			"_actionButton", action, "_radialMenu", radialMenu);
		foreach (string sprite in new[] { "_activeIcon", "_inactiveIcon", "_activeBackground", "_inactiveBackground",
			"_editModeActiveIcon", "_editModeInactiveIcon", "_editModeActiveBackground", "_editModeInactiveBackground" })
		{
			// Each sprite is loaded by its field name without the leading underscore, so
			// "_activeIcon" loads "activeIcon".
			Kit.Set(actionButton, sprite, Kit.Sprite(sprite.Substring(1)));
		}

		// The controllers the raycaster hands what the reticle points at.
		GameObject controllers = Kit.Go("Controllers");
		// The raycaster reads the reticle, and both the note selection and the 3D buttons
		// controllers take this one raycaster.
		MusicalMatesInteractablesRaycaster raycaster = Kit.Add<MusicalMatesInteractablesRaycaster>(controllers, "_reticle", reticle);
		MusicalMatesNoteSelectionController selection = Kit.Add<MusicalMatesNoteSelectionController>(Kit.Go("NoteSelection", controllers.transform),
			"_raycaster", raycaster, "_actionButton", actionButton, "_editModeStart", editStart, "_editModeStop", editStop);
		// Bass is the instrument selected at the start.
		Kit.Add<MusicalMatesNotesGridController>(Kit.Go("NotesGridController", controllers.transform), "_notesPlayer", player,
			"_noteSelectionController", selection, "_selectedInstrument", MusicalMatesInstrumentTypes.Bass, "_onEditCellAction", editCell,
			"_onBassSelectedAction", instrumentSelected[0], "_onGlassSelectedAction", instrumentSelected[1], "_onPianoSelectedAction", instrumentSelected[2],
			"_onSaxophoneSelectedAction", instrumentSelected[3], "_onXylophoneSelectedAction", instrumentSelected[4],
			"_onSheetClearAction", clear, "_onSheetUndoAction", undo);
		Kit.Add<MusicalMates3DButtonsController>(Kit.Go("3DButtonsController", controllers.transform), "_raycaster", raycaster,
			"_actionButton", actionButton, "_reticleTapAction", reticleTap);

		// The 3D buttons in a row below the middle sheet; the file slots keep one selected.
		GameObject buttons = Kit.Go("3DButtons", null, typeof(RectTransform), typeof(Canvas));
		buttons.GetComponent<Canvas>().renderMode = RenderMode.WorldSpace;
		// The button row stands 2 units ahead and 0.85 below the origin; at the 0.001 scale a
		// 150-unit button is 0.15 units wide.
		buttons.transform.position = new Vector3(0f, -0.85f, 2f);
		buttons.transform.localScale = Vector3.one * 0.001f;
		MusicalMates3DButtonGroup group = Kit.Add<MusicalMates3DButtonGroup>(Kit.UI("FileSlotButtons", buttons.transform));
		MusicalMates3DButton[] slots = new MusicalMates3DButton[selectFileSlot.Length];
		for (int i = 0; i < slots.Length; i++)
		{
			// The slots sit at x = 150, 350 and 550 under the group object, to the right of Clear
			// (-650), Undo (-450) and Save (-250), with Perform at 750.
			slots[i] = Button3D<MusicalMates3DButton>("FileSlot" + (i + 1), group.transform, 150f + 200f * i, selectFileSlot[i], "_group", group);
		}
		MusicalMates3DButton clearButton = Button3D<MusicalMates3DButton>("Clear", buttons.transform, -650f, clear);
		MusicalMates3DButton undoButton = Button3D<MusicalMates3DButton>("Undo", buttons.transform, -450f, undo);
		MusicalMates3DButton saveButton = Button3D<MusicalMates3DButton>("Save", buttons.transform, -250f, save);
		// Perform raises no activate event; its start and stop events come through its own fields.
		Button3D<MusicalMatesPerformanceStartButton>("Perform", buttons.transform, 750f, null,
			"_performanceStartAction", performanceStart, "_performanceStopAction", performanceStop);

		// The file slots, saved in the prefs; the button states come first on their object, to hear a grid change before the autosave.
		GameObject fileSlots = Kit.Go("FileSlots");
		MusicalMates3DButtonStatesController states = Kit.Add<MusicalMates3DButtonStatesController>(fileSlots);
		MusicalMatesFileSlotsController fileSlotsController = Kit.Add<MusicalMatesFileSlotsController>(fileSlots, "_notesPlayer", player,
			"_saveFileSlotAction", save, "_selectFileSlotActions", selectFileSlot);
		// Set only now, because the states need the controller and the buttons made above.
		Kit.Set(states, "_fileSlotsController", fileSlotsController, "_clearButton", clearButton, "_saveButton", saveButton, "_undoButton", undoButton,
			"_fileSlotButtons", slots);

		// The audience faces away from the stage until the performance starts.
		GameObject audience = Kit.Go("Audience");
		audience.transform.position = new Vector3(0f, -1.5f, 4f);
		Transform pivot = Kit.Go("RotatePivot", audience.transform).transform;
		// The 180° turn of the pivot makes the audience face away at the start.
		pivot.localRotation = Quaternion.Euler(0f, 180f, 0f);
		Kit.Add<MusicalMatesAudience>(audience, "_rotatePivot", pivot, "_performanceActiveState", performance);

		// The musicians, one for each instrument, with a clip for each row of each accord.
		GameObject stage = Kit.Go("Musicians");
		stage.transform.position = new Vector3(0f, -1.5f, 6f);
		Kit.Add<MusicalMatesMusiciansManager>(stage, "_performanceActiveState", performance, "_notesPlayer", player);
		for (int i = 0; i < instruments.Length; i++)
		{
			// Instrument types start at 1, so the enum's value 0, which the cell colours include,
			// gets no musician.
			MusicalMatesInstrumentTypes type = (MusicalMatesInstrumentTypes)(i + 1);
			GameObject musician = Kit.Go(type + " Musician", stage.transform, typeof(AudioSource));
			MusicalMatesAccordNotes[] accordNotes = new MusicalMatesAccordNotes[Accords.Length];
			for (int a = 0; a < Accords.Length; a++)
			{
				AudioClip[] clips = new AudioClip[Rows];
				// Each name is the type's name, the accord and the row, so accord Am row 3 gives
				// the type's name followed by " Am 3"; each clip is a silent placeholder from
				// Clip.
				for (int row = 0; row < Rows; row++) clips[row] = Clip(type + " " + Accords[a] + " " + row);
				// Each accord's notes sit on a child named after the accord.
				accordNotes[a] = Kit.Add<MusicalMatesAccordNotes>(Kit.Go(Accords[a].ToString(), musician.transform), "_accord", Accords[a], "_audioClips", clips);
			}
			MusicalMatesInstrument instrument = Kit.Add<MusicalMatesInstrument>(musician, "_instrument", type, "_accordNotes", accordNotes);
			// The musician plays through its own AudioSource and follows the shared notes player.
			Kit.Add<MusicalMatesMusician>(musician, "_notesPlayer", player, "_instrument", instrument, "_audioSource", musician.GetComponent<AudioSource>());
		}
	}

	// A sheet on its stand: the pivot turns it to its place around the player, the stand leans it back, the world-space canvas holds
	// the background, the cells (column by column, row 0 at the top) and the beat bar.
	private static void BuildSheet(int index, Transform sheets, MusicalMatesNotesPlayer player, MusicalMatesMusicSheetCellSettings settings, ActiveStateBase performance)
	{
		Transform pivot = Kit.Go("MusicSheet " + index, sheets).transform;
		// Index 0, 1 and 2 turn to -130°, -90° and -50°, so the sheets fan out 40° apart with the
		// middle one at -90°.
		pivot.localRotation = Quaternion.Euler(0f, -90f + 40f * (index - 1), 0f);
		// pivot.right is in world space; with MusicSheets unrotated, the -90° turn makes it (0, 0,
		// 1), putting the middle sheet 2.5 units straight ahead.
		pivot.localPosition = pivot.right * 2.5f;
		Transform stand = Kit.Go("Stand", pivot).transform;
		// The stand leans the sheet 25° about its z axis.
		stand.localEulerAngles = new Vector3(0f, 0f, 25f);
		GameObject canvas = Kit.UI("Canvas", stand, typeof(Canvas));
		canvas.GetComponent<Canvas>().renderMode = RenderMode.WorldSpace;
		RectTransform rect = (RectTransform)canvas.transform;
		rect.localRotation = Quaternion.Euler(0f, 90f, 0f);
		rect.localScale = Vector3.one * 0.001f;
		// The canvas is 1600 by 1100 units, exactly Columns by Rows cells.
		rect.sizeDelta = new Vector2(Columns * Cell, Rows * Cell);

		GameObject background = Kit.UI("Background", rect, typeof(Image), typeof(BoxCollider), typeof(MusicalMatesMusicSheetBackground));
		// The background sits 20 units behind the cells along the canvas z axis; its collider
		// spans the whole sheet and is 10 deep.
		background.transform.localPosition = new Vector3(0f, 0f, 20f);
		background.GetComponent<BoxCollider>().size = new Vector3(Columns * Cell, Rows * Cell, 10f);
		Transform cells = Kit.UI("Cells", rect).transform;
		for (int column = 0; column < Columns; column++)
		{
			for (int row = 0; row < Rows; row++)
			{
				GameObject cell = Kit.UI("Cell " + column + "," + row, cells, typeof(Image), typeof(BoxCollider), typeof(ParticleSystem));
				// Cells are centred on the canvas: column 0 at x = -750 and column 15 at +750, row
				// 0 at y = +500 and row 10 at -500.
				cell.transform.localPosition = new Vector3((column - (Columns - 1) * 0.5f) * Cell, ((Rows - 1) * 0.5f - row) * Cell, 0f);
				((RectTransform)cell.transform).sizeDelta = Vector2.one * (Cell - 10f);
				// Cells are 90 units square, leaving a 10-unit gap between neighbours, and the
				// collider matches the image.
				cell.GetComponent<BoxCollider>().size = new Vector3(Cell - 10f, Cell - 10f, 10f);
				ParticleSystem.MainModule particles = cell.GetComponent<ParticleSystem>().main;
				particles.playOnAwake = false;
				particles.loop = false;
				// The particles play only when triggered, and once, for half a second.
				particles.duration = 0.5f;
				Kit.Add<MusicalMatesMusicSheetCell>(cell, "_image", cell.GetComponent<Image>(), "_settings", settings,
					"_highLight", Kit.UI("Highlight", cell.transform, typeof(Image)).GetComponent<Image>(), "_glow", Kit.UI("Glow", cell.transform, typeof(Image)).GetComponent<Image>());
				Kit.Add<MusicalMatesMusicSheetCellEffects>(cell, "_particles", cell.GetComponent<ParticleSystem>());
			}
		}
		GameObject beatBar = Kit.UI("BeatBar", rect, typeof(Image));
		((RectTransform)beatBar.transform).sizeDelta = new Vector2(Cell, Rows * Cell);
		Kit.Add<MusicalMatesBeatBar>(beatBar, "_notesPlayer", player, "_notesGridIndex", index);
		// The cells were created column by column, so the cell for column 2 and row 3 is the 26th
		// one created (2 × 11 + 3 = 25, counting from 0).
		Kit.Add<MusicalMatesMusicSheet>(canvas, "_notesPlayer", player, "_notesGridIndex", index, "_cellsContainer", cells, "_performanceActiveState", performance);
	}

	private static T Button3D<T>(string name, Transform parent, float x, GameEvent activate, params object[] fields) where T : MusicalMates3DButton
	{
		GameObject go = Kit.UI(name, parent, typeof(Image), typeof(BoxCollider));
		go.transform.localPosition = new Vector3(x, 0f, 0f);
		((RectTransform)go.transform).sizeDelta = Vector2.one * 150f;
		go.GetComponent<BoxCollider>().size = new Vector3(150f, 150f, 10f);
		// Kit.Add sets the activate event, then Kit.Set applies any extra name and value pairs the
		// caller passes.
		return Kit.Set(Kit.Add<T>(go, "_activateEvent", activate), fields);
	}

	// Blank placeholder sound: a tenth of a second of silence.
	private static AudioClip Clip(string name)
	{
		return AudioClip.Create(name, 4410, 1, 44100, false);
	}
}
