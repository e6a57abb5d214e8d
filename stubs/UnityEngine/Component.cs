// Stand-in for Unity 4.x Component, Behaviour and MonoBehaviour (callbacks are driven by EngineLoop).
using System;
using System.Collections;

namespace UnityEngine
{
	public class Component : Object
	{
		private GameObject m_gameObject;

		public GameObject gameObject
		{
			get { return m_gameObject; }
			internal set { m_gameObject = value; }
		}

		public Transform transform { get { return m_gameObject == null ? null : m_gameObject.transform; } }

		internal override string GetName() { return m_gameObject == null ? "" : m_gameObject.name; }
		internal override void SetName(string value) { if (m_gameObject != null) m_gameObject.name = value; }

		public string tag
		{
			get { return m_gameObject.tag; }
			set { m_gameObject.tag = value; }
		}

		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }

		public T GetComponent<T>() where T : Component { return m_gameObject.GetComponent<T>(); }
		public T GetComponentInChildren<T>() where T : Component { return m_gameObject.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) where T : Component { return m_gameObject.GetComponentsInChildren<T>(includeInactive); }

		public void SendMessage(string methodName) { m_gameObject.SendMessage(methodName); }
		public void SendMessage(string methodName, object value) { m_gameObject.SendMessage(methodName, value); }
		public void SendMessage(string methodName, SendMessageOptions options) { m_gameObject.SendMessage(methodName, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { m_gameObject.SendMessage(methodName, value, options); }
		public void BroadcastMessage(string methodName) { m_gameObject.BroadcastMessage(methodName); }
		public void BroadcastMessage(string methodName, object parameter) { m_gameObject.BroadcastMessage(methodName, parameter); }
		public void BroadcastMessage(string methodName, SendMessageOptions options) { m_gameObject.BroadcastMessage(methodName, options); }
		public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options) { m_gameObject.BroadcastMessage(methodName, parameter, options); }
	}

	public class Behaviour : Component
	{
		internal bool m_enabled = true;

		/// <summary>A disabled behaviour gets no Update; switching calls OnEnable / OnDisable on a running object.</summary>
		public bool enabled
		{
			get { return m_enabled; }
			set
			{
				if (m_enabled == value) return;
				m_enabled = value;
				MonoBehaviour mb = this as MonoBehaviour;
				if (mb == null || !mb.m_awoken || gameObject == null || !gameObject.IsRunning) return;
				EngineLoop.Callbacks cb = EngineLoop.Callbacks.Of(mb);
				EngineLoop.Call(mb, value ? cb.OnEnable : cb.OnDisable);
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool m_awoken;
		internal bool m_started;

		public bool useGUILayout { get; set; } = true;

		/// <summary>Runs routine up to its first yield now; EngineLoop resumes it each frame after Update.</summary>
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (gameObject == null || !gameObject.IsRunning)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
				return null;
			}
			return EngineLoop.StartCoroutine(this, routine);
		}
	}
}
