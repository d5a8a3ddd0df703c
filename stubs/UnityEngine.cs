// Stand-in for the Unity engine (UnityEngine): not Unity, but a plain replacement that lets the
// game's scripts run outside the engine. It keeps objects in a hierarchy, calls the scripts'
// life-cycle methods by reflection, runs coroutines and Invoke, and advances game time when the
// host (EngineHost) steps the frames. Only the members that the scripts call are here.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Keeps every GameObject in a static list and, by reflection, calls the scripts' Awake,
	/// OnEnable, OnDisable, Start and Update as objects are activated, deactivated or destroyed, or
	/// as Engine.Frame steps them. Engine.Frame also advances Time and runs each due Invoke and
	/// coroutine.
	/// </summary>
	public class Object
	{
		[NonSerialized] internal bool destroyed;
		[NonSerialized] string objectName = string.Empty;

		public string name
		{
			get { return this is Component c ? c.gameObject.name : objectName; }
			set { if (this is Component c) c.gameObject.name = value; else objectName = value; }
		}

		static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;

		// A destroyed object compares equal to null and is false in a condition, as in Unity.
		public static bool operator ==(Object a, Object b) => IsNull(a) ? IsNull(b) : !IsNull(b) && ReferenceEquals(a, b);
		public static bool operator !=(Object a, Object b) => !(a == b);
		public static implicit operator bool(Object o) => !IsNull(o);
		public override bool Equals(object other) => other is Object o ? this == o : other == null && IsNull(this);
		public override int GetHashCode() => base.GetHashCode();

		/// <summary>
		/// Destruction takes effect at once here, and only OnDisable is called, whereas Unity waits
		/// until the end of the current frame and also calls OnDestroy.
		/// </summary>
		public static void Destroy(Object obj)
		{
			if (IsNull(obj)) return;
			if (obj is GameObject go) Engine.DestroyObject(go);
			else if (obj is Component c) Engine.DestroyComponent(c);
			else obj.destroyed = true;
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target is Component c ? c.gameObject : target as GameObject;
			if (go == null) return;
			while (go.transform.parent != null) go = go.transform.parent.gameObject;
			go.keepOnLoad = true;
		}

		/// <summary>
		/// The copy keeps the original's name, where Unity appends "(Clone)".
		/// </summary>
		public static T Instantiate<T>(T original) where T : Object
		{
			if (original is GameObject go) return Engine.Clone(go) as T;
			Component c = original as Component;
			GameObject copy = Engine.Clone(c.gameObject);
			return copy.components[c.gameObject.components.IndexOf(c)] as T;
		}

		public static T FindObjectOfType<T>() where T : Object
		{
			foreach (GameObject go in Engine.Live())
				if (go.activeInHierarchy)
					foreach (Component c in go.components)
						if (c is T t) return t;
			return null;
		}
	}

	public sealed class GameObject : Object
	{
		[NonSerialized] internal readonly List<Component> components = new List<Component>();
		[NonSerialized] internal bool self = true;
		[NonSerialized] internal bool keepOnLoad;

		public GameObject(string name)
		{
			this.name = name;
			Transform t = new Transform();
			t.owner = this;
			components.Add(t);
			Engine.objects.Add(this);
		}

		public Transform transform => (Transform)components[0];
		public GameObject gameObject => this;
		public bool activeSelf => self;
		public bool activeInHierarchy => !destroyed && self && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

		public void SetActive(bool value)
		{
			if (destroyed || self == value) return;
			bool was = activeInHierarchy;
			self = value;
			if (was != activeInHierarchy) Engine.Propagate(this, !was);
		}

		public T AddComponent<T>() where T : Component, new()
		{
			T c = new T();
			c.owner = this;
			components.Add(c);
			if (activeInHierarchy) Engine.Enable(c);
			return c;
		}

		public T GetComponent<T>() => components.Where(c => !c.destroyed).OfType<T>().FirstOrDefault();
		public T[] GetComponents<T>() => components.Where(c => !c.destroyed).OfType<T>().ToArray();
		public T GetComponentInChildren<T>()
		{
			T found = GetComponent<T>();
			if (found != null) return found;
			foreach (Transform child in transform.children)
			{
				found = child.gameObject.GetComponentInChildren<T>();
				if (found != null) return found;
			}
			return default;
		}

		/// <summary>
		/// Finds an active object by name, or by a path "A/B" whose first part may be at any level.
		/// </summary>
		public static GameObject Find(string name)
		{
			string[] parts = name.Split(new[] { '/' }, 2);
			foreach (GameObject go in Engine.Live())
			{
				if (go.name != parts[0] || !go.activeInHierarchy) continue;
				if (parts.Length == 1) return go;
				Transform t = go.transform.Find(parts[1]);
				if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
			}
			return null;
		}
	}

	public class Component : Object
	{
		[NonSerialized] internal GameObject owner;

		public GameObject gameObject => owner;
		public Transform transform => owner.transform;
		public T GetComponent<T>() => owner.GetComponent<T>();
		public T[] GetComponents<T>() => owner.GetComponents<T>();
		public T GetComponentInChildren<T>() => owner.GetComponentInChildren<T>();
	}

	public class Behaviour : Component
	{
	}

	public class MonoBehaviour : Behaviour
	{
		[NonSerialized] internal bool awoken, enabledNow, started;

		public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);

		public void StopCoroutine(IEnumerator routine) => Engine.coroutines.RemoveAll(c => c.routine == routine);

		/// <summary>
		/// Starts the coroutine that the named method returns; StopCoroutine with the same name
		/// stops it.
		/// </summary>
		public Coroutine StartCoroutine(string methodName)
		{
			IEnumerator routine = (IEnumerator)GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Invoke(this, null);
			return Engine.StartCoroutine(this, routine, methodName);
		}

		public void StopCoroutine(string methodName) => Engine.coroutines.RemoveAll(c => c.owner == this && c.method == methodName);

		public void StopAllCoroutines() => Engine.coroutines.RemoveAll(c => c.owner == this);

		public void Invoke(string methodName, float time) => Engine.invokes.Add(new Engine.Pending { owner = this, method = methodName, due = Time.time + time });

		public static void print(object message) => Debug.Log(message);
	}

	public class Transform : Component
	{
		[NonSerialized] internal Transform parentTransform;
		[NonSerialized] internal readonly List<Transform> children = new List<Transform>();

		public Vector3 localPosition;
		public Vector3 localEulerAngles;

		/// <summary>
		/// Positions only add up the parents' offsets: unlike Unity, the parents' rotation and
		/// scale play no part, and localEulerAngles never moves anything.
		/// </summary>
		public Vector3 position
		{
			get { return parentTransform == null ? localPosition : parentTransform.position + localPosition; }
			set { localPosition = parentTransform == null ? value : value - parentTransform.position; }
		}

		/// <summary>
		/// Setting the parent keeps the world position, as Unity does.
		/// </summary>
		public Transform parent
		{
			get { return parentTransform; }
			set
			{
				bool was = gameObject.activeInHierarchy;
				Vector3 world = position;
				parentTransform?.children.Remove(this);
				parentTransform = value;
				value?.children.Add(this);
				position = world;
				if (was != gameObject.activeInHierarchy) Engine.Propagate(gameObject, !was);
			}
		}

		public int childCount => children.Count;
		public int GetChildCount() => children.Count;
		public Transform GetChild(int index) => children[index];

		/// <summary>
		/// Finds a child by name or by a path "A/B", inactive children included.
		/// </summary>
		public Transform Find(string path)
		{
			Transform t = this;
			foreach (string part in path.Split('/'))
			{
				t = t.children.FirstOrDefault(c => c.gameObject.name == part);
				if (t == null) return null;
			}
			return t;
		}
	}

	public sealed class Coroutine
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal string method;
		internal float resumeTime;
		internal long resumeFrame;
	}

	public sealed class WaitForSeconds
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	/// <summary>
	/// The engine's bookkeeping: every object, the life cycle, coroutines and invokes.
	/// </summary>
	internal static class Engine
	{
		internal sealed class Pending
		{
			internal MonoBehaviour owner;
			internal string method;
			internal float due;
		}

		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<Coroutine> coroutines = new List<Coroutine>();
		internal static List<Pending> invokes = new List<Pending>();
		internal static string scene = "MainScene";
		internal static long frame;
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

		internal static IEnumerable<GameObject> Live() => objects.Where(o => !o.destroyed).ToList();

		internal static void Call(Component c, string name, params object[] args)
		{
			Type type = c.GetType();
			if (!methods.TryGetValue((type, name), out MethodInfo m))
			{
				for (Type t = type; t != null && m == null; t = t.BaseType)
					m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, args.Select(a => a.GetType()).ToArray(), null);
				methods[(type, name)] = m;
			}
			if (m == null) return;
			try
			{
				m.Invoke(c, args);
			}
			catch (TargetInvocationException e)
			{
				System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
			}
		}

		/// <summary>
		/// Awake once, then OnEnable, for a component whose object is active in the hierarchy.
		/// </summary>
		internal static void Enable(Component c)
		{
			if (c is MonoBehaviour mb)
			{
				if (!mb.awoken)
				{
					mb.awoken = true;
					Call(mb, "Awake");
				}
				if (mb.destroyed || !mb.gameObject.activeInHierarchy || mb.enabledNow) return;
				mb.enabledNow = true;
			}
			Call(c, "OnEnable");
		}

		static void Disable(Component c)
		{
			if (c is MonoBehaviour mb)
			{
				if (!mb.enabledNow) return;
				mb.enabledNow = false;
				coroutines.RemoveAll(r => r.owner == mb);
			}
			Call(c, "OnDisable");
		}

		/// <summary>
		/// Runs the life cycle down the hierarchy of an object that became active or inactive.
		/// </summary>
		internal static void Propagate(GameObject go, bool active)
		{
			foreach (Component c in go.components.ToList())
			{
				if (go.activeInHierarchy != active) return;
				if (active) Enable(c); else Disable(c);
			}
			foreach (Transform child in go.transform.children.ToList())
				if (child.gameObject.activeSelf && !child.gameObject.destroyed) Propagate(child.gameObject, active);
		}

		internal static void DestroyComponent(Component c)
		{
			Disable(c);
			c.destroyed = true;
			c.gameObject.components.Remove(c);
		}

		internal static void DestroyObject(GameObject go)
		{
			foreach (Transform child in go.transform.children.ToList()) DestroyObject(child.gameObject);
			if (go.activeInHierarchy)
				foreach (Component c in go.components.ToList()) Disable(c);
			go.transform.parentTransform?.children.Remove(go.transform);
			go.destroyed = true;
			foreach (Component c in go.components) c.destroyed = true;
			objects.Remove(go);
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string method = null)
		{
			Coroutine c = new Coroutine { owner = owner, routine = routine, method = method };
			coroutines.Add(c);
			Advance(c);
			return c;
		}

		/// <summary>
		/// Runs a coroutine to its next yield: WaitForSeconds waits that much game time, any other
		/// value waits one frame.
		/// </summary>
		static void Advance(Coroutine c)
		{
			if (!c.routine.MoveNext())
			{
				coroutines.Remove(c);
				return;
			}
			c.resumeFrame = frame + 1;
			// A yielded Coroutine counts as any other value here, so the outer routine resumes
			// after one frame, whereas Unity waits until that coroutine has finished.
			c.resumeTime = c.routine.Current is WaitForSeconds w ? Time.time + w.seconds : 0f;
		}

		internal static void Frame(float deltaTime)
		{
			frame++;
			Time.deltaTime = deltaTime;
			Time.time += deltaTime;
			List<MonoBehaviour> scripts = Live().Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();
			foreach (MonoBehaviour mb in scripts.Where(s => !s.started))
			{
				if (mb.destroyed || !mb.gameObject.activeInHierarchy) continue;
				mb.started = true;
				Call(mb, "Start");
			}
			foreach (MonoBehaviour mb in scripts)
				if (!mb.destroyed && mb.gameObject.activeInHierarchy) Call(mb, "Update");
			foreach (Pending p in invokes.Where(i => i.due <= Time.time).ToList())
			{
				invokes.Remove(p);
				if (!p.owner.destroyed) Call(p.owner, p.method);
			}
			foreach (Coroutine c in coroutines.ToList())
				if (coroutines.Contains(c) && frame >= c.resumeFrame && Time.time >= c.resumeTime) Advance(c);
		}

		internal static void Broadcast(string name, params object[] args)
		{
			foreach (GameObject go in Live().Where(o => o.activeInHierarchy))
				foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToList())
					if (!mb.destroyed) Call(mb, name, args);
		}

		/// <summary>
		/// Copies an object and its children with their components. Public fields and the
		/// engine's own fields are copied; references into the copied hierarchy point at the copy.
		/// </summary>
		internal static GameObject Clone(GameObject original)
		{
			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			GameObject copy = CloneTree(original, null, map);
			// Private fields are copied only for types in the same assembly as Engine. Elsewhere a
			// private field keeps its default in the copy, even one that Unity would serialize and
			// copy.
			foreach (KeyValuePair<Object, Object> pair in map.Where(p => p.Key is Component).ToList())
				for (Type t = pair.Key.GetType(); t != typeof(Component); t = t.BaseType)
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (!f.IsNotSerialized && (f.IsPublic || t.Assembly == typeof(Engine).Assembly))
							f.SetValue(pair.Value, Remap(f.GetValue(pair.Key), map));
			copy.transform.localPosition = original.transform.position;
			if (copy.activeSelf)
			{
				copy.self = false;
				copy.SetActive(true);
			}
			return copy;
		}

		static GameObject CloneTree(GameObject original, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject copy = new GameObject(original.name);
			copy.self = original.self;
			map[original] = copy;
			map[original.transform] = copy.transform;
			copy.transform.parentTransform = parent;
			parent?.children.Add(copy.transform);
			foreach (Component c in original.components.Skip(1))
			{
				Component cc = (Component)Activator.CreateInstance(c.GetType());
				cc.owner = copy;
				copy.components.Add(cc);
				map[c] = cc;
			}
			foreach (Transform child in original.transform.children) CloneTree(child.gameObject, copy.transform, map);
			return copy;
		}

		static object Remap(object value, Dictionary<Object, Object> map)
		{
			if (value is Object o && map.TryGetValue(o, out Object mapped)) return mapped;
			if (value is Array array)
			{
				Array copy = (Array)array.Clone();
				for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap(copy.GetValue(i), map), i);
				return copy;
			}
			return value;
		}
	}

	public static class Time
	{
		public static float deltaTime { get; internal set; }
		public static float time { get; internal set; }
	}

	public static class Random
	{
		/// <summary>
		/// The fixed seed gives the same sequence on every run, whereas Unity seeds its generator
		/// differently at each start unless the game sets the state itself.
		/// </summary>
		internal static System.Random generator = new System.Random(1);

		/// <summary>
		/// The upper bound is excluded, as Unity's int Range.
		/// </summary>
		public static int Range(int min, int max) => max <= min ? min : generator.Next(min, max);
	}

	public static class Mathf
	{
		public static float Abs(float f) => Math.Abs(f);
		public static float Pow(float f, float p) => (float)Math.Pow(f, p);
		public static float Lerp(float a, float b, float t) => a + (b - a) * Math.Clamp(t, 0f, 1f);
		public static float PingPong(float t, float length)
		{
			float r = t % (2 * length);
			return r <= length ? r : 2 * length - r;
		}
	}

	public struct Vector3
	{
		public float x, y, z;

		public Vector3(float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
	}

	public struct Color
	{
		public float r, g, b, a;

		public Color(float r, float g, float b, float a = 1f)
		{
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}

		public static Color white => new Color(1f, 1f, 1f);
		public static Color black => new Color(0f, 0f, 0f);
		public static Color gray => new Color(0.5f, 0.5f, 0.5f);
		public static Color green => new Color(0f, 1f, 0f);

		public static Color Lerp(Color a, Color b, float t)
		{
			t = Math.Clamp(t, 0f, 1f);
			return new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
		}

		/// <summary>
		/// Each channel is compared exactly, whereas Unity's Color equality is approximate, so tiny
		/// rounding differences count as unequal here.
		/// </summary>
		public static bool operator ==(Color x, Color y) => x.r == y.r && x.g == y.g && x.b == y.b && x.a == y.a;
		public static bool operator !=(Color x, Color y) => !(x == y);
		public override bool Equals(object other) => other is Color c && this == c;
		public override int GetHashCode() => (r, g, b, a).GetHashCode();
	}

	public static class Debug
	{
		public static void Log(object message) => Console.WriteLine(message);
	}

	public static class Application
	{
		public static string loadedLevelName => Engine.scene;
		/// <summary>
		/// This is a fixed value, where Unity returns the version set for the project.
		/// </summary>
		public static string version => "1.0";
		/// <summary>
		/// The value is only stored. Frames advance by EngineHost's fixed step of a 60th of a
		/// second whatever this is set to.
		/// </summary>
		public static int targetFrameRate { get; set; }

		/// <summary>
		/// There is no browser here: the address is printed.
		/// </summary>
		public static void OpenURL(string url) => Console.WriteLine("OpenURL " + url);
	}

	/// <summary>
	/// The device's screen and orientation; the host sets them.
	/// </summary>
	public static class Screen
	{
		public static int width { get; set; } = 1920;
		public static int height { get; set; } = 1080;
	}

	public enum DeviceOrientation
	{
		Unknown,
		Portrait,
		PortraitUpsideDown,
		LandscapeLeft,
		LandscapeRight,
		FaceUp,
		FaceDown
	}

	public static class Input
	{
		public static DeviceOrientation deviceOrientation { get; set; }
	}

	public static class SystemInfo
	{
		public static string deviceName => Environment.MachineName;
	}

	public class AudioClip : Object
	{
	}

	public class Sprite : Object
	{
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		/// <summary>
		/// isPlaying stays true until Stop is called, whatever the clip, whereas in Unity it turns
		/// false once the clip has finished playing.
		/// </summary>
		public bool isPlaying { get; private set; }
		public void Play() => isPlaying = true;
		public void Stop() => isPlaying = false;
	}

	public class Camera : Behaviour
	{
		public bool orthographic;
	}

	public class CanvasGroup : Behaviour
	{
		public float alpha = 1f;
	}

	/// <summary>
	/// Draws nothing: it counts as stopped once its duration has passed since it was last
	/// activated.
	/// </summary>
	public class ParticleSystem : Component
	{
		public float duration = 1f;
		float startTime;

		public bool isStopped => Time.time - startTime >= duration;

		void OnEnable() => startTime = Time.time;
	}

	public class WWW
	{
		/// <summary>
		/// Escapes a text for a URL, with spaces as '+'.
		/// </summary>
		public static string EscapeURL(string s) => Uri.EscapeDataString(s).Replace("%20", "+");
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class HeaderAttribute : Attribute
	{
		public HeaderAttribute(string header) { }
	}
}
