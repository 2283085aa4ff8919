// Stand-in for the Unity engine (the host, not rebuilt): objects, components and the player loop,
// with only the members that the game's scripts call.
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		public string name;
		internal bool destroyed;

		static bool Alive(Object o) { return !ReferenceEquals(o, null) && !o.destroyed; }

		// As in Unity, a destroyed Object compares equal to null.
		public static bool operator ==(Object a, Object b) { return Alive(a) || Alive(b) ? ReferenceEquals(a, b) : true; }
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object other) { return other is Object o ? this == o : other == null && !Alive(this); }
		public override int GetHashCode() { return base.GetHashCode(); }

		public static Object[] FindObjectsOfType(Type type)
		{
			return GameObject.scene.Where(g => g.activeSelf).SelectMany(g => g.components).Where(type.IsInstanceOfType).ToArray();
		}

		public static Object FindObjectOfType(Type type) { return FindObjectsOfType(type).FirstOrDefault(); }

		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }

		/// <summary>
		/// Unlike Unity, which keeps the target alive across scene loads, this stub does nothing,
		/// so PlayerLoop.Clear destroys such objects too.
		/// </summary>
		public static void DontDestroyOnLoad(Object target) { }

		/// <summary>
		/// Unlike Unity, which delays destruction until the end of the current frame, this stub
		/// destroys the target at once and removes it from the scene or its object.
		/// </summary>
		public static void Destroy(Object target)
		{
			if (!Alive(target))
				return;
			target.destroyed = true;
			if (target is GameObject g)
			{
				GameObject.scene.Remove(g);
				g.components.ToList().ForEach(Destroy);
			}
			else if (target is Component c)
			{
				c.gameObject.components.Remove(c);
				PlayerLoop.Call(c, "OnDestroy");
			}
		}
	}

	public class GameObject : Object
	{
		internal static readonly List<GameObject> scene = new List<GameObject>();
		internal readonly List<Component> components = new List<Component>();

		public bool activeSelf { get; private set; } = true;
		public GameObject gameObject { get { return this; } }

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) { this.name = name; scene.Add(this); }

		/// <summary>
		/// Unlike Unity, this stub only sets the flag and never calls OnEnable or OnDisable.
		/// </summary>
		public void SetActive(bool value) { activeSelf = value; }

		public T AddComponent<T>() where T : Component
		{
			var component = (T)Activator.CreateInstance(typeof(T));
			component.gameObject = this;
			components.Add(component);
			PlayerLoop.Call(component, "Awake");
			return component;
		}

		public T GetComponent<T>() where T : Component { return components.OfType<T>().FirstOrDefault(); }

		// Finds an active object by name.
		public static GameObject Find(string name) { return scene.FirstOrDefault(g => g.activeSelf && g.name == name); }

		// Calls the method of that name on every component of this object, as a click does.
		public void SendMessage(string methodName, params object[] args)
		{
			// Unlike Unity, which logs an error when no component has the method, this stub
			// silently does nothing.
			components.ToList().ForEach(c => PlayerLoop.Call(c, methodName, args));
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public T GetComponent<T>() where T : Component { return gameObject.GetComponent<T>(); }
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool started;

		public void StartCoroutine(IEnumerator routine) { PlayerLoop.StartCoroutine(this, routine); }
		public static void print(object message) { Debug.Log(message); }
	}

	public class BoxCollider : Behaviour { }
	public class RectTransform : Component { }

	// The host's player loop: one call of Frame a frame.
	public static class PlayerLoop
	{
		static readonly List<(MonoBehaviour owner, Stack<IEnumerator> stack)> routines = new List<(MonoBehaviour, Stack<IEnumerator>)>();

		static IEnumerable<MonoBehaviour> Behaviours()
		{
			return GameObject.scene.ToList().SelectMany(g => g.components.OfType<MonoBehaviour>().ToList());
		}

		public static void Frame(int count = 1)
		{
			for (int i = 0; i < count; i++)
			{
				foreach (var behaviour in Behaviours())
				{
					if (behaviour == null || !behaviour.enabled || !behaviour.gameObject.activeSelf)
						continue;
					if (!behaviour.started)
					{
						behaviour.started = true;
						Call(behaviour, "Start");
					}
					Call(behaviour, "Update");
				}
				foreach (var routine in routines.ToList())
				{
					if (routine.owner == null || !routine.owner.gameObject.activeSelf || !Step(routine.stack))
						routines.Remove(routine);
				}
			}
		}

		// The host telling the game that it was paused or resumed.
		public static void Pause(bool paused)
		{
			foreach (var behaviour in Behaviours())
				Call(behaviour, "OnApplicationPause", paused);
		}

		// Empties the scene, as loading a new one does.
		public static void Clear()
		{
			GameObject.scene.ToList().ForEach(Object.Destroy);
			routines.Clear();
		}

		internal static void StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			var stack = new Stack<IEnumerator>();
			stack.Push(routine);
			if (Step(stack))
				routines.Add((owner, stack));
		}

		// Runs a coroutine to its next yield; a yielded IEnumerator (such as WWW) runs first on later frames.
		static bool Step(Stack<IEnumerator> stack)
		{
			while (stack.Count > 0)
			{
				if (!stack.Peek().MoveNext())
				{
					stack.Pop();
					continue;
				}
				if (stack.Peek().Current is IEnumerator inner)
					stack.Push(inner);
				return true;
			}
			return false;
		}

		internal static object Call(object target, string methodName, params object[] args)
		{
			var method = target.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (method == null)
				return null;
			var parameters = method.GetParameters();
			return method.Invoke(target, BindingFlags.DoNotWrapExceptions, null,
				parameters.Select((p, i) => i < args.Length ? Convert.ChangeType(args[i], p.ParameterType) : p.DefaultValue).ToArray(), null);
		}
	}
}
