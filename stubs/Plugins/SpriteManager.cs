// Stand-in for the SpriteManager plug-in (Unify wiki): SpriteManager, the batcher that draws many sprites of one material as one mesh.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps the sprites cut from one texture (its material's main texture) and their mesh data: corner
/// positions, UVs and colours. The mesh is drawn at attachTransform, so moving it moves all sprites.
/// The stand-in does not render; everything else is kept as in the plug-in.
/// </summary>
public class SpriteManager : MonoBehaviour
{
	/// <summary>Width / height of the game's fixed sprite screen (960 x 640).</summary>
	const float SCREEN_ASPECT = 960f / 640f;

	/// <summary>Material whose main texture the sprites are cut from.</summary>
	public Material material;

	List<Sprite> m_sprites = new List<Sprite>();
	bool m_visible = true;

	/// <summary>Transform the sprite mesh is drawn at.</summary>
	public Transform attachTransform
	{
		get { return transform; }
	}

	/// <summary>Whether the sprite mesh is drawn.</summary>
	public bool visible
	{
		get { return m_visible; }
		set { m_visible = value; }
	}

	/// <summary>Depth (z) the sprite mesh is drawn at.</summary>
	public float positionZ
	{
		get { return attachTransform.position.z; }
	}

	/// <summary>Width in pixels of the material's main texture.</summary>
	public int textureWidth
	{
		get { return material.mainTexture.width; }
	}

	/// <summary>Height in pixels of the material's main texture.</summary>
	public int textureHeight
	{
		get { return material.mainTexture.height; }
	}

	/// <summary>
	/// Width in screen pixels of the black borders (left and right together) when the screen is wider than
	/// the game's 3:2 sprite screen; 0 otherwise.
	/// </summary>
	public static float GetBorderWidth()
	{
		return Mathf.Max(0f, Screen.width - Screen.height * SCREEN_ASPECT);
	}

	/// <summary>Converts a size in pixels to a size in UV space.</summary>
	public Vector2 PixelSpaceToUVSpace(Vector2 xy)
	{
		return new Vector2(xy.x / textureWidth, xy.y / textureHeight);
	}

	/// <summary>Converts a pixel position (origin top-left) to a UV position (origin bottom-left).</summary>
	public Vector2 PixelCoordToUVCoord(int x, int y)
	{
		Vector2 p = PixelSpaceToUVSpace(new Vector2(x, y));
		p.y = 1.0f - p.y;
		return p;
	}

	/// <summary>
	/// Adds a sprite that follows 'client', 'width' x 'height' in size, showing the texture's
	/// 'pixelWidth' x 'pixelHeight' pixels whose bottom-left pixel is (leftPixelX, bottomPixelY) (y from the top).
	/// </summary>
	public Sprite AddSprite(GameObject client, float width, float height, int leftPixelX, int bottomPixelY, int pixelWidth, int pixelHeight, bool billboarded)
	{
		Sprite sprite = new Sprite(this, client);
		m_sprites.Add(sprite);

		sprite.SetUV(PixelCoordToUVCoord(leftPixelX, bottomPixelY), PixelSpaceToUVSpace(new Vector2(pixelWidth, pixelHeight)));
		sprite.SetSizeXY(width, height);
		UpdateColors(sprite);
		return sprite;
	}

	/// <summary>Removes a sprite from the mesh; it no longer follows its client.</summary>
	public void RemoveSprite(Sprite sprite)
	{
		if (m_sprites.Remove(sprite))
		{
			sprite.Detach();
		}
	}

	/// <summary>Copies the sprite's colour to its four mesh vertices.</summary>
	public void UpdateColors(Sprite sprite)
	{
		sprite.SetVertexColors(sprite.color);
	}
}
