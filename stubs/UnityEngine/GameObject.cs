// Stand-in for Unity 4.x GameObject: components, activation (activeSelf per object, running = active in hierarchy), messages, Find.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Holds a scene object's components and activation flag. Every activation change goes through
	/// ChangeState, which notes each descendant's running state before and after the change and
	/// calls Awake/OnEnable or OnDisable only on those whose state flipped.
	/// </summary>
	public sealed class GameObject : Object
	{
		internal readonly List<Component> m_components = new List<Component>();
		private readonly Transform m_transform;
		internal bool m_activeSelf = true;
		/// <summary>In the scene (not a prefab / Resources asset).</summary>
		internal bool m_live;
		internal bool m_destroying;
		private string m_tag = "Untagged";

		public GameObject() : this("New Game Object", true) { }
		public GameObject(string name) : this(name, true) { }

		public GameObject(string name, params Type[] components) : this(name, true)
		{
			foreach (Type t in components) AddComponent(t);
		}

		internal GameObject(string name, bool live)
		{
			SetName(name);
			m_transform = new Transform();
			m_transform.gameObject = this;
			m_components.Add(m_transform);
			if (live) MakeLive();
		}

		public GameObject gameObject { get { return this; } }
		public Transform transform { get { return m_transform; } }
		/// <summary>
		/// In this stub any string is accepted as a tag. Unity instead throws when the tag is not
		/// defined in the project's tag list.
		/// </summary>
		public string tag { get { return m_tag; } set { m_tag = value; } }
		/// <summary>
		/// In this stub any value is stored. Unity logs an error for a layer outside 0..31. Physics
		/// here indexes a 32-by-32 table and a 32-bit mask with this value, so keep it in that
		/// range.
		/// </summary>
		public int layer { get; set; }

		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }

		// ---- activation ----

		/// <summary>Unity 3 style: this object's own flag; setting it is SetActive.</summary>
		public bool active
		{
			get { return m_activeSelf; }
			set { SetActive(value); }
		}

		/// <summary>
		/// In this stub this is internal, and there is no activeSelf property. Unity 4 exposes both
		/// activeInHierarchy and activeSelf as public read-only properties.
		/// </summary>
		internal bool activeInHierarchy
		{
			get { return m_activeSelf && (m_transform.m_parent == null || m_transform.m_parent.gameObject.activeInHierarchy); }
		}

		/// <summary>Its behaviours get callbacks: in the scene, not destroyed, active with all its parents.</summary>
		internal bool IsRunning { get { return m_live && !m_destroyed && activeInHierarchy; } }

		public void SetActive(bool value)
		{
			if (m_activeSelf == value) return;
			ChangeState(this, delegate { m_activeSelf = value; });
		}

		public void SetActiveRecursively(bool state)
		{
			ChangeState(this, delegate
			{
				List<GameObject> all = new List<GameObject>();
				Collect(all);
				foreach (GameObject go in all) go.m_activeSelf = state;
			});
		}

		internal void Collect(List<GameObject> list)
		{
			list.Add(this);
			foreach (Transform child in m_transform.m_children) child.gameObject.Collect(list);
		}

		/// <summary>Runs change, then Awake/OnEnable or OnDisable for every object under root whose running state changed.</summary>
		internal static void ChangeState(GameObject root, Action change)
		{
			List<GameObject> list = new List<GameObject>();
			root.Collect(list);
			bool[] before = new bool[list.Count];
			for (int i = 0; i < list.Count; i++) before[i] = list[i].IsRunning;
			change();
			for (int i = 0; i < list.Count; i++)
			{
				GameObject go = list[i];
				bool after = go.IsRunning;
				if (after == before[i]) continue;
				if (after) go.OnStartRunning();
				else go.OnStopRunning();
			}
		}

		private void OnStartRunning()
		{
			foreach (Component c in m_components.ToArray())
			{
				if (!IsRunning) return;
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null && !mb.m_destroyed) EngineLoop.AwakeAndEnable(mb);
			}
		}

		private void OnStopRunning()
		{
			foreach (Component c in m_components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb == null || mb.m_destroyed) continue;
				EngineLoop.StopCoroutines(mb);
				if (mb.m_awoken && mb.m_enabled) EngineLoop.Call(mb, EngineLoop.Callbacks.Of(mb).OnDisable);
			}
		}

		/// <summary>Puts this object and its children into the scene and wakes the active ones.</summary>
		internal void MakeLive()
		{
			ChangeState(this, delegate { SetLive(true); });
		}

		internal void SetLive(bool live)
		{
			if (m_live != live)
			{
				m_live = live;
				if (live) EngineLoop.Register(this);
				else EngineLoop.Unregister(this);
			}
			foreach (Transform child in m_transform.m_children) child.gameObject.SetLive(live);
		}

		// ---- components ----

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type componentType)
		{
			foreach (RequireComponent rc in componentType.GetCustomAttributes(typeof(RequireComponent), true))
			{
				// Only the first type named by each RequireComponent is added here. Unity also
				// adds the second and third required types.
				if (rc.m_Type0 != null && GetComponent(rc.m_Type0) == null) AddComponent(rc.m_Type0);
			}
			Component c = (Component)Activator.CreateInstance(componentType, true);
			c.gameObject = this;
			m_components.Add(c);
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null && IsRunning) EngineLoop.AwakeAndEnable(mb);
			return c;
		}

		public T GetComponent<T>() where T : Component
		{
			return GetComponent(typeof(T)) as T;
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in m_components)
			{
				if (!c.m_destroyed && type.IsInstanceOfType(c)) return c;
			}
			return null;
		}

		/// <summary>By class name, as Unity's GetComponent(string).</summary>
		public Component GetComponent(string type)
		{
			foreach (Component c in m_components)
			{
				if (!c.m_destroyed && c.GetType().Name == type) return c;
			}
			return null;
		}

		public T GetComponentInChildren<T>() where T : Component
		{
			return GetComponentInChildren(typeof(T)) as T;
		}

		/// <summary>Depth first, this object first; only objects active in the hierarchy.</summary>
		public Component GetComponentInChildren(Type type)
		{
			if (!activeInHierarchy) return null;
			Component c = GetComponent(type);
			if (c != null) return c;
			foreach (Transform child in m_transform.m_children)
			{
				c = child.gameObject.GetComponentInChildren(type);
				if (c != null) return c;
			}
			return null;
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive = false) where T : Component
		{
			List<T> list = new List<T>();
			foreach (Component c in GetComponentsInChildren(typeof(T), includeInactive)) list.Add((T)c);
			return list.ToArray();
		}

		public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
		{
			List<Component> list = new List<Component>();
			CollectComponents(type, includeInactive, list);
			return list.ToArray();
		}

		private void CollectComponents(Type type, bool includeInactive, List<Component> list)
		{
			if (!includeInactive && !activeInHierarchy) return;
			foreach (Component c in m_components)
			{
				if (!c.m_destroyed && type.IsInstanceOfType(c)) list.Add(c);
			}
			foreach (Transform child in m_transform.m_children) child.gameObject.CollectComponents(type, includeInactive, list);
		}

		// ---- messages ----

		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }

		/// <summary>Calls methodName (public or not, 0 or 1 argument) on every MonoBehaviour of this active object.</summary>
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			bool received = Deliver(methodName, value);
			if (!received && options == SendMessageOptions.RequireReceiver)
			{
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
			}
		}

		public void BroadcastMessage(string methodName) { BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage(string methodName, object parameter) { BroadcastMessage(methodName, parameter, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage(string methodName, SendMessageOptions options) { BroadcastMessage(methodName, null, options); }

		/// <summary>SendMessage to this object and all its children.</summary>
		public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
		{
			List<GameObject> all = new List<GameObject>();
			Collect(all);
			bool received = false;
			foreach (GameObject go in all)
			{
				if (go.Deliver(methodName, parameter)) received = true;
			}
			if (!received && options == SendMessageOptions.RequireReceiver)
			{
				Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
			}
		}

		private bool Deliver(string methodName, object value)
		{
			if (!IsRunning) return false;
			bool received = false;
			foreach (Component c in m_components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb == null || mb.m_destroyed) continue;
				if (EngineLoop.InvokeMessage(mb, methodName, value)) received = true;
			}
			return received;
		}

		// ---- lookup ----

		/// <summary>An active object by name, or by path "a/b/c" from a root object.</summary>
		public static GameObject Find(string name)
		{
			List<GameObject> live = EngineLoop.LiveObjects();
			int slash = name.IndexOf('/');
			if (slash < 0)
			{
				foreach (GameObject go in live)
				{
					if (go.IsRunning && go.name == name) return go;
				}
				return null;
			}
			string path = name.TrimStart('/');
			slash = path.IndexOf('/');
			string first = slash < 0 ? path : path.Substring(0, slash);
			string rest = slash < 0 ? "" : path.Substring(slash + 1);
			foreach (GameObject go in live)
			{
				if (go.transform.m_parent != null || go.name != first || !go.IsRunning) continue;
				if (rest.Length == 0) return go;
				Transform t = go.transform.Find(rest);
				if (t != null && t.gameObject.IsRunning) return t.gameObject;
			}
			return null;
		}
	}
}
