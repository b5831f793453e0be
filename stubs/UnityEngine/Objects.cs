// A plain stand-in for the Unity engine's objects and components, not the engine: only what the scripts
// in src/ use, plus AddComponent for the host that builds the scene. No sound or picture is made.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public class Object
	{
		public string name;
		internal bool destroyed;

		public static implicit operator bool(Object o) => o is not null && !o.destroyed;
		internal Object Clone() => (Object) MemberwiseClone();

		public static Object Instantiate(Object original) => Engine.Copy((GameObject) original);
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			GameObject copy = Engine.Copy((GameObject) original);
			copy.transform.position = position;
			copy.transform.localRotation = rotation;
			return copy;
		}
		/// <summary>
		/// Only a GameObject can be destroyed here: a component throws InvalidCastException, while
		/// Unity removes just that component.
		/// </summary>
		public static void Destroy(Object obj) => Engine.Doom((GameObject) obj);
		public static T[] FindObjectsOfType<T>() where T : Object => Engine.Components().OfType<T>().ToArray();
	}

	public class GameObject : Object
	{
		internal List<Component> components = new List<Component>();
		public Transform transform { get; internal set; }

		public GameObject(string name)
		{
			this.name = name;
			transform = AddComponent<Transform>();
		}

		public T AddComponent<T>() where T : Component, new()
		{
			var c = new T { gameObject = this };
			components.Add(c);
			return c;
		}

		public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public T GetComponent<T>() => gameObject.GetComponent<T>();

		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			// The options are ignored and only public methods taking one argument are called,
			// unlike Unity, which also reaches private methods and reports a missing receiver when
			// RequireReceiver is given.
			foreach (var c in gameObject.components.ToList())
				Engine.Call(c, methodName, value);
		}
	}

	public class MonoBehaviour : Component
	{
		public bool useGUILayout;
		internal bool started;

		public void StartCoroutine(IEnumerator routine) => Engine.Run(this, routine);
		public static void print(object message) => System.Console.WriteLine(message);
	}

	public class Transform : Component
	{
		internal Transform itsParent;
		internal List<Transform> children = new List<Transform>();
		internal Vector3 localPosition;
		internal Quaternion localRotation = Quaternion.identity;

		Quaternion rotation
		{
			get => itsParent ? itsParent.rotation * localRotation : localRotation;
			set => localRotation = itsParent ? itsParent.rotation.Inverse * value : value;
		}

		public Vector3 position
		{
			get
			{
				if (!itsParent) return localPosition;
				Vector3 p = itsParent.position, v = itsParent.rotation * localPosition;
				return new Vector3(p.x + v.x, p.y + v.y, p.z + v.z);
			}
			set
			{
				if (!itsParent) { localPosition = value; return; }
				Vector3 p = itsParent.position;
				localPosition = itsParent.rotation.Inverse * new Vector3(value.x - p.x, value.y - p.y, value.z - p.z);
			}
		}

		public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
		public Vector3 localEulerAngles { get => localRotation.eulerAngles; set => localRotation = Quaternion.Euler(value); }
		public Vector3 forward => rotation * Vector3.forward;
		public void Rotate(Vector3 eulers) => localRotation = localRotation * Quaternion.Euler(eulers);

		public Transform parent
		{
			get => itsParent;
			set
			{
				Vector3 p = position;
				Quaternion r = rotation;
				itsParent?.children.Remove(this);
				itsParent = value;
				value?.children.Add(this);
				position = p;
				rotation = r;
			}
		}

		public Transform Find(string name) => children.FirstOrDefault(c => c.gameObject.name == name);
	}

	public class Renderer : Component { public bool enabled = true; }
	public class Collider : Component { public bool enabled = true; }
	public class Camera : Component { public bool enabled = true; public Rect rect = new Rect(0, 0, 1, 1); }

	public class AudioSource : Component
	{
		public float volume = 1;
		public bool isPlaying { get; private set; }
		/// <summary>
		/// Play only sets a flag that stays true until Stop, unlike Unity, where isPlaying turns
		/// false when the clip ends.
		/// </summary>
		public void Play() => isPlaying = true;
		public void Stop() => isPlaying = false;
	}

	public static class AudioListener { public static float volume = 1; }

	public class ParticleSystem : Component
	{
		public bool isPlaying { get; private set; }
		public void Play() => isPlaying = true;
	}

	public class TextAsset : Object
	{
		public string text { get; }
		public TextAsset(string text) { this.text = text; }
	}

	public class Texture2D : Object { }
	public class GUIStyle { public string name; }

	public class WaitForSeconds
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}
}
