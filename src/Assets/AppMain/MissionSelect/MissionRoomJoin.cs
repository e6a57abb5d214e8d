/*
 * Drives the join dialog for one mission room as a per-frame state machine. StartJoin either
 * raises a full-room message or fills the room, phase, operation and mission digits and the
 * labels; Update then steps through the states: the notOpenOperation notice, the main window with
 * three cycling views, and, for rooms needing a password, a prompt, a text entry and a byte
 * comparison. Message windows are created by InitMessage into the shared m_messageWindow field,
 * and each waiting state polls it and destroys it once it ends. The caller polls isSelectEnd, then
 * reads result and inputPassword.
 */
using UnityEngine;


//! ミッション入室処理
public sealed class MissionRoomJoin
	: MonoBehaviour
{
	/// <summary>
	/// Read by the caller once isSelectEnd is true; Invalid is set when the main window opens and
	/// stays until Join or Cancel.
	/// </summary>
	public enum Result
	{
		Invalid,
		Join,
		Cancel,
	}

	public enum State
	{
		Wait,	// 初期化待ち
		StartCheckRank,
		WaitOverRankSelect,
		StartJoinWindow,
		StartNotOpenWindow,
		WaitNotOpenWindow,
		Main,		// 通常時
		JoinSelect,
		PasswordConfirm,
		PasswordInputStart,
		PasswordInput,	// 入力中

		PasswordInputFailed,
		ErrorFull,

		End,	// 終了
	}

	/// <summary>
	/// UpdateMain cycles these in declaration order and wraps from BossModel back to MissionInfo.
	/// </summary>
	private enum ViewMode
	{
		MissionInfo,
		Member,
		BossModel,
	}

	public AchievementsManager m_achievementManager; // 追加

	private const float DISP_MESSAGE_Z = 1.0f;
	public Camera				m_bossCamera;	// このシーンのカメラ
	public MissionDetailSetting	m_detailSetting;
	[SerializeField]
	public MessageWindowNGUI	m_messageBoxPrefab;
	public Object				m_stringInputPrefab;
	
	public UITweener			m_roomWindowTween;
	public GameObject			m_windowRoot;	
	public GameObject			m_memberInfoRoot;	
	public GameObject			m_missionInfoRoot;

	/// <summary>
	/// Update writes entries 0 to 3 every frame while names are enabled, so this array needs at
	/// least four labels.
	/// </summary>
	public UILabel[]			m_memberName;	// 会社部屋メンバー名前表示
	public UILabel				m_operationTitle;
	public UILabel				m_missionTitle;

	public UISprite				m_spriteRoom_1;
	public UISprite				m_spriteRoom_10;
	public UISprite				m_spritePhase_1;
	public UISprite				m_spritePhase_10;
	public UISprite				m_spriteOperation_1;
	public UISprite				m_spriteOperation_10;
	public UISprite				m_spriteMission_1;
	public UISprite				m_spriteMission_10;

	public UILabel				m_labelTarget;
	public UILabel				m_labelStage;
	public UILabel				m_labelSubject;
	public UILabel				m_labelReward;

	public MissionSelectBossModel m_bossModel;
	public State				m_state;
	private RoomInfo			m_roomInfo;
	private RoomMember			m_memberInfo;
	private Result				m_result;
	/// <summary>
	/// Set by OnPushButtonInfoChange and cleared at the end of every Update, so a press counts only
	/// for that frame's UpdateMain and is dropped in any other state.
	/// </summary>
	private bool				m_pushInfoButton;
	private MessageWindowNGUI	m_messageWindow;
	private StringInput			m_stringInput;
	/// <summary>
	/// Stored when the text entry ends, whether or not it matched; reset to empty by each StartJoin
	/// that passes the full-room check.
	/// </summary>
	private string				m_inputPassword;	// 入力したパスワード
	private ViewMode			m_viewMode;

	public MissionRoomJoin.Result result
	{
		get { return m_result; }
	}

	/*! シーンが終了しているか
		ミッション選択終了 */
	public bool isSelectEnd
	{
		get
		{
			return ( m_state == State.End );
		}
	}

	// 入力したパスワード
	public string inputPassword
	{
		get { return m_inputPassword; }
	}
	
	/// <summary>
	/// RoomMember is added here so m_memberInfo exists before Update reads enableName on the first
	/// frame.
	/// </summary>
	private void Awake()
	{
		m_memberInfo = gameObject.AddComponent<RoomMember>();
	}
	
	private void Start()
	{
		SetVisible( false );
	}
	
	/*! 表示設定(だけ) */
	public void Hide()
	{
		// Only tweens the window out; m_state and m_result are left as they are.
		m_roomWindowTween.Play( false );
	}

	/*! 参加開始(public) */
	public void StartJoin( RoomInfo _roomInfo )
	{
		// A room at or above its limit never stores m_roomInfo or fills the labels; it shows the
		// message and waits in ErrorFull until the box closes.
		if (_roomInfo.currentCount >= _roomInfo.roomLimit) {
			DebugUtil.LogIxravio("満員の部屋を選択しました current = " + _roomInfo.currentCount 
			                   + ", limit = " + _roomInfo.roomLimit);

			// メッセージボックスを表示！
			string message = TextResourceManager.instance.GetString(
				TextResourceManager.TextGroup.MENU, 37);

			// メッセージボックス初期化
			InitMessage(message, MessageWindowNGUI.MessageLevel.Normal, 
			            MessageWindowNGUI.MessageType.Ok);

			m_state = State.ErrorFull;

			return;
		}
		
		m_state = State.StartCheckRank;

		// 変数を初期化
		m_inputPassword = string.Empty;

		m_roomInfo  = _roomInfo;
		MissionList.MissionInfo missionInfo = _roomInfo.missionInfo;
		
		// Room and mission numbers are zero-based in the data and shown one-based, and only the
		// ones and tens digits are drawn: roomNo 11 gives 12, so the ones sprite is room_num_2 and
		// the tens sprite room_num_1.
		int roomNo = _roomInfo.roomNo + 1;
		int missionNo = MissionList.GetMissionIndexInOperation( missionInfo ) + 1;
		
		m_spriteRoom_1.spriteName =
			"room_num_" + ( roomNo % 10 );
		m_spriteRoom_10.spriteName =
			"room_num_" + ( roomNo / 10 );

		m_spritePhase_1.spriteName =
			"room_num_" + ( missionInfo.phase % 10 );
		m_spritePhase_10.spriteName =
			"room_num_" + ( missionInfo.phase / 10 );
		
		m_spriteOperation_1.spriteName =
			"room_num_" + ( missionInfo.operationNo % 10 );
		m_spriteOperation_10.spriteName =
			"room_num_" + ( missionInfo.operationNo / 10 );
		
		m_spriteMission_1.spriteName =
			"room_num_" + ( missionNo % 10 );
		m_spriteMission_10.spriteName =
			"room_num_" + ( missionNo / 10 );
		
		//--------
		// ラベル系
		//--------
		for ( int i = 0; i < OperationDataCollection.GetCount(); ++i ) {
			// Linear search for the operation with the mission's phase and operation number; if
			// none matches, m_missionTitle keeps its previous text.
			OperationData operationInfo = OperationDataCollection.Get( i );
			
			if ( operationInfo.phase == missionInfo.phase &&
				operationInfo.operationNo == missionInfo.operationNo )
			{
				m_missionTitle.text = TextResourceManager.instance.GetString( 
					TextResourceManager.TextGroup.OPERATION_NAME, operationInfo.id );
				break;
			}
		}
		
		MissionTargetManager mtm = PlayerData.instance.ActiveCharacterData.missionTargetManager;

		// The boss name is looked up at bossType minus one and the stage text at MENU entry 181
		// plus mapType, so both enums must stay aligned with those text tables.
		m_labelTarget.text	= TextResourceManager.instance.GetString( 
			TextResourceManager.TextGroup.BOSS_NAME, (int)missionInfo.bossType - 1 );
		m_labelStage.text = TextResourceManager.instance.GetString( 
			TextResourceManager.TextGroup.MENU, 181 + (int)missionInfo.mapType );

		m_labelSubject.text = mtm.GetMissionSubjectString( missionInfo );
		m_labelReward.text	= missionInfo.completeReward.ToString();
	}
	
	private void SetDispMissionInfo( bool _isMisison )
	{
	}

	private void SetVisible( bool _visible )
	{
	}

	private void SetVisibleMain( bool _visible )
	{
	}

	/*! 毎フレーム更新 */
	private void Update()
	{
		// Names are copied from RoomMember every frame once it reports them ready, regardless of
		// the current state.
		if ( m_memberInfo.enableName == true ) {
			for ( int i = 0; i < 4; i++ ) {
				m_memberName[i].text = m_memberInfo.GetName( i );
			}
		}

		// Each handler runs once per frame and sets m_state at most once, so a transition made
		// here is handled on the next frame; End falls to the default branch and does nothing.
		switch ( m_state ) {
		case State.Wait:
			UpdateInit();
			break;
		
		case State.StartCheckRank:
			UpdateStartCheckRank();
			break;
			
		case State.WaitOverRankSelect:
			UpdateWaitOverRankSelect();
			break;
			
		case State.StartJoinWindow:
			UpdateStartJoinWindow();
			break;
		
		case State.StartNotOpenWindow:
			UpdateStartNotOpenWindow();
			break;
			
		case State.WaitNotOpenWindow:
			UpdateWaitNotOpenWindow();
			break;
		
		case State.Main:
			UpdateMain();
			break;
			
		case State.JoinSelect:
			UpdateJoinSelect();
			break;
		
		case State.PasswordConfirm:
			UpdatePasswordConfirm();
			break;
			
		case State.PasswordInputStart:
			UpdatePasswordInputStart();
			break;
			
		case State.PasswordInput:
			UpdatePasswordInput();
			break;
		
		case State.PasswordInputFailed:
			UpdatePasswordInputFailed();
			break;

		case State.ErrorFull:
			UpdateErrorFull();
			break;
			
		default:
			break;
		}
		
		m_pushInfoButton = false;
	}
	
	/*! 初期化待ち */
	private void UpdateInit()
	{
		SetVisible( false );
	}

	private void UpdateStartCheckRank()
	{
		// Picks between the notice for an operation flagged notOpenOperation and the normal join
		// window; this state lasts exactly one frame.
		if (m_roomInfo.notOpenOperation) {
			m_state = State.StartNotOpenWindow;
		} else {
			m_state = State.StartJoinWindow;
		}
	}
	
	private void UpdateWaitOverRankSelect()
	{
		if ( m_messageWindow.isEnd == false ) {
			return;
		}
		
		// The result is copied before the window is destroyed; Ok continues to the join window and
		// Cancel ends with Result.Cancel.
		MessageWindowNGUI.Result result = m_messageWindow.result;
		GameObject.Destroy( m_messageWindow.gameObject );
		m_messageWindow = null;
		
		switch ( result ) {
		case MessageWindowNGUI.Result.Ok:
			m_state = State.StartJoinWindow;
			break;
			
		case MessageWindowNGUI.Result.Cancel:
			SetVisible( false );
			m_result = Result.Cancel;
			m_state = State.End;
			break;
		}
	}	

	/*! 参加開始 */
	private void UpdateStartJoinWindow()
	{
		// The root is activated before the tween and the view switch so their targets are live;
		// m_result is reset so a previous Join or Cancel does not carry into this session.
		m_windowRoot.SetActiveRecursively(true);

		m_roomWindowTween.Play( true );
		SetDispMissionInfo( true );	
		SetViewMode( ViewMode.MissionInfo );

		m_state = State.Main;
		m_result = Result.Invalid;
		
		//--------
		// 部屋情報
		//--------
		// m_roomNo + 1 が ServerNo です
		m_memberInfo.Init( (byte)m_roomInfo.roomNo );

		DebugUtil.LogIxravio( "BossType " + m_roomInfo.bossType.ToString() + " の部屋に入るかどうか選択開始" );
	}
	
	/*! 解放していない部屋です。ウィンドウ初期化 */
	private void UpdateStartNotOpenWindow()
	{
		//--------------------
		// メッセージボックス
		//--------------------
		string message = TextResourceManager.instance.GetString( 
			TextResourceManager.TextGroup.MENU, 49 );
		
		// WaitNotOpenWindow polls this window, then ends the dialog with Result.Cancel whichever
		// way the box closed.
		InitMessage( message, MessageWindowNGUI.MessageLevel.Normal, MessageWindowNGUI.MessageType.Ok );	
		
		m_state = State.WaitNotOpenWindow;
	}
	
	/*! 解放していない部屋です。ウィンドウ終了待ち */
	private void UpdateWaitNotOpenWindow()
	{
		if ( m_messageWindow.isEnd == false )
		{
			return;
		}
		GameObject.Destroy( m_messageWindow.gameObject );
		
		SetVisible( false );
		m_result = Result.Cancel;
		m_state = State.End;
	}
		
	/*! 通常時 */
	private void UpdateMain()
	{
		// Each press advances the view one step: MissionInfo to Member to BossModel and back to
		// MissionInfo.
		if ( m_pushInfoButton == true ) {
			switch ( m_viewMode ) {
			case ViewMode.MissionInfo:
				SetViewMode( ViewMode.Member );
				break;
			case ViewMode.Member:
				SetViewMode( ViewMode.BossModel );
				break;
			case ViewMode.BossModel:
				SetViewMode( ViewMode.MissionInfo );
				break;
			}
		}
	}
	
	private void SetViewMode( ViewMode _mode )
	{
		m_viewMode = _mode;

		DebugUtil.LogIxravio( "表示切り替え After:" + m_viewMode.ToString() );

		// Both panel roots are turned off first, so afterwards exactly one is active, or none in
		// BossModel view.
		m_memberInfoRoot.SetActiveRecursively(false);
		m_missionInfoRoot.SetActiveRecursively(false);

		switch ( m_viewMode ) {
		case ViewMode.MissionInfo:
			m_missionInfoRoot.SetActiveRecursively(true);
			break;
		case ViewMode.Member:
			m_memberInfoRoot.SetActiveRecursively(true);
			break;
		default:
			break;
		}

		// The model index is the raw bossType value, unlike the name lookup in StartJoin, which
		// subtracts one; -1 hides every model.
		if ( m_viewMode == ViewMode.BossModel ) {
			MissionList.MissionInfo missionInfo = m_roomInfo.missionInfo;
			m_bossModel.SetVisible( (int)missionInfo.bossType );
		} else {
			m_bossModel.SetVisible( -1 );
		}
	}
	
	/*! 参加を選択した */
	private void UpdateJoinSelect()
	{
		// Without a password the dialog ends at once with Result.Join and hides the boss model;
		// otherwise a message is shown, and PasswordConfirm waits for it to close before opening
		// the text entry.
		if ( !m_roomInfo.needPassword )	// 部屋にパスワードが設定されていなければ
		{
			DebugUtil.LogIxravio("この部屋にはパスワードが設定されていません");
			
			m_state = State.End;
			m_result = Result.Join;

			SetVisible( false );
			m_bossModel.SetVisible( -1 );
		}
		else // パスワードが設定されているなら、パスワードの確認を行う
		{
			DebugUtil.LogIxravio( "この部屋に入るにはパスワードを入力する必要があります" );
			
			string message =
				TextResourceManager.instance.GetString( 
				TextResourceManager.TextGroup.MENU, 35 );
			
			InitMessage( message, MessageWindowNGUI.MessageLevel.Normal, MessageWindowNGUI.MessageType.Ok );
			
			//パスワード確認状態に移行
			m_state = State.PasswordConfirm;
		}
	}
	
	private void InitMessage( string _message, MessageWindowNGUI.MessageLevel _level, MessageWindowNGUI.MessageType _type )
	{
		// The new window replaces whatever m_messageWindow referenced; every waiting state polls
		// this field.
		m_messageWindow = Instantiate( m_messageBoxPrefab ) as MessageWindowNGUI;
		m_messageWindow.StartWindow( _message, _level, _type );
	}
	
	private void UpdatePasswordConfirm()
	{
		if ( m_messageWindow.isEnd == false ) {
			return;
		}
		
		GameObject.Destroy( m_messageWindow.gameObject );
		m_messageWindow = null;
		m_state = State.PasswordInputStart;
	}

	/*!  StringInput を仕様 */
	private void UpdatePasswordInputStart()
	{
		// The prefab must instantiate as a GameObject carrying a StringInput component, since both
		// the cast and GetComponent rely on it.
		GameObject obj = (GameObject)Instantiate( m_stringInputPrefab );
		m_stringInput = obj.GetComponent<StringInput>();
		m_state = State.PasswordInput;
	}
	
	/*! StringInput 終了待ち */
	private void UpdatePasswordInput()
	{
		if ( m_stringInput.isEnd == false ) {
			return;
		}
		
		m_inputPassword = m_stringInput.result;

		int len;
		// The typed text and the room's stored password are compared as byte arrays through
		// MissionRoomComm; a match ends with Result.Join, and a mismatch shows a message, after
		// which PasswordInputFailed returns to Main.
		byte[] inputPass = MissionRoomComm.GetPasswordByteArray( m_stringInput.result, out len );
		byte[] roomPass = m_roomInfo.passwordArray;

		DebugUtil.LogIxravio("パスワード入力終了");

		if ( MissionRoomComm.EqualsPassArray( inputPass, roomPass ) == true )
		{
			DebugUtil.LogIxravio("パスワード照合成功しました！");
			
			m_state = State.End;
			m_result = Result.Join;
		}
		else
		{
			DebugUtil.LogIxravio("入力したパスワードが違います");
			//なんかメッセージ
			//そして戻る

			m_state = State.PasswordInputFailed;
			m_messageWindow = Instantiate( m_messageBoxPrefab ) as MessageWindowNGUI;
			string message =
				TextResourceManager.instance.GetString( 
				TextResourceManager.TextGroup.MENU, 36 );
			m_messageWindow.StartWindow(  message, MessageWindowNGUI.MessageLevel.Normal, MessageWindowNGUI.MessageType.Ok );
		}
		
	}
	
	private void UpdatePasswordInputFailed()
	{
		if ( m_messageWindow.isEnd == false ) {
			return;
		}
		
		GameObject.Destroy( m_messageWindow.gameObject );
		// Goes back to the main window rather than the text entry, so a retry runs through
		// JoinSelect and the password prompt again.
		m_state = State.Main;
	}
	
	/*! 部屋がいっぱいです */
	private void UpdateErrorFull()
	{
		if ( m_messageWindow.isEnd == false ) {
			return;
		}
		GameObject.Destroy( m_messageWindow.gameObject );

		m_state = State.End;
		m_result = Result.Cancel;
		
		// The boss camera is switched off here and by the close button.
		m_bossCamera.enabled = false;

		SetVisible( false );
		m_bossModel.SetVisible( -1 );
	}
	
	private void OnPushButtonJoin(GameObject _sender)
	{
		// Once End is reached, later presses are ignored so the result cannot change after the
		// caller reads it; from any other state a press moves to JoinSelect.
		if ( m_state == State.End ) {
			return;
		}
		
		DebugUtil.LogIxravio( "ミッションに参加" );
		
		m_state = State.JoinSelect;
	}
	
	private void OnPushButtonClose(GameObject _sender)
	{
		if ( m_state == State.End ) {
			return;
		}

		DebugUtil.LogIxravio( "ミッションに参加しませんでした" );

		m_state = State.End;
		m_result = Result.Cancel;

		m_bossCamera.enabled = false;

		// Unlike Hide, this also ends the dialog with Result.Cancel and clears the boss model.
		m_roomWindowTween.Play( false );
		m_bossModel.SetVisible( -1 );
	}

	private void OnPushInfoButton(MenuDragButton _button)
	{
	}

	private void OnPushButtonInfoChange(GameObject _sender)
	{
		// Only records the press; UpdateMain acts on it within the same frame's Update if the
		// state is Main.
		m_pushInfoButton = true;
	}
}
