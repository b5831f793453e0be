// The host's part: loads the game's scene, then runs one frame a typed command (see README.md) and prints
// the board, the needle, the volume, the main camera's rect and what OnGUI drew in the last frame.
using System;
using System.Globalization;
using System.Threading;
using UnityEngine;

// Parsing and printing go through the invariant culture, so "1.5" reads as one and a half and
// numbers print with a dot on any machine.
Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
Scene.Load();
// The first frame runs every Start and one OnGUI pass, so the first printout already shows what
// was drawn.
Engine.Frame();
Print();
string line;
while (!Engine.HasQuit && (line = Console.ReadLine()) != null)
{
	string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
	if (w.Length == 0)
		continue;
	switch (w[0])
	{
		case "click" when w.Length == 3:
			// The click waits in the engine until the following frame's GUI buttons test it, so a
			// frame must run right after it.
			Engine.Click(float.Parse(w[1]), float.Parse(w[2]));
			Engine.Frame();
			break;
		case "piece" when w.Length == 3:
			Scene.Press(Scene.Piece(int.Parse(w[1]), int.Parse(w[2])));
			break;
		case "selector" when w.Length == 2:
			Scene.Press(Scene.Selector(int.Parse(w[1])));
			break;
		case "knob" when w.Length >= 2:
			Input.shift = w.Length > 2 && w[2] == "shift";
			float x0 = Input.mousePosition.x;
			Engine.Press(Scene.Find<VolumeKnobController>()?.gameObject);
			Engine.Frame();
			for (int k = 1; k <= 10; k++)
			{
				// Integer division spreads the drag over ten frames: with DX 15 the offsets from
				// x0 run 1, 3, 4, 6, 7, 9, 10, 12, 13, 15.
				Input.mousePosition = new Vector3(x0 + int.Parse(w[1]) * k / 10, Input.mousePosition.y, 0);
				Engine.Frame();
			}
			Engine.Release();
			Engine.Frame();
			// Shift is cleared so that later commands run without it.
			Input.shift = false;
			break;
		case "size" when w.Length == 3:
			Screen.width = int.Parse(w[1]);
			Screen.height = int.Parse(w[2]);
			Engine.Frame();
			break;
		case "wait" when w.Length == 2:
			Scene.Wait(float.Parse(w[1]));
			break;
		default:
			Console.WriteLine("commands: click X Y | piece I J | selector N | knob DX [shift] | size W H | wait S");
			// Continue skips the printout for an unknown command or a wrong number of words.
			continue;
	}
	Print();
}

static void Print()
{
	Console.WriteLine($"-- time {Time.time:0.00}");
	Console.WriteLine(Scene.Board());
	var needle = Scene.Find<StatusPointerMotor>();
	Console.WriteLine($"needle {(needle ? needle.transform.eulerAngles.z.ToString("0.#") : "-")}  volume {AudioListener.volume:0.###}"
		+ $"  camera {Scene.Find<ScreenManagerCamera>().GetComponent<Camera>().rect}");
	foreach (string drawn in Engine.Drawn)
		Console.WriteLine("  " + drawn);
}
