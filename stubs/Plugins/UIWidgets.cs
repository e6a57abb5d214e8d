// Stand-in for NGUI 2.x: the widgets UIWidget, UILabel, UISprite and the sprite atlas UIAtlas.
using System;
using UnityEngine;

/// <summary>
/// Base class of everything NGUI draws: keeps the widget's colour. Its size is its transform's local scale
/// (NGUI 2 sizes widgets in pixels through localScale) times relativeSize.
/// </summary>
public abstract class UIWidget : MonoBehaviour
{
	[SerializeField] Color mColor = Color.white;

	/// <summary>Colour tint of the widget (alpha included).</summary>
	public Color color
	{
		get { return mColor; }
		set { mColor = value; }
	}

	/// <summary>Size of the widget in units of its local scale (1 x 1 for a sprite).</summary>
	internal virtual Vector2 relativeSize { get { return new Vector2(1f, 1f); } }
}

/// <summary>
/// A text label. The stand-in has no font: its printed size counts one em per character and one line per
/// line of text, in units of the label's local scale (the font size in NGUI 2).
/// </summary>
public class UILabel : UIWidget
{
	[SerializeField] string mText = "";

	/// <summary>Text shown by the label; null or empty clears it.</summary>
	public string text
	{
		get { return mText; }
		set
		{
			if (string.IsNullOrEmpty(value))
			{
				mText = "";
			}
			else if (mText != value)
			{
				mText = value;
			}
		}
	}

	internal override Vector2 relativeSize
	{
		get
		{
			if (string.IsNullOrEmpty(mText)) return new Vector2(1f, 1f);
			string[] lines = mText.Split('\n');
			int longest = 1;
			for (int i = 0; i < lines.Length; ++i) longest = Math.Max(longest, lines[i].Length);
			return new Vector2(longest, lines.Length);
		}
	}
}

/// <summary>
/// A sprite: the image called spriteName inside its atlas.
/// </summary>
public class UISprite : UIWidget
{
	[SerializeField] UIAtlas mAtlas;
	[SerializeField] string mSpriteName = "";

	/// <summary>Atlas the sprite is taken from.</summary>
	public UIAtlas atlas
	{
		get { return mAtlas; }
		set { mAtlas = value; }
	}

	/// <summary>Name of the sprite within the atlas; null or empty clears it.</summary>
	public string spriteName
	{
		get { return mSpriteName; }
		set { mSpriteName = string.IsNullOrEmpty(value) ? "" : value; }
	}
}

/// <summary>
/// A texture atlas holding the sprites that UISprite names (no art in the stand-in, so it holds no sprite list).
/// </summary>
public class UIAtlas : MonoBehaviour
{
}
