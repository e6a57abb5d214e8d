// Stand-in for Unity 4.x rendering: renderers, materials and textures as plain data, nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>Draws its object; here it keeps enabled, its material and the bounds at the transform.</summary>
	public class Renderer : Component
	{
		private bool m_enabled = true;
		private Material m_material;
		private bool m_materialInstanced;

		public bool enabled
		{
			get { return m_enabled; }
			set { m_enabled = value; }
		}

		/// <summary>
		/// The renderer's own material: the first read makes a copy of the assigned (shared) material, as Unity
		/// does, so changing it does not change other renderers. With no art assigned the copy is of a blank material.
		/// </summary>
		public Material material
		{
			get
			{
				if (!m_materialInstanced)
				{
					m_material = m_material != null ? new Material(m_material) : new Material("Diffuse");
					m_materialInstanced = true;
				}
				return m_material;
			}
			set
			{
				m_material = value;
				m_materialInstanced = false;
			}
		}

		/// <summary>World bounds of the drawn mesh: there is no mesh data, so a point at the transform.</summary>
		public Bounds bounds
		{
			get { return new Bounds(transform.position, Vector3.zero); }
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	/// <summary>Draws a line through its positions; keeps the points, widths and colours it is given.</summary>
	public class LineRenderer : Renderer
	{
		private Vector3[] m_positions = new Vector3[2];
		private float m_startWidth = 1f;
		private float m_endWidth = 1f;
		private Color m_startColor = Color.white;
		private Color m_endColor = Color.white;

		public void SetPosition(int index, Vector3 position)
		{
			if (index < 0 || index >= m_positions.Length)
			{
				Debug.LogError("LineRenderer.SetPosition index out of bounds!");
				return;
			}
			m_positions[index] = position;
		}

		public void SetWidth(float start, float end)
		{
			m_startWidth = start;
			m_endWidth = end;
		}

		public void SetColors(Color start, Color end)
		{
			m_startColor = start;
			m_endColor = end;
		}

		public void SetVertexCount(int count)
		{
			Vector3[] positions = new Vector3[count];
			System.Array.Copy(m_positions, positions, System.Math.Min(count, m_positions.Length));
			m_positions = positions;
		}
	}

	/// <summary>A shader; nothing is drawn, so it is its name.</summary>
	public class Shader : Object
	{
		/// <summary>The shader of that name (every built-in shader is there).</summary>
		public static Shader Find(string name)
		{
			// Shader.Find always returns a shader here, even for a name no shader has; Unity
			// returns null when no shader of that name is found.
			Shader shader = new Shader();
			shader.name = name;
			return shader;
		}
	}

	/// <summary>Shader properties by name: colours, textures and matrices.</summary>
	public class Material : Object
	{
		private readonly string m_shader;
		private readonly Dictionary<string, Color> m_colors = new Dictionary<string, Color>();
		private readonly Dictionary<string, Texture> m_textures = new Dictionary<string, Texture>();
		private readonly Dictionary<string, Matrix4x4> m_matrices = new Dictionary<string, Matrix4x4>();

		/// <summary>A material from shader source (or a built-in shader name). _Color starts white as in the built-in shaders.</summary>
		public Material(string contents)
		{
			m_shader = contents;
			m_colors["_Color"] = Color.white;
		}

		/// <summary>A material drawn with a shader found by name.</summary>
		public Material(Shader shader) : this(shader.name)
		{
		}

		/// <summary>A copy of another material with all its properties.</summary>
		public Material(Material source)
		{
			m_shader = source.m_shader;
			name = source.name;
			m_colors = new Dictionary<string, Color>(source.m_colors);
			m_textures = new Dictionary<string, Texture>(source.m_textures);
			m_matrices = new Dictionary<string, Matrix4x4>(source.m_matrices);
		}

		public Color color
		{
			get { return GetColor("_Color"); }
			set { SetColor("_Color", value); }
		}

		public Texture mainTexture
		{
			get
			{
				Texture texture;
				return m_textures.TryGetValue("_MainTex", out texture) ? texture : null;
			}
			set { m_textures["_MainTex"] = value; }
		}

		/// <summary>The colour property; one never set reads as (0,0,0,0), as for a property the shader lacks.</summary>
		public Color GetColor(string propertyName)
		{
			Color color;
			return m_colors.TryGetValue(propertyName, out color) ? color : new Color(0f, 0f, 0f, 0f);
		}

		public void SetColor(string propertyName, Color color)
		{
			m_colors[propertyName] = color;
		}

		public void SetMatrix(string propertyName, Matrix4x4 matrix)
		{
			m_matrices[propertyName] = matrix;
		}
	}

	/// <summary>Base of all textures: size and the id of its (here imaginary) GPU texture.</summary>
	public class Texture : Object
	{
		private static int s_nextNativeId = 1;

		protected int m_width;
		protected int m_height;
		private readonly int m_nativeId;

		public Texture()
		{
			m_nativeId = s_nextNativeId++;
		}

		public virtual int width
		{
			get { return m_width; }
		}

		public virtual int height
		{
			get { return m_height; }
		}

		/// <summary>The GPU texture name; each texture has its own.</summary>
		public int GetNativeTextureID()
		{
			return m_nativeId;
		}
	}

	public enum TextureFormat
	{
		ARGB32 = 5,
	}

	/// <summary>A texture with pixels kept in memory.</summary>
	public class Texture2D : Texture
	{
		private readonly TextureFormat m_format;
		private Color[] m_pixels;

		/// <summary>
		/// The mipmap argument is ignored and no mip levels are made; in Unity, true gives the
		/// texture a full mip chain.
		/// </summary>
		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			m_width = width;
			m_height = height;
			m_format = format;
			m_pixels = new Color[width * height];
		}

		public TextureFormat format
		{
			get { return m_format; }
		}

		public void SetPixels(Color[] colors)
		{
			SetPixels(0, 0, m_width, m_height, colors);
		}

		/// <summary>Sets a block of pixels, rows bottom up as in Unity.</summary>
		public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors)
		{
			for (int row = 0; row < blockHeight; row++)
			{
				for (int col = 0; col < blockWidth; col++)
				{
					SetPixelClipped(x + col, y + row, colors[row * blockWidth + col]);
				}
			}
		}

		/// <summary>Copies a rectangle of the active render texture to (destX, destY).</summary>
		public void ReadPixels(Rect source, int destX, int destY)
		{
			RenderTexture from = RenderTexture.active;
			int sx = (int)source.x;
			int sy = (int)source.y;
			int w = (int)source.width;
			int h = (int)source.height;
			for (int row = 0; row < h; row++)
			{
				for (int col = 0; col < w; col++)
				{
					// With no active render texture the pixels read as black; Unity reads them
					// from the screen.
					SetPixelClipped(destX + col, destY + row, from != null ? from.GetPixel(sx + col, sy + row) : Color.black);
				}
			}
		}

		/// <summary>Uploads the pixels to the GPU; the pixels in memory are the texture here, so they are already in place.</summary>
		public void Apply()
		{
		}

		private void SetPixelClipped(int x, int y, Color color)
		{
			if (x < 0 || y < 0 || x >= m_width || y >= m_height)
			{
				return;
			}
			m_pixels[y * m_width + x] = color;
		}
	}

	public enum RenderTextureFormat
	{
		ARGB32 = 0,
	}

	/// <summary>A texture cameras render into; its pixels are what the last Camera.Render left.</summary>
	public class RenderTexture : Texture
	{
		private static readonly List<RenderTexture> s_pool = new List<RenderTexture>();

		private readonly int m_depth;
		private readonly RenderTextureFormat m_format;
		private readonly Color[] m_pixels;

		public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
		{
			m_width = width;
			m_height = height;
			m_depth = depth;
			m_format = format;
			m_pixels = new Color[width * height];
		}

		/// <summary>The render texture ReadPixels reads from (null = the screen).</summary>
		public static RenderTexture active { get; set; }

		/// <summary>A render texture from the pool of released ones with the same layout, else a new one.</summary>
		public static RenderTexture GetTemporary(int width, int height, int depthBuffer, RenderTextureFormat format)
		{
			for (int i = 0; i < s_pool.Count; i++)
			{
				RenderTexture pooled = s_pool[i];
				if (pooled.m_width == width && pooled.m_height == height && pooled.m_depth == depthBuffer && pooled.m_format == format)
				{
					s_pool.RemoveAt(i);
					return pooled;
				}
			}
			return new RenderTexture(width, height, depthBuffer, format);
		}

		/// <summary>Gives a temporary render texture back to the pool.</summary>
		public static void ReleaseTemporary(RenderTexture temp)
		{
			if (temp != null && !s_pool.Contains(temp))
			{
				s_pool.Add(temp);
			}
		}

		internal void Clear(Color color)
		{
			for (int i = 0; i < m_pixels.Length; i++)
			{
				m_pixels[i] = color;
			}
		}

		internal Color GetPixel(int x, int y)
		{
			if (x < 0 || y < 0 || x >= m_width || y >= m_height)
			{
				return Color.black;
			}
			return m_pixels[y * m_width + x];
		}
	}
}
