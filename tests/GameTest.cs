using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts the program anew: a clean scene and PlayerPrefs, then 0.1 s of frames as example/ runs them.
public abstract class GameTest
{
	protected const string Checkerboard = "oxoxox\nxoxoxo\noxoxox\nxoxoxo\noxoxox\nxoxoxo";
	// After the first move, on the piece in the bottom left corner.
	protected const string AfterMove = "xxoxox\nooxoxo\nxxoxox\nooxoxo\nxxoxox\n.xoxox";

	protected GameTest() : this("UsetSetPlayer1=0") { }

	protected GameTest(params string[] prefs)
	{
		Engine.Clear();
		File.WriteAllLines(PlayerPrefs.File, prefs);
		// The page index is static and outlives each test instance, so a help page turned in one
		// test would carry into the next.
		typeof(HelpDisplay).GetField("itsCurrentPage", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, 0);
		Start();
	}

	protected static void Start()
	{
		Scene.Load();
		Engine.Frame();
		Scene.Wait(0.1f);
	}

	protected static void Click(float x, float y)
	{
		Engine.Click(x, y);
		Engine.Frame();
	}

	/// <summary>
	/// Prefix match, so a check may leave out the position and size that follow.
	/// </summary>
	protected static bool Drew(string what) => Engine.Drawn.Any(d => d.StartsWith(what));

	protected static float Needle => Scene.Find<StatusPointerMotor>().transform.eulerAngles.z;

	// Leaves only the given pieces on the board: 'o' direction 0, 'x' direction 1.
	protected static void Setup(params (int i, int j, char piece)[] pieces)
	{
		// k walks all 36 places; k = 7 is piece (1, 1).
		for (int k = 0; k < 36; k++)
			Scene.Piece(k % 6, k / 6).HidePiece();
		foreach (var (i, j, piece) in pieces)
			Scene.Piece(i, j).ShowPiece(piece == 'o');
	}
}
