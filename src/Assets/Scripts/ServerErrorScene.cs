/*
 * Shows a server error message and then returns to the title screen. It waits for any running
 * fade, fades in with an OK-only error window, and waits for that window to finish. It then fades
 * out and calls ReturnTitle once the fade is over. Each step is one state, advanced by Update.
 */
using UnityEngine;

public sealed class ServerErrorScene : MonoBehaviour
{
	private enum State
	{
		Init,
		Main,
		Fade,
		End,
	}
	
	public MessageWindow m_messageWindowPrefab = null;
	private MessageWindow m_messageWindow = null;
	
	private State m_state;
	
	void Awake()
	{
		TextResourceManager.instance.Load( TextResourceManager.TextGroup.MENU );
		
		//ローディングを表示しない
		LoadingDisp.instance.needDisp = false;
	}
	
	void Start()
	{
		
	}
	
	void Update()
	{
		switch( m_state ){
		case State.Init:
			UpdateInit();
			break;
		case State.Main:
			UpdateMain();
			break;
		case State.Fade:
			UpdateFade();
			break;
		case State.End:
			UpdateEnd();
			break;
		}
	}
	
	private void UpdateInit()
	{
		// Waits until any fade already running has finished before starting its own fade-in and
		// window.
		if( Fade.isActive == true ){
			return;
		}
		
		Fade.instance.BlackIn( 0.5f );
		
		string message = TextResourceManager.instance.GetString( TextResourceManager.TextGroup.MENU, 120 );
		m_messageWindow = Object.Instantiate( m_messageWindowPrefab ) as MessageWindow;
		m_messageWindow.StartWindow( message, MessageWindow.MessageLevel.Error, MessageWindow.MessageType.Ok );
		
		m_state = State.Main;
	}
	
	private void UpdateMain()
	{
		if( m_messageWindow.isEnd == false ){
			return;
		}
		
		Object.Destroy( m_messageWindow ); //消す
		Fade.instance.BlackOut( 0.5f );
		
		m_state = State.Fade;
	}
	
	private void UpdateFade()
	{
		if( Fade.isActive ){
			return;
		}
		
		// The state moves to End straight after this, so ReturnTitle is called only once.
		SceneManager.instance.ReturnTitle();
	
		m_state = State.End;
	}
	
	private void UpdateEnd()
	{
	}
	
}
