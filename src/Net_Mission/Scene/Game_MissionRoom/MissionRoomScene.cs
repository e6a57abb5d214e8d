/*
 * Drives the mission waiting-room screen as a state machine that runs once per frame. Each Update
 * first refreshes the four member slots from OnlineBehaviour, then runs the handler for m_state,
 * then clears every button flag, so a press is seen only by the state that is active on that
 * frame. Session progress comes from the MissionWaitSessionComm singleton through needCountDown,
 * needStartMission and needLeaveRoom, and these can move the screen on without any local input.
 * Every exit goes through ChangeNextScene into Fade. UpdateFade then waits out m_timer, asks
 * SceneManager for the next scene and parks the screen in End.
 */
using UnityEngine;

/// <summary>
/// このゲーム画面のメインクラス
/// </summary>
public sealed class MissionRoomScene : MonoBehaviour
{
	//====================================================================================
	//定数
	//====================================================================================
	const float MESSAGE_DISP_Z = 8f;		//メッセージウィンドウの表示するZ座標

	//====================================================================================
	//定数
	//====================================================================================
	private enum NextScene
	{
		/// <summary>
		/// Chosen once by ChangeNextScene and read by UpdateFade. Mission and Back also shut down
		/// the wait session, while the three settings targets leave it running and push their
		/// scene.
		/// </summary>
		Invalid = 0,			//無効値
		Mission,				//ミッションへ進む
		Back,					//前のシーンに戻る
		SettingWeapon,	//武器のセッティング
		SettingItem,		//アイテムのセッティング
		SettingArmor,		//防具のセッティング
	}

	/// <summary>
	/// Init waits for a start, escape, leave or settings request. CountDown and
	/// CountDownEscapeConfirm run while a countdown is active, WaitOtherPlayer follows the final
	/// start, and Escape retries leaving. Fade and End come after ChangeNextScene.
	/// </summary>
	enum State
	{
		Init,								//初期状態
		CountDown,					//カウントダウン中
		CountDownEscapeConfirm,	//カウントダウン中にキャンセルさせるかの確認
		WaitOtherPlayer,			//他のプレイヤーを待つ
		Escape,						//脱出シーン
		MissionStart,				//ミッション開始状態
		Fade,							//フェードアウト中
		End,
	}

	/// <summary>
	/// Picks which of the three start-button sprites SetButtonSprite shows; Invalid hides all
	/// three.
	/// </summary>
	private enum ButtonSprite
	{
		WaitGo = 0,	//プレイヤーを待つ
		Ok,			//OK
		Ready,		//今から出発するという意味
		Invalid,		//無効
	}

	//====================================================================================
	//public変数
	//====================================================================================
	public MessageWindow m_messageWindowPrefab;	//メッセージウィンドウのプレハブ
	/// <summary>
	/// SetSettingButtonVisible toggles all entries together and does not skip nulls, so every entry
	/// must be set.
	/// </summary>
	public GameObject[] m_settingButton;				//設定シーンに切り替えるボタン
	public GameObject[] m_startButton;					//スタートボタン

	//====================================================================================
	//private変数
	//====================================================================================
	MessageWindow m_messageWindow;			//メッセージウィンドウを表示する変数
	/// <summary>
	/// Fetched in Awake and read every Update for member names and ready flags.
	/// </summary>
	OnlineBehaviour m_onlineBehaviour;
	/// <summary>
	/// The OnPush handlers set these six flags, and the end of each Update clears them.
	/// </summary>
	bool m_pushEscapeButton;		//退室ボタンを押したかどうか
	bool m_pushFirstStartButton;	//第一スタートボタンを押したかどうか
	bool m_pushFinalStartButton;	//最終スタートボタンを押したかどうか
	bool m_pushSettingWeapon;		//設定シーンにボタンを押したかどうか(武器)
	bool m_pushSettingItem;			//設定シーンにボタンを押したかどうか(アイテム)
	bool m_pushSettingArmor;		//設定シーンにボタンを押したかどうか(防具)

	//テキスト
	public UILabel[] m_charaName;

	//状態
	State m_state = State.Init;
	NextScene m_nextScene = NextScene.Invalid;

	//スプライトリスト
	public UISprite[] m_spriteEmpty;
	public UISprite[] m_spriteStatus;
	public UISprite m_buttonSpriteWaitGo;
	public UISprite m_buttonSpriteOk;
	public UISprite m_buttonSpriteReady;
	public UISprite m_spriteStart;
	public UISprite m_spriteCancel;
	public UISprite m_spriteRoomNo_1;
	public UISprite m_spriteRoomNo_10;
	public UISprite m_spriteButtonWaitCountOk;
	public UISprite m_spriteButtonWaitCountAfter;

	/// <summary>
	/// Set to 0.5 seconds in Start and counted down only in Fade, so it is the delay before the
	/// next scene is requested.
	/// </summary>
	float m_timer;	//タイマー
	
	//====================================================================================
	// プロパティ
	//====================================================================================
	/// <summary>
	/// ボタン用のスプライトの設定
	/// </summary>
	/// <param name="_type"></param>
	private void SetButtonSprite( ButtonSprite _type )
	{
		// Shows exactly one sprite for WaitGo, Ok and Ready. SetVisible skips null sprites.
		switch( _type )
		{
		case ButtonSprite.WaitGo:
			SetVisible( m_buttonSpriteWaitGo, true );
			SetVisible( m_buttonSpriteOk, false );
			SetVisible( m_buttonSpriteReady, false );
			break;
		case ButtonSprite.Ok:
			SetVisible( m_buttonSpriteWaitGo, false );
			SetVisible( m_buttonSpriteOk, true );
			SetVisible( m_buttonSpriteReady, false );
			break;
		case ButtonSprite.Ready:
			SetVisible( m_buttonSpriteWaitGo, false );
			SetVisible( m_buttonSpriteOk, false );
			SetVisible( m_buttonSpriteReady, true );
			break;
		case ButtonSprite.Invalid:
			SetVisible( m_buttonSpriteWaitGo, false );
			SetVisible( m_buttonSpriteOk, false );
			SetVisible( m_buttonSpriteReady, false );
			break;
		}
	}

	private void SetVisible( UISprite _sprite, bool _visible )
	{
		if( _sprite != null )
		{
			// The legacy active flag changes only this object, not its children.
			_sprite.gameObject.active = _visible;
		}
	}

#region MonoBehaviour
	//====================================================================================
	// MonoBehaviour
	//====================================================================================
	/// <summary>
	/// 起こされたときの処理
	/// </summary>
	void Awake()
	{
		//セッションオブジェクトを取得
		m_onlineBehaviour = OnlineBehaviour.Instance();
	}

	/// <summary>
	/// 初期化
	/// </summary>
	void Start()
	{
		Fade.instance.BlackIn( 0.5f, 0f );

		LoadingDisp.needDispRequest = false;

		// This is the only place m_timer is set, so the wait in UpdateFade is 0.5 seconds counted
		// from entering Fade.
		m_timer = 0.5f;

		// The start button starts in its waiting look until a countdown switches it to Ready.
		SetButtonSprite( ButtonSprite.WaitGo );
	}


	//====================================================================================
	//以下、関数
	//====================================================================================
	/// <summary>
	/// 更新
	/// </summary>
	void Update()
	{
		//メンバー表示
		for( int n = 0; n < 4; ++n )
		{
			// Slots use descending ids: n = 0 reads member 255 and n = 3 reads member 252.
			byte user_id = (byte)((byte)255- n);
			byte[] member = m_onlineBehaviour.getMember( user_id );
			// A null entry means the slot has no member: the name is cleared and the empty marker
			// is shown in place of the status icon.
			if( member == null )
			{
				m_charaName[ n ].text = string.Empty;
				SetVisible( m_spriteEmpty[ n ], true );
				SetVisible( m_spriteStatus[ n ], false );
			}
			else
			{
				SetVisible( m_spriteEmpty[ n ], false );
				SetVisible( m_spriteStatus[ n ], true );

				// The member's button flag switches the status icon between the ok and stay
				// sprites.
				if( m_onlineBehaviour.getMember_button( user_id ) == true )
				{
					m_spriteStatus[ n ].spriteName = "member_status_ok";
				}
				else
				{
					m_spriteStatus[ n ].spriteName = "member_status_stay";
				}

				//キャラの名前を取得
				string name = System.Text.Encoding.GetEncoding( "UTF-16" ).GetString( member );
				// The displayed name is the member bytes decoded as UTF-16.
				m_charaName[ n ].text = name;
			}
		}

		switch( m_state )
		{
		case State.Init:
			UpdateInit();
			break;
		case State.CountDown:
			UpdateCountDown();
			break;
		case State.CountDownEscapeConfirm:
			UpdateCountDownEscapeConfirm();
			break;
		case State.WaitOtherPlayer:
			UpdateWaitOtherPlayer();
			break;
		case State.Escape:
			UpdateEscape();
			break;
		case State.MissionStart:
			UpdateMissionStart();
			break;
		case State.Fade:
			UpdateFade();
			break;
		case State.End:
			UpdateEnd();
			break;
		}

		//ボタンを押していないことにする
		m_pushEscapeButton = false;
		// Clearing after the dispatch means a press counts only on the frame it arrives. A press
		// during Fade or End is dropped.
		m_pushFirstStartButton = false;
		m_pushFinalStartButton = false;
		m_pushSettingWeapon = false;
		m_pushSettingItem = false;
		m_pushSettingArmor = false;
	}


	private void SetSettingButtonVisible( bool _visible )
	{
		if( m_settingButton != null )
		{
			foreach( GameObject button in m_settingButton )
			{
				// SetActiveRecursively toggles each button together with all of its children.
				button.SetActiveRecursively( _visible );
			}
		}
	}

	private void SetStartButtonVisible( bool _visible )
	{
		if( m_startButton != null )
		{
			foreach( GameObject button in m_startButton )
			{
				if( button != null )
				{
					button.active = _visible;
				}
			}
		}
		// Hiding the start buttons also hides all three button sprites. Showing them restores no
		// sprite, so callers set one afterwards.
		if( _visible == false )
		{
			SetButtonSprite( ButtonSprite.Invalid );
		}
	}

	//====================================================================================
	//以下、状態遷移処理
	//====================================================================================
	/// <summary>
	/// 初期化状態
	/// </summary>
	private void UpdateInit()
	{
		// Only the first matching check acts, in this order: a session start request, then a
		// countdown or local start, then escape, a leave request and the three settings buttons.
		if( MissionWaitSessionComm.instance.needStartMission == true )
		{
			m_state = State.MissionStart;
			SetStartButtonVisible( false );
			SetSettingButtonVisible( false );
			return;
		}
		else if( MissionWaitSessionComm.instance.needCountDown == true || m_pushFirstStartButton == true )
		{
			m_state = State.CountDown;
			SetButtonSprite( ButtonSprite.Ready );

			// Only a local press notifies the session and hides the start button. A countdown
			// begun by the session leaves the button visible.
			if( m_pushFirstStartButton == true )
			{
				//最初のスタートボタンを押したということにする
				MissionWaitSessionComm.instance.StartMissionWait();

				SetStartButtonVisible( false );
			}

			// The same press also set m_pushFinalStartButton. CountDown first runs on the next
			// Update, after the end-of-frame reset, so one press cannot also send the final start.
			m_pushFirstStartButton = false;
			return;
		}
		else if( m_pushEscapeButton == true )
		{
			m_state = State.Escape;
			return;
		}
		else if( LeaveCheck() == true )
		{
			return;
		}
		else if( m_pushSettingWeapon == true )
		{
			ChangeNextScene( NextScene.SettingWeapon );
			return;
		}
		else if( m_pushSettingItem == true )
		{
			ChangeNextScene( NextScene.SettingItem );
			return;
		}
		else if( m_pushSettingArmor == true )
		{
			ChangeNextScene( NextScene.SettingArmor );
			return;
		}
	}

	//退室させるかどうかをチェックする
	private bool LeaveCheck()
	{
		// LeaveWaitRoom is called once here and the screen heads back at once, whereas
		// UpdateEscape repeats the call every frame until it returns true.
		if( MissionWaitSessionComm.instance.needLeaveRoom == true )
		{
			MissionWaitSessionComm.instance.LeaveWaitRoom();
			ChangeNextScene( NextScene.Back );
			return true;
		}
		return false;
	}

	/// <summary>
	/// カウントダウン中
	/// </summary>
	private void UpdateCountDown()
	{
		//設定ボタンを無効にする
		SetSettingButtonVisible( false );

		// While the session reports a countdown, the start button is shown again every frame with
		// the Ready sprite. After a local first start it stays hidden until the session reports
		// one.
		if( MissionWaitSessionComm.instance.needCountDown == true )
		{		
			//スタートボタンを有効にする
			SetStartButtonVisible( true );
			SetButtonSprite( ButtonSprite.Ready );
		}

		if( MissionWaitSessionComm.instance.needStartMission == true )
		{
			m_state = State.MissionStart;
			SetStartButtonVisible( false );
			return;
		}
		else if( m_pushFinalStartButton == true )
		{
			//スタートボタンの画像を変える
			SetButtonSprite( ButtonSprite.Ok );
			// Ok is set after the Ready check above, and the state leaves CountDown at once, so
			// the Ok look carries into WaitOtherPlayer.
			m_pushFinalStartButton = false;
			MissionWaitSessionComm.instance.StartMissionFinal();
			m_state = State.WaitOtherPlayer;
			return;
		}
		else if( LeaveCheck() == true )
		{
			return;
		}
		else if( m_pushEscapeButton == true )
		{
			//メッセージウィンドウを出して、退室確認をする
			string text = TextResourceManager.instance.GetString( TextResourceManager.TextGroup.MENU, 44 );
			// The dialog created here is read and destroyed by UpdateCountDownEscapeConfirm.
			this.StartMessage( text, MessageWindow.MessageLevel.Normal, MessageWindow.MessageType.OkCancel );

			m_state = State.CountDownEscapeConfirm;
		}
	}

	private void UpdateCountDownEscapeConfirm()
	{
		// When the session reports a countdown, the dialog is dismissed unanswered and the
		// countdown resumes.
		if( MissionWaitSessionComm.instance.needCountDown == true )
		{
			//キャンセル確認をキャンセルする
			UnityEngine.GameObject.Destroy( m_messageWindow.gameObject );
			m_state = State.CountDown;
			return;
		}

		// The answer is read only after the window reports isEnd. Ok leads to Escape and Cancel
		// returns to CountDown.
		if( m_messageWindow.isEnd == false )
		{
			//最後まで表示しきっていなかったら、状態移行しない
			return;
		}
		MessageWindow.Result result = m_messageWindow.result;
		UnityEngine.GameObject.Destroy( m_messageWindow.gameObject );
		switch( result )
		{
		case MessageWindow.Result.Ok:
			m_state = State.Escape;
			break;
		case MessageWindow.Result.Cancel:
			m_state = State.CountDown;
			break;
		default:
			break;
		}
	}

	/// <summary>
	/// メッセージを開始させる
	/// </summary>
	/// <param name="_text"></param>
	private void StartMessage( string _text, MessageWindow.MessageLevel _level, MessageWindow.MessageType _type )
	{
		m_messageWindow = Instantiate( m_messageWindowPrefab ) as MessageWindow;
		m_messageWindow.StartWindow( _text, _level, _type );
		// dispZ is set after StartWindow and places the window at MESSAGE_DISP_Z.
		m_messageWindow.dispZ = MESSAGE_DISP_Z;
	}

	/// <summary>
	/// 他のプレイヤーを待つ
	/// </summary>
	private void UpdateWaitOtherPlayer()
	{
		// Local input does nothing here; only the session's start signal leaves this state.
		if( MissionWaitSessionComm.instance.needStartMission == true )
		{
			m_state = State.MissionStart;
			return;
		}
		else
		{
			return;
		}
	}

	private void UpdateEscape()
	{
		// LeaveWaitRoom is called again each frame until it returns true, so the screen stays in
		// Escape while leaving is pending.
		if( MissionWaitSessionComm.instance.LeaveWaitRoom() == true )
		{
			ChangeNextScene( NextScene.Back );
		}
	}


	/// <summary>
	/// ミッション開始状態
	/// </summary>
	private void UpdateMissionStart()
	{
		ChangeNextScene( NextScene.Mission );
	}

	/// <summary>
	/// フェードアウト中
	/// </summary>
	private void UpdateFade()
	{
		// Once the 0.5 seconds have run out, the session handling and the scene request happen a
		// single time before the state moves to End.
		m_timer -= Time.deltaTime;
		if( m_timer > 0f )
		{
			return;
		}

		// Mission and Back shut the wait session down before the scene change. The settings scenes
		// leave it running.
		switch( m_nextScene )
		{
		case NextScene.Mission:
		case NextScene.Back:
			MissionWaitSessionComm.ShutDown();
			break;
		}

		switch( m_nextScene )
		{
		case NextScene.Back:
			SceneManager.instance.PopScene();
			break;
		case NextScene.SettingWeapon:
			SceneManager.instance.PushRoomWeapon();
			break;
		case NextScene.SettingItem:
			SceneManager.instance.PushRoomItem();
			break;
		case NextScene.SettingArmor:
			SceneManager.instance.PushRoomArmor();
			break;
		case NextScene.Mission:
		{
			// The boss of MissionRoomComm.selectMission picks the mission scene. An unlisted boss
			// type logs a warning and falls back to the DomeGorilla mission.
			MissionList.MissionInfo info = MissionRoomComm.selectMission;
			SoundManager.instance.StopBGM();
			switch( info.bossType )
			{
			case GameConst.BossType.GORILLA:
				SceneManager.instance.MissionLoadingStart( SceneManager.MissionType.DomeGorilla );
				break;
			case GameConst.BossType.WORM:
				SceneManager.instance.MissionLoadingStart( SceneManager.MissionType.Desert );
				break;
			case GameConst.BossType.BEE:
				SceneManager.instance.MissionLoadingStart( SceneManager.MissionType.RuincityBee );
				break;
			case GameConst.BossType.TIGER:
				SceneManager.instance.MissionLoadingStart( SceneManager.MissionType.DomeTiger );
				break;
			case GameConst.BossType.EAGLE:
				SceneManager.instance.MissionLoadingStart( SceneManager.MissionType.Eagle );
				break;
			case GameConst.BossType.IGUANA:
				SceneManager.instance.MissionLoadingStart( SceneManager.MissionType.Iguana );
				break;
			case GameConst.BossType.DINOSAUR:
				SceneManager.instance.MissionLoadingStart( SceneManager.MissionType.Dinaour );
				break;
			default:
				DebugUtil.LogWarning( "未知のボスタイプ" + info.bossType );
				SceneManager.instance.MissionLoadingStart( SceneManager.MissionType.DomeGorilla );
				break;
			}
			break;
		}
		}
		m_state = State.End;
		return;
	}

	private void UpdateEnd()
	{
	}

	/// <summary>
	/// 次のシーンへ交代する
	/// </summary>
	/// <param name="_next"></param>
	private void ChangeNextScene( NextScene _next )
	{
		// Records the target and enters Fade. The loading display is requested in every case, but
		// the black fade-out runs only for the settings scenes, not for Mission or Back.
		m_nextScene = _next;
		m_state = State.Fade;
		LoadingDisp.instance.needDisp = true;

		switch( m_nextScene )
		{
		case NextScene.Mission:
		case NextScene.Back:
			break;
		default:
			Fade.instance.BlackOut( 0.5f, 0f );
			break;
		}
	}
#endregion

#region Button
	/// <summary>
	/// スタートボタンを押した
	/// </summary>
	/// <param name="_sender"></param>
	private void OnPushButtonStart( GameObject _sender )
	{
		// Both flags are set because one button serves the first start in Init and the final start
		// in CountDown, and each state reads only its own flag.
		m_pushFirstStartButton = true;
		m_pushFinalStartButton = true;
	}
	/// <summary>
	/// 武器設定ボタンを押した
	/// </summary>
	/// <param name="_sender"></param>
	private void OnPushButtonWeapon( GameObject _sender )
	{
		m_pushSettingWeapon = true;
	}

	/// <summary>
	/// アイテム設定ボタンを押した
	/// </summary>
	/// <param name="_sender"></param>
	private void OnPushButtonItem( GameObject _sender )
	{
		m_pushSettingItem = true;
	}

	/// <summary>
	/// 防具設定ボタンを押した
	/// </summary>
	/// <param name="_sender"></param>
	private void OnPushButtonArmor( GameObject _sender )
	{
		m_pushSettingArmor = true;
	}

	/// <summary>
	/// 戻るボタンを押した
	/// </summary>
	/// <param name="_button"></param>
	private void OnPushButtonBack( GameObject _button )
	{
		m_pushEscapeButton = true;
	}
#endregion
}
