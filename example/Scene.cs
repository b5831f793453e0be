// The host's part: builds the scene and the prefabs that Unity would load for the game, and loads the scene.
using System;
using System.IO;
using System.Linq;
using UnityEngine;

public static class Scene
{
	/// <summary>
	/// Kept after Load so that Piece, and through it Board, can find the pieces among its children.
	/// </summary>
	public static GameMasterController Game;

	public static GameMasterController Load()
	{
		// Version.txt and the Help*.txt files are read from this folder beside the built program.
		string assets = Path.Combine(AppContext.BaseDirectory, "Assets");

		var screenCamera = new GameObject("Screen Camera");
		screenCamera.AddComponent<Camera>();
		var screenManager = screenCamera.AddComponent<ScreenManager>();
		screenManager.itsStandardWidth = 800;
		screenManager.itsStandardHeight = 600;

		var mainCamera = new GameObject("Main Camera");
		mainCamera.AddComponent<Camera>();
		mainCamera.AddComponent<ScreenManagerCamera>();

		var master = new GameObject("GameMaster");
		// Named gives each texture and style field of the controller a named object, so its GUI
		// calls show up under those names in Engine.Drawn.
		Game = Named(master.AddComponent<GameMasterController>());
		master.AddComponent<AudioSource>();
		master.AddComponent<ScreenManagerGui>();
		Game.itsVersionText = new TextAsset(File.ReadAllText(Path.Combine(assets, "Version.txt")).Trim());

		// The piece, pointer, knob, selector and AI objects are never passed to Engine.Load nor
		// made children of the master, so they stay out of the scene: no Awake, no Update, and
		// FindObjectsOfType does not see them; only a copy made with Instantiate is loaded.
		var piece = new GameObject("GamePiece");
		piece.AddComponent<GamePieceMotor>();
		piece.AddComponent<AudioSource>();
		piece.AddComponent<ParticleSystem>();
		piece.AddComponent<Collider>();
		piece.AddComponent<Renderer>();
		Game.itsGamePiece = piece;

		var pointer = new GameObject("StatusPointer");
		Named(pointer.AddComponent<StatusPointerMotor>());
		pointer.AddComponent<Renderer>();
		pointer.AddComponent<AudioSource>();
		pointer.AddComponent<ScreenManagerGui>();
		Game.itsStatusPointer = pointer;

		var knob = new GameObject("VolumeKnob");
		Named(knob.AddComponent<VolumeKnobController>());
		knob.AddComponent<Collider>();
		var volume = knob.AddComponent<AudioVolumeManager>();
		volume.itsPrefsKey = "VolumeKnob";
		volume.itsDefaultPosition = 800;
		knob.AddComponent<LoopAudio>();
		knob.AddComponent<AudioSource>();
		knob.AddComponent<ScreenManagerGui>();
		var shaft = new GameObject("KnobShaft");
		// Setting parent keeps the world position, and every part here stays at the origin.
		shaft.transform.parent = knob.transform;
		var outer = new GameObject("Outer");
		outer.AddComponent<Renderer>();
		outer.transform.parent = shaft.transform;
		var inner = new GameObject("Inner");
		inner.AddComponent<Renderer>();
		inner.transform.parent = knob.transform;
		Game.itsVolumeKnob = knob;

		var selector = new GameObject("AiSelector");
		selector.AddComponent<AiSelectorController>();
		selector.AddComponent<Renderer>();
		selector.AddComponent<Collider>();
		Game.itsAiSelector = selector;

		Game.itsAiPlayer = new[] { new GameObject("AiPlayer"), new GameObject("AiPlayer1"), new GameObject("AiPlayer2"), new GameObject("AiPlayer3") };
		Game.itsAiPlayer[0].AddComponent<AiPlayer>();
		Game.itsAiPlayer[1].AddComponent<AiPlayer1>();
		Game.itsAiPlayer[2].AddComponent<AiPlayer2>();
		Game.itsAiPlayer[3].AddComponent<AiPlayer3>();

		var help = new GameObject("GameHelp");
		var helpDisplay = Named(help.AddComponent<HelpDisplay>());
		// Directory.GetFiles gives no set order, so the names are sorted as strings: Help10.txt
		// would come before Help2.txt.
		helpDisplay.itsHelpTexts = Directory.GetFiles(assets, "Help*.txt").OrderBy(f => f)
			.Select(f => new TextAsset(File.ReadAllText(f).TrimEnd())).ToArray();
		help.AddComponent<ScreenManagerGui>();
		Game.itsGameHelp = help;

		// Awake runs in this order: both cameras' components before the master's.
		Engine.Load(screenCamera);
		Engine.Load(mainCamera);
		Engine.Load(master);
		return Game;
	}

	// Textures are blank placeholders and GUIStyles plain ones, each named after its field.
	static T Named<T>(T component)
	{
		// GetFields sees only public fields of T as inferred at the call; a field of any other
		// type is left alone.
		foreach (var field in typeof(T).GetFields())
			if (field.FieldType == typeof(Texture2D))
				field.SetValue(component, new Texture2D { name = field.Name });
			else if (field.FieldType == typeof(GUIStyle))
				field.SetValue(component, new GUIStyle { name = field.Name });
		return component;
	}

	// The piece in column i (0 left) and row j (0 bottom).
	public static GamePieceMotor Piece(int i, int j) =>
		Game.transform.Find($"GamePiece_{i:D2}_{j:D2}").GetComponent<GamePieceMotor>();

	// Six rows, top row first: o a piece of direction 0, x direction 1, . none.
	public static string Board() => string.Join("\n", Enumerable.Range(0, 6).Reverse().Select(j =>
		string.Concat(Enumerable.Range(0, 6).Select(i => ".ox"[Piece(i, j).GetDirection() + 1]))));

	// Selector 0 is the bottom one (turn 0), 1 the top one.
	public static AiSelectorController Selector(int n) =>
		UnityEngine.Object.FindObjectsOfType<AiSelectorController>().OrderBy(s => s.transform.position.y).ElementAtOrDefault(n);

	/// <summary>
	/// Returns the first match among loaded objects' components in load order, or null; prefabs
	/// that were never loaded are not found.
	/// </summary>
	public static T Find<T>() where T : UnityEngine.Object => UnityEngine.Object.FindObjectsOfType<T>().FirstOrDefault();

	// Mouse down and up on an object in one frame.
	public static void Press(Component target)
	{
		// A null target, or one whose Collider is missing or disabled, gets neither OnMouseDown
		// nor OnMouseUp; otherwise the frame sends both, down first.
		Engine.Press(target?.gameObject);
		Engine.Release();
		Engine.Frame();
	}

	public static void Wait(float seconds)
	{
		// The seconds become whole frames of Engine.Step: one second is 50 frames. The loop stops
		// early once Application.Quit has run.
		for (int n = Mathf.RoundToInt(seconds / Engine.Step); n > 0 && !Engine.HasQuit; n--)
			Engine.Frame();
	}
}
