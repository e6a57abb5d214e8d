/*
 * Holds one scene-persistent list of named debug entries, each pairing a callback with an int and
 * a Unity object argument. The first instance to wake becomes the shared one and duplicates
 * destroy themselves. Push and Erase carry the DEBUG_MENU_ENABLE conditional, so their calls,
 * arguments included, are compiled out of callers unless that symbol is defined.
 */
using UnityEngine;

public sealed class DebugMenu : MonoBehaviour {

	public delegate bool DebugMenuDelegate(int _param, Object _paramObject);

	private struct DebugMenuItem {
		public string name;
		public DebugMenu.DebugMenuDelegate func;
		public int param;
		public Object paramObject;

		public DebugMenuItem(string _name, DebugMenu.DebugMenuDelegate _function, int _param, Object _paramObject) {
			name = _name;
			func = _function;
			param = _param;
			paramObject = _paramObject;
		}
	}

	static DebugMenu s_instance = null;
	static bool s_destroy = false;

	FlexArray<DebugMenuItem> m_item = null;
	float m_timer = 0.0f;

	bool m_activeMenu = false;

	public static bool exist {
		get {
			return s_instance != null;
		}
	}

	public static DebugMenu instance {
		get {
			return s_instance;
		}
	}

	void Awake() {
		s_destroy = false;
		if (s_instance != null) {
			Destroy(gameObject);
			return;
		}
		useGUILayout = false;
		m_item = new FlexArray<DebugMenuItem>();

		s_instance = this;
		DontDestroyOnLoad(this);
	}

	/// <summary>
	/// Only the registered instance clears the static reference, so destroying a duplicate leaves
	/// the live one reachable.
	/// </summary>
	void OnDestroy() {
		if (s_instance == this) {
			s_instance = null;
			s_destroy = true;
			DebugUtil.LogIxravio("DebugMenu Destroy");
		}
	}

	[System.Diagnostics.Conditional("DEBUG_MENU_ENABLE")]
	public void Push(string _name, DebugMenuDelegate _function) {
	}

	[System.Diagnostics.Conditional("DEBUG_MENU_ENABLE")]
	public void Push(string _name, DebugMenuDelegate _function, int _param, Object _paramObject) {
		DebugMenuItem item = new DebugMenuItem(_name, _function, _param, _paramObject);
		m_item.PushBack(item);
	}
	
	[System.Diagnostics.Conditional("DEBUG_MENU_ENABLE")]
	public void Erase(string _name) {
		for (int i = 0; i < m_item.Length; i++) {
			// Entries are matched by exact name, compared as strings.
			if (m_item[i].name == _name) {
				m_item.EraseIndex(i);
			}
		}
	}
}
