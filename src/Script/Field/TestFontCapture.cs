/*
 * Shows one page of a large texture through a sprite so the texture can be stepped through page by
 * page. The texture is treated as a grid of m_dispTextureWidth by m_dispTextureHeight cells. The
 * Prev and Next buttons move m_selectPage within that grid, and UpdateSprite turns the page index
 * into the sprite's pixel rectangle.
 */
using UnityEngine;

// ビットマップフォント出力ツールの表示部分。デバッグ用。
public sealed class TestFontCapture : MonoBehaviour
{
	int	horizonNum
	{
		// Integer division drops any partial column, so a 2048-pixel-wide texture with 512-pixel
		// cells gives 4 pages per row.
		get{ return m_texture.textureWidth / m_dispTextureWidth; }
	}

	int pageMax
	{
		get
		{
			int	horizon = horizonNum;
			int	vertical = m_texture.textureHeight / m_dispTextureHeight;
			return horizon * vertical;
		}
	}

	public SpriteManager	m_texture = null;
	public SpriteObject	m_sprite = null;
	int	m_selectPage = 0;


	public int	m_dispTextureWidth = 512;
	public int	m_dispTextureHeight = 512;

	public bool	m_hideMenu = false;

	// Use this for initialization
	void Start ()
	{
		// UpdateSprite の中でアクセスするクラスは、
		// すでにStart処理呼ばれてないとnullのことがあるので
		UpdateSprite();
	}

	// Update is called once per frame
	void Update ()
	{
	}

	void OnGUI()
	{
		// 何かのときに消すためのフラグ
		if( m_hideMenu )
		{
			return;
		}
		int	width = 64;
		int	height = 32;
		int posX = 0;
		int posY = 0;
		if( GUI.Button( new Rect( posX, posY, width, height ), "Prev" ) )
		{
			m_selectPage--;
			if( m_selectPage < 0 )
			{
				m_selectPage = 0;
			}
			UpdateSprite();
		}
		posX += width;
		if( GUI.Button( new Rect( posX, posY, width, height ), "Next" ) )
		{
			m_selectPage++;
			// At the last page the index stays there; it does not wrap to the first page.
			if( m_selectPage >= pageMax )
			{
				m_selectPage = pageMax - 1;
			}
			UpdateSprite();
		}

		string	str = "PageNo:" + m_selectPage + "("
			+ "Left:" + m_sprite.leftPixelX
			+ " Top:" + m_sprite.topPixelY + ")";
		GUI.Label( new Rect( 0, posY + height, 400, 32 ), str );
	}

	void UpdateSprite()
	{
		// Spriteの切り替え
		m_sprite.leftPixelX = ( m_selectPage % horizonNum ) * m_dispTextureWidth;
		// Pages are numbered row by row. With 4 pages per row, page 5 gives left = (5 % 4) * 512 =
		// 512 and top = (5 / 4) * 512 = 512.
		m_sprite.topPixelY = ( m_selectPage / horizonNum ) * m_dispTextureHeight;
		m_sprite.pixelWidth = m_dispTextureWidth;
		m_sprite.pixelHeight = m_dispTextureHeight;
	}
}
