// Stand-in for the Unity engine (namespace UnityEngine), which can't be had here: a plain engine
// with only the members that src/ calls, no physics and no rendering. The Host class plays the
// Unity player's part: it holds the scene list, builds scenes and prefabs and runs the frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;
		string ownName;
		public virtual string name { get => ownName; set => ownName = value; }

		public static implicit operator bool(Object o) => o != null && !o.destroyed;

		public static void Destroy(Object obj) => Destroy(obj, 0);
		public static void Destroy(Object obj, float t) => Host.destroys.Add((obj, Host.now + t));
		public static void DontDestroyOnLoad(Object obj) => ((obj as Component)?.gameObject ?? (GameObject)obj).kept = true;
		/// <summary>
		/// Only a GameObject can be copied here; a component passed in fails the cast, whereas
		/// Unity copies its GameObject and returns the matching component.
		/// </summary>
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Host.Copy((GameObject)original, position, rotation);
	}

	public class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool kept;
		public string tag = "Untagged";
		public bool active = true;
		public Transform transform { get; private set; }

		public GameObject(string name)
		{
			this.name = name;
			transform = AddComponent<Transform>();
			if (!Host.makingPrefab) Host.objects.Add(this);
		}

		internal bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
		public Renderer renderer => GetComponent<Renderer>();
		public Collider collider => GetComponent<Collider>();

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
		public Component AddComponent(Type type)
		{
			var c = (Component)Activator.CreateInstance(type);
			c.gameObject = this;
			components.Add(c);
			if (Host.makingPrefab) return c;
			// Awake runs at once even on an inactive object, whereas Unity waits until the object
			// becomes active.
			if (Host.pending != null) Host.pending.Add(c);
			else Host.Call(c, "Awake");
			return c;
		}
		public T GetComponent<T>() where T : Component => (T)GetComponent(typeof(T));
		public Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);

		public void SetActiveRecursively(bool state)
		{
			active = state;
			foreach (var child in transform.children) child.gameObject.SetActiveRecursively(state);
		}

		/// <summary>
		/// Only a plain name matches here; a path such as Parent/Child finds nothing, while Unity's
		/// Find follows the path.
		/// </summary>
		public static GameObject Find(string name) => Host.objects.FirstOrDefault(g => g.name == name && g.activeInHierarchy);
		/// <summary>
		/// A tag that is not defined gives null in this stub, unlike Unity, which throws.
		/// </summary>
		public static GameObject FindGameObjectWithTag(string tag) => Host.objects.FirstOrDefault(g => g.tag == tag && g.activeInHierarchy);

		public void SendMessage(string method) => SendMessage(method, null, SendMessageOptions.RequireReceiver);
		public void SendMessage(string method, object arg) => SendMessage(method, arg, SendMessageOptions.RequireReceiver);
		public void SendMessage(string method, SendMessageOptions options) => SendMessage(method, null, options);
		/// <summary>Calls the method on each component; no message reaches an inactive object.</summary>
		public void SendMessage(string method, object arg, SendMessageOptions options)
		{
			bool received = false;
			if (activeInHierarchy) foreach (var c in components.ToList())
				received |= Host.Call(c, method, arg);
			if (!received && options == SendMessageOptions.RequireReceiver)
				Console.Error.WriteLine("SendMessage " + method + " has no receiver!");
		}
		public void BroadcastMessage(string method)
		{
			SendMessage(method, null, SendMessageOptions.DontRequireReceiver);
			foreach (var child in transform.children.ToList()) child.gameObject.BroadcastMessage(method);
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		internal bool started;
		public Transform transform => gameObject.transform;
		public override string name { get => gameObject.name; set => gameObject.name = value; }
		public string tag { get => gameObject.tag; set => gameObject.tag = value; }
		public Renderer renderer => gameObject.renderer;
		public Collider collider => gameObject.collider;
		public AudioSource audio => GetComponent<AudioSource>();
		public Camera camera => GetComponent<Camera>();
		public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
		public Component GetComponent(Type type) => gameObject.GetComponent(type);
		public void SendMessage(string method, object arg) => gameObject.SendMessage(method, arg);
	}

	public class MonoBehaviour : Component
	{
		public Coroutine StartCoroutine(IEnumerator routine) => Host.StartRoutine(this, routine);
		public Coroutine StartCoroutine_Auto(IEnumerator routine) => StartCoroutine(routine);
		public static void print(object message) => Debug.Log(message);
	}

	public class Transform : Component
	{
		Transform parentTransform;
		Vector3 worldPosition;
		internal readonly List<Transform> children = new List<Transform>();
		/// <summary>
		/// A plain field: setting it turns neither the children nor their positions, which Unity's
		/// rotation setter does.
		/// </summary>
		public Quaternion rotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		public Vector3 position
		{
			get => worldPosition;
			set
			{
				var offset = value - worldPosition;
				worldPosition = value;
				foreach (var child in children) child.position += offset;
			}
		}
		public Transform parent
		{
			get => parentTransform;
			set
			{
				parentTransform?.children.Remove(this);
				parentTransform = value;
				value?.children.Add(this);
			}
		}
		public Vector3 up => rotation * Vector3.up;

		/// <summary>
		/// Looks at direct children only; Unity's Find also takes a path through descendants.
		/// </summary>
		public Transform Find(string name) => children.FirstOrDefault(c => c.name == name);
		public Transform FindChild(string name) => Find(name);
		public Vector3 TransformDirection(Vector3 direction) => rotation * direction;
		public Vector3 TransformPoint(Vector3 point) => position + rotation * new Vector3(point.x * localScale.x, point.y * localScale.y, point.z * localScale.z);
		public Vector3 InverseTransformPoint(Vector3 point)
		{
			var local = Quaternion.Inverse(rotation) * (point - position);
			return new Vector3(local.x / localScale.x, local.y / localScale.y, local.z / localScale.z);
		}
		public void Translate(Vector3 translation) => position += rotation * translation;
	}

	public class Collider : Component
	{
		public bool enabled = true;
		/// <summary>The box that rays hit, centred on the object; set by the scene.</summary>
		public Vector3 size = Vector3.one;
	}

	public class CharacterController : Collider
	{
		public bool isGrounded;
		public CollisionFlags collisionFlags;
		/// <summary>Set by the host: the surface that each move touches, reported as Unity's physics would.</summary>
		public ControllerColliderHit hit;

		/// <summary>
		/// Moves the full motion through any collider and never changes isGrounded or
		/// collisionFlags; Unity's Move stops at colliders and sets both.
		/// </summary>
		public CollisionFlags Move(Vector3 motion)
		{
			transform.position += motion;
			if (hit != null)
			{
				hit.moveDirection = motion.normalized;
				gameObject.SendMessage("OnControllerColliderHit", hit, SendMessageOptions.DontRequireReceiver);
			}
			return collisionFlags;
		}
	}

	public class ControllerColliderHit
	{
		public Collider collider;
		public Vector3 normal;
		public Vector3 moveDirection;
	}

	[Flags]
	public enum CollisionFlags { None = 0, Above = 2 }

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material material = new Material();
	}

	public class Material : Object
	{
		public Color color = new Color(1, 1, 1);
		public Vector2 mainTextureOffset;
	}

	public class AudioClip : Object { }

	public class AudioSource : Component
	{
		public float volume = 1;
		public bool isPlaying;
		/// <summary>The clips played one-shot, standing for the speaker.</summary>
		[NonSerialized] public List<AudioClip> played = new List<AudioClip>();

		public void Play() => isPlaying = true;
		public void Stop() => isPlaying = false;
		/// <summary>
		/// volumeScale is ignored and the clip is only recorded, whereas Unity plays it at that
		/// volume.
		/// </summary>
		public void PlayOneShot(AudioClip clip, float volumeScale) => played.Add(clip);
	}

	public class TextMesh : Component
	{
		public string text = "";
	}

	public class Texture : Object { }
	public class Texture2D : Texture { }

	/// <summary>Screen and world share units: screen x, y map to world x, y offset by the camera's position.</summary>
	public class Camera : Component
	{
		public static Camera main => GameObject.FindGameObjectWithTag("MainCamera")?.GetComponent<Camera>();

		public Ray ScreenPointToRay(Vector3 point) => new Ray(ScreenToWorldPoint(new Vector3(point.x, point.y, 0)), new Vector3(0, 0, 1));
		public Vector3 ScreenToWorldPoint(Vector3 point) => point + transform.position;
		public Vector3 WorldToScreenPoint(Vector3 point) => point - transform.position;
	}

	public struct Ray
	{
		public Vector3 origin, direction;
		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction; }
	}

	public struct RaycastHit
	{
		public Collider collider;
	}

	public static class Physics
	{
		public static bool Raycast(Ray ray, out RaycastHit hit) => Raycast(ray, out hit, float.PositiveInfinity);
		/// <summary>
		/// Every ray is treated as running along z, since only direction.z is read; Unity's Raycast
		/// follows any direction.
		/// </summary>
		public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance)
		{
			hit = default;
			float nearest = float.PositiveInfinity;
			foreach (var g in Host.objects.Where(g => g.activeInHierarchy))
				foreach (var c in g.components.OfType<Collider>().Where(c => c.enabled))
				{
					var p = c.transform.position;
					float distance = (p.z - ray.origin.z) / ray.direction.z;
					if (Math.Abs(ray.origin.x - p.x) <= c.size.x / 2 && Math.Abs(ray.origin.y - p.y) <= c.size.y / 2
						&& distance >= 0 && distance <= maxDistance && distance < nearest)
					{
						nearest = distance;
						hit.collider = c;
					}
				}
			return hit.collider != null;
		}
	}

	public static class Debug
	{
		public static void Log(object message) => Console.WriteLine(message);
		public static void DrawRay(Vector3 start, Vector3 direction, Color color) { }
	}

	public struct Vector2
	{
		public float x, y;
		public Vector2(float x, float y) { this.x = x; this.y = y; }
		public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
	}

	public struct Vector3
	{
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

		public static Vector3 zero => new Vector3(0, 0, 0);
		public static Vector3 one => new Vector3(1, 1, 1);
		public static Vector3 up => new Vector3(0, 1, 0);
		public float magnitude => (float)Math.Sqrt(x * x + y * y + z * z);
		public Vector3 normalized => magnitude > 1e-5f ? this / magnitude : zero;

		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		public static Vector3 operator -(Vector3 a) => new Vector3(-a.x, -a.y, -a.z);
		public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
		public static Vector3 operator *(float d, Vector3 a) => a * d;
		public static Vector3 operator /(Vector3 a, float d) => new Vector3(a.x / d, a.y / d, a.z / d);
		public static bool operator ==(Vector3 a, Vector3 b) => (a - b).magnitude < 1e-5f;
		public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);
		public override bool Equals(object other) => other is Vector3 v && this == v;
		public override int GetHashCode() => (x, y, z).GetHashCode();
		public override string ToString() => $"({x:0.0}, {y:0.0}, {z:0.0})";

		public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;
		static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;
		internal static Vector3 Cross(Vector3 a, Vector3 b) => new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);

		/// <summary>The critically damped spring that Unity documents, over this frame's deltaTime.</summary>
		public static Vector3 SmoothDamp(Vector3 current, Vector3 target, ref Vector3 currentVelocity, float smoothTime)
		{
			float deltaTime = Time.deltaTime;
			if (deltaTime <= 0) return current;
			smoothTime = Math.Max(0.0001f, smoothTime);
			float omega = 2f / smoothTime;
			float x = omega * deltaTime;
			float exp = 1f / (1f + x + 0.48f * x * x + 0.235f * x * x * x);
			var change = current - target;
			var temp = (currentVelocity + omega * change) * deltaTime;
			currentVelocity = (currentVelocity - omega * temp) * exp;
			var output = target + (change + temp) * exp;
			if (Dot(target - current, output - target) > 0)
			{
				output = target;
				currentVelocity = zero;
			}
			return output;
		}
	}

	public struct Quaternion
	{
		public float x, y, z, w;
		public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }

		public static Quaternion identity => new Quaternion(0, 0, 0, 1);

		public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
			a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
			a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
			a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
			a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
		public static Vector3 operator *(Quaternion q, Vector3 v)
		{
			var axis = new Vector3(q.x, q.y, q.z);
			var t = 2 * Vector3.Cross(axis, v);
			return v + q.w * t + Vector3.Cross(axis, t);
		}
		public static Quaternion Inverse(Quaternion q) => new Quaternion(-q.x, -q.y, -q.z, q.w);
		public static Quaternion FromToRotation(Vector3 from, Vector3 to)
		{
			from = from.normalized;
			to = to.normalized;
			var axis = Vector3.Cross(from, to);
			float w = 1 + from.x * to.x + from.y * to.y + from.z * to.z;
			if (w < 1e-6f)
			{
				axis = Vector3.Cross(from, new Vector3(1, 0, 0));
				if (axis.magnitude < 1e-6f) axis = Vector3.Cross(from, new Vector3(0, 1, 0));
				axis = axis.normalized;
				w = 0;
			}
			float n = (float)Math.Sqrt(axis.x * axis.x + axis.y * axis.y + axis.z * axis.z + w * w);
			return new Quaternion(axis.x / n, axis.y / n, axis.z / n, w / n);
		}
	}

	public struct Color
	{
		public float r, g, b, a;
		public Color(float r, float g, float b) : this(r, g, b, 1) { }
		public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }

		public static Color red => new Color(1, 0, 0);
		public static Color blue => new Color(0, 0, 1);
		public static Color black => new Color(0, 0, 0);
		public static Color cyan => new Color(0, 1, 1);
	}

	public struct Rect
	{
		public float x, y, width, height;
		public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
	}

	public static class Mathf
	{
		public static float Floor(float f) => (float)Math.Floor(f);
		public static float Abs(float f) => Math.Abs(f);
		public static float Clamp01(float value) => Math.Max(0, Math.Min(1, value));
	}

	public static class Time
	{
		public static float deltaTime, time, timeSinceLevelLoad, timeScale = 1;
	}

	public enum KeyCode { Escape }
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
	public enum RuntimePlatform { LinuxPlayer, Android }
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public struct Touch
	{
		public int fingerId;
		public Vector2 position;
		public TouchPhase phase;
	}

	/// <summary>What the host sets: axes, buttons and keys (one set of names), the pointer and touches.</summary>
	public static class Input
	{
		public static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
		internal static readonly HashSet<string> held = new HashSet<string>(), down = new HashSet<string>(), up = new HashSet<string>();
		public static readonly List<Touch> touches = new List<Touch>();
		public static Vector3 mousePosition;
		public static bool multiTouchEnabled;

		/// <summary>
		/// An axis or button that is not set gives 0 or false here; Unity throws for one that is
		/// missing from its input settings.
		/// </summary>
		public static float GetAxis(string name) => axes.TryGetValue(name, out var value) ? value : 0;
		public static bool GetButton(string name) => held.Contains(name);
		public static bool GetButtonDown(string name) => down.Contains(name);
		public static bool GetButtonUp(string name) => up.Contains(name);
		public static bool GetKey(string name) => held.Contains(name);
		public static bool GetKey(KeyCode key) => GetKey(key.ToString().ToLowerInvariant());
		public static bool GetKeyDown(string name) => down.Contains(name);
		public static bool GetKeyDown(KeyCode key) => GetKeyDown(key.ToString().ToLowerInvariant());
		public static int touchCount => touches.Count;
		public static Touch GetTouch(int index) => touches[index];
	}

	public static class Application
	{
		public static int loadedLevel;
		public static string loadedLevelName;
		public static RuntimePlatform platform;

		public static void LoadLevel(int index) => Host.levelToLoad = index;
		public static void LoadLevel(string name) => Host.levelToLoad = name;
		/// <summary>
		/// Only records the request, whereas a Unity player quits.
		/// </summary>
		public static void Quit() => Host.quitAsked = true;
		public static void OpenURL(string url) => Host.urlOpened = url;
	}

	public static class Screen
	{
		public static int width = 800, height = 480;
		public static void SetResolution(int width, int height, bool fullscreen) { Screen.width = width; Screen.height = height; }
	}

	public static class GUI
	{
		public static Color color;
		public static void DrawTexture(Rect position, Texture image) { }
	}

	public static class PlayerPrefs
	{
		/// <summary>
		/// Values live in memory only and are lost when the process ends; Unity writes them to
		/// disk.
		/// </summary>
		internal static readonly Dictionary<string, object> values = new Dictionary<string, object>();
		public static int GetInt(string key, int defaultValue) => values.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
		public static void SetInt(string key, int value) => values[key] = value;
		public static string GetString(string key) => GetString(key, "");
		public static string GetString(string key, string defaultValue) => values.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
		public static void SetString(string key, string value) => values[key] = value;
		public static bool HasKey(string key) => values.ContainsKey(key);
	}

	public static class Resources
	{
		/// <summary>
		/// The type argument is ignored and each prefab is built once and then cached; Unity gives
		/// null when the asset is not of that type.
		/// </summary>
		public static Object Load(string path, Type systemTypeInstance) => Host.Prefab(path);
	}

	public class WaitForSeconds
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class Coroutine
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal double resumeAt;
		internal int lastStep;
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class RequireComponent : Attribute
	{
		/// <summary>
		/// The type is ignored, so AddComponent never adds a required component, which Unity does.
		/// </summary>
		public RequireComponent(Type type) { }
	}

	/// <summary>Stands for the Unity player and the editor's data: scenes, prefabs, frames and what the app asked of the device.</summary>
	public static class Host
	{
		/// <summary>The build's scene names by index.</summary>
		public static string[] scenes = { };
		/// <summary>Makes a scene's objects by name.</summary>
		public static Action<string> sceneBuilder;
		/// <summary>Makes a prefab by name for Resources.Load.</summary>
		public static Func<string, GameObject> prefabBuilder;
		public static bool quitAsked;
		public static string urlOpened;

		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<(Object obj, double at)> destroys = new List<(Object, double)>();
		static readonly List<Coroutine> routines = new List<Coroutine>();
		static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
		static readonly Dictionary<(Type, string, bool), MethodInfo> methods = new Dictionary<(Type, string, bool), MethodInfo>();
		internal static List<Component> pending;
		internal static bool makingPrefab;
		internal static object levelToLoad;
		internal static double now;
		static int frame;

		public static void Press(string name) { Input.held.Add(name); Input.down.Add(name); }
		public static void Release(string name) { Input.held.Remove(name); Input.up.Add(name); }

		/// <summary>Loads a scene at once, as the player does at start.</summary>
		public static void Load(string name)
		{
			levelToLoad = name;
			LoadPending();
		}

		public static void Frame(float seconds)
		{
			frame++;
			Time.deltaTime = seconds * Time.timeScale;
			now += Time.deltaTime;
			Time.time = (float)now;
			Time.timeSinceLevelLoad += Time.deltaTime;
			var live = objects.SelectMany(g => g.components).OfType<MonoBehaviour>().ToList();
			foreach (var c in live.Where(c => !c.started && Alive(c)))
			{
				c.started = true;
				Call(c, "Start");
			}
			// FixedUpdate runs exactly once per frame with the frame's deltaTime; Unity runs it at
			// a fixed step, zero or more times per frame.
			if (Time.timeScale > 0) Each(live, "FixedUpdate");
			Each(live, "Update");
			// A coroutine stops with its object, and when its object is deactivated.
			foreach (var r in routines.ToList())
			{
				if (!Alive(r.owner)) routines.Remove(r);
				else if (r.lastStep != frame && now + 1e-5 >= r.resumeAt && !Step(r)) routines.Remove(r);
			}
			Each(live, "OnGUI");
			foreach (var d in destroys.Where(d => now + 1e-5 >= d.at).ToList())
			{
				destroys.Remove(d);
				DestroyNow(d.obj);
			}
			LoadPending();
			Input.down.Clear();
			Input.up.Clear();
		}

		public static void Reset()
		{
			objects.Clear();
			destroys.Clear();
			routines.Clear();
			prefabs.Clear();
			PlayerPrefs.values.Clear();
			Input.axes.Clear();
			Input.held.Clear();
			Input.down.Clear();
			Input.up.Clear();
			Input.touches.Clear();
			Input.mousePosition = Vector3.zero;
			Input.multiTouchEnabled = false;
			Time.deltaTime = Time.time = Time.timeSinceLevelLoad = 0;
			Time.timeScale = 1;
			now = 0;
			levelToLoad = null;
			quitAsked = false;
			urlOpened = null;
			Application.platform = RuntimePlatform.LinuxPlayer;
		}

		static bool Alive(Component c) => c && c.gameObject && c.gameObject.activeInHierarchy;
		static void Each(List<MonoBehaviour> live, string method)
		{
			foreach (var c in live.Where(Alive)) Call(c, method);
		}

		/// <summary>Calls a method found by name, public or not; one that returns IEnumerator runs as a coroutine.</summary>
		internal static bool Call(Component c, string name, object arg = null)
		{
			var key = (c.GetType(), name, arg != null);
			if (!methods.TryGetValue(key, out var m))
				methods[key] = m = key.Item1.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
					.Where(x => x.Name == name && x.GetParameters().Length <= 1).OrderBy(x => x.GetParameters().Length == (arg != null ? 1 : 0) ? 0 : 1).FirstOrDefault();
			if (m == null) return false;
			var p = m.GetParameters();
			object[] args = p.Length == 0 ? null : new[] { arg is IConvertible && p[0].ParameterType.IsPrimitive ? Convert.ChangeType(arg, p[0].ParameterType) : arg };
			if (m.Invoke(c, BindingFlags.DoNotWrapExceptions, null, args, null) is IEnumerator routine)
				StartRoutine((MonoBehaviour)c, routine);
			return true;
		}

		internal static Coroutine StartRoutine(MonoBehaviour owner, IEnumerator routine)
		{
			var r = new Coroutine { owner = owner, routine = routine };
			if (Step(r)) routines.Add(r);
			return r;
		}

		static bool Step(Coroutine r)
		{
			r.lastStep = frame;
			if (!r.routine.MoveNext()) return false;
			// Anything other than WaitForSeconds resumes on the next frame, including a yielded
			// Coroutine, which Unity waits to finish.
			r.resumeAt = r.routine.Current is WaitForSeconds w ? now + w.seconds : 0;
			return true;
		}

		static void DestroyNow(Object obj)
		{
			obj.destroyed = true;
			if (obj is Component c) c.gameObject.components.Remove(c);
			if (obj is GameObject g)
			{
				objects.Remove(g);
				foreach (var component in g.components) component.destroyed = true;
				foreach (var child in g.transform.children.ToList()) DestroyNow(child.gameObject);
				g.transform.parent = null;
			}
		}

		static void LoadPending()
		{
			if (levelToLoad == null) return;
			int index = levelToLoad is int i ? i : Array.IndexOf(scenes, levelToLoad);
			levelToLoad = null;
			if (index < 0 || index >= scenes.Length)
			{
				Console.Error.WriteLine("Level couldn't be loaded: not in the scene list");
				return;
			}
			foreach (var g in objects.Where(g => g.transform.parent == null && !g.kept).ToList()) DestroyNow(g);
			Application.loadedLevel = index;
			Application.loadedLevelName = scenes[index];
			Time.timeSinceLevelLoad = 0;
			pending = new List<Component>();
			sceneBuilder?.Invoke(scenes[index]);
			WakePending(null);
		}

		static void WakePending(List<Component> previous)
		{
			var woken = pending;
			pending = previous;
			foreach (var c in woken) Call(c, "Awake");
		}

		internal static GameObject Prefab(string name)
		{
			if (!prefabs.TryGetValue(name, out var prefab))
			{
				makingPrefab = true;
				prefabs[name] = prefab = prefabBuilder?.Invoke(name);
				makingPrefab = false;
			}
			return prefab;
		}

		/// <summary>Instantiate: copies the object, its children and the public fields of its components, then wakes the copies.</summary>
		internal static GameObject Copy(GameObject original, Vector3 position, Quaternion rotation)
		{
			var previous = pending;
			pending = new List<Component>();
			var map = new Dictionary<Object, Object>();
			var copy = Clone(original, map);
			foreach (var pair in map.Where(p => p.Key is Component && !(p.Key is Transform)))
				for (var type = pair.Key.GetType(); type != typeof(Component); type = type.BaseType)
					foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly).Where(f => !f.IsDefined(typeof(NonSerializedAttribute))))
					{
						var value = f.GetValue(pair.Key);
						if (value is Material m) value = new Material { color = m.color, mainTextureOffset = m.mainTextureOffset };
						else if (value is Object o && map.TryGetValue(o, out var mapped)) value = mapped;
						f.SetValue(pair.Value, value);
					}
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			WakePending(previous);
			return copy;
		}

		static GameObject Clone(GameObject original, Dictionary<Object, Object> map)
		{
			var copy = new GameObject(original.name) { tag = original.tag, active = original.active, kept = original.kept };
			map[original] = copy;
			map[original.transform] = copy.transform;
			copy.transform.position = original.transform.position;
			copy.transform.rotation = original.transform.rotation;
			copy.transform.localScale = original.transform.localScale;
			foreach (var c in original.components.Where(c => !(c is Transform)))
				map[c] = copy.AddComponent(c.GetType());
			foreach (var child in original.transform.children)
				Clone(child.gameObject, map).transform.parent = copy.transform;
			return copy;
		}
	}
}
