// Stand-in for Unity 4.x immediate GUI, GUIText/TextMesh and Gizmos: state is kept, nothing is drawn or clicked.
namespace UnityEngine
{
	public enum ScaleMode
	{
		StretchToFill = 0,
	}

	public enum TextAnchor
	{
		UpperLeft = 0,
	}

	/// <summary>A font asset.</summary>
	public class Font : Object
	{
	}

	/// <summary>A set of GUI styles.</summary>
	public class GUISkin : Object
	{
	}

	/// <summary>Immediate-mode GUI drawn in OnGUI. There is no screen: controls draw nothing and no click reaches them.</summary>
	public static class GUI
	{
		private static Color s_color = Color.white;
		private static Matrix4x4 s_matrix = Matrix4x4.identity;

		/// <summary>Tint of what the GUI draws.</summary>
		public static Color color
		{
			get { return s_color; }
			set { s_color = value; }
		}

		/// <summary>Transform of the GUI coordinates.</summary>
		public static Matrix4x4 matrix
		{
			get { return s_matrix; }
			set { s_matrix = value; }
		}

		/// <summary>A button; true in the frame it is clicked, which never happens without a screen.</summary>
		public static bool Button(Rect position, string text)
		{
			return false;
		}

		/// <summary>Draws a text label (no screen to draw on).</summary>
		public static void Label(Rect position, string text)
		{
		}

		/// <summary>Draws a box with text (no screen to draw on).</summary>
		public static void Box(Rect position, string text)
		{
		}

		/// <summary>Draws a texture (no screen to draw on).</summary>
		public static void DrawTexture(Rect position, Texture image)
		{
			DrawTexture(position, image, ScaleMode.StretchToFill, true);
		}

		/// <summary>Draws a texture (no screen to draw on).</summary>
		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode, bool alphaBlend)
		{
		}
	}

	/// <summary>Flat screen text (legacy GUI element).</summary>
	public class GUIText : Behaviour
	{
		private string m_text = string.Empty;
		private Vector2 m_pixelOffset = Vector2.zero;
		private int m_fontSize;
		private TextAnchor m_anchor = TextAnchor.UpperLeft;
		private Font m_font;

		public string text
		{
			get { return m_text; }
			set { m_text = value; }
		}

		public Vector2 pixelOffset
		{
			get { return m_pixelOffset; }
			set { m_pixelOffset = value; }
		}

		public int fontSize
		{
			get { return m_fontSize; }
			set { m_fontSize = value; }
		}

		public TextAnchor anchor
		{
			get { return m_anchor; }
			set { m_anchor = value; }
		}

		public Font font
		{
			get { return m_font; }
			set { m_font = value; }
		}
	}

	/// <summary>Makes a camera draw GUIText elements.</summary>
	public class GUILayer : Behaviour
	{
	}

	/// <summary>Text drawn as a mesh in the 3D scene.</summary>
	public class TextMesh : Component
	{
		private string m_text = string.Empty;

		public string text
		{
			get { return m_text; }
			set { m_text = value; }
		}
	}

	/// <summary>Debug shapes drawn only in the editor's scene view, which the stand-in has not: drawing does nothing.</summary>
	public static class Gizmos
	{
		private static Color s_color = Color.white;

		public static Color color
		{
			get { return s_color; }
			set { s_color = value; }
		}

		public static void DrawCube(Vector3 center, Vector3 size)
		{
		}

		public static void DrawSphere(Vector3 center, float radius)
		{
		}
	}
}
