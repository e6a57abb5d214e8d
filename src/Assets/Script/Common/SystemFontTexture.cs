/*
 * Owns an ARGB32 texture holding rendered system-font text, plus a child SpriteManager whose
 * material shows it. WriteStringAll draws lines from the top at a fixed line height and records
 * what it wrote. GetTextInfo then tells a caller whether its text and size match that record, so
 * an unchanged string need not be written again. Clear empties the texture and drops the record.
 */
using UnityEngine;

/// <summary>
/// システムフォントの文字を書き込むテクスチャ.
/// 文字列を1行ずつ上から書き込み、SystemFontがSpriteManagerで行ごとに切り出して表示する。
/// </summary>
public sealed class SystemFontTexture : MonoBehaviour
{
	// Android標準フォント（Roboto）の文字サイズに対するアセント・ディセント
	const float ASCENT_RATE		= 0.928f;
	/// <summary>
	/// Both ratios scale with textSize. At size 24, ascent is -23 (from 22.272 rounded up) and
	/// descent is 6 (from 5.856 rounded up), so one line is 29 pixels tall.
	/// </summary>
	const float DESCENT_RATE	= 0.244f;

	/// <summary>
	/// 書き込んだ文字列のテクスチャ上の位置
	/// </summary>
	public sealed class TextInfo
	{
		public int textureLeftX;		// 左端X
		public int textureBottomY;		// 下端Y（上から）
		public int textureHeight;		// 高さ
	}

	public int m_textureWidth	= 512;		// テクスチャ横幅
	public int m_textureHeight	= 128;		// テクスチャ縦幅
	public int m_textSize		= 24;		// 文字サイズ

	Texture2D		m_texture;
	SpriteManager	m_spriteManager;
	/// <summary>
	/// Together with m_writeTextSize and m_textInfo, this is what GetTextInfo compares against.
	/// Clear resets this field and m_textInfo.
	/// </summary>
	string			m_writeText = null;		// 書き込み済みの文字列
	int				m_writeTextSize;		// 書き込んだときの文字サイズ
	TextInfo		m_textInfo = null;		// 書き込み済みの文字列の位置

	/// <summary>
	/// 文字を書き込むテクスチャ
	/// </summary>
	public Texture texture
	{
		get { return m_texture; }
	}

	/// <summary>
	/// テクスチャを切り出して表示するSpriteManager
	/// </summary>
	public SpriteManager spriteManager
	{
		get { return m_spriteManager; }
	}

	/// <summary>
	/// 文字サイズ（ピクセル）
	/// </summary>
	public int textSize
	{
		get { return m_textSize; }
		set { m_textSize = value; }
	}

	/// <summary>
	/// ベースラインから文字の上端まで（上向きなので負）
	/// </summary>
	public int ascent
	{
		get { return -(int)Mathf.Ceil( m_textSize * ASCENT_RATE ); }
	}

	/// <summary>
	/// ベースラインから文字の下端まで
	/// </summary>
	public int descent
	{
		get { return (int)Mathf.Ceil( m_textSize * DESCENT_RATE ); }
	}

	public float textureWidth
	{
		get { return m_textureWidth; }
	}

	public float textureHeight
	{
		get { return m_textureHeight; }
	}

	/// <summary>
	/// 表示するか
	/// </summary>
	public bool visible
	{
		get { return m_spriteManager.visible; }
		set { m_spriteManager.visible = value; }
	}

	void Awake()
	{
		// The size is fixed here from the inspector values, so changing m_textureWidth or
		// m_textureHeight later does not resize the texture. It has no mipmaps.
		m_texture = new Texture2D( m_textureWidth, m_textureHeight, TextureFormat.ARGB32, false );

		GameObject spriteObject = new GameObject( "SystemFontSprite" );
		// Uses the same layer as this object, so the text is drawn by the cameras that draw its
		// owner.
		spriteObject.layer = gameObject.layer;
		spriteObject.transform.parent = transform;
		m_spriteManager = spriteObject.AddComponent<SpriteManager>();
		m_spriteManager.material = new Material( Shader.Find( "Unlit/Transparent" ) );
		m_spriteManager.material.mainTexture = m_texture;
	}

	/// <summary>
	/// テクスチャを透明にする
	/// </summary>
	public void Clear()
	{
		// A new Color array holds only (0,0,0,0), so every pixel becomes transparent. Apply
		// uploads the result.
		m_texture.SetPixels( new Color[m_textureWidth * m_textureHeight] );
		m_texture.Apply();
		m_writeText = null;
		m_textInfo = null;
	}

	/// <summary>
	/// 文字列（改行で複数行）をテクスチャの左上から1行ずつ書き込む。入りきらない行は書かない。
	/// </summary>
	public void WriteStringAll( string _text )
	{
		SystemFontRenderer fontRenderer = SystemFontRenderer.instance;
		// Line height in pixels: 29 at size 24. The default height of 128 therefore fits 4 lines
		// (116 pixels); a fifth line would end at 145, so it is dropped.
		int fontHeight = -ascent + descent;
		int y = 0;
		foreach ( string line in _text.Split( '\n' ) ) {
			// Stops at the first line that does not fit, so every later line is dropped too.
			if ( y + fontHeight > m_textureHeight ) {
				break;
			}
			// The estimated width from SystemFontRenderer, already capped at the texture width.
			int width = (int)fontRenderer.GetDispWidth( line, textureWidth, textureHeight, m_textSize );
			// テクスチャのYは下から
			CommonUtil.RenderToTextureAndroid( m_texture, 0, m_textureHeight - y - fontHeight, width, fontHeight, null, m_textSize, line );
			// y counts down from the top edge, while the render call above measures from the
			// bottom.
			y += fontHeight;
		}

		m_textInfo = new TextInfo();
		m_textInfo.textureLeftX = 0;
		// y is the total height taken by the written lines; it is stored as both the bottom and
		// the height.
		m_textInfo.textureBottomY = y;
		m_textInfo.textureHeight = y;
		m_writeText = _text;
		m_writeTextSize = m_textSize;
	}

	/// <summary>
	/// 書き込み済みの文字列の位置。_textが文字サイズ_textSizeで書き込まれていなければ_resultがfalse。
	/// </summary>
	public TextInfo GetTextInfo( string _text, int _textSize, out bool _result )
	{
		// Matches only the most recent write. Any other text, a changed textSize, or any call
		// after Clear returns null with _result false.
		_result = ( m_textInfo != null && m_writeText == _text && m_writeTextSize == _textSize );
		return _result ? m_textInfo : null;
	}
}
