/*
 * Drives the character select screen as a frame-by-frame state machine. Update dispatches on
 * m_state, and the button handlers only raise one-frame flags or set the destination that the
 * current state's update then consumes. After a minimum-time wait for the character list, the
 * screen shows either the selected character's status and avatar or, when none exist, a notice
 * with only the make option. Erasing goes through two confirmations, a server request and a wait,
 * then reloads through WaitLoadCharacter. Leaving runs a short Fade countdown, then End hands off
 * to SceneManager once and stays in WaitBreakScene.
 */
using UnityEngine;
using System;

/// <summary>
/// キャラセレクトシーン
/// </summary>
public sealed class CharaSelectScene : MonoBehaviour
{
	/// <summary>
	/// Last failure recorded by the try blocks in UpdateWaitLoadCharacter; it is only read by the
	/// OnGUI debug overlay.
	/// </summary>
	private enum ErrorType
	{
		Invalid,
		CharaCount,
		Error1,
		Error2,
		Error3,
		Error4,
		Error5
	}

	/// <summary>
	/// WaitBreakScene has no case in Update, so once End sets it the scene does nothing further.
	/// </summary>
	public enum State
	{
		Init,			// 初期化
		WaitLoadCharacter,			// キャラロード待ち
		CharaNoneMessage,			// キャラなしメッセージ
		CharaSelectStart,			// キャラ選択開始
		CharaSelect,				// キャラ選択
		CharaEraseConfirm,			// キャラの削除確認
		CharaEraseConfirm2,			// キャラの削除確認2
		CharaEraseWait,				// キャラの削除処理待機
		CharaEraseEndMessage,		// キャラの削除終了メッセージ
		Fade,			// フェード中
		End,			// 終了
		WaitBreakScene,	// シーン破棄可能待ち
	}
	/// <summary>
	/// Seconds the loading and deleting messages stay up at least, measured with m_timer.
	/// </summary>
	private const float WAIT_TIME_MIN = 1.0f;

	/// <summary>
	/// 遷移先
	/// </summary>
	private enum Next
	{
		Invalid,
		CharaMake,			// キャラクタの作成画面に遷移
		Lobby,			// ロビーに遷移
		Back,		// ひとつ前のシーンに戻る
	}

	public Camera m_cameraFrontSprite;		// 前面に表示するカメラ
	public Camera m_cameraCharacter;		// キャラクターのみを表示するカメラ

	public UnityEngine.Object m_messageBoxPrefab;
	public PlayerAvatar m_avatar;	// アバター

	public UnityEngine.Object m_baseModelPrefab;	// ベースモデルプレハブ
	public UnityEngine.Object m_baseModelClone;	// ベースモデルクローン

	public UITweener m_tweenButtonLogIn;
	public UITweener m_tweenButtonMake;
	public UITweener m_tweenButtonAvatar;
	public UITweener m_tweenPlayerStatus;

	public GameObject m_rootLogIn;
	public GameObject m_rootMake;
	public GameObject m_rootAvatar;
	public GameObject m_rootPlayerStatus;

	public PlayerWeaponModel m_playerWeaponModel;	// プレイヤー武器モデル
	/// <summary>
	/// Weapon number looked up in WeaponParamCollection with ACT1 to build the weapon shown in the
	/// avatar's right hand.
	/// </summary>
	public int m_weaponNo = 2;

	public UILabel m_labelCharacterName;
	public UILabel m_fontPhase;
	public UILabel m_fontMaxHP;
	public UILabel m_fontHeal;
	public UILabel m_fontAction;
	public UILabel m_fontAgility;
	public UILabel m_fontJob;

	public float m_avatarRotateY;

	public State m_state;
	/// <summary>
	/// Write-once destination: the setter only stores a value while the field is still Invalid, so
	/// the first choice sticks. For example, pressing Back and then pushing Make still leaves Back.
	/// Nothing in this class resets it.
	/// </summary>
	private Next nextScene{
		get{
			return m_next_noTouch;
		}
		set{
			if( m_next_noTouch == Next.Invalid ){
				m_next_noTouch = value;
			}
		}
	}
	private Next m_next_noTouch;

	private bool m_enableCharaChange;
	/// <summary>
	/// Set by the button handlers and cleared at the end of every Update, so a press only takes
	/// effect if CharaSelect is the state on that frame.
	/// </summary>
	private bool m_pushLogIn;
	private bool m_pushErase;
	private bool m_pushMake;
	/// <summary>
	/// Shared timer that counts up in the load and erase waits and counts down in Fade.
	/// </summary>
	private float m_timer;

	private MessageWindowNGUI m_messageBox;
	/// <summary>
	/// Index passed to GetCharacterData and to the login and erase requests; the left/right
	/// handlers keep it within 0 to createdCharacterCount - 1.
	/// </summary>
	private int m_selectIndex;

	private ErrorType m_errorType;

	void Awake()
	{
		m_enableCharaChange = true;
		// One clone of the base model is made per scene and reused by every UpdateSelect call as
		// the source for the avatar.
		m_baseModelClone = Instantiate(m_baseModelPrefab);
	}

	void Start()
	{
		// Both text groups must be loaded before the GetString calls in the state updates and in
		// the job label switch.
		TextResourceManager.instance.Load( TextResourceManager.TextGroup.MENU );
		TextResourceManager.instance.Load( TextResourceManager.TextGroup.CHARA_MAKE );
		m_rootMake.SetActiveRecursively(false);
		m_rootLogIn.SetActiveRecursively(false);
		m_rootAvatar.SetActiveRecursively(false);
		m_rootPlayerStatus.SetActiveRecursively(false);
		Fade.instance.BlackIn( 0.5f, 0.0f );
		LoadingDisp.needDispRequest = false;
	}
	
	void Update()
	{
		// Nothing runs, and the push flags are not cleared, until PlayerData exists.
		if( PlayerData.instance == null ){
			return;
		}

		switch( m_state ){
		case State.Init:
			UpdateInit();
			break;

		case State.WaitLoadCharacter:
			UpdateWaitLoadCharacter();
			break;

		case State.CharaNoneMessage:
			UpdateCharaNoneMessage();
			break;
			
		case State.CharaSelectStart:
			UpdateCharaSelectStart();
			break;

		case State.CharaSelect:
			UpdateCharaSelect();
			break;

		case State.CharaEraseConfirm:
			UpdateCharaEraseConfirm();
			break;

		case State.CharaEraseConfirm2:
			UpdateCharaEraseConfirm2();
			break;

		case State.CharaEraseWait:
			UpdateCharaEraseWait();
			break;

		case State.CharaEraseEndMessage:
			UpdateCharaEraseEndMessage();
			break;

		case State.Fade:
			UpdateFade();
			break;

		case State.End:
			UpdateEnd();
			break;
		}
		// Clearing after dispatch gives each button press exactly one frame to be acted on.
		m_pushLogIn	= false;
		m_pushErase = false;
		m_pushMake	= false;
	}

	/// <summary>
	/// 初期化状態の更新
	/// </summary>
	private void UpdateInit()
	{
		string messageString = TextResourceManager.instance.GetString( TextResourceManager.TextGroup.MENU, (int)TextMenu.TextLabel.GET_CHARACTER_DATA_WAIT );
		InitMessage( messageString, MessageWindowNGUI.MessageLevel.Silent, MessageWindowNGUI.MessageType.OutControl );
		
		// The timer starts from zero here so the minimum wait counts from when the message opened.
		m_state = State.WaitLoadCharacter;
		m_timer = 0.0f;
	}

	/// <summary>
	/// キャラクターデータのロード待ち状態の更新
	/// </summary>
	private void UpdateWaitLoadCharacter()
	{
		// The timer keeps running while loading, so a load of 3 s passes the minimum at once,
		// while a load of 0.2 s still waits until 1.0 s.
		m_timer += Time.deltaTime;

		try{
			// キャラクターデータのロードが終わるのを待つ
			if( !PlayerData.instance.isCommEnd ){
				return;
			}
		}catch( Exception ){
			// An exception while reading isCommEnd is recorded, and the method carries on as if
			// loading had finished.
			m_errorType = ErrorType.Error4;
		}
		if( m_timer < WAIT_TIME_MIN ){
			return;
		}
		// Clamped so the value stays at 1.0; a later Make fade, which does not set m_timer, then
		// lasts 1.0 s.
		m_timer = WAIT_TIME_MIN;

		try{
			// メッセージを終わらせる
			if( m_messageBox != null ){
				m_messageBox.EndWindow();
				Destroy( m_messageBox.gameObject );
				m_messageBox	= null;
			}
		}catch( Exception ){
			m_errorType = ErrorType.Error5;
		}

		DebugUtil.LogOkabe( "選択可能なキャラ数 = " + PlayerData.instance.createdCharacterCount );

		m_state = State.CharaSelectStart;
		if( PlayerData.instance.createdCharacterCount > 0 ){
			try{
				// Status labels come from ActiveCharacterData, while UpdateSelect below uses the
				// character at m_selectIndex.
				CharacterData characterData = PlayerData.instance.ActiveCharacterData;
				CharacterStatus status = characterData.currentStatus;
				PlayerBaseParam.Job job = (PlayerBaseParam.Job)PlayerData.instance.ActiveCharacterData.job;
				int phase = PlayerData.instance.ActiveCharacterData.phase;

				m_rootPlayerStatus.SetActiveRecursively(true);

				Set( m_fontMaxHP, status.maxHP.ToString() );
				Set( m_fontHeal, status.heal.ToString() );
				Set( m_fontAction, status.overBoost.ToString() );
				Set( m_fontAgility,	status.agility.ToString() );
				// Each job maps to its own CHARA_MAKE text entry; any other job value leaves the
				// label as it was.
				switch( job ){
				case PlayerBaseParam.Job.Vanguard:
					m_fontJob.text = TextResourceManager.instance.GetString(TextResourceManager.TextGroup.CHARA_MAKE, 17 );
					break;
				case PlayerBaseParam.Job.Jaganote:
					m_fontJob.text = TextResourceManager.instance.GetString(TextResourceManager.TextGroup.CHARA_MAKE, 18 );
					break;
				case PlayerBaseParam.Job.Scout:
					m_fontJob.text = TextResourceManager.instance.GetString(TextResourceManager.TextGroup.CHARA_MAKE, 19 );
					break;
				case PlayerBaseParam.Job.Strider:
					m_fontJob.text = TextResourceManager.instance.GetString(TextResourceManager.TextGroup.CHARA_MAKE, 20 );
					break;
				}
				m_fontPhase.text = phase.ToString();
			}catch( Exception e ){
				DebugUtil.LogOkabe( "error2 " + e.ToString() );
				m_errorType = ErrorType.Error2;
			}
			try{
				// キャラクターが作成されている場合
				// 選択肢の表示
				UpdateSelect();
				// UpdateSelect builds the avatar, but it stays hidden until CharaSelectStart makes
				// it visible on the next frame.
				m_avatar.visible	= false;
				m_playerWeaponModel.visible = false;
			}catch( Exception e ){
				DebugUtil.LogOkabe( "error3 " + e.ToString() );
				m_errorType = ErrorType.Error3;
			}
		}
		else{
			// キャラクターが作られていない場合
            m_rootLogIn.SetActiveRecursively( false );
			// With no characters only the make option is shown, and every status label is blanked;
			// Set skips any label that is not assigned.
			m_rootAvatar.SetActiveRecursively( true );
			m_rootMake.SetActiveRecursively( true );
			m_rootPlayerStatus.SetActiveRecursively( true );

			m_labelCharacterName.text	= string.Empty;
			Set( m_fontPhase,	string.Empty);
			Set( m_fontMaxHP,	string.Empty);
			Set( m_fontHeal,	string.Empty);
			Set( m_fontAction,	string.Empty);
			Set( m_fontAgility,	string.Empty);
			Set( m_fontJob,		string.Empty);
			m_avatar.visible	= false;
			m_playerWeaponModel.visible = false;

			string messageString = TextResourceManager.instance.GetString( TextResourceManager.TextGroup.MENU, (int)TextMenu.TextLabel.NO_CHARACTER_MESSAGE );
			InitMessage( messageString, MessageWindowNGUI.MessageLevel.Normal, MessageWindowNGUI.MessageType.Ok );
			// CharaNoneMessage later goes straight to CharaSelect and skips CharaSelectStart, so
			// the login root stays hidden.
			m_state = State.CharaNoneMessage;
		}
	}

	/// <summary>
	/// UILabelにテキストを設定。
	/// </summary>
	void Set( UILabel _label, string _text)
	{
		if( _label == null ){
			return;
		}
		_label.text = _text;
	}

	/// <summary>
	/// キャラクター選択開始状態の更新
	/// </summary>
	private void UpdateCharaSelectStart()
	{
		// Runs for one frame only: it shows login and avatar, hides make, attaches the weapon,
		// then moves to CharaSelect.
		m_rootLogIn.SetActiveRecursively( true );
		m_rootAvatar.SetActiveRecursively( true );
		m_rootMake.SetActiveRecursively( false );

		m_avatar.visible = true;

		m_avatar.PlayLobbyWaitMotion();
        // 武器
		Transform tUpper = m_avatar.transform.parent;
			
		// The weapon is parented at this bone path of the avatar's animation hierarchy; Find
		// returns null if any step of the path is missing.
		Transform tRightHand		= m_avatar.attachAnimation.transform.Find( "n_under/kosi_position/n_upper/nc_b_hara/nc_b_mune/nc_b_R_sakotu/nc_b_R_ude01/nc_b_R_ude02/nc_b_R_te/nc_b_weapon" );
		WeaponParam w				= WeaponParamCollection.instance.GetData( m_weaponNo, WeaponData.ActionType.ACT1 );
		m_playerWeaponModel.Init( tRightHand, m_weaponNo, w.defaultSubParts, w.defaultChargeParts );
		// Each child under the hand bone is reset to unit scale and zero offset so the weapon sits
		// exactly on the bone.
		foreach( Transform child in tRightHand ) {
			child.localScale	= Vector3.one;
			child.localPosition = Vector3.zero;
		}

		// Puts the avatar's parent object on the PlayerWeapon layer, as UpdateSelect does for the
		// avatar itself.
		UnityUtil.SetLayerRelativeGameObject( tUpper.gameObject, (int)GameSettingLayers.Layer.PlayerWeapon );

		m_state = State.CharaSelect;
	}

	/// <summary>
	/// キャラクタ無しメッセージ中
	/// </summary>
	private void UpdateCharaNoneMessage()
	{
		if( !m_messageBox.isEnd ){
			return;
		}
		Destroy( m_messageBox.gameObject );
		
		// This enters CharaSelect without CharaSelectStart, so no avatar or weapon is set up.
		m_state = State.CharaSelect;
	}

	/// <summary>
	/// キャラクター選択状態の更新
	/// </summary>
	private void UpdateCharaSelect()
	{
		// Make does not set m_timer, so its fade lasts whatever time is left, which is 1.0 s after
		// WaitLoadCharacter; Login and Back fade for 0.5 s.
		if( m_pushMake ){
			m_state = State.Fade;
			nextScene = Next.CharaMake;
			LoadingDisp.needDispRequest = true;

			if( LoadingDisp.instance != null ){
				LoadingDisp.instance.OneTimeFrontSpriteRequest();
			}
		}
		if( m_pushLogIn ){
			m_state = State.Fade;
			PlayerData.instance.CharacterSelectRequest( m_selectIndex );
			nextScene = Next.Lobby;
			m_timer = 0.5f;
			if( LoadingDisp.instance != null ){
				LoadingDisp.instance.needDisp = true;
				LoadingDisp.instance.OneTimeFrontSpriteRequest();
			}
		}
		else if( m_pushErase ){
			string messageString = TextResourceManager.instance.GetString( TextResourceManager.TextGroup.MENU, (int)TextMenu.TextLabel.DELETE_CONFIRM );
			InitMessage( messageString, MessageWindowNGUI.MessageLevel.Emergency, MessageWindowNGUI.MessageType.OkCancel );
			m_state = State.CharaEraseConfirm;
		}
		else if( nextScene != Next.Invalid ){
			if( LoadingDisp.instance != null ){
				LoadingDisp.instance.OneTimeFrontSpriteRequest();
				LoadingDisp.instance.needDisp = true;
			}
			m_state = State.Fade;
			m_timer = 0.5f;
		}
	}

	/// <summary>
	/// メッセージウィンドウの初期化
	/// </summary>
	/// <param name="_text">本文</param>
	/// <param name="_level">レベル</param>
	/// <param name="_type">タイプ</param>
	private void InitMessage(string _text, MessageWindowNGUI.MessageLevel _level,  MessageWindowNGUI.MessageType _type)
	{
		// m_messageBox always refers to the newest window, so callers destroy the previous one
		// before calling this.
		GameObject obj = Instantiate( m_messageBoxPrefab ) as GameObject;
		m_messageBox = obj.GetComponent<MessageWindowNGUI>();
		m_messageBox.StartWindow( _text, _level, _type );
	}

	/// <summary>
	/// 消去確認状態の更新
	/// </summary>
	private void UpdateCharaEraseConfirm()
	{
		if( !m_messageBox.isEnd ){
			return;
		}
		Destroy( m_messageBox.gameObject );

		// Destroy is deferred until the end of the frame, so result can still be read after it.
		switch( m_messageBox.result ){
		default:
			break;
			
		case MessageWindowNGUI.Result.Ok:
			string messageString = TextResourceManager.instance.GetString( TextResourceManager.TextGroup.MENU, (int)TextMenu.TextLabel.DELETE_CONFIRM2 );
			InitMessage( messageString, MessageWindowNGUI.MessageLevel.Emergency, MessageWindowNGUI.MessageType.OkCancel );
			m_state = State.CharaEraseConfirm2;
			break;
		case MessageWindowNGUI.Result.Cancel:
			m_state = State.CharaSelect;
			break;
		}
	}

	/// <summary>
	/// 消去確認2状態の更新
	/// </summary>
	private void UpdateCharaEraseConfirm2()
	{
		if( !m_messageBox.isEnd ){
			return;
		}
		Destroy( m_messageBox.gameObject );

		switch( m_messageBox.result ){
		default:
			break;
			
		case MessageWindowNGUI.Result.Ok:
			string messageString = TextResourceManager.instance.GetString( TextResourceManager.TextGroup.MENU, (int)TextMenu.TextLabel.DELETE_WAIT );
			DebugUtil.LogOkabe( "キャラクタ削除 index = " + m_selectIndex.ToString() );

			// The erase request is sent only after the second confirmation, and the wait message's
			// timer starts from zero.
			PlayerData.instance.CharacterEraseRequest( m_selectIndex );
			m_state = State.CharaEraseWait;

			InitMessage( messageString, MessageWindowNGUI.MessageLevel.Normal, MessageWindowNGUI.MessageType.OutControl );
			m_timer = 0.0f;
			break;
		case MessageWindowNGUI.Result.Cancel:
			m_state = State.CharaSelect;
			break;
		}
	}

	/// <summary>
	/// キャラクタ削除待機状態の更新
	/// </summary>
	private void UpdateCharaEraseWait()
	{
		m_timer += Time.deltaTime;

		// Needs both the server reply and more than WAIT_TIME_MIN seconds; only then is the wait
		// message destroyed.
		if( !PlayerData.instance.isCommEnd || m_timer <= WAIT_TIME_MIN ){
			return;
		}
		Destroy( m_messageBox.gameObject );

		string messageString = TextResourceManager.instance.GetString( TextResourceManager.TextGroup.MENU, (int)TextMenu.TextLabel.DELETE_END );
		InitMessage( messageString, MessageWindowNGUI.MessageLevel.Normal, MessageWindowNGUI.MessageType.Ok );

		m_state = State.CharaEraseEndMessage;
	}

	/// <summary>
	/// キャラクタ削除終了メッセージの更新
	/// </summary>
	private void UpdateCharaEraseEndMessage()
	{
		if( !m_messageBox.isEnd ){
			return;
		}
		
		Destroy( m_messageBox.gameObject );

		// Returning to WaitLoadCharacter rebuilds the screen from the new character count; m_timer
		// is already above 1.0, so it proceeds as soon as isCommEnd is true.
		m_state = State.WaitLoadCharacter;
	}

	/// <summary>
	/// Fade状態の更新
	/// </summary>
	private void UpdateFade()
	{
		m_timer -= Time.deltaTime;
		// Example: a start value of 0.5 at 60 frames a second reaches End after about 30 frames.
		if( m_timer <= 0.0f ){
			m_state = State.End;
		}
	}

	/// <summary>
	/// End状態の更新
	/// </summary>
	private void UpdateEnd()
	{
		// 自分の部屋番号をロビーに変更します
		if( OnlineBehaviour.Instance() != null ){
			OnlineBehaviour.Instance().setCommQueue( 3, (byte)0 );
			DebugUtil.LogOkabe( "部屋番号変更 " + 255 );
		}

		// Set before the scene call so this hand-off runs only once.
		m_state = State.WaitBreakScene;
		switch( nextScene ){
		case Next.CharaMake:
			SceneManager.instance.PushCharacterMake();
			break;
		case Next.Back:
            SceneManager.instance.PopScene();
			break;
		case Next.Lobby:
			SceneManager.instance.ChangeLobby();
			break;
		default:
			DebugUtil.LogWarning( "この選択肢の状態遷移は未実装です" );
			break;
		}
	}

	/// <summary>
	/// 選択中のキャラクターの表示を更新
	/// </summary>
	private void UpdateSelect()
	{
		// Refreshes the name and avatar for m_selectIndex; called on load and by the left/right
		// handlers.
		CharacterData characterData = PlayerData.instance.GetCharacterData( m_selectIndex );

		m_labelCharacterName.text = characterData.name;
		
		m_avatar.Create( m_baseModelClone, characterData );
		m_avatar.PlayLobbyWaitMotion();
		m_avatar.rootObject.transform.localScale = Vector3.one;
		m_avatar.rootObject.transform.localPosition = Vector3.zero;

		UnityUtil.SetLayerRelativeGameObject( m_avatar.gameObject, (int)GameSettingLayers.Layer.PlayerWeapon );
	}

	/// <summary>
	/// ログインボタンを押下した
	/// </summary>
	/// <param name="_sender">送信元イベントが来る</param>
	private void OnButtonLogInPush( GameObject _sender )
	{
		DebugUtil.LogOkabe( "login button" );
		m_pushLogIn	= true;
	}

	private void OnButtonErasePush( GameObject _sender )
	{
		m_pushErase	= true;
	}

	void OnButtonMakePush( GameObject _sender )
	{
		DebugUtil.LogOkabe( "make button" );
		m_pushMake = true;
	}

	void OnButtonBackPush( GameObject _sender )
	{
		DebugUtil.LogOkabe( "back button" );
		nextScene = Next.Back;
	}

	/// <summary>
	/// 左ボタン
	/// </summary>
	/// <param name="_button">ボタン情報</param>
	void OnButtonLeftPush( MenuSpriteButton _button )
	{
		DebugUtil.LogOkabe( "left button" );
		// Stops at the first character; for example, at index 0 a left press does nothing.
		if( m_selectIndex > 0 && m_enableCharaChange ){
			m_selectIndex--;
			UpdateSelect();
		}
	}

	/// <summary>
	/// 右ボタン
	/// </summary>
	/// <param name="_button">ボタン情報</param>
	void OnButtonRightPush( MenuSpriteButton _button )
	{
		DebugUtil.LogOkabe( "right button" );
		// The upper bound is count - 1; with 3 characters, a right press at index 2 does nothing.
		if( m_selectIndex < PlayerData.instance.createdCharacterCount - 1 && m_enableCharaChange ){
			m_selectIndex++;
			UpdateSelect();
		}
	}

	void OnGUI()
	{
		// Debug overlay of the recorded error and the character count; any exception from
		// PlayerData is swallowed.
		if( !DebugEnvironment.okabe ){
			return;
		}

		int y = 50;
		int h = 30;
		GUI.Label( new Rect( 100, y, 250, 30 ), "errorType = " + m_errorType.ToString() );
		y += h;
		GUI.color = Color.red;

		try{
			if( PlayerData.instance.enableCharacterCount ){
				GUI.Label( new Rect( 100, y, 250, 30 ), "characterCount = " + PlayerData.instance.characterCount.ToString() );
				y += h;
			}
			else{
				GUI.Label( new Rect( 100, y, 250, 30 ), "characterCount:disable " );
				y += h;
			}
		}catch( Exception ){

		}
	}
}
