// Stand-in for the Unity player loop, driven by the host: it runs frames (Start, Update, OnGUI, the
// deferred destroys), sends the application pause and quit messages, queues the host's input and
// holds the scene's objects. The engine's prints go to Out.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	internal static class Engine
	{
		internal static readonly List<GameObject> Objects = new List<GameObject>();
		private static readonly List<Object> pendingDestroy = new List<Object>();
		private static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

		/// <summary>Where the engine prints what a player would see or hear.</summary>
		public static TextWriter Out = Console.Out;

		/// <summary>Exceptions thrown by the game's scripts; Unity logs them and goes on.</summary>
		public static readonly List<Exception> Errors = new List<Exception>();

		public static bool QuitRequested { get; internal set; }

		/// <summary>Destroys the scene and starts afresh with the prefs kept in the given file.</summary>
		public static void Reset(string prefsPath, int seed, int screenWidth = 1080, int screenHeight = 1920)
		{
			foreach (var go in Objects.Where(o => o.transform.parentTransform == null).ToArray())
				DestroyNow(go);
			Objects.Clear();
			pendingDestroy.Clear();
			Errors.Clear();
			QuitRequested = false;
			Time.deltaTime = 0f;
			Input.Clear();
			GUI.labels.Clear();
			Random.InitState(seed);
			Screen.width = screenWidth;
			Screen.height = screenHeight;
			PlayerPrefs.Load(prefsPath);
		}

		/// <summary>Runs one frame of the given length.</summary>
		public static void Frame(float deltaTime)
		{
			Time.deltaTime = deltaTime;
			Input.BeginFrame();
			var behaviours = Behaviours();
			foreach (var b in behaviours)
			{
				if (!b.started && IsRunning(b))
				{
					b.started = true;
					Call(b, "Start");
				}
			}
			foreach (var b in behaviours)
				if (b.started && IsRunning(b))
					Call(b, "Update");
			// OnGUI runs once per frame here, after every Update. Unity calls it once for each GUI
			// event, such as layout and repaint.
			GUI.labels.Clear();
			foreach (var b in Behaviours())
				if (IsRunning(b))
					Call(b, "OnGUI");
			ProcessDestroys();
			Input.Clear();
		}

		public static void SendApplicationPause(bool pause)
		{
			foreach (var b in Behaviours())
				if (IsRunning(b))
					Call(b, "OnApplicationPause", pause);
		}

		public static void SendApplicationQuit()
		{
			foreach (var b in Behaviours())
				if (IsRunning(b))
					Call(b, "OnApplicationQuit");
		}

		public static void Tap() { Input.QueueTouch(); }

		public static void PressKey(KeyCode key) { Input.QueueKey(key); }

		/// <summary>The GUI labels drawn in the last frame.</summary>
		public static IEnumerable<string> Labels { get { return GUI.labels; } }

		internal static void Print(string line) { Out.WriteLine(line); }

		private static List<Behaviour> Behaviours()
		{
			var list = new List<Behaviour>();
			foreach (var go in Objects.ToArray())
				foreach (var c in go.components.ToArray())
					if (c is MonoBehaviour b)
						list.Add(b);
			return list;
		}

		private static bool IsRunning(Behaviour b)
		{
			return !b.destroyed && b.enabled && b.awoken && b.gameObject.activeInHierarchy;
		}

		internal static void RefreshActive(GameObject go)
		{
			if (go.destroyed)
				return;
			bool now = go.activeInHierarchy;
			if (now != go.wasActive)
			{
				go.wasActive = now;
				foreach (var c in go.components.ToArray())
				{
					if (go.activeInHierarchy != now)
						break;
					if (c is Behaviour b && !b.destroyed)
					{
						if (now)
							Activate(b);
						else
							Disable(b);
					}
				}
			}
			foreach (var child in go.transform.children.ToArray())
				RefreshActive(child.gameObject);
		}

		internal static void Activate(Behaviour b)
		{
			if (!b.awoken)
			{
				b.awoken = true;
				Call(b, "Awake");
			}
			if (b.enabled && !b.destroyed && b.gameObject.activeInHierarchy)
				Enable(b);
		}

		internal static void Enable(Behaviour b)
		{
			if (b.onEnableCalled)
				return;
			b.onEnableCalled = true;
			Call(b, "OnEnable");
		}

		internal static void Disable(Behaviour b)
		{
			if (!b.onEnableCalled)
				return;
			b.onEnableCalled = false;
			Call(b, "OnDisable");
		}

		internal static void ScheduleDestroy(Object obj)
		{
			if (!pendingDestroy.Contains(obj))
				pendingDestroy.Add(obj);
		}

		private static void ProcessDestroys()
		{
			while (pendingDestroy.Count > 0)
			{
				var list = pendingDestroy.ToArray();
				pendingDestroy.Clear();
				foreach (var obj in list)
					DestroyNow(obj);
			}
		}

		private static void DestroyNow(Object obj)
		{
			if (obj.destroyed)
				return;
			if (obj is GameObject go)
			{
				foreach (var c in go.components.ToArray())
					DestroyComponent(c);
				foreach (var child in go.transform.children.ToArray())
					DestroyNow(child.gameObject);
				go.transform.Attach(null);
				go.destroyed = true;
				Objects.Remove(go);
			}
			else if (obj is Component component)
			{
				DestroyComponent(component);
				component.gameObject.components.Remove(component);
			}
			else
				obj.destroyed = true;
		}

		private static void DestroyComponent(Component c)
		{
			if (c is Behaviour b)
			{
				Disable(b);
				if (b.awoken)
					Call(b, "OnDestroy");
			}
			if (!(c is Transform))
				c.destroyed = true;
		}

		internal static void Call(Behaviour b, string name, params object[] args)
		{
			var method = FindMethod(b.GetType(), name, args.Length);
			if (method == null)
				return;
			try
			{
				method.Invoke(b, args);
			}
			catch (TargetInvocationException e)
			{
				Report(b.GetType().Name + "." + name, e.InnerException);
			}
		}

		/// <summary>Logs an exception thrown by the game's code and goes on, as Unity does.</summary>
		public static void Report(string where, Exception e)
		{
			Errors.Add(e);
			var frame = (e.StackTrace ?? "").Split('\n').FirstOrDefault(l => l.Contains(".cs:")) ?? "";
			Print("[exception] " + where + ": " + e.GetType().Name + ": " + e.Message + " " + frame.Trim());
		}

		private static MethodInfo FindMethod(Type type, string name, int parameters)
		{
			if (methods.TryGetValue((type, name), out var found))
				return found;
			for (var t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(m => m.Name == name && m.GetParameters().Length == parameters);
				if (found != null)
					break;
			}
			methods[(type, name)] = found;
			return found;
		}
	}
}
