/*
 * Test component whose three IMGUI buttons only log messages; it logs a start message once, lazily
 * finds and offsets a GUIText, and places buttons with CreateScreenRect.
 */
using UnityEngine;

public class TestiOSAuth : MonoBehaviour
{
	float          intSec    = 0;
	float          totalSec  = 0;
	public GUIText gui_text;
	
	string state_str = "None";
	
	// Use this for initialization
	void Start ()
	{
		DebugLog();
	}
	
	// Update is called once per frame
	void Update ()
	{
		DebugLog();
	}
	
	void DebugLog()
	{
		// Only true before intSec is first increased below.
		if ((totalSec == 0) && (intSec == 0))
		{
			Debug.Log("## TestiOSAuth.Start()");
		}
		intSec    += Time.deltaTime;
		if (null == gui_text)
		{
			gui_text = FindObjectOfType(typeof(GUIText)) as GUIText;
			if (null != gui_text)
			{
				gui_text.pixelOffset = new Vector2(0, 0.5f * Screen.height * 0.85f);
			}
		}
	}
	
	 void OnGUI ()
	{
		UnityEngine.Rect _rect = CreateScreenRect(-0.75f, -0.75f, 180, 50);
		if (GUI.Button(_rect, "Do GarnorexID Auth"))
		{
			Debug.Log("## DoAuth");
		}
		
		UnityEngine.Rect _dall_rect = CreateScreenRect(-0.75f, -0.45f, 180, 50);
		if (GUI.Button(_dall_rect, "Delete IOS Auth All"))
		{
			Debug.Log("## Delete Auth All");
		}
		
		// Buttons share x ratio -0.75 and step y by 0.3 of the half-height, stacking vertically.
		UnityEngine.Rect _check_rect = CreateScreenRect(-0.75f, -0.15f, 180, 50);
		if (GUI.Button(_check_rect, "Dump auth Keychain"))
		{
			Debug.Log("## Dump Auth Keychain.");
		}
	}
	 
	/**
	 * 画面上に相対座標に表示できるように座標変換してRect作成
	 * @param [in]  _rw 画面横幅に対する割合（-1.0 〜 1.0 、中央を原点とした割合）
	 * @param [in]  _rh 画面縦幅に対する割合（-1.0 〜 1.0 、中央を原点とした割合）
	 * @param [in]  _iw 生成する画像の横幅（ピクセル）
	 * @param [in]  _ih 生成する画像の高さ（ピクセル）
	 * @return      Rect
	 */ 
	UnityEngine.Rect CreateScreenRect(float _rw, float _rh, float _iw, float _ih)
	{
		float	_host_w = Screen.width * 0.5f;
		float	_host_h = Screen.height * 0.5f;
		
		// With ratio 0 the rect is centered on screen: width 800 gives x = 400 - 90 = 310 for a
		// 180 px button.
		float _x = _host_w + (_host_w * _rw) - (_iw * 0.5f);
		float _y = _host_h + (_host_h * _rh) - (_ih * 0.5f);
		
		return new UnityEngine.Rect(_x, _y, _iw, _ih);
	}
}
