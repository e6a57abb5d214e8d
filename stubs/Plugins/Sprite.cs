// Stand-in for the SpriteManager plug-in (Unify wiki): Sprite, one quad of a SpriteManager's mesh.
using UnityEngine;

/// <summary>
/// A quad of its SpriteManager's mesh that follows a client GameObject. Keeps its size, offset, UV rectangle,
/// colour and the four mesh vertices (world positions, UVs, colours) the manager draws.
/// Vertex order: upper-left, lower-left, lower-right, upper-right.
/// </summary>
public class Sprite
{
	SpriteManager m_manager;
	float m_width;
	float m_height;
	Vector2 m_lowerLeftUV;
	Vector2 m_UVDimensions;
	bool m_hidden = false;

	Vector3[] m_meshVerts = new Vector3[4];
	Vector2[] m_UVs = new Vector2[4];
	Color[] m_colors = new Color[4];

	/// <summary>Transform of the GameObject the sprite follows.</summary>
	public Transform clientTransform;

	/// <summary>Offset of the quad's centre from the client's origin, in the client's local space.</summary>
	public Vector3 offset = Vector3.zero;

	/// <summary>Colour of the sprite; SetColor or SpriteManager.UpdateColors applies it to the mesh.</summary>
	public Color color = Color.white;

	internal Sprite(SpriteManager manager, GameObject client)
	{
		m_manager = manager;
		clientTransform = (client != null) ? client.transform : null;
	}

	/// <summary>UV of the lower-left corner of the texture area shown.</summary>
	public Vector2 lowerLeftUV
	{
		get { return m_lowerLeftUV; }
		set { SetUV(value, m_UVDimensions); }
	}

	/// <summary>Size in UV space of the texture area shown.</summary>
	public Vector2 uvDimensions
	{
		get { return m_UVDimensions; }
		set { SetUV(m_lowerLeftUV, value); }
	}

	/// <summary>Whether the sprite is hidden (its quad collapsed); showing it places it on its client again.</summary>
	public bool hidden
	{
		get { return m_hidden; }
		set
		{
			if (value == m_hidden) return;
			m_hidden = value;
			if (value)
			{
				for (int i = 0; i < 4; ++i) m_meshVerts[i] = Vector3.zero;
			}
			else
			{
				Transform();
			}
		}
	}

	/// <summary>Sets the size of the quad (in the client's local units) and places it again.</summary>
	public void SetSizeXY(float width, float height)
	{
		m_width = width;
		m_height = height;
		Transform();
	}

	/// <summary>Sets the colour of the sprite and of its mesh vertices.</summary>
	public void SetColor(Color c)
	{
		color = c;
		m_manager.UpdateColors(this);
	}

	/// <summary>Recomputes the quad's corners in world space from its client's transform, size and offset.</summary>
	public void Transform()
	{
		if (m_hidden || clientTransform == null) return;

		float w = m_width * 0.5f;
		float h = m_height * 0.5f;
		m_meshVerts[0] = clientTransform.TransformPoint(offset + new Vector3(-w, h, 0f));	// Upper-left
		m_meshVerts[1] = clientTransform.TransformPoint(offset + new Vector3(-w, -h, 0f));	// Lower-left
		m_meshVerts[2] = clientTransform.TransformPoint(offset + new Vector3(w, -h, 0f));	// Lower-right
		m_meshVerts[3] = clientTransform.TransformPoint(offset + new Vector3(w, h, 0f));	// Upper-right
	}

	/// <summary>Sets the texture area shown and the UVs of the four corners.</summary>
	internal void SetUV(Vector2 lowerLeft, Vector2 dimensions)
	{
		m_lowerLeftUV = lowerLeft;
		m_UVDimensions = dimensions;
		m_UVs[0] = lowerLeft + new Vector2(0f, dimensions.y);
		m_UVs[1] = lowerLeft;
		m_UVs[2] = lowerLeft + new Vector2(dimensions.x, 0f);
		m_UVs[3] = lowerLeft + dimensions;
	}

	internal void SetVertexColors(Color c)
	{
		for (int i = 0; i < 4; ++i) m_colors[i] = c;
	}

	/// <summary>Called by the manager on removal: the sprite no longer follows a client.</summary>
	internal void Detach()
	{
		clientTransform = null;
		m_width = 0f;
		m_height = 0f;
		for (int i = 0; i < 4; ++i) m_meshVerts[i] = Vector3.zero;
	}
}
