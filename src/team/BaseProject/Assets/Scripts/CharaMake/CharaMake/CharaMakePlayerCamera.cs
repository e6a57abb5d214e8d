/*
 * Each frame, sets the attached Camera's viewport rect from a rectangle given as left, top, width
 * and height in screen-layout coordinates. Both corners are converted with
 * SpriteObject.ScreenPositionToRealPosition and divided by the screen size to get normalized
 * values.
 */
using UnityEngine;

//-------------------------------------------------------------------------------
//-------------------------------------------------------------------------------
/** 
	@brief キャラメイク用アバターを表示するカメラ
	@par	NGUI上で設置した位置に描画するようのカメラ

*/
//-------------------------------------------------------------------------------
//-------------------------------------------------------------------------------

public sealed class CharaMakePlayerCamera : MonoBehaviour
{
	public float m_viewLeftPositionX;
	public float m_viewToprPositionY;
	public float m_viewWidth;
	public float m_viewHeight;

	private Camera m_camera;
	
	//=========================================================================
	//=========================================================================
	void Start()
	{
		m_camera = GetComponent<Camera>();
		if(m_camera == null)
		{
			// Without a Camera the whole GameObject is destroyed, so Update never runs with
			// m_camera null.
			DebugUtil.LogError("カメラがありません");
			Destroy(this.gameObject);
			return;
		}
		// Called directly so the viewport is correct before the first rendered frame.
		Update();
	}
	
	//=========================================================================
	//=========================================================================
	void Update()
	{
		UnityEngine.Vector3 spriteLeftTop     = new UnityEngine.Vector3(m_viewLeftPositionX, m_viewToprPositionY, 0);
		// The second corner adds width and height to the first corner, so the rectangle's
		// direction follows the signs of those fields.
		UnityEngine.Vector3 spriteRightBottom = new UnityEngine.Vector3(spriteLeftTop.x + m_viewWidth, spriteLeftTop.y + m_viewHeight);
		
		Vector3 realLeftTop     = SpriteObject.ScreenPositionToRealPosition(spriteLeftTop);
		Vector3 realRightBottom = SpriteObject.ScreenPositionToRealPosition(spriteRightBottom);
		
		// Positions and sizes become fractions of the screen. A left edge at 100 and a right edge
		// at 500 on a 1000-pixel-wide screen give an x of 0.1 and a width of 0.4.
		float x0 = realLeftTop.x / Screen.width;
		float y0 = realLeftTop.y / Screen.height;
		float x1 = (realRightBottom.x - realLeftTop.x) / Screen.width;
		float y1 = (realRightBottom.y - realLeftTop.y) / Screen.height;
		m_camera.rect = new Rect(x0, y0, x1, y1);
	}
}
