/*
 * Shows a modal message box and reports the user's answer. Awake looks up the text, buttons and
 * sprite managers by child name, wires OK and Cancel, and starts with the text hidden and the
 * buttons disabled. StartWindow fills in the text, lays out the buttons for the message type,
 * plays a sound and begins fading in. Update then steps through FadeIn, Main, FadeOut and End, and
 * Main is left only once a result arrives from a button push or, for OutControl windows, from
 * EndWindow. Callers poll isEnd and then read result.
 */
using UnityEngine;

/*!
 * @brief メッセージウィンドウ表示クラス
 */
public sealed class MessageWindow : MonoBehaviour
{
	/// <summary>
	/// FONT_Y is the text's local Y, set in Start. FADE_TIME is the length of each fade in seconds,
	/// and the black backdrop always uses alpha 0.5.
	/// </summary>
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
		/// <summary>
		/// Invalid means no answer yet, and the push handlers only record an answer while the
		/// result is still Invalid.
		/// </summary>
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
	
	//! @brief okonlyの時のボタン位置調整
	public Vector2 m_spritePosOk_OkOnly;
	
    //! @brief マテリアルフォント
	public Material m_materialFontColorRed;
	//! @brief マテリアルフォント
	public Material m_materialFontColorGreen;
	//! @brief マテリアルフォント
	public Material m_materialFontColorWhite;

	//! @brief メッセージフォントテキスト
	TextMesh		m_fontMessage;

    // 文字色
	Color	m_fontColor;

    // スプライトマネージャ
	SpriteManager	m_spriteManager;
	//! @brief ブラックスプレートマネージャ
	SpriteManager	m_spriteManagerBlack;
    // 黒スプライト
	SpriteObject	m_spriteBalck;

	//! @brief OKボタン
	MenuDragButton	m_buttonOK;
	//! @brief Cancelボタン
	MenuDragButton	m_buttonCancel;
	//! @brief 全スプライト
	FlexArray< SpriteObject > m_allSprite;
	
	// 状態
	State m_state;
	
	// タイプ
	MessageType m_type;
	
	// 演出用
	float m_timer;
	
	// 結果
	Result m_result;
	
	/// <summary>
	/// Only read for OutControl windows, which have no buttons to close them.
	/// </summary>
	bool m_endRequest = false;

	//! @brief 表示開始
	public void StartWindow( string _message, MessageLevel _level, MessageType _type )
	{
        // メッセージを反映
		m_fontMessage.text = _message;

        // ウィンドウ状態を
		m_state = State.FadeIn;
		
        // 番号取得
		m_type  = _type;

		// OkCancel keeps the default layout. Ok moves the OK sprite to m_spritePosOk_OkOnly and
		// hides Cancel. OutControl hides both buttons, so only EndWindow can end the window.
		switch( _type )
		{
    		case MessageType.OkCancel:{
		    }break;
		
		    case MessageType.Ok:{
			    // OK のみの時にボタン表示位置を移動する
			    Vector3 pos = m_buttonOK.sprite.position;
			    pos.x = m_spritePosOk_OkOnly.x;
			    pos.y = m_spritePosOk_OkOnly.y;
			    m_buttonOK.sprite.position = pos;
			
			    // キャンセルボタン非表示
			    m_buttonCancel.visible = false;
		    }break;
		
		    case MessageType.OutControl:{
                // ボタン非表示
			    m_buttonOK.visible     = false;
			    m_buttonCancel.visible = false;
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
	
	//! @brief Z位置
	public float dispZ
	{
        set
        {
            // Window, text and backdrop keep a fixed Z spacing: a value of 10 puts the text at 9,
            // the window at 10 and the backdrop at 10.5.
            Vector3 windowPos   = m_spriteManager.attachTransform.position;
            Vector3 mesPos      = m_fontMessage.transform.position;
		    Vector3 blackPos    = m_spriteManagerBlack.attachTransform.position;

            // ブラックだけプラス0.5f
		    blackPos.z      = value + 0.5f;

		    m_spriteManager.attachTransform.position	= new Vector3( windowPos.x, windowPos.y, value );
		    m_fontMessage.transform.position			= new Vector3( mesPos.x, mesPos.y, value -1 );
		    m_spriteManagerBlack.attachTransform.position	= blackPos;
        }
	}
	
	//! @brief テキスト色
	public TextColorType textColor
	{
        set
        {
			// The current alpha is kept across the colour change, so a fade in progress is not
			// reset: red set at alpha 0.4 stays at 0.4.
			float alpha;
			alpha = m_fontColor.a;
			
            switch( value )
			{
            case TextColorType.White: m_fontColor = Color.white; break;
            case TextColorType.Red:   m_fontColor = Color.red; break;
            case TextColorType.Green: m_fontColor = Color.green; break;
			}

			m_fontColor.a = alpha;
			m_fontMessage.renderer.material.color = m_fontColor;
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
        // スプライト配列生成
		m_allSprite = new FlexArray<SpriteObject>();

        // フォント取得
		m_fontMessage = transform.FindChild( "CharaMakeFont" ).gameObject.GetComponent< TextMesh >();

        // ボタン取得
		m_buttonOK     = transform.FindChild( "ButtonOK" ).gameObject.GetComponent< MenuDragButton >();
		m_buttonCancel = transform.FindChild( "ButtonCancel" ).gameObject.GetComponent< MenuDragButton >();

        // スプライトマネージャ
		m_spriteManager = transform.FindChild( "TextureWindow" ).gameObject.GetComponent< SpriteManager >();
        // Every child looked up here must exist under its name, or the following GetComponent
        // calls fail.
        m_spriteManagerBlack = transform.FindChild( "TextureBlack" ).GetComponent< SpriteManager >();

        // スプライト
		m_spriteBalck   = transform.FindChild( "SpriteBlack" ).GetComponent<SpriteObject>();

        // スプライト更新
		m_allSprite.PushBack( m_buttonOK.sprite );
		// Only these three sprites follow the fade alpha; SetAllAlpha sets the text and the black
		// sprite separately.
		m_allSprite.PushBack( m_buttonCancel.sprite );
		m_allSprite.PushBack( transform.FindChild( "SpriteBase" ).GetComponent< SpriteObject >() );

        // ボタンアクションを登録
		m_buttonOK.onPush     += OnPushOK;
		m_buttonCancel.onPush += OnPushCancel;
		
        // フォントは利用しないので消しておく
		m_fontMessage.renderer.enabled = false;

		// 色を白に
		textColor = TextColorType.White;
				
		// あらかじめ取って置く
		m_fontColor = Color.white;
		
        // ボタン無効化
		SetButtonEnable( false );
	}
	
	//! @brief 開始時処理
	void Start()
	{
        // 本文テキスト位置を与える
		m_fontMessage.transform.localPosition = new Vector3( m_fontMessage.transform.localPosition.x, FONT_Y, m_fontMessage.transform.localPosition.z );
		
        // 全透明
		SetAllAlpha( 0.0f );
	}
	
    // 透明度セット
	void SetAllAlpha( float _t )
	{
		// Window sprites are tinted white at alpha _t and the text keeps its colour at alpha _t.
		// The backdrop is held at 0.5 on every call, so it never fades and is only hidden at the
		// end of fade-out.
		Color defaultColor = new Color( 1.0f, 1.0f, 1.0f, _t );

		foreach( SpriteObject sprite in m_allSprite )
		{
			sprite.color = defaultColor;
		}
		
        // テキストと黒は別計算
		m_fontColor.a = _t;
		m_fontMessage.renderer.material.color = m_fontColor;
		m_spriteBalck.color = new Color( 0.0f, 0.0f, 0.0f, BLACK_WINDOW_ALPHA );
	}
	
	//! @brief ボタン有効化
	void SetButtonEnable( bool _enable )
	{
		m_buttonOK.isActive     = _enable;
		m_buttonCancel.isActive = _enable;
	}

	//! @brief 更新
	void Update()
	{
		// The Init state has no case, so nothing runs until StartWindow switches to FadeIn.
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
		// m_timer starts at zero from its default. At 60 frames per second each step adds about
		// 0.0167, so d passes 1 after roughly ten frames.
		m_timer += Time.deltaTime;
		
		float d = m_timer / FADE_TIME;
		
		m_fontMessage.renderer.enabled = true;
		
        // フェード完了で
		if( d > 1.0f )
		{
			d = 1.0f;
			m_state = State.Main;

			SetButtonEnable( true );
			m_fontMessage.renderer.enabled = true;
		}
		
		SetAllAlpha( d );
	}
	
	//! @brief 通常更新
	void UpdateMain()
	{
        // 外に閉じなければならない種類のメッセージの場合
		if( m_type == MessageType.OutControl && m_endRequest == true )
		{
			m_result = Result.Request;
		}
		
        // 返答があるなら
		if( m_result != Result.Invalid )
		{
            // フェードアウトに
			m_state = State.FadeOut;
			// Reset because fade-in left the timer above FADE_TIME.
			m_timer = 0.0f;
		}
	}

    //! @brief フェードアウト処理
	void UpdateFadeOut()
	{
		m_timer += Time.deltaTime;
		
		float d = m_timer / FADE_TIME;
		
		// At the end, the backdrop, which never faded, is hidden.
		if( d >= 1.0f )
		{
			d = 1.0f;
			m_state = State.End;
			m_spriteBalck.visible = false;
		}
		
        // 逆フェード
		d = 1.0f - d;
		
		// Alpha runs back down: at a timer of 0.075, d is 0.5, so alpha is 0.5.
		SetAllAlpha( d );
	}

	//! @brief OK
	void OnPushOK( MenuDragButton _button )
	{
        // 返答を記録
		if( m_result == Result.Invalid )
		{
			// The first answer wins, so later pushes, and pushes after an EndWindow request, leave
			// it unchanged.
			m_result = Result.Ok;
		}
	}
    //! @brief Cancel
	void OnPushCancel( MenuDragButton _button )
	{
        // 返答を記憶
		if( m_result == Result.Invalid )
		{
			m_result = Result.Cancel;
		}
	}
};
