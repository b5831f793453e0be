// A plain stand-in for the Unity engine's frame loop, GUI and state, not the engine. The static class Engine is
// the host side: it loads objects into the scene, runs frames, queues a click or a press, keeps what OnGUI drew
// and clears the scene. Time advances a fixed step a frame, so that runs repeat.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Time
	{
		static readonly Stopwatch itsClock = Stopwatch.StartNew();
		public static float time { get; internal set; }
		public static float deltaTime => Engine.Step;
		public static float realtimeSinceStartup => (float) itsClock.Elapsed.TotalSeconds;
	}

	public static class Input
	{
		// Set by the host: the mouse (origin bottom left) and whether a shift key is held.
		public static Vector3 mousePosition;
		public static bool shift;
		public static bool GetKey(string name) => shift && (name == "left shift" || name == "right shift");
	}

	public static class Screen
	{
		// Set by the host: the window's size in pixels.
		public static int width = 800, height = 600;
	}

	public static class Application
	{
		public static bool isEditor => false;
		public static void Quit() => Engine.HasQuit = true;
	}

	public static class PlayerPrefs
	{
		// Kept in a plain text file in the working folder, a "key=value" a line.
		public const string File = "PlayerPrefs.txt";

		static Dictionary<string, string> Read() => System.IO.File.Exists(File)
			? System.IO.File.ReadAllLines(File).Select(l => l.Split('=', 2)).Where(p => p.Length == 2).ToDictionary(p => p[0], p => p[1])
			: new Dictionary<string, string>();

		public static int GetInt(string key, int defaultValue) => Read().TryGetValue(key, out var v) && int.TryParse(v, out int i) ? i : defaultValue;

		public static void SetInt(string key, int value)
		{
			var prefs = Read();
			prefs[key] = value.ToString();
			System.IO.File.WriteAllLines(File, prefs.Select(p => p.Key + "=" + p.Value));
		}
	}

	public static class GUI
	{
		public static Matrix4x4 matrix = Matrix4x4.identity;

		public static void DrawTexture(Rect position, Texture2D image) => Draw("texture", image?.name, null, position);
		public static void Label(Rect position, string text, GUIStyle style) => Draw("label", style?.name, text, position);
		public static void Label(Rect position, Texture2D image) => Draw("label", image?.name, null, position);

		public static bool Button(Rect position, string text, GUIStyle style)
		{
			Rect place = Draw("button", style?.name, text, position);
			if (Engine.itsClick is not Vector2 click || click.x < place.x || click.y < place.y
				|| click.x >= place.x + place.width || click.y >= place.y + place.height)
				return false;
			Engine.itsClick = null;
			return true;
		}

		static Rect Draw(string kind, string name, string text, Rect r)
		{
			Vector2 a = matrix.MultiplyPoint(r.x, r.y), b = matrix.MultiplyPoint(r.x + r.width, r.y + r.height);
			var place = new Rect(Math.Min(a.x, b.x), Math.Min(a.y, b.y), Math.Abs(b.x - a.x), Math.Abs(b.y - a.y));
			string said = string.IsNullOrEmpty(text) ? "" : " \"" + text.Replace("\n", "\\n") + "\"";
			Engine.Drawn.Add($"{kind} {name}{said} at {place}");
			return place;
		}
	}

	public static class Engine
	{
		public const float Step = 0.02f;
		public static bool HasQuit;
		// What OnGUI drew in the last frame, one line a call: kind, texture or style name, text, place on screen.
		public static readonly List<string> Drawn = new List<string>();

		internal static Vector2? itsClick;
		static int itsFrame;
		static readonly List<GameObject> itsScene = new List<GameObject>();
		static readonly List<Routine> itsRoutines = new List<Routine>();
		static readonly List<GameObject> itsDoomed = new List<GameObject>();
		static readonly Dictionary<(Type, string), MethodInfo> itsMethods = new Dictionary<(Type, string), MethodInfo>();
		static GameObject itsPressed, itsHeld;
		static bool itsReleased;

		class Routine
		{
			public MonoBehaviour owner;
			public IEnumerator body;
			public int frame;
			public float time;
		}

		// Puts an object and its children in the scene and calls Awake on them, as loading a scene would.
		public static void Load(GameObject obj)
		{
			var added = new List<GameObject>();
			void Add(GameObject o) { added.Add(o); o.transform.children.ForEach(c => Add(c.gameObject)); }
			Add(obj);
			itsScene.AddRange(added);
			foreach (var c in added.SelectMany(o => o.components).ToList())
				Call(c, "Awake");
		}

		// A click at a screen point (top left 0, 0) for the next frame's GUI buttons.
		public static void Click(float x, float y) => itsClick = new Vector2(x, y);
		// Mouse down on an object in the next frame, and mouse up after it.
		public static void Press(GameObject obj) => itsPressed = obj;
		public static void Release() => itsReleased = true;

		public static void Frame()
		{
			Time.time = (float) (itsFrame++ * (double) Step);
			foreach (var b in Behaviours().Where(b => !b.started).ToList())
			{
				b.started = true;
				if (Call(b, "Start") is IEnumerator routine)
					b.StartCoroutine(routine);
			}
			if (itsPressed && itsPressed.GetComponent<Collider>() is Collider collider && collider.enabled)
			{
				itsHeld = itsPressed;
				Message(itsHeld, "OnMouseDown");
			}
			if (itsReleased && itsHeld)
				Message(itsHeld, "OnMouseUp");
			if (itsReleased)
				itsHeld = null;
			itsPressed = null;
			itsReleased = false;
			foreach (var b in Behaviours().Where(b => b.started).ToList())
				if (b) Call(b, "Update");
			// A small tolerance, so that a wait of n steps takes n frames in spite of float rounding.
			foreach (var r in itsRoutines.ToList())
				if (r.frame <= itsFrame && r.time <= Time.time + 0.0001f)
					Advance(r);
			Drawn.Clear();
			foreach (var b in Behaviours().Where(b => b.started).ToList())
			{
				GUI.matrix = Matrix4x4.identity;
				if (b) Call(b, "OnGUI");
			}
			itsClick = null;
			foreach (var o in itsDoomed.ToList())
				Remove(o);
			itsDoomed.Clear();
		}

		// Takes everything out of the scene and sets the engine's state back, so that a test starts clean.
		public static void Clear()
		{
			itsScene.ToList().ForEach(Remove);
			itsRoutines.Clear();
			itsDoomed.Clear();
			Drawn.Clear();
			itsFrame = 0;
			Time.time = 0;
			itsClick = null;
			itsPressed = itsHeld = null;
			itsReleased = HasQuit = Input.shift = false;
			Input.mousePosition = Vector3.zero;
			Screen.width = 800;
			Screen.height = 600;
			AudioListener.volume = 1;
		}

		internal static IEnumerable<Component> Components() => itsScene.SelectMany(o => o.components).Where(c => c);
		static IEnumerable<MonoBehaviour> Behaviours() => Components().OfType<MonoBehaviour>();

		internal static object Call(Component c, string name, params object[] args)
		{
			var key = (c.GetType(), name);
			if (!itsMethods.TryGetValue(key, out var method))
				itsMethods[key] = method = c.GetType().GetMethod(name, BindingFlags.Public | BindingFlags.Instance);
			return method != null && method.GetParameters().Length == args.Length ? method.Invoke(c, args) : null;
		}

		static void Message(GameObject obj, string name) => obj.components.ToList().ForEach(c => Call(c, name));

		internal static void Run(MonoBehaviour owner, IEnumerator body)
		{
			var r = new Routine { owner = owner, body = body };
			itsRoutines.Add(r);
			Advance(r);
		}

		static void Advance(Routine r)
		{
			if (!r.body.MoveNext())
			{
				itsRoutines.Remove(r);
				return;
			}
			r.frame = itsFrame + 1;
			r.time = r.body.Current is WaitForSeconds wait ? Time.time + wait.seconds : 0;
		}

		internal static void Doom(GameObject obj) => itsDoomed.Add(obj);

		static void Remove(GameObject obj)
		{
			obj.transform.children.ToList().ForEach(c => Remove(c.gameObject));
			itsScene.Remove(obj);
			obj.destroyed = true;
			obj.components.ForEach(c => c.destroyed = true);
			itsRoutines.RemoveAll(r => r.owner.gameObject == obj);
		}

		// Object.Instantiate: copies a GameObject with its children and components, field values copied and
		// references to the original's own objects pointing at the copy, then puts it in the scene (Awake).
		internal static GameObject Copy(GameObject original)
		{
			var map = new Dictionary<Object, Object>();
			GameObject CopyTree(GameObject o)
			{
				var copy = (GameObject) o.Clone();
				map[o] = copy;
				copy.components = o.components.Select(c => { var cc = (Component) c.Clone(); cc.gameObject = copy; map[c] = cc; return cc; }).ToList();
				copy.transform = (Transform) map[o.transform];
				copy.transform.children = o.transform.children.Select(c => CopyTree(c.gameObject).transform).ToList();
				copy.transform.children.ForEach(c => c.itsParent = copy.transform);
				return copy;
			}
			GameObject result = CopyTree(original);
			result.transform.itsParent = null;
			foreach (var c in map.Values.OfType<MonoBehaviour>())
				for (Type t = c.GetType(); t.Assembly != typeof(Object).Assembly; t = t.BaseType)
					foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (f.GetValue(c) is Object o && map.TryGetValue(o, out var mapped))
							f.SetValue(c, mapped);
			Load(result);
			return result;
		}
	}
}

