/*
 * An NGUI-based message box with the same enums and public calls as MessageWindow. StartWindow
 * sets the label text, deactivates the button objects the message type does not use, plays a sound
 * and starts fading in. Update runs the same FadeIn, Main, FadeOut and End sequence on a timer.
 * OnOk and OnCancel take a sender GameObject, record the first answer and jump straight to End,
 * skipping the fade-out.
 */
using UnityEngine;

/*!
 * @brief メッセージウィンドウ表示クラス
 */
public sealed class MessageWindowNGUI : MonoBehaviour
{
	const float FONT_Y = 74f;
	const float FADE_TIME = 0.15f;
	const float BLACK_WINDOW_ALPHA = 0.5f;
	
	//! @brief 警告レベル
	public enum MessageLevel
	{
		Invalid,
		
		Silent,
		Normal,
		Warning,
		Emergency,
		Error,
	}

	//! @brief メッセージタイプ
	public enum MessageType
	{
		Invalid,
		
		OkCancel,
		Ok,
		OutControl,
	}
	
	//! @brief 返事タイプ
	public enum Result
	{
		Invalid,
		
		Ok,
		Cancel,
		Request,
	}
	
	//! @brief 状態
	enum State
	{
		Init,
		
		FadeIn,
		Main,
		FadeOut,
		
		End,
	}
	
	//! @brief 表示色
    public enum TextColorType
    {
        White,
        Red,
        Green,
    }

	//! @brief NGUIラベル
	public UILabel m_label;
	//! @brief OKボタンオブジェクト（通常時）
	public GameObject m_normalButtonOk = null;
	//! @brief Cancelボタンオブジェクト（通常時）
	public GameObject m_normalButtonCancel = null;
	//! @brief OKボタンオブジェクト（OkOnly時）
	public GameObject m_okOnlyButtonOk;
    // @breif ヒント説明スプライトステップ分
    public UISprite[] m_spriteTipsStep;
	
	// 状態
	State m_state;
	
	// タイプ
	MessageType m_type;
	
	// 演出用
	float m_timer;
	
	// 結果
	Result m_result;
	
	bool m_endRequest = false;

	//! @brief 表示開始
	public void StartWindow( string _message, MessageLevel _level, MessageType _type )
	{
		// ウィンドウ状態を
		m_state = State.FadeIn;
		
        // 番号取得
		m_type  = _type;

		// テキスト
		m_label.text = _message;

		// OkCancel keeps the two normal buttons and hides the OK-only one. Ok hides the normal
		// pair, leaving the OK-only button. OutControl hides all three without null checks, so
		// those fields must be assigned.
		switch( _type )
		{
    		case MessageType.OkCancel:{
				// OKのみのウィンドウを消す
				m_okOnlyButtonOk.SetActiveRecursively( false );
		    }break;
		
		    case MessageType.Ok:{
                if( m_normalButtonCancel != null ) m_normalButtonCancel.SetActiveRecursively( false );
                if( m_normalButtonOk != null ) m_normalButtonOk.SetActiveRecursively( false );
		    }break;
		
		    case MessageType.OutControl:{
                // ボタン非表示
                m_normalButtonOk.SetActiveRecursively( false );
                m_normalButtonCancel.SetActiveRecursively( false );
				m_okOnlyButtonOk.SetActiveRecursively( false );
		    }break;
		}

        // サウンド
		switch( _level )
		{
    		// Every level except Silent and Invalid plays the same attention sound.
    		case MessageLevel.Normal:
	    	{
			    SoundManager.instance.Play( SoundID.SE_SYSTEM_ATTENTION );
		    }break;
		
		    case MessageLevel.Warning:
		    {
			    SoundManager.instance.Play( SoundID.SE_SYSTEM_ATTENTION );
		    }break;
		
		    case MessageLevel.Emergency:
		    {
			    SoundManager.instance.Play( SoundID.SE_SYSTEM_ATTENTION );
		    }break;
		
		    case MessageLevel.Error:
		    {
			    SoundManager.instance.Play( SoundID.SE_SYSTEM_ATTENTION );
		    }break;
		}
	}

	//! @brief 終了
	public void EndWindow()
	{
		// 外に閉じなければならない種類のメッセージの場合の終了リクエスト
		m_endRequest = true;
	}
	
    //! @brief 通常時は白紛失以外表示しない、欠損対応データ出力時は表示
    public int tipStep
    {
        set
        {
            // Steps are one-based: a value of 2 shows element 1 and hides the rest, while 0 or any
            // value above the array length hides them all.
            if( m_spriteTipsStep == null ) return;
            if( m_spriteTipsStep.Length <= 0 ) return;

            // プラス１されています
            var _step = value - 1;

            for( int i = 0; i < m_spriteTipsStep.Length; ++i )
            {
                var _createStepActive = i == _step;
                m_spriteTipsStep[i].gameObject.active = _createStepActive;
            }
        }
    }
	
	//! @brief Z位置
	public float dispZ
	{
        set
        {
        }
	}
	
	//! @brief テキスト色
	public TextColorType textColor
	{
        set
        {
        }
	}
	
    //! @brief 終了フラグ
	public bool isEnd
	{
		get { return m_state == State.End; }
	}
	
	//! @brief 結果値
	public Result result
	{
		get { return m_result; }
	}

	//! @brief 起動時処理
	void Awake()
	{
        // ボタン無効化
		SetButtonEnable( false );
	}
	
	//! @brief 開始時処理
	void Start()
	{
        // 全透明
		SetAllAlpha( 0.0f );
	}
	
    // 透明度セット
	void SetAllAlpha( float _t )
	{
	}
	
	//! @brief ボタン有効化
	void SetButtonEnable( bool _enable )
	{
	}

	//! @brief 更新
	void Update()
	{
		// Init has no case, so nothing runs before StartWindow.
		switch( m_state )
		{
		case State.FadeIn:
			UpdateFadeIn();
			break;
		case State.Main:
			UpdateMain();
			break;
		case State.FadeOut:
			UpdateFadeOut();
			break;
		case State.End:
			// 何もしない
			break;
		}
	}

    //! @brief フェードイン演出
	void UpdateFadeIn()
	{
		m_timer += Time.deltaTime;
		
		// Timing matches MessageWindow: with FADE_TIME at 0.15, the window reaches Main once the
		// timer passes 0.15 seconds.
		float d = m_timer / FADE_TIME;

        // フェード完了で
		if( d > 1.0f )
		{
			d = 1.0f;
			m_state = State.Main;

			SetButtonEnable( true );
		}
		
		SetAllAlpha( d );
	}
	
	//! @brief 通常更新
	void UpdateMain()
	{
        // 外に閉じなければならない種類のメッセージの場合
		if( m_type == MessageType.OutControl && m_endRequest == true )
		{
			// Only OutControl windows react to EndWindow.
			m_result = Result.Request;
		}
		
        // 返答があるなら
		if( m_result != Result.Invalid )
		{
            // フェードアウトに
			m_state = State.FadeOut;
			// Restarting the timer makes the fade-out take a full FADE_TIME.
			m_timer = 0.0f;
		}
	}

    //! @brief フェードアウト処理
	void UpdateFadeOut()
	{
		m_timer += Time.deltaTime;
		
		float d = m_timer / FADE_TIME;
		
		if( d >= 1.0f )
		{
			d = 1.0f;
			// End makes isEnd true, and after that Update does nothing more.
			m_state = State.End;
		}
		
        // 逆フェード
		d = 1.0f - d;
		
		SetAllAlpha( d );
	}

	//! @brief OK
	void OnOk( GameObject _sender )
	{
        // 返答を記録
		if( m_result == Result.Invalid )
		{
			// Setting End here makes isEnd true at once with no fade-out, and the result check
			// makes a second call do nothing.
			m_result = Result.Ok;
			m_state = State.End;
			
			// 呼ぶ側で二重に登録されている為、ここでローカルにOFFしておく
			UnityUtil.SetActiveRelativeGameObject( gameObject, false );
		}
	}
    //! @brief Cancel
	void OnCancel( GameObject _sender )
	{
        // 返答を記憶
		if( m_result == Result.Invalid )
		{
			// Same as OnOk, but records Cancel instead.
			m_result = Result.Cancel;
			m_state = State.End;

			// 呼ぶ側で二重に登録されている為、ここでローカルにOFFしておく
			UnityUtil.SetActiveRelativeGameObject( gameObject, false );
		}
	}
};
