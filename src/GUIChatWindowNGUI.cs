/*
 * Keeps a chat log of up to 32 lines in a static array shared by every instance, shows it in
 * cloned labels, and sends the lines the player types. Each frame Update pulls new lines from
 * OnlineBehaviour under its chat mutex, appends them, and refreshes the labels only when a slot
 * changed. A chat button press in Idle opens a StringInput, and its result is sent once the input
 * ends.
 */
using UnityEngine;
using System.Text;

/// <summary>
/// ゲーム内のチャット
/// </summary>
public class GUIChatWindowNGUI : MonoBehaviour
{
	private struct ChatSingle
	{
		public string	message;
		public bool		enable;
		public bool		dirty;

		public void Init()
		{
			message	= string.Empty;
			enable	= false;
			dirty	= false;
		}

		/// <summary>
		/// Marks the slot dirty only when the text really changes, but always enables it.
		/// </summary>
		public	void SetMessage( string _text ){
			if( message != _text ){
				dirty	= true;
				message	= _text;
			}
			enable	= true;
		}
	}
	
	private	enum State
	{
		Idle,
		InputKeyBoard,
	}
	
	private	const	int	MESSAGE_COUNT	= 9;
	private	const	int	SAVE_MAX = 32;
	private const	int	MAX_LINE = 2;
	private	const	int	SINGLE_LINE_MAX = 30;
	private const	int	SINGLE_MESSAGE_MAX = 60;
	public	string[]	m_debugString;
	public 	GameObject	m_firstLabel;
	public	UITable		m_table;
	public StringInput m_stringInputPrefab;
	private StringInput m_stringInput;
	private OnlineBehaviour m_onlineBehaviour;
	private bool m_pushChatButton;
	private	int	maxLine{
		get{
			return	MESSAGE_COUNT;
		}
	}
	
	/// <summary>
	/// Static, so the log is created once in Awake and kept across instances of this window.
	/// </summary>
	private	static ChatSingle[] m_chatSaveMessage = null;
	private UILabel[] m_text;

	private State m_state;
	
	void Awake()
	{
		TextResourceManager.instance.Load( TextResourceManager.TextGroup.COMMON );
		if( m_chatSaveMessage == null ){
			m_chatSaveMessage = new ChatSingle[SAVE_MAX];
			for( int i=0; i<SAVE_MAX; i++ ){
				m_chatSaveMessage[i].Init();
			}
		}
	}

	void Start()
	{
		m_onlineBehaviour = OnlineBehaviour.Instance();

		Transform parent		= m_firstLabel.transform.parent;
		// The first label plus 31 clones give one label per saved slot.
		m_text = new UILabel[SAVE_MAX];
		m_text[0]		= m_firstLabel.GetComponent<UILabel>();
		Transform baseT	= m_firstLabel.transform;
		for( int i=0; i<SAVE_MAX-1; i++ ){
			GameObject obj = Instantiate( m_firstLabel ) as GameObject;
			obj.transform.parent		= parent;
			obj.transform.position		= baseT.position;
			obj.transform.localScale	= baseT.localScale;
			m_text[i+1]		= obj.GetComponent<UILabel>();
		}
		UpdateDisp();
	}
	
	void Update()
	{
		// Without an OnlineBehaviour no messages are read and the chat button is ignored.
		if( m_onlineBehaviour == null ){
			return;
		}

		NewMessageCheck();

		switch( m_state ){
		case State.Idle:

			if( m_pushChatButton ){
				m_stringInput = Instantiate( m_stringInputPrefab ) as StringInput;
				m_state = State.InputKeyBoard;
			}

			break;
		case State.InputKeyBoard:

			if( m_stringInput.isEnd ){
				string inputString	= m_stringInput.result;
					
				// 入力した文字列を送信してあげます
				if( !string.IsNullOrEmpty( inputString ) ){
					m_onlineBehaviour.setChat( CreateChatString(inputString) );
					m_onlineBehaviour.setCommQueue( 128, 0 );	// データ送信
				}
					
				Destroy( m_stringInput.gameObject );
				m_stringInput	= null;
					
				m_state = State.Idle;
			}

			break;
		}
		
		// Cleared every frame, so a press while the input window is open is dropped.
		m_pushChatButton	= false;
	}
	
	public static string CreateChatString( string _inputString )
	{
		CharacterData data	= PlayerData.instance.ActiveCharacterData;
		// The line sent is the active character's name, then the COMMON CHAT_SPEAK text, then the
		// typed text.
		string createString = data.name + TextResourceManager.instance.GetString( TextResourceManager.TextGroup.COMMON, (int)TextCommon.TextLabel.CHAT_SPEAK ) + _inputString;

		DebugUtil.LogOkabe( "チャットで発言：" + createString );

		return createString;
	}

	/// <summary>
	/// 新しいメッセージチェック
	/// </summary>
	private	void NewMessageCheck()
	{
		// 新しいメッセージを取得
		m_onlineBehaviour.Chat_mutex(true);
		string[] newMessage	= m_onlineBehaviour.getChat();
		// A second getChat call fills the public m_debugString field for inspection.
		m_debugString	= m_onlineBehaviour.getChat();

		if( newMessage != null ){
			for( int n=0; n<newMessage.Length; ++n ){
				if( newMessage[n] == null ){
					continue;
				}
				if( newMessage[n] == string.Empty ){
					continue;
				}
				PushNewMessage( newMessage[n] );
				// Each consumed entry of the returned array is overwritten with an empty string.
				newMessage[n]	= string.Empty;
			}
		}
		m_onlineBehaviour.Chat_mutex(false);

		bool dirty	= false;
		for( int i=0; i<m_chatSaveMessage.Length; i++ ){
			if( m_chatSaveMessage[i].dirty ){
				dirty	= true;
				break;
			}
		}
		if( dirty ){
			UpdateDisp();
		}
	}

	/// <summary>
	/// GUIの更新。
	/// </summary>
	private	void UpdateDisp()
	{
		// NGUIの更新。
		for( int i=0; i<m_chatSaveMessage.Length; i++ ){
			if( m_chatSaveMessage[i].enable ){
				m_text[i].text	= m_chatSaveMessage[i].message;
			}
			// Disabled slots keep their label text, and every dirty flag is cleared here.
			m_chatSaveMessage[i].dirty = false;
		}
		m_table.Reposition();
	}
	
	// 新しく発言を取得。	
	private	void	PushNewMessage( string _text )
	{
		DebugUtil.LogOkabe( "受信：" + _text );
		StringBuilder sb	= new StringBuilder();
		for( int i=0,length=_text.Length; i<length; ++i ){
			char c	= _text[i];
			sb.Append( c );
		}
		string str	= sb.ToString();

		// Empty input is dropped.
		if( str != null && str.Length > 0 ){
			PushStringImpl( str );
		}
	}

	/// <summary>
	/// 実際の文字追加処理
	/// 空きがなければ古い発言を押し出して末尾に追加する
	/// </summary>
	/// <param name="_text">追加する発言</param>
	private	void PushStringImpl( string _text )
	{
		DebugUtil.LogOkabe( "チャット1行分：" + _text );

		for( int i=0; i<m_chatSaveMessage.Length; i++ ){
			if( !m_chatSaveMessage[i].enable ){
				m_chatSaveMessage[i].SetMessage( _text );
				return;
			}
		}
		// When the log is full, every slot moves down one and slot 0 is dropped, then the new line
		// goes in the last slot; for example, the 33rd line removes the 1st.
		for( int i=0; i<m_chatSaveMessage.Length-1; i++ ){
			m_chatSaveMessage[i]	= m_chatSaveMessage[i+1];
		}
		m_chatSaveMessage[m_chatSaveMessage.Length-1].SetMessage( _text );
	}
	
	void OnPushButtonChat()
	{
		m_pushChatButton	= true;
	}
}
