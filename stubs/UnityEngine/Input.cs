// Stand-in for Unity 4.x input: no device; a run (the host's user, a test) sets the mouse, axes and buttons.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TouchPhase
	{
		Began = 0,
		Moved = 1,
		Stationary = 2,
		Ended = 3,
		Canceled = 4,
	}

	/// <summary>One finger on the screen.</summary>
	public struct Touch
	{
		public int fingerId { get; }
		public Vector2 position { get; }
		public Vector2 deltaPosition { get; }
		public int tapCount { get; }
		public TouchPhase phase { get; }
	}

	/// <summary>
	/// Keyboard, mouse and touch state (no device: it stays at rest until a run sets it through the stand-in-only
	/// Set* members); GetButtonDown is true during the one frame after the button went down.
	/// </summary>
	public static class Input
	{
		private static Touch[] s_touches = new Touch[0];
		private static Vector3 s_mousePosition = Vector3.zero;
		private static bool s_mouseHeld;
		private static readonly Dictionary<string, float> s_axes = new Dictionary<string, float>();
		private static readonly HashSet<string> s_buttonsHeld = new HashSet<string>();
		private static HashSet<string> s_buttonsPressed = new HashSet<string>();
		private static HashSet<string> s_buttonsDown = new HashSet<string>();

		static Input()
		{
			EngineLoop.FrameTick += OnFrame;
		}

		public static Vector3 mousePosition
		{
			get { return s_mousePosition; }
		}

		public static int touchCount
		{
			get { return s_touches.Length; }
		}

		public static Touch GetTouch(int index)
		{
			return s_touches[index];
		}

		/// <summary>Value of the named axis (-1..1), 0 when untouched.</summary>
		public static float GetAxis(string axisName)
		{
			float value;
			return s_axes.TryGetValue(axisName, out value) ? value : 0f;
		}

		/// <summary>Whether the named button is held.</summary>
		public static bool GetButton(string buttonName)
		{
			return s_buttonsHeld.Contains(buttonName);
		}

		/// <summary>Whether the named button went down this frame.</summary>
		public static bool GetButtonDown(string buttonName)
		{
			return s_buttonsDown.Contains(buttonName);
		}

		/// <summary>Whether the mouse button is held (only the left button, 0, exists here).</summary>
		public static bool GetMouseButton(int button)
		{
			return button == 0 && s_mouseHeld;
		}

		/// <summary>Stand-in only (the device's part): puts the mouse at position (screen pixels) with the left button held or not.</summary>
		public static void SetMouse(Vector3 position, bool held)
		{
			s_mousePosition = position;
			s_mouseHeld = held;
		}

		/// <summary>Stand-in only (the device's part): sets the named axis (-1..1).</summary>
		public static void SetAxis(string axisName, float value)
		{
			s_axes[axisName] = value;
		}

		/// <summary>Stand-in only (the device's part): holds or releases the named button; a press shows in GetButtonDown on the next frame.</summary>
		public static void SetButton(string buttonName, bool held)
		{
			if (held && s_buttonsHeld.Add(buttonName)) s_buttonsPressed.Add(buttonName);
			if (!held) s_buttonsHeld.Remove(buttonName);
		}

		/// <summary>Stand-in only: back to rest (nothing held, mouse at the origin), as EngineLoop.Reset leaves the engine.</summary>
		internal static void ResetState()
		{
			s_mousePosition = Vector3.zero;
			s_mouseHeld = false;
			s_axes.Clear();
			s_buttonsHeld.Clear();
			s_buttonsPressed.Clear();
			s_buttonsDown.Clear();
		}

		private static void OnFrame()
		{
			s_buttonsDown = s_buttonsPressed;
			s_buttonsPressed = new HashSet<string>();
		}
	}

	public enum TouchScreenKeyboardType
	{
		Default = 0,
	}

	/// <summary>
	/// The on-screen keyboard. Open shows it (active) with the given text; the user types into text and closes it
	/// (active = false). Tests play the user through TouchScreenKeyboard.opened.
	/// </summary>
	public class TouchScreenKeyboard
	{
		private string m_text;
		private bool m_active;

		private TouchScreenKeyboard(string text)
		{
			m_text = text;
			m_active = true;
		}

		/// <summary>Stand-in only: the keyboard Open returned last (null before any).</summary>
		public static TouchScreenKeyboard opened { get; private set; }

		public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType = TouchScreenKeyboardType.Default, bool autocorrection = true, bool multiline = false, bool secure = false, bool alert = false, string textPlaceholder = "")
		{
			opened = new TouchScreenKeyboard(text ?? string.Empty);
			return opened;
		}

		public string text
		{
			get { return m_text; }
			set { m_text = value; }
		}

		/// <summary>Whether the keyboard is shown; false once closed.</summary>
		public bool active
		{
			get { return m_active; }
			set { m_active = value; }
		}
	}
}
