/*
 * Downloads asset bundles as a state machine advanced once per frame. StartUpdate moves it out of
 * Idle. Update then asks AssetBundleManager for version data, waits for it, and runs AllLoad as a
 * coroutine until the download of all resources returns. While waiting it shows a window with a
 * current/max counter, and the End state hides that window again. Other code polls isEnd to learn
 * when the update has finished.
 */
using UnityEngine;
using System.Collections;

public sealed class ResourceUpdate : MonoBehaviour
{
	public enum State
	{
		Idle,
		Start,
		WaitVersionData,
		Wait,
		End,
	}
	
	public State m_state;
	private bool m_allloading;
	
	private SystemFont m_fontCount;
	private SystemFont m_fontMessage;
	private SystemFont m_fontMessageFirst;
	private SpriteObject m_spriteWindow;
	
	public bool isEnd
	{
		get{
			return m_state == State.End;
		}
	}
	
	/// <summary>
	/// Acts only from Idle, so repeated calls are ignored. If version data was already fetched
	/// earlier, it jumps straight to End and no request is sent.
	/// </summary>
	public void StartUpdate()
	{
		if( m_state != State.Idle ){
			return;
		}
		
		m_state = State.Start;
		
		if( AssetBundleManager.versionDataGetEnd == true ){
			m_state = State.End;
		}
	}
	
	void Awake()
	{
		m_fontCount = transform.FindChild( "fontCount" ).GetComponent<SystemFont>();
		m_fontMessage = transform.FindChild( "fontMessage" ).GetComponent<SystemFont>();
		m_fontMessageFirst = transform.FindChild( "fontMessageFirst" ).GetComponent<SystemFont>();
		m_spriteWindow = transform.FindChild( "spriteWindow" ).GetComponent<SpriteObject>();
	}
	
	/// <summary>
	/// Every part of the window starts hidden; UpdateStart and UpdateWait reveal the parts as the
	/// update progresses.
	/// </summary>
	void Start()
	{
		m_spriteWindow.visible = false;
		
		m_fontMessage.text = TextResourceManager.instance.GetString( TextResourceManager.TextGroup.MENU, 19 );
		m_fontMessage.visible = false;

		m_fontMessageFirst.text = TextResourceManager.instance.GetString( TextResourceManager.TextGroup.MENU, 20 );
		m_fontMessageFirst.visible = false;
	}
	
	void Update()
	{
		switch( m_state ){
		case State.Idle:
			UpdateIdle();
			break;
		case State.Start:
			UpdateStart();
			break;
		case State.WaitVersionData:
			UpdateWaitVersionData();
			break;
		case State.Wait:
			UpdateWait();
			break;
		case State.End:
			UpdateEnd();
			break;
		}
	}
	
	private void UpdateIdle()
	{
	}
	
	/// <summary>
	/// Runs for a single frame, because the state change stops the next frame from starting the
	/// revision list request again.
	/// </summary>
	private void UpdateStart()
	{
		DebugUtil.LogIxravio( "AssetBundleManager.LoadRevisionListStart()" );
		AssetBundleManager.LoadRevisionListStart();
		m_state = State.WaitVersionData;
		
		m_spriteWindow.visible = true;
		m_fontMessageFirst.visible = true;
	}
	
	private void UpdateWaitVersionData()
	{
		if( AssetBundleManager.versionDataGetEnd == true ){
			m_fontMessageFirst.visible = false;
			
			// StartCoroutine runs AllLoad up to its first yield immediately, so m_allloading is
			// already true when UpdateWait first checks it, and the state cannot jump to End
			// before the download begins.
			StartCoroutine( AllLoad() );
			m_state = State.Wait;
		}
	}
	
	private void UpdateWait()
	{
		// The counter appears only once a total is known. For example, current 3 and max 10 gives
		// "3", then the MENU 21 string, then "10".
		if( AssetBundleManager.downloadAllMax >= 1 ){
			string countMessage = TextResourceManager.instance.GetString( TextResourceManager.TextGroup.MENU, 21 );
			
			m_fontMessage.visible = true;
			m_fontCount.text = AssetBundleManager.downloadAllCurrent.ToString()
						+ countMessage
						+ AssetBundleManager.downloadAllMax.ToString();
		}
		
		if( m_allloading == false ){
			
			m_state = State.End;
			
		}
	}
	
	/// <summary>
	/// Runs on every frame after the end and hides the window each time.
	/// </summary>
	private void UpdateEnd()
	{
		m_spriteWindow.visible = false;
		m_fontMessage.visible = false;
		m_fontCount.visible = false;
	}
	
	private IEnumerator AllLoad()
	{
		string error = null;
		m_allloading = true;
		
		// The callback only records the error string; the bundle argument is ignored here.
		yield return AssetBundleManager.DownloadAllResource( ( string e, AssetBundle b ) => {
			error = e;
		});
		
		if( error != null ){
			// An error is only logged. m_allloading is still cleared below, so a failed download
			// also ends the update.
			DebugUtil.LogWarning( "AssetBundle更新失敗(" + error );
		}
		
		m_allloading = false;
	}
	
	void OnGUI()
	{
		if( DebugEnvironment.ixravio == false ){
			return;
		}
		
		int ox = 300;
		int oy = 100;
		int y  = 100;
		
		if( GUI.Button( new Rect( ox, oy, 100, 100 ), "CleanCache" ) ){
			Caching.CleanCache();
		}
		oy += y;
		
		if( m_allloading ){
			string comment = string.Format( "AllLoading... {1}/{2}, progress = {0},",
			                               AssetBundleManager.currentProgress,
			                               AssetBundleManager.downloadAllCurrent, AssetBundleManager.downloadAllMax );
			
			GUI.Label( new Rect( ox, oy, 400, 100 ), comment );
		}
		oy += y;
	}
	
}
