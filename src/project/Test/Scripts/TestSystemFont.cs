/*
 * Test component that shows a SystemFont's backing texture on a SpriteObject and offers IMGUI
 * buttons to change the font text, mark the view dirty, and toggle font and view visibility.
 * Update resizes the view to the sprite manager's texture size every frame while one exists.
 */
using UnityEngine;

/// <summary>
/// システムフォントテストクラス.
/// </summary>
public sealed class TestSystemFont : MonoBehaviour 
{
	[SerializeField] public SystemFont      m_font			= null;	
	[SerializeField] public SpriteObject 	m_fontTexView 	= null;
			
	/// <summary>表現フラグ.</summary>
	private bool 							m_visible 		= false;
	private int 							m_writeX 		= 0;
	private int								m_writeCounter 	= 0;
	
	/// <summary>開始.</summary>
	private void Start () 
	{
	}
	
	/// <summary>更新.</summary>
	private void Update () 
	{
		if (m_fontTexView != null) { 
			SystemFontTexture tx = m_font.systemFontTexture;
			SpriteManager sm = tx.spriteManager;	
			if (sm != null) {
				m_fontTexView.dispWidth 	= sm.textureWidth;	
				m_fontTexView.dispHeight 	= sm.textureHeight;	
				m_fontTexView.pixelWidth 	= sm.textureWidth;	
				m_fontTexView.pixelHeight 	= sm.textureHeight;	
				m_fontTexView.texture		= sm;			
			}		
		}
	}
	
	/// <summary>GUI表示.</summary>
	public void OnGUI()
	{
		// Buttons are 100 by 100 and stacked down from (100,100), so they sit at y 100, 200, 300
		// and 400.
		int x = 100;
		int y = 100;
		int w = 100;
		int h = 100;
		
		if (GUI.Button(new Rect(x,y,w,h),"Test") )
		{
			string[] testStr = new string[]{
			"3月2日以前に\nインストールされた方は",
			"国国国国国国国国国国国",
			"1",
			"南無阿弥陀仏南無阿弥陀仏",
			"aaaaaaaaaaa",
			"wwwwwwwwwww",
			"いいいいいいいいいいい",
			"ししししししししししし",
			"aaaaaaaaaaa\nwwwwwwwwwww\nwww\nwwww\na\n国国国",
			};
			m_font.text = testStr[m_writeCounter];
			// Cycles through the nine strings; after index 8 it wraps to 0.
			m_writeCounter = (m_writeCounter + 1)  % testStr.Length;
		}			
		y += h;	
		if (GUI.Button(new Rect(x,y,w,h),"Update") )
		{
			m_fontTexView.SetDirty();
		}	
		y += h;	
		if (GUI.Button(new Rect(x,y,w,h),"Font.Visible") ) 
		{
			// m_visible starts false, so the first press enables the font.
			m_visible = !m_visible;
			m_font.enabled = m_visible;
		}
		y += h;
		if (GUI.Button(new Rect(x,y,w,h),"Tex.Visible") )
		{
			if (m_fontTexView != null) { 
				m_fontTexView.visible = !m_fontTexView.visible;			
			}
		}
	}
}
