/*
 * Name entry step driven by a state machine in Update. StartSelect sets Start, UpdateStart opens
 * the on-screen keyboard with the current name and a prompt, and Main copies the keyboard text
 * until the keyboard closes. ErrorCheck trims the name and validates it. On failure it shows an
 * error window and waits in NameError until the window ends, then returns to Start, which reopens
 * the keyboard with the trimmed name. Success reaches End, which callers read through isEnd and
 * charaName.
 */
using UnityEngine;

//-------------------------------------------------------------------------------
//-------------------------------------------------------------------------------
/** 
	@brief キャラメイク：名前記入
	@par	名前を入力させるためのクラス
*/
//-------------------------------------------------------------------------------
//-------------------------------------------------------------------------------
public sealed class CharaMakeNameEntry : MonoBehaviour
{
	public enum State
	{
		Init = 0,
		Start,
		Main,
		ErrorCheck,
		NameError,	// エラー処理　入力を待つ
		End,
	}

	/// <summary>
	/// NameCheck tests for an empty name, then NG words, then length, in that order.
	/// </summary>
	enum NameCheckResult
	{
		Success = 0,
		ErrorSpace,
		ErrorLong,
		ErrorNGWord,
	}

	/// <summary>
	/// Layer applied to the error window's hierarchy so it shows in front.
	/// </summary>
	private const int FRONT_LAYER = 14;
	/// <summary>
	/// Compared with string.Length after trimming. Twelve characters pass and thirteen fail.
	/// </summary>
	private const int MAX_LENGTH  = 12;

	public GUISkin				m_skin;
	public Object				m_messageBoxPrefab;	
	
	public State				m_state				= State.Init;
	/// <summary>
	/// Start sets it to an empty string. It is passed to TouchScreenKeyboard.Open, so the keyboard
	/// reopens with the last text entered.
	/// </summary>
	private string				m_name				= null;
	private MessageWindow       m_messageBox        = null;

	private TouchScreenKeyboard m_keyboard          = null;

	//=========================================================================
	/// <summary>
	/// セレクト終了かどうか
	/// </summary>
	//=========================================================================
	public bool isEnd
	{
		get { return m_state == State.End; }
	}
	
	//===========================================================================
	/// <summary>
	/// 入力された名前
	/// </summary>
	//===========================================================================
	public string charaName
	{
		get { return m_name; }
	}

	void OnDestroy()
	{
		if(m_keyboard != null)
		{
			// Closes a keyboard that is still open if this object goes away mid-entry.
			m_keyboard.active = false;
		}
	}

	//=========================================================================
	/// <summary>
	/// エントリー開始
	/// </summary>
	//=========================================================================
	public void StartSelect( CharaMakeScene _parent )
	{
		// The parent argument is not stored. Only the state changes, and the next Update opens the
		// keyboard.
		m_state		= State.Start;
		DebugUtil.LogIxravio("NameEntry Start");
	}
	
	//=========================================================================
	/// <summary>
	/// エントリー終了
	/// </summary>
	//=========================================================================
	public void EndSelect()
	{
		DebugUtil.LogIxravio("NameEntry End");
	}
	
	//=========================================================================
	/// <summary>
	/// 生成時のタイミング
	/// </summary>
	//=========================================================================
	void Awake()
	{
	}
	
	//=========================================================================
	/// <summary>
	/// 最初に更新処理するときの一度だけ呼び出し
	/// </summary>
	//=========================================================================
	void Start()
	{
		m_name = string.Empty;
	}
	
	//=========================================================================
	/// <summary>
	/// ボタン押された
	/// </summary>
	/// <param name="_button"></param>
	//=========================================================================
	void OnOkButtonPush(MenuDragButton _button)
	{
	}

	//=========================================================================
	/// <summary>
	/// 更新
	/// </summary>
	//=========================================================================
	void Update()
	{
		switch (m_state)
		{
		case State.Init:
			break;
		case State.Start:
			UpdateStart();
			break;
		case State.Main:
			UpdateMain();
			break;
		case State.ErrorCheck:
			UpdateErrorCheck();
			break;
		case State.NameError:
			UpdateNameError();
			break;
		case State.End:
			UpdateEnd();
			break;
		}
	}

	//=========================================================================
	/// <summary>
	/// エントリー始め
	/// </summary>
	//=========================================================================
	private void UpdateStart()
	{
		// The state moves to Main before the keyboard opens, so this runs only once per pass
		// through Start.
		m_state = State.Main;

		bool autocorrect = false;
		bool multiline = false;
		bool secure = false;
		bool alert = false;
		// The prompt is CHARA_MAKE string 11. The flags turn off autocorrect, multiline input,
		// secure input and alert style.
		string text = TextResourceManager.instance.GetString(TextResourceManager.TextGroup.CHARA_MAKE, 11);
		m_keyboard = TouchScreenKeyboard.Open(m_name, TouchScreenKeyboardType.Default, autocorrect, multiline, secure, alert, text);
	}

	//=========================================================================
	/// <summary>
	/// エントリー本処理
	/// </summary>
	//=========================================================================
	private void UpdateMain()
	{
		// Copied every frame and once more when the keyboard goes inactive, so the final text is
		// what gets checked.
		m_name = m_keyboard.text;
		// キーボードが消えた（消したかも）
		if(!m_keyboard.active)
		{
			m_state = State.ErrorCheck;
			m_name = m_keyboard.text;
		}
	}

	private void UpdateErrorCheck()
	{
		// Trimming removes leading and trailing whitespace. An all-space entry becomes empty and
		// fails as ErrorSpace, and "  Al  " is checked and kept as "Al".
		m_name = m_name.Trim();
		NameCheckResult result = NameCheck (m_name);
		switch (result) 
		{
		// All three errors share one block. It creates the window, picks the CHARA_MAKE message id
		// (8, 9 or 12) for the error, and waits in NameError.
		case NameCheckResult.ErrorSpace:
			/// スペース
		case NameCheckResult.ErrorLong: 
			/// 文字長
		case NameCheckResult.ErrorNGWord:/// 禁止語
		{
			/// エラー メッセージ表示
			GameObject messageBoxObj = Instantiate(m_messageBoxPrefab) as GameObject;
			m_messageBox = messageBoxObj.GetComponent<MessageWindow>();
			string message = string.Empty;
			
			switch( result )
			{
			case NameCheckResult.ErrorSpace:	
				message = TextResourceManager.instance.GetString(TextResourceManager.TextGroup.CHARA_MAKE, 8);
				break;
			case NameCheckResult.ErrorLong:	
				message = TextResourceManager.instance.GetString(TextResourceManager.TextGroup.CHARA_MAKE, 9);
				break;
			case NameCheckResult.ErrorNGWord:	
				message = TextResourceManager.instance.GetString(TextResourceManager.TextGroup.CHARA_MAKE, 12);
				break;
			}

			UnityUtil.SetLayerRelativeGameObject( m_messageBox.gameObject, FRONT_LAYER );
			m_messageBox.StartWindow(message, MessageWindow.MessageLevel.Error, MessageWindow.MessageType.Ok);
			m_state = State.NameError;
			break;
		}
		case NameCheckResult.Success:
			// m_name now holds the trimmed name that charaName returns.
			m_state = State.End;
			DebugUtil.LogIxravio ("NameEntry End");
			break;
		default:
			m_state = State.Start;
			break;
		}
	}

	//=========================================================================
	//=========================================================================
	private void UpdateNameError()
	{
		// Stays in NameError until the window reports isEnd, then destroys it and returns to Start
		// to reopen the keyboard.
		if(!m_messageBox.isEnd)
		{
			return;
		}

		m_state = State.Start;
		Destroy( m_messageBox.gameObject );
	}

	/// 名前チェック
	//=========================================================================
	NameCheckResult NameCheck (string _text)
	{
		if (_text.Length <= 0)
		{
			return NameCheckResult.ErrorSpace;// 空白
		}
		// An over-long name that also matches the NG pattern reports ErrorNGWord, because this
		// check runs before the length check.
		if(RegularCheck.NGNAME_is_match(_text))
		{
			DebugUtil.Log(_text + " はNGワード含んでます");
			return NameCheckResult.ErrorNGWord;
		}
		DebugUtil.LogIxravio("NGワードではないのでOK");
		int length = _text.Length;
		if (length > MAX_LENGTH) 
		{
			return NameCheckResult.ErrorLong; /// 長すぎ
		}
		return NameCheckResult.Success;
	}

[System.Diagnostics.Conditional("DISABLE_IPHONE_KEYBOARD")]
	void OnGUI()
	{
	}

	void UpdateEnd()
	{
	}
}
