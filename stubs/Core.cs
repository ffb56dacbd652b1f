// Stand-in for Unity's object model and player loop, written from what src/ calls.
// Not Unity: a plain replacement so the scripts run under .NET.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
	public class Object
	{
		[NonSerialized] internal bool destroyed;

		public static void Destroy(Object obj, float t = 0f)
		{
			if (obj)
			{
				Engine.destroyQueue.Add((obj, Time.time + t));
			}
		}

		/// <summary>
		/// A fresh copy of the whole object, its references inside the copy pointing at the copy.
		/// </summary>
		public static T Instantiate<T>(T original) where T : Object
		{
			var root = original as GameObject ?? ((Component)(Object)original).gameObject;
			var map = new Dictionary<Object, Object>();
			var copy = Engine.CloneTree(root, map);
			foreach (var pair in map.Where(x => x.Key is Component))
			{
				Engine.CopyFields(pair.Key, pair.Value, map);
			}
			copy.transform.parentTransform = null;
			copy.transform.localPosition = root.transform.position;
			Engine.AwakeTree(copy);
			return (T)map[original];
		}

		public static bool operator ==(Object a, Object b)
		{
			bool aNull = a is null || a.destroyed;
			bool bNull = b is null || b.destroyed;
			return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public static implicit operator bool(Object o)
		{
			return !(o is null) && !o.destroyed;
		}
	}

	public class GameObject : Object
	{
		public string name;
		public int layer;
		[NonSerialized] internal bool active = true;
		[NonSerialized] internal bool inScene = true;
		[NonSerialized] internal List<Component> components = new List<Component>();

		public GameObject(string name = "GameObject")
		{
			this.name = name;
			this.AddComponent<Transform>();
			Engine.objects.Add(this);
		}

		public Transform transform
		{
			get { return (Transform)this.components[0]; }
		}

		public bool activeSelf
		{
			get { return this.active; }
		}

		/// <summary>
		/// Unity makes activeInHierarchy public; here it is internal.
		/// </summary>
		internal bool activeInHierarchy
		{
			get { return this.active && (this.transform.parent == null || this.transform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value)
		{
			this.active = value;
			if (value && this.activeInHierarchy)
			{
				Engine.AwakeTree(this);
			}
		}

		/// <summary>
		/// Adding a Transform type to a new object replaces its transform (a UI object's RectTransform).
		/// </summary>
		public T AddComponent<T>() where T : Component
		{
			var c = (T)Activator.CreateInstance(typeof(T));
			c.gameObject = this;
			if (c is Transform && this.components.Count > 0)
			{
				this.components[0] = c;
			}
			else
			{
				this.components.Add(c);
			}
			if (c is MonoBehaviour m && this.inScene && !Engine.loading && this.activeInHierarchy)
			{
				Engine.Awake(m);
			}
			return c;
		}

		public T GetComponent<T>()
		{
			return this.components.Where(x => !x.destroyed).OfType<T>().FirstOrDefault();
		}

		public T GetComponentInChildren<T>()
		{
			return this.GetComponentsInChildren<T>().FirstOrDefault();
		}

		/// <summary>
		/// Depth first from this object; inactive objects and what is under them are skipped.
		/// </summary>
		public T[] GetComponentsInChildren<T>()
		{
			var found = new List<T>();
			if (this.activeInHierarchy)
			{
				this.Collect(found);
			}
			return found.ToArray();
		}

		internal void Collect<T>(List<T> found, bool inactive = false)
		{
			found.AddRange(this.components.Where(x => !x.destroyed).OfType<T>());
			foreach (var child in this.transform.children.Where(x => (inactive || x.gameObject.active) && !x.destroyed))
			{
				child.gameObject.Collect(found, inactive);
			}
		}

		public T GetComponentInParent<T>()
		{
			for (var t = this.transform; t != null; t = t.parent)
			{
				var c = t.gameObject.GetComponent<T>();
				if (c != null)
				{
					return c;
				}
			}
			return default(T);
		}
	}

	public class Component : Object
	{
		public GameObject gameObject;

		public Transform transform
		{
			get { return this.gameObject.transform; }
		}

		public T GetComponent<T>()
		{
			return this.gameObject.GetComponent<T>();
		}

		public T GetComponentInChildren<T>()
		{
			return this.gameObject.GetComponentInChildren<T>();
		}

		public T[] GetComponentsInChildren<T>()
		{
			return this.gameObject.GetComponentsInChildren<T>();
		}

		public T GetComponentInParent<T>()
		{
			return this.gameObject.GetComponentInParent<T>();
		}
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		[NonSerialized] internal bool awoken;
		[NonSerialized] internal bool started;
	}

	/// <summary>
	/// Children follow their parent's position; rotation and scale are stored, not applied to them.
	/// </summary>
	public class Transform : Component
	{
		public Vector3 localPosition;
		public Vector3 eulerAngles;
		public Vector3 localScale = new Vector3(1, 1, 1);
		internal Transform parentTransform;
		internal List<Transform> children = new List<Transform>();

		public Vector3 position
		{
			get { return this.parent == null ? this.localPosition : this.parent.position + this.localPosition; }
			set { this.localPosition = this.parent == null ? value : value - this.parent.position; }
		}

		public Transform parent
		{
			get { return this.parentTransform; }
			set { this.SetParent(value); }
		}

		public void SetParent(Transform p)
		{
			var world = this.position;
			this.parentTransform?.children.Remove(this);
			this.parentTransform = p;
			p?.children.Add(this);
			this.position = world;
		}

		public Vector3 right
		{
			get
			{
				float a = this.eulerAngles.z * (float)Math.PI / 180f;
				return new Vector3((float)Math.Cos(a), (float)Math.Sin(a), 0);
			}
			set { this.eulerAngles.z = (float)(Math.Atan2(value.y, value.x) * 180 / Math.PI); }
		}

		public void Rotate(float x, float y, float z)
		{
			this.eulerAngles += new Vector3(x, y, z);
		}

		/// <summary>
		/// Unity also undoes the rotation and scale; here the world position is only subtracted.
		/// </summary>
		public Vector3 InverseTransformPoint(Vector3 point)
		{
			return point - this.position;
		}
	}

	public static class Time
	{
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
		public static float timeScale = 1f;
	}

	public static class Random
	{
		static System.Random random = new System.Random(0);

		public static void InitState(int seed)
		{
			random = new System.Random(seed);
		}

		/// <summary>
		/// max is excluded.
		/// </summary>
		public static int Range(int min, int max)
		{
			// Unity's generator gives a different sequence for the same seed, since these numbers
			// come from System.Random.
			return max > min ? random.Next(min, max) : min;
		}

		public static float Range(float min, float max)
		{
			// Because NextDouble stays below 1, max is never returned here, while Unity's float
			// Range and value can return max.
			return min + (float)random.NextDouble() * (max - min);
		}

		public static float value
		{
			get { return (float)random.NextDouble(); }
		}

		public static Vector2 insideUnitCircle
		{
			get
			{
				double a = random.NextDouble() * 2 * Math.PI, r = Math.Sqrt(random.NextDouble());
				return new Vector2((float)(r * Math.Cos(a)), (float)(r * Math.Sin(a)));
			}
		}

		public static Color ColorHSV(float hMin, float hMax, float sMin, float sMax, float vMin, float vMax)
		{
			float h = Range(hMin, hMax) * 6f, s = Range(sMin, sMax), v = Range(vMin, vMax);
			Func<float, float> channel = n =>
			{
				float k = (n + h) % 6f;
				return v - v * s * Math.Max(0f, Math.Min(Math.Min(k, 4f - k), 1f));
			};
			return new Color(channel(5), channel(3), channel(1), 1);
		}
	}

	public static class Debug
	{
		public static void Log(object message)
		{
			Console.WriteLine(message);
		}

		/// <summary>
		/// Empty here, while Unity pauses the editor.
		/// </summary>
		public static void Break()
		{
		}
	}

	public static class Application
	{
		/// <summary>
		/// Only sets Engine.quit, while Unity closes the player.
		/// </summary>
		public static void Quit()
		{
			Engine.quit = true;
		}
	}

	public class TextAreaAttribute : Attribute
	{
		public TextAreaAttribute(int minLines, int maxLines)
		{
		}
	}

	/// <summary>
	/// The host's part: scenes are registered and loaded, frames run, messages sent by name.
	/// </summary>
	public static class Engine
	{
		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<(Object obj, float at)> destroyQueue = new List<(Object, float)>();
		internal static bool loading;
		internal static string activeScene, pendingScene;
		static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
		public static bool quit;

		public static void Register(string name, Action build)
		{
			scenes[name] = build;
		}

		/// <summary>
		/// Destroys the old scene, builds the named one and wakes it.
		/// </summary>
		public static void Load(string name)
		{
			foreach (var go in objects.ToList())
			{
				DestroyNow(go);
			}
			objects.Clear();
			destroyQueue.Clear();
			EventSystem.Reset();
			activeScene = name;
			loading = true;
			scenes[name]();
			loading = false;
			foreach (var go in objects.ToList().Where(x => x.transform.parent == null))
			{
				AwakeTree(go);
			}
		}

		/// <summary>
		/// A prefab is kept out of the scene: it gets no messages and is only copied.
		/// </summary>
		public static GameObject Prefab(GameObject go)
		{
			var tree = new List<Transform>();
			go.Collect(tree, true);
			foreach (var t in tree)
			{
				t.gameObject.inScene = false;
				objects.Remove(t.gameObject);
			}
			return go;
		}

		/// <summary>
		/// One frame: Start, pointer events, physics, Update, LateUpdate, then destroys and loads.
		/// </summary>
		public static void Frame(float dt = 1f / 60f)
		{
			Input.BeginFrame();
			Time.deltaTime = dt * Time.timeScale;
			Time.time += Time.deltaTime;
			foreach (var b in Behaviours().Where(x => !x.started))
			{
				if (Live(b))
				{
					b.started = true;
					Send(b, "Start");
				}
			}
			EventSystem.Process();
			if (Time.deltaTime > 0)
			{
				// Unity steps physics at a fixed timestep, possibly several times in one frame,
				// and sends FixedUpdate for each step; here one step takes the whole frame's
				// deltaTime, and FixedUpdate is never sent.
				Physics2D.Step(Time.deltaTime);
			}
			foreach (var message in new[] { "Update", "LateUpdate" })
			{
				foreach (var b in Behaviours())
				{
					if (b.started && Live(b))
					{
						Send(b, message);
					}
				}
			}
			foreach (var entry in destroyQueue.Where(x => x.at <= Time.time).ToList())
			{
				destroyQueue.Remove(entry);
				DestroyNow(entry.obj);
			}
			if (pendingScene != null)
			{
				var name = pendingScene;
				pendingScene = null;
				Load(name);
			}
		}

		public static void Frames(int count, float dt = 1f / 60f)
		{
			for (int i = 0; i < count; i++)
			{
				Frame(dt);
			}
		}

		static List<MonoBehaviour> Behaviours()
		{
			return objects.ToList().SelectMany(x => x.components.OfType<MonoBehaviour>()).ToList();
		}

		static bool Live(Behaviour b)
		{
			return b && b.enabled && b.gameObject.activeInHierarchy;
		}

		internal static IEnumerable<T> Active<T>() where T : Component
		{
			return objects.Where(x => x.activeInHierarchy).SelectMany(x => x.components.OfType<T>()).Where(x => !x.destroyed).ToList();
		}

		/// <summary>
		/// Calls the named message, public or not, if the script has it.
		/// </summary>
		internal static void Send(Component c, string name, params object[] args)
		{
			var key = (c.GetType(), name);
			if (!methods.TryGetValue(key, out var method))
			{
				method = methods[key] = c.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			}
			try
			{
				method?.Invoke(c, args);
			}
			catch (TargetInvocationException e)
			{
				ExceptionDispatchInfo.Capture(e.InnerException).Throw();
			}
		}

		/// <summary>
		/// Sends a message to every script on the object.
		/// </summary>
		internal static void SendAll(GameObject go, string name, object arg)
		{
			foreach (var b in go.components.OfType<MonoBehaviour>().ToList())
			{
				Send(b, name, arg);
			}
		}

		/// <summary>
		/// Unity sends OnEnable right after Awake and OnDisable when an object is deactivated; the
		/// engine here sends neither, and SetActive(false) only clears the flag.
		/// </summary>
		internal static void Awake(MonoBehaviour b)
		{
			if (!b.awoken)
			{
				b.awoken = true;
				Send(b, "Awake");
			}
		}

		internal static void AwakeTree(GameObject go)
		{
			if (go.inScene && !loading)
			{
				foreach (var b in go.GetComponentsInChildren<MonoBehaviour>())
				{
					Awake(b);
				}
			}
		}

		static void DestroyNow(Object obj)
		{
			var gone = new List<Component>();
			if (obj is GameObject go)
			{
				go.Collect(gone, true);
			}
			else
			{
				gone.Add((Component)obj);
			}
			foreach (var c in gone.Where(x => !x.destroyed))
			{
				if (c is MonoBehaviour b && b.awoken)
				{
					Send(b, "OnDestroy");
				}
				c.destroyed = true;
				if (!(c is Transform))
				{
					c.gameObject.components.Remove(c);
				}
			}
			if (obj is GameObject root)
			{
				root.transform.parentTransform?.children.Remove(root.transform);
				foreach (var t in gone.OfType<Transform>())
				{
					t.gameObject.destroyed = true;
					objects.Remove(t.gameObject);
				}
			}
		}

		internal static GameObject CloneTree(GameObject original, Dictionary<Object, Object> map)
		{
			var copy = new GameObject(original.name) { layer = original.layer, active = original.active };
			map[original] = copy;
			foreach (var c in original.components)
			{
				var clone = (Component)Activator.CreateInstance(c.GetType());
				clone.gameObject = copy;
				if (c is Transform)
				{
					copy.components[0] = clone;
				}
				else
				{
					copy.components.Add(clone);
				}
				map[c] = clone;
			}
			foreach (var child in original.transform.children)
			{
				CloneTree(child.gameObject, map);
			}
			return copy;
		}

		/// <summary>
		/// Copies what Unity would serialize: values, references (to the copy where they point
		/// inside it) and lists; dictionaries and other objects keep their fresh initial value.
		/// </summary>
		internal static void CopyFields(Object from, Object to, Dictionary<Object, Object> map)
		{
			Func<object, object> mapped = v => v is Object o && map.TryGetValue(o, out var m) ? m : v;
			// Unity copies serialized arrays and only public or SerializeField fields; here an
			// array field is not generic, so it keeps its initial value, and private fields are
			// copied unless they are marked NonSerialized.
			for (var type = from.GetType(); type != typeof(Object); type = type.BaseType)
			{
				foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					var value = f.GetValue(from);
					if (f.IsDefined(typeof(NonSerializedAttribute)))
					{
						continue;
					}
					if (value is IList list && f.FieldType.IsGenericType)
					{
						var copy = (IList)Activator.CreateInstance(f.FieldType);
						foreach (var item in list)
						{
							copy.Add(mapped(item));
						}
						f.SetValue(to, copy);
					}
					else if (value == null || value is string || value is Object || f.FieldType.IsValueType)
					{
						f.SetValue(to, mapped(value));
					}
				}
			}
		}
	}
}

namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		public string name;
	}

	public static class SceneManager
	{
		/// <summary>
		/// The scene is rebuilt at the end of the frame.
		/// </summary>
		public static void LoadScene(string name)
		{
			Engine.pendingScene = name;
		}

		public static Scene GetActiveScene()
		{
			return new Scene { name = Engine.activeScene };
		}
	}
}
