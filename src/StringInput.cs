using UnityEngine;

/*!
 * @brief 文字列入力クラス
 */
public sealed class StringInput : MonoBehaviour
{
	//! @brief 状態
	enum State
	{
		Init,
		
		Main,
		
		End,
	}
	
	//! @brief 結果
	string m_result;
	
	//! @brief 状態
	State m_state;

    // 日本語入力
    TouchScreenKeyboard m_keyboard;

    //! @brief 外部表示用文字列
    string m_keyboardText;

	//! @brief 終了判定
	public bool isEnd
	{ get{ return m_state == State.End; } }

	//! @brief 文字列
	public string result
	{ get{ return m_result; } }

	//! @brief 文字列を指定長に削り、取得する
    public string result_Substr( int length )
    {
        // バイト超えてたら
        if( m_result.Length > length )
        {
            // Trims by UTF-16 char count, not bytes, and stores the trimmed value. m_result is
            // null until the keyboard closes, which throws here, as does a negative length.
            m_result = m_result.Substring( 0, length );
        }
        return m_result;
    }
	
	//! @brief キーボード表示用文字列入力
	public void SetKeyboardString( string _input )
    {
        // Takes effect only if called before the first Update, because the keyboard opens with
        // this text on that frame.
        m_keyboardText = _input;
    }

    //! @helper
    void Awake()
    {
        // Avoids passing null as the keyboard's initial text.
        m_keyboardText = string.Empty;
    }

	//! @brief 起動時処理
	void Start()
	{
	}

	//! @brief 更新
	void Update()
	{
		switch( m_state )
		{
		case State.Init:
			// The keyboard opens from Update rather than Start, so text set right after creation
			// still applies.
			UpdateInit();
			break;
		case State.Main:
			// result stays null until the keyboard is no longer active; then the text is copied
			// and the state becomes End.
			UpdateMain();
			break;
		case State.End:
			UpdateEnd();
			break;
		}
	}

    //! @brief 削除時処理
    void OnDestroy()
    {
        // キーボードを消しておく
        if( m_keyboard != null )
        {
            // Closes a keyboard still open when this object is destroyed.
            m_keyboard.active = false;
        }
    }

    //! @brief 初期化
    void UpdateInit()
    {
        // The state moves on first, so Open is called only once.
        m_state = State.Main;

        // キーボードオープン
        string initText = string.Empty;
        bool multiline  = false;
        bool secure     = false;
        bool alert      = false;
        bool autocapital= false;
        m_keyboard = TouchScreenKeyboard.Open( m_keyboardText, TouchScreenKeyboardType.Default, multiline, secure, alert, autocapital, initText );
    }

    //! @brief 更新
    void UpdateMain()
    {
        // キーボードが閉じられたら
        if( m_keyboard.active == false )
        {
            // 結果値を受け取る
		    m_result = m_keyboard.text;

            // セットアップ終了
		    m_state = State.End;
        }
    }

    //! @brief 完了時
	void UpdateEnd()
	{
	}
};
