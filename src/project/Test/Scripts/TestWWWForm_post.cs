/*
 * Test component with IMGUI buttons that post a form to a host's live or test checkOpenBrowser
 * endpoint as coroutines and log the response. Start and Update both call DebugLog, which logs a
 * start message and lazily finds and offsets a GUIText. CreateScreenRect places each button by
 * center-relative screen ratios.
 */
using UnityEngine;
using System.Collections;

public class TestWWWForm_post : MonoBehaviour
{
	float          intSec    = 0;
	float          totalSec  = 0;
	public GUIText gui_text;
	
	string state_str = "None";
	private string HttpHostURL = "http://test-android.example";
	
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
		// intSec is raised right after this check, so the message appears on the first call unless
		// that frame's deltaTime is zero.
		if ((totalSec == 0) && (intSec == 0))
		{
			Debug.Log("## TestWWWForm_post.Start()");
		}
		intSec    += Time.deltaTime;
		if (null == gui_text)
		{
			gui_text = FindObjectOfType(typeof(GUIText)) as GUIText;
			if (null != gui_text)
			{
				// Offsets by 42.5% of screen height, e.g. 425 px on a 1000 px screen.
				gui_text.pixelOffset = new Vector2(0, 0.5f * Screen.height * 0.85f);
			}
		}
	}
	
	 void OnGUI ()
	{
		UnityEngine.Rect _rect = CreateScreenRect(-0.75f, -0.75f, 180, 50);
		if (GUI.Button(_rect, "POST to WebDB host"))
		{
			Debug.Log("## Do POST to WebDB host");
			// The request runs as a coroutine, so OnGUI returns at once and the result is only
			// logged later.
			StartCoroutine(CheckBrowser());
		}
		
		UnityEngine.Rect _t_rect = CreateScreenRect(-0.75f, -0.45f, 180, 50);
		if (GUI.Button(_t_rect, "Test POST to host"))
		{
			Debug.Log("## Test POST to host.");
			StartCoroutine(TestCheckBrowser());
		}
		

		UnityEngine.Rect _check_rect = CreateScreenRect(-0.75f, -0.15f, 180, 50);
		if (GUI.Button(_check_rect, "Dump auth Keychain"))
		{
			Debug.Log("## Dump Auth Keychain.");
		}
	}
	 
	 IEnumerator CheckBrowser() {
			string _check_browse_host = HttpHostURL + "/api/checkOpenBrowser";
			WWWForm _form = new WWWForm();
			_form.AddField("platform_code", "android");
			_form.AddField("garnorex_id", "YOUR_USER_ID");
			_form.AddField("garnorex_token", "YOUR_ACCESS_TOKEN");
				
			// Supplying a WWWForm makes WWW send a POST; the yield suspends the coroutine until
			// the request completes.
			WWW _www = new WWW (_check_browse_host, _form);
	
			yield return _www;
			
			if (_www.error != null)
			{
	            Debug.LogError("# ERROR! CheckBrowser() " + _www.error);
	        }
	        else
	        {
				Debug.Log("# Finished CheckBrowser() text=" + _www.text);
	        }
		}
	 
	 IEnumerator TestCheckBrowser() {
			string _check_browse_host = HttpHostURL + "/api_test/checkOpenBrowser";
			WWWForm _form = new WWWForm();
			_form.AddField("platform_code", "android");
			_form.AddField("garnorex_id", "YOUR_USER_ID");
			_form.AddField("garnorex_token", "YOUR_ACCESS_TOKEN");
				
			WWW _www = new WWW (_check_browse_host, _form);
	
			yield return _www;
			
			if (_www.error != null)
			{
	            Debug.LogError("# ERROR! TestCheckBrowser() " + _www.error);
	        }
	        else
	        {
				Debug.Log("# Finished TestCheckBrowser() text=" + _www.text);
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
		
		// Maps a -1..1 ratio to pixels and centers the rect on it: on an 800 by 600 screen,
		// (-0.75,-0.75,180,50) gives x 10, y 50.
		float _x = _host_w + (_host_w * _rw) - (_iw * 0.5f);
		float _y = _host_h + (_host_h * _rh) - (_ih * 0.5f);
		
		return new UnityEngine.Rect(_x, _y, _iw, _ih);
	}
}
