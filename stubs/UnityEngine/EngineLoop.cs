// Stand-in for the Unity 4.x player loop (stand-in-only API): frames, callbacks, coroutines, destroys, level loads.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Plays the Unity player's frame loop. Step() runs one frame: FrameTick, Start (before a behaviour's first
	/// Update), FixedUpdate, Update, coroutines, LateUpdate, then the frame's destroys, then a pending level load.
	/// Time advances by FrameTime each frame. An exception in a callback is logged and the loop goes on.
	/// </summary>
	public static class EngineLoop
	{
		/// <summary>Fixed frame step (Time.deltaTime at timeScale 1).</summary>
		public const float FrameTime = 1f / 30f;

		private static readonly object s_lock = new object();
		private static readonly List<GameObject> s_live = new List<GameObject>();
		private static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
		private static readonly List<KeyValuePair<Object, float>> s_destroyQueue = new List<KeyValuePair<Object, float>>();
		private static readonly Dictionary<string, Action> s_levels = new Dictionary<string, Action>();
		private static readonly List<KeyValuePair<string, AsyncOperation>> s_pendingLevels = new List<KeyValuePair<string, AsyncOperation>>();

		internal static int s_frameCount;
		internal static float s_time;
		internal static bool s_inFixedUpdate;
		private static float s_fixedTime;

		/// <summary>Raised once per frame, before Start/Update (engine parts that advance by themselves use it).</summary>
		public static event Action FrameTick;

		/// <summary>Set by Application.Quit.</summary>
		public static bool QuitRequested { get; internal set; }

		/// <summary>Name of the level loaded last ("" before any).</summary>
		public static string LoadedLevelName { get; private set; } = "";

		/// <summary>Registers the builder Application.LoadLevel(name) runs to create the level's objects.</summary>
		public static void RegisterLevel(string name, Action builder)
		{
			lock (s_lock) s_levels[name] = builder;
		}

		public static void Run(int frames)
		{
			for (int i = 0; i < frames; i++) Step();
		}

		/// <summary>Steps frames until cond is true (checked before each frame); false if maxFrames ran out.</summary>
		public static bool RunUntil(Func<bool> cond, int maxFrames)
		{
			for (int i = 0; i < maxFrames; i++)
			{
				if (cond()) return true;
				Step();
			}
			return cond();
		}

		/// <summary>An object outside the scene, like a prefab or a Resources asset: its components get no callbacks; Instantiate makes live clones.</summary>
		public static GameObject CreatePrefab(string name, params Type[] components)
		{
			GameObject go = new GameObject(name, false);
			foreach (Type t in components) go.AddComponent(t);
			return go;
		}

		/// <summary>For tests: destroys every object (OnDestroy runs), drops coroutines, pending destroys and loads, resets time, quit flag, platform, input and logs. Registered levels stay.</summary>
		public static void Reset()
		{
			for (int pass = 0; pass < 10; pass++)
			{
				List<GameObject> live = LiveObjects();
				if (live.Count == 0) break;
				foreach (GameObject go in live)
				{
					if (go.transform.m_parent == null) DestroyNow(go);
				}
			}
			lock (s_lock)
			{
				s_live.Clear();
				s_destroyQueue.Clear();
			}
			foreach (Coroutine c in s_coroutines) c.Stop();
			s_coroutines.Clear();
			s_pendingLevels.Clear();
			LoadedLevelName = "";
			s_frameCount = 0;
			s_time = 0f;
			s_fixedTime = 0f;
			Physics.ResetTriggers();
			Time.timeScale = 1f;
			QuitRequested = false;
			Application.ResetState();
			Input.ResetState();
			Debug.ClearMessages();
			Random.Restart(0);
		}

		/// <summary>Components of type T on live, active objects.</summary>
		public static IEnumerable<T> FindAll<T>() where T : Component
		{
			List<T> result = new List<T>();
			foreach (GameObject go in LiveObjects())
			{
				if (!go.IsRunning) continue;
				foreach (Component c in go.m_components)
				{
					T t = c as T;
					if (t != null && !c.m_destroyed) result.Add(t);
				}
			}
			return result;
		}

		// ---- the frame ----

		public static void Step()
		{
			s_frameCount++;
			s_time += Time.deltaTime;
			try
			{
				Action tick = FrameTick;
				if (tick != null) tick();
			}
			catch (Exception e)
			{
				Debug.LogException(e);
			}

			foreach (MonoBehaviour mb in Behaviours())
			{
				if (mb.m_started || !CanRun(mb)) continue;
				mb.m_started = true;
				Call(mb, Callbacks.Of(mb).Start);
			}

			float fixedStep = Time.fixedDeltaTime;
			if (fixedStep > 0f)
			{
				s_inFixedUpdate = true;
				while (s_fixedTime + fixedStep <= s_time)
				{
					s_fixedTime += fixedStep;
					RunPhase(delegate(Callbacks cb) { return cb.FixedUpdate; });
				}
				s_inFixedUpdate = false;
			}
			Physics.UpdateTriggers();

			RunPhase(delegate(Callbacks cb) { return cb.Update; });

			foreach (Coroutine c in s_coroutines.ToArray())
			{
				if (c.m_done) continue;
				if (c.m_owner.m_destroyed || !c.m_owner.gameObject.IsRunning) c.Stop();
				else if (c.IsReady) c.Advance();
			}
			s_coroutines.RemoveAll(delegate(Coroutine c) { return c.m_done; });

			RunPhase(delegate(Callbacks cb) { return cb.LateUpdate; });

			ProcessDestroys();
			ProcessLevelLoad();
			// what a new level's Awake destroyed goes before the next frame, so it gets no Start (as in Unity)
			ProcessDestroys();
		}

		private static void RunPhase(Func<Callbacks, MethodInfo> pick)
		{
			foreach (MonoBehaviour mb in Behaviours())
			{
				if (!mb.m_started || !CanRun(mb)) continue;
				MethodInfo m = pick(Callbacks.Of(mb));
				if (m != null) Call(mb, m);
			}
		}

		private static bool CanRun(MonoBehaviour mb)
		{
			return !mb.m_destroyed && mb.m_enabled && mb.m_awoken && mb.gameObject.IsRunning;
		}

		private static List<MonoBehaviour> Behaviours()
		{
			List<MonoBehaviour> list = new List<MonoBehaviour>();
			foreach (GameObject go in LiveObjects())
			{
				if (!go.IsRunning) continue;
				foreach (Component c in go.m_components)
				{
					MonoBehaviour mb = c as MonoBehaviour;
					if (mb != null) list.Add(mb);
				}
			}
			return list;
		}

		// ---- scene registry ----

		internal static void Register(GameObject go)
		{
			lock (s_lock) s_live.Add(go);
		}

		internal static void Unregister(GameObject go)
		{
			lock (s_lock) s_live.Remove(go);
		}

		/// <summary>Snapshot of the objects in the scene, in creation order.</summary>
		internal static List<GameObject> LiveObjects()
		{
			lock (s_lock) return new List<GameObject>(s_live);
		}

		// ---- callbacks and messages ----

		/// <summary>The Unity messages a behaviour type declares (public or not, here or in a base class).</summary>
		internal sealed class Callbacks
		{
			private static readonly ConcurrentDictionary<Type, Callbacks> s_cache = new ConcurrentDictionary<Type, Callbacks>();
			public MethodInfo Awake, Start, Update, LateUpdate, FixedUpdate, OnEnable, OnDisable, OnDestroy;

			public static Callbacks Of(MonoBehaviour mb)
			{
				return s_cache.GetOrAdd(mb.GetType(), delegate(Type t)
				{
					Callbacks cb = new Callbacks();
					cb.Awake = Find(t, "Awake");
					cb.Start = Find(t, "Start");
					cb.Update = Find(t, "Update");
					cb.LateUpdate = Find(t, "LateUpdate");
					cb.FixedUpdate = Find(t, "FixedUpdate");
					cb.OnEnable = Find(t, "OnEnable");
					cb.OnDisable = Find(t, "OnDisable");
					cb.OnDestroy = Find(t, "OnDestroy");
					return cb;
				});
			}

			private static MethodInfo Find(Type type, string name)
			{
				for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				{
					MethodInfo m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
					if (m != null) return m;
				}
				return null;
			}
		}

		internal static void AwakeAndEnable(MonoBehaviour mb)
		{
			Callbacks cb = Callbacks.Of(mb);
			if (!mb.m_awoken)
			{
				mb.m_awoken = true;
				Call(mb, cb.Awake);
				if (mb.m_destroyed || !mb.gameObject.IsRunning) return;
			}
			if (mb.m_enabled) Call(mb, cb.OnEnable);
		}

		internal static void Call(MonoBehaviour mb, MethodInfo m)
		{
			if (m != null) Invoke(mb, m, null);
		}

		/// <summary>Calls m; a returned IEnumerator is started as a coroutine; exceptions are logged.</summary>
		private static void Invoke(MonoBehaviour mb, MethodInfo m, object[] args)
		{
			try
			{
				IEnumerator routine = m.Invoke(mb, args) as IEnumerator;
				if (routine != null) mb.StartCoroutine(routine);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException ?? e);
			}
			catch (Exception e)
			{
				Debug.LogException(e);
			}
		}

		private static readonly ConcurrentDictionary<Tuple<Type, string, Type>, MethodInfo> s_messages = new ConcurrentDictionary<Tuple<Type, string, Type>, MethodInfo>();

		/// <summary>SendMessage to one behaviour: a method named methodName taking value, or taking nothing. False if it has none.</summary>
		internal static bool InvokeMessage(MonoBehaviour mb, string methodName, object value)
		{
			Tuple<Type, string, Type> key = Tuple.Create(mb.GetType(), methodName, value == null ? null : value.GetType());
			MethodInfo m = s_messages.GetOrAdd(key, delegate(Tuple<Type, string, Type> k) { return FindMessage(k.Item1, k.Item2, value); });
			if (m == null) return false;
			Invoke(mb, m, m.GetParameters().Length == 1 ? new object[] { value } : null);
			return true;
		}

		private static MethodInfo FindMessage(Type type, string name, object value)
		{
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				MethodInfo noArg = null;
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name != name || m.IsGenericMethodDefinition) continue;
					ParameterInfo[] ps = m.GetParameters();
					if (ps.Length == 1)
					{
						Type pt = ps[0].ParameterType;
						if (value == null ? !pt.IsValueType : pt.IsInstanceOfType(value)) return m;
					}
					else if (ps.Length == 0 && noArg == null)
					{
						noArg = m;
					}
				}
				if (noArg != null) return noArg;
			}
			return null;
		}

		// ---- coroutines ----

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			Coroutine c = new Coroutine(owner, routine);
			s_coroutines.Add(c);
			c.Advance();
			return c;
		}

		internal static void StopCoroutines(MonoBehaviour owner)
		{
			foreach (Coroutine c in s_coroutines)
			{
				if (c.m_owner == (object)owner) c.Stop();
			}
		}

		// ---- destroy ----

		internal static void QueueDestroy(Object obj, float delay)
		{
			lock (s_lock) s_destroyQueue.Add(new KeyValuePair<Object, float>(obj, s_time + delay));
		}

		private static void ProcessDestroys()
		{
			while (true)
			{
				List<Object> due = new List<Object>();
				lock (s_lock)
				{
					for (int i = 0; i < s_destroyQueue.Count; i++)
					{
						if (s_destroyQueue[i].Value > s_time) continue;
						due.Add(s_destroyQueue[i].Key);
						s_destroyQueue.RemoveAt(i--);
					}
				}
				if (due.Count == 0) return;
				foreach (Object obj in due) DestroyNow(obj);
			}
		}

		/// <summary>Destroys at once: OnDisable on running behaviours, OnDestroy on awoken ones, then the object is null.</summary>
		internal static void DestroyNow(Object obj)
		{
			if ((object)obj == null || obj.m_destroyed) return;
			GameObject go = obj as GameObject;
			if (go != null)
			{
				DestroyGameObject(go);
				return;
			}
			Component comp = obj as Component;
			if (comp == null)
			{
				obj.m_destroyed = true;
				return;
			}
			if (comp is Transform)
			{
				Debug.LogError("Can't destroy Transform component of '" + comp.name + "'. If you want to destroy the game object, please call 'Destroy' on the game object instead.");
				return;
			}
			MonoBehaviour mb = comp as MonoBehaviour;
			if (mb != null)
			{
				StopCoroutines(mb);
				if (mb.m_awoken)
				{
					Callbacks cb = Callbacks.Of(mb);
					if (mb.m_enabled && mb.gameObject.IsRunning) Call(mb, cb.OnDisable);
					Call(mb, cb.OnDestroy);
				}
			}
			comp.m_destroyed = true;
			if (comp.gameObject != null) comp.gameObject.m_components.Remove(comp);
		}

		private static void DestroyGameObject(GameObject go)
		{
			if (go.m_destroying) return;
			List<GameObject> all = new List<GameObject>();
			go.Collect(all);
			foreach (GameObject g in all) g.m_destroying = true;
			foreach (GameObject g in all)
			{
				bool running = g.IsRunning;
				foreach (Component c in g.m_components.ToArray())
				{
					MonoBehaviour mb = c as MonoBehaviour;
					if (mb == null) continue;
					StopCoroutines(mb);
					if (running && mb.m_awoken && mb.m_enabled) Call(mb, Callbacks.Of(mb).OnDisable);
				}
			}
			foreach (GameObject g in all)
			{
				foreach (Component c in g.m_components.ToArray())
				{
					MonoBehaviour mb = c as MonoBehaviour;
					if (mb != null && mb.m_awoken) Call(mb, Callbacks.Of(mb).OnDestroy);
				}
			}
			go.transform.AttachTo(null);
			foreach (GameObject g in all)
			{
				foreach (Component c in g.m_components) c.m_destroyed = true;
				g.m_destroyed = true;
				if (g.m_live) Unregister(g);
			}
		}

		// ---- levels ----

		/// <summary>Application.LoadLevel(Async): carried out at the end of the frame.</summary>
		internal static AsyncOperation LoadLevel(string name)
		{
			bool known;
			lock (s_lock) known = s_levels.ContainsKey(name);
			if (!known)
			{
				Debug.LogError("Level '" + name + "' (-1) couldn't be loaded because it has not been added to the build settings.\nTo add a level to the build settings use the menu File->Build Settings...");
				return null;
			}
			AsyncOperation operation = new AsyncOperation();
			s_pendingLevels.Add(new KeyValuePair<string, AsyncOperation>(name, operation));
			return operation;
		}

		/// <summary>Each requested level in turn: destroy the root objects not kept by DontDestroyOnLoad, run the level's builder.</summary>
		private static void ProcessLevelLoad()
		{
			while (s_pendingLevels.Count > 0)
			{
				string level = s_pendingLevels[0].Key;
				AsyncOperation operation = s_pendingLevels[0].Value;
				s_pendingLevels.RemoveAt(0);
				foreach (GameObject go in LiveObjects())
				{
					if (go.transform.m_parent == null && !go.m_dontDestroyOnLoad) DestroyNow(go);
				}
				LoadedLevelName = level;
				Action builder;
				lock (s_lock) builder = s_levels[level];
				try
				{
					builder();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
				}
				operation.Complete();
			}
		}
	}
}
