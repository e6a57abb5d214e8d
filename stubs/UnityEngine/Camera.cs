// Stand-in for Unity 4.x Camera: perspective projection from its transform; rendering only clears the target.
namespace UnityEngine
{
	/// <summary>A perspective camera looking along its transform's forward (+Z), field of view 60, near plane 0.3.</summary>
	public class Camera : Behaviour
	{
		private const float FieldOfView = 60f;
		private const float NearClipPlane = 0.3f;

		private Color m_backgroundColor = new Color(0.192156866f, 0.3019608f, 0.4745098f, 0.0196078438f);
		private RenderTexture m_targetTexture;
		private int m_cullingMask = -1;
		private Rect m_rect = new Rect(0f, 0f, 1f, 1f);

		/// <summary>The first enabled camera tagged "MainCamera"; else (scenes built without tags) the first enabled camera.</summary>
		public static Camera main
		{
			get
			{
				Camera first = null;
				foreach (Camera camera in EngineLoop.FindAll<Camera>())
				{
					if (!camera.enabled)
					{
						continue;
					}
					if (camera.gameObject.tag == "MainCamera")
					{
						return camera;
					}
					if (first == null)
					{
						first = camera;
					}
				}
				return first;
			}
		}

		/// <summary>Old name of main.</summary>
		public static Camera mainCamera
		{
			get { return main; }
		}

		public Color backgroundColor
		{
			get { return m_backgroundColor; }
			set { m_backgroundColor = value; }
		}

		public RenderTexture targetTexture
		{
			get { return m_targetTexture; }
			set { m_targetTexture = value; }
		}

		public int cullingMask
		{
			get { return m_cullingMask; }
			set { m_cullingMask = value; }
		}

		/// <summary>Part of the screen drawn into, in normalized coordinates.</summary>
		public Rect rect
		{
			get { return m_rect; }
			set { m_rect = value; }
		}

		/// <summary>Renders now: the target (if any) is cleared to the background colour; there is no geometry to draw.</summary>
		public void Render()
		{
			if (m_targetTexture != null)
			{
				m_targetTexture.Clear(m_backgroundColor);
			}
		}

		/// <summary>World point to viewport (0..1 across the camera's rect, z = distance in front of the camera).</summary>
		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float tanHalf = TanHalfFov();
			float aspect = Aspect();
			return new Vector3(
				0.5f + 0.5f * local.x / (local.z * tanHalf * aspect),
				0.5f + 0.5f * local.y / (local.z * tanHalf),
				local.z);
		}

		/// <summary>Viewport point (z = distance in front of the camera) to world.</summary>
		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			float tanHalf = TanHalfFov();
			float aspect = Aspect();
			Vector3 local = new Vector3(
				(position.x - 0.5f) * 2f * position.z * tanHalf * aspect,
				(position.y - 0.5f) * 2f * position.z * tanHalf,
				position.z);
			return transform.position + transform.rotation * local;
		}

		/// <summary>Ray from the near plane through the viewport point.</summary>
		public Ray ViewportPointToRay(Vector3 position)
		{
			Vector3 origin = ViewportToWorldPoint(new Vector3(position.x, position.y, NearClipPlane));
			return new Ray(origin, (origin - transform.position).normalized);
		}

		private static float TanHalfFov()
		{
			return (float)System.Math.Tan(FieldOfView * 0.5f * Mathf.Deg2Rad);
		}

		/// <summary>Width / height of what the camera draws into: its target texture, else its rect of the screen.</summary>
		private float Aspect()
		{
			if (m_targetTexture != null)
			{
				return (float)m_targetTexture.width / m_targetTexture.height;
			}
			return (Screen.width * m_rect.width) / (Screen.height * m_rect.height);
		}
	}
}
