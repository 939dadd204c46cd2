// The Unity host's frame loop, for the UnityEngine stand-in (Unity runs this inside the engine; the
// Player and the tests call it). Step() runs one frame: pending Starts, FixedUpdate, Update, due
// Invokes, coroutines, LateUpdate, end-of-frame coroutines, due Destroys; then Time advances by
// FixedStep. Messages (Awake, Start, Update, ...) are found by name, private ones included.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
	public static class EngineLoop
	{
		private sealed class Invocation
		{
			public MonoBehaviour Owner;
			public string Method;
			public float Time;
			public float Rate;
		}

		private sealed class PendingDestroy
		{
			public Object Target;
			public float Time;
		}

		private static readonly List<GameObject> s_Objects = new List<GameObject>();
		private static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
		private static readonly List<Invocation> s_Invokes = new List<Invocation>();
		private static readonly List<PendingDestroy> s_Destroys = new List<PendingDestroy>();
		private static readonly Dictionary<string, MethodInfo> s_Messages = new Dictionary<string, MethodInfo>();

		/// <summary>Seconds of game time one Step() advances.</summary>
		public static float FixedStep = 1f / 30f;

		/// <summary>Folder that Resources.Load reads.</summary>
		public static string ResourcesPath = Path.Combine(FindRoot(), "Resources");

		/// <summary>What Application.dataPath reports.</summary>
		public static string DataPath = FindRoot();

		/// <summary>What Application.persistentDataPath reports (PlayerPrefs and downloads live here).</summary>
		public static string PersistentDataPath = Path.Combine(Path.GetTempPath(), "game-persistent");

		/// <summary>What Application.temporaryCachePath reports.</summary>
		public static string TemporaryCachePath = Path.Combine(Path.GetTempPath(), "game-cache");

		/// <summary>What Application.platform reports.</summary>
		public static RuntimePlatform Platform = RuntimePlatform.LinuxPlayer;

		// The side of the maps' ground (Physics), as the maps' art would give it.
		public static float GroundSize = 200f;
		/// <summary>What Screen.width and Screen.height report.</summary>
		public static int ScreenWidth = 1280;
		public static int ScreenHeight = 720;

		/// <summary>Set once Application.Quit has been called.</summary>
		public static bool QuitRequested;

		private static string FindRoot()
		{
			string cwd = Directory.GetCurrentDirectory();
			if (Directory.Exists(Path.Combine(cwd, "Resources")))
			{
				return cwd;
			}
			for (string dir = AppContext.BaseDirectory; !string.IsNullOrEmpty(dir); dir = Path.GetDirectoryName(dir))
			{
				if (File.Exists(Path.Combine(dir, "Game.csproj")))
				{
					return dir;
				}
			}
			return cwd;
		}

		public static void Step()
		{
			int frame = Time.s_FrameCount;
			Input.NextFrame();
			foreach (MonoBehaviour b in Behaviours())
			{
				if (!b.m_Started && b.m_Awoken && Live(b))
				{
					b.m_Started = true;
					IEnumerator routine = CallMessage(b, "Start", null) as IEnumerator;
					if (routine != null)
					{
						StartCoroutine(b, routine, null);
					}
				}
			}
			// FixedUpdate runs exactly once per Step, just before Update. Unity runs it once for
			// each fixed interval that has passed, which can be none or several in one frame.
			SendToStarted("FixedUpdate");
			SendToStarted("Update");
			foreach (Invocation inv in s_Invokes.ToArray())
			{
				if (inv.Time > Time.time || !s_Invokes.Contains(inv))
				{
					continue;
				}
				if (inv.Rate > 0f)
				{
					inv.Time += inv.Rate;
				}
				else
				{
					s_Invokes.Remove(inv);
				}
				if (inv.Owner)
				{
					CallMessage(inv.Owner, inv.Method, null);
				}
			}
			StepCoroutines(frame, false);
			SendToStarted("LateUpdate");
			StepCoroutines(frame, true);
			foreach (PendingDestroy d in s_Destroys.ToArray())
			{
				if (d.Time <= Time.time)
				{
					s_Destroys.Remove(d);
					DestroyNow(d.Target);
				}
			}
			Time.s_FrameCount++;
			Time.s_Time += Time.deltaTime;
			Time.s_RealTime += FixedStep;
		}

		/// <summary>Destroys every object, forgets coroutines, invokes, loaded assets and the saved settings read, and sets time back to 0.</summary>
		public static void Reset()
		{
			foreach (GameObject go in s_Objects.ToArray())
			{
				if (go.transform.parent == null)
				{
					DestroyNow(go);
				}
			}
			s_Objects.Clear();
			s_Coroutines.Clear();
			s_Invokes.Clear();
			s_Destroys.Clear();
			Resources.Clear();
			PlayerPrefs.Clear();
			Time.s_Time = 0f;
			Time.s_RealTime = 0f;
			Time.s_FrameCount = 0;
			Time.timeScale = 1f;
			QuitRequested = false;
		}

		internal static void SendToAll(string message, object value)
		{
			foreach (MonoBehaviour b in Behaviours())
			{
				if (b.m_Awoken && Live(b))
				{
					CallMessage(b, message, value);
				}
			}
		}

		private static void SendToStarted(string message)
		{
			foreach (MonoBehaviour b in Behaviours())
			{
				if (b.m_Started && Live(b))
				{
					CallMessage(b, message, null);
				}
			}
		}

		private static bool Live(Behaviour b)
		{
			return !b.m_Destroyed && b.enabled && b.gameObject.activeInHierarchy;
		}

		private static List<MonoBehaviour> Behaviours()
		{
			List<MonoBehaviour> list = new List<MonoBehaviour>();
			foreach (GameObject go in s_Objects)
			{
				foreach (Component c in go.ComponentList)
				{
					MonoBehaviour b = c as MonoBehaviour;
					if (b != null)
					{
						list.Add(b);
					}
				}
			}
			return list;
		}

		internal static IEnumerable<GameObject> AllGameObjects()
		{
			return s_Objects.ToArray();
		}

		internal static void Register(GameObject go)
		{
			s_Objects.Add(go);
		}

		internal static void MakeAsset(GameObject go)
		{
			go.IsAsset = true;
			s_Objects.Remove(go);
		}

		internal static void Added(Component c)
		{
			if (!c.gameObject.IsAsset && c.gameObject.activeInHierarchy)
			{
				Awake(c);
			}
		}

		private static void Awake(Component c)
		{
			if (!c.m_Awoken)
			{
				c.m_Awoken = true;
				SendMessageTo(c, "Awake");
			}
			Behaviour b = c as Behaviour;
			if (b != null && b.enabled && !b.m_Destroyed)
			{
				SendMessageTo(c, "OnEnable");
			}
		}

		internal static void ActiveChanged(GameObject go, bool wasActive)
		{
			if (go.IsAsset || wasActive == go.activeInHierarchy)
			{
				return;
			}
			Propagate(go, go.activeInHierarchy);
		}

		private static void Propagate(GameObject go, bool activating)
		{
			foreach (Component c in go.ComponentList.ToArray())
			{
				if (activating)
				{
					Awake(c);
				}
				else
				{
					Behaviour b = c as Behaviour;
					if (b != null && b.m_Awoken && b.enabled)
					{
						SendMessageTo(b, "OnDisable");
					}
					if (b is MonoBehaviour)
					{
						StopCoroutines((MonoBehaviour)b, r => true);
					}
				}
			}
			foreach (Transform child in go.transform.Children.ToArray())
			{
				if (child.gameObject.activeSelf)
				{
					Propagate(child.gameObject, activating);
				}
			}
		}

		/// <summary>Activates a freshly built tree (a clone): Awake and OnEnable where it is active.</summary>
		internal static void Activated(GameObject go)
		{
			if (go.activeInHierarchy)
			{
				Propagate(go, true);
			}
		}

		internal static void ScheduleDestroy(Object obj, float time)
		{
			s_Destroys.Add(new PendingDestroy { Target = obj, Time = time });
		}

		internal static void DestroyNow(Object obj)
		{
			if ((object)obj == null || obj.m_Destroyed)
			{
				return;
			}
			GameObject go = obj as GameObject;
			Component component = obj as Component;
			if (go != null)
			{
				foreach (Transform child in go.transform.Children.ToArray())
				{
					DestroyNow(child.gameObject);
				}
				bool active = go.activeInHierarchy;
				foreach (Component c in go.ComponentList.ToArray())
				{
					DestroyComponent(c, active);
				}
				go.m_Destroyed = true;
				if (go.transform.parent != null)
				{
					go.transform.parent.Children.Remove(go.transform);
				}
				s_Objects.Remove(go);
			}
			else if (component != null && !(component is Transform))
			{
				DestroyComponent(component, component.gameObject.activeInHierarchy);
				component.gameObject.ComponentList.Remove(component);
			}
			else if (component == null)
			{
				obj.m_Destroyed = true;
			}
		}

		private static void DestroyComponent(Component c, bool active)
		{
			Behaviour b = c as Behaviour;
			if (b != null && active && b.m_Awoken && b.enabled)
			{
				SendMessageTo(b, "OnDisable");
			}
			if (c.m_Awoken && c is MonoBehaviour)
			{
				SendMessageTo(c, "OnDestroy");
			}
			c.m_Destroyed = true;
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null)
			{
				StopCoroutines(mb, r => true);
				CancelInvokes(mb, null);
			}
		}

		internal static Type FindType(string name, Type baseType)
		{
			foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
			{
				foreach (Type type in assembly.GetTypes())
				{
					if (type.Name == name && baseType.IsAssignableFrom(type))
					{
						return type;
					}
				}
			}
			return null;
		}

		// A message sent with a value goes to the overload that takes one, as the art's routes
		// (UIButtonMessage) send the pressed object; without a value to the one that takes none.
		internal static MethodInfo FindMessage(Type type, string name, bool withValue = false)
		{
			string key = type.FullName + "::" + name + (withValue ? "(value)" : string.Empty);
			MethodInfo method;
			if (s_Messages.TryGetValue(key, out method))
			{
				return method;
			}
			for (Type t = type; t != null && method == null; t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					// When there is no parameterless overload, a one-parameter method is still
					// chosen for a call without a value, and CallMessage then invokes it with
					// null. Unity fails that call instead, reporting that the function requires a
					// parameter.
					if (m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition)
					{
						method = m;
						if (m.GetParameters().Length == (withValue ? 1 : 0))
						{
							break;
						}
					}
				}
			}
			s_Messages[key] = method;
			return method;
		}

		internal static void SendMessageTo(Component c, string name)
		{
			if (c is MonoBehaviour)
			{
				CallMessage((MonoBehaviour)c, name, null);
			}
		}

		internal static object CallMessage(MonoBehaviour target, string name, object value)
		{
			MethodInfo method = FindMessage(target.GetType(), name, value != null);
			if (method == null)
			{
				return null;
			}
			try
			{
				object[] args = method.GetParameters().Length == 0 ? null : new object[] { value };
				return method.Invoke(target, args);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogError(e.InnerException);
				return null;
			}
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			if (!owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine(owner, routine, methodName);
			s_Coroutines.Add(c);
			Advance(c);
			return c;
		}

		private static void Advance(Coroutine c)
		{
			c.Frame = Time.s_FrameCount;
			bool more;
			try
			{
				more = c.Routine.MoveNext();
			}
			catch (Exception e)
			{
				Debug.LogError(e);
				more = false;
			}
			if (!more)
			{
				c.Done = true;
				s_Coroutines.Remove(c);
				foreach (Coroutine waiter in s_Coroutines.FindAll(w => w.Waiting == c))
				{
					Advance(waiter);
				}
				return;
			}
			object current = c.Routine.Current;
			c.Waiting = current;
			WaitForSeconds wait = current as WaitForSeconds;
			if (wait != null)
			{
				c.WaitUntil = Time.time + wait.m_Seconds;
			}
			else if (current is IEnumerator)
			{
				c.Waiting = StartCoroutine(c.Owner, (IEnumerator)current, null);
			}
		}

		private static bool Ready(Coroutine c, int frame, bool endOfFrame)
		{
			object waiting = c.Waiting;
			if (waiting is WaitForEndOfFrame)
			{
				return endOfFrame;
			}
			if (endOfFrame || c.Frame == frame)
			{
				return false;
			}
			if (waiting is WaitForSeconds)
			{
				return Time.time >= c.WaitUntil;
			}
			if (waiting is Coroutine)
			{
				return ((Coroutine)waiting).Done;
			}
			if (waiting is AsyncOperation)
			{
				return ((AsyncOperation)waiting).isDone;
			}
			return true;
		}

		private static void StepCoroutines(int frame, bool endOfFrame)
		{
			foreach (Coroutine c in s_Coroutines.ToArray())
			{
				if (c.Done || !s_Coroutines.Contains(c))
				{
					continue;
				}
				if (!c.Owner || !c.Owner.gameObject.activeInHierarchy)
				{
					s_Coroutines.Remove(c);
					continue;
				}
				if (Ready(c, frame, endOfFrame))
				{
					Advance(c);
				}
			}
		}

		internal static void StopCoroutines(MonoBehaviour owner, Predicate<Coroutine> which)
		{
			s_Coroutines.RemoveAll(c => (object)c.Owner == owner && which(c));
		}

		internal static void AddInvoke(MonoBehaviour owner, string method, float time, float rate)
		{
			s_Invokes.Add(new Invocation { Owner = owner, Method = method, Time = Time.time + time, Rate = rate });
		}

		internal static void CancelInvokes(MonoBehaviour owner, string method)
		{
			s_Invokes.RemoveAll(i => (object)i.Owner == owner && (method == null || i.Method == method));
		}
	}
}
