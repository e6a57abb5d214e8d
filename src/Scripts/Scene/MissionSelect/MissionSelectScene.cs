/*
 * Drives the mission select scene as a per-frame state machine. Update dispatches on m_state, and
 * each handler either waits on a child component or a network result, or advances the state.
 * Choosing an occupied room runs the join dialog and then MissionRoomComm.CreateRoomIn; choosing
 * an empty slot runs the create dialog and then MissionRoomComm.MissionSettingNewRoom. Success on
 * either path, or a back press, leads to FadeWait, which after half a second pops this scene or
 * pushes the mission room. Failures show a message window and return to room selection once it
 * closes.
 */
using UnityEngine;

//-----------------------------------------
// ミッションセレクトシーン
//-------------------------------------------
public sealed class MissionSelectScene : MonoBehaviour
{
	//-----------------------
	// インスペクタ設定
	//-----------------------
	const float DISP_Z_MESSAGE		= 10;
	const float DISP_Z_STATUS_VIEW = 30;

	// 表示するルームボタンの数
	public const int ROOM_BUTTON_MAX = 5;

	// メッセージウィンドウ素材
	public Object m_messageWindowPrefab;

	// エスケープキー処理
	public MenuDragButton m_allScreenButton;

	//-----------------------
	// オブジェクトへの参照設定
	//------------------------

	// ルーム選択コンポーネント
	MissionRoomSelect m_roomSelect;

	// ルーム参加コンポーネント
	MissionRoomJoin	  m_roomJoin;

	// ルーム作成コンポーネント
	MissionRoomCreate m_roomCreate;

	// メッセージ
	MessageWindow	  m_messageWindow;



	//---------------------
	// 変数
	//---------------------

	// 状態
	public State m_state = State.Init;

	// 戻る
	bool m_pushBackButton = false;

	// 次のシーン
	NextScene m_nextScene;

	// フェード終了用
	float m_timer;

	// 選択した部屋のインデックス
	int m_roomIndex;

	// 部屋情報
	RoomInfo m_roomInfo_hold;

	//---------------------
	// 定義
	//---------------------
	
	// 状態
	public enum State
	{
		Init,			// 初期化
		RoomSelectStart,// 部屋セレクト準備
		RoomSelect,		// 部屋セレクト
		RoomJoinStart,	// 部屋に参加準備
		RoomJoin,		// 部屋に参加
		/// <summary>
		/// RoomJoinCommStart sends the join request once, and RoomJoinCommWait then polls
		/// MissionRoomComm until it reports an end.
		/// </summary>
		RoomJoinCommStart,
		RoomJoinCommWait,
		RoomCreateStart,
		RoomCreate,
		RoomCreateConfirmStart,
		RoomCreateConfirm,
		/// <summary>
		/// RoomCreateWait polls the same isRoomInEnd and roomInResult flags as RoomJoinCommWait.
		/// </summary>
		RoomCreateWait,
		RoomJoinError,
		FadeWait,
		/// <summary>
		/// End has no case in Update, so once it is reached the scene does nothing more.
		/// </summary>
		End,
	};

	// 次のシーン
	enum NextScene
	{
		/// <summary>
		/// Invalid has no case in UpdateUpdateWait. If m_nextScene were left at this value,
		/// FadeWait would keep counting down without changing scene.
		/// </summary>
		Invalid,
		Back,
		MissionRoom,
	};

	//---------------------
	// 処理
	//---------------------

	// Awake関数
	void Awake(){
		// Loads the text groups this scene needs. This class reads MENU for its error messages,
		// and the room buttons read MENU for the member count separator.
		TextResourceManager.instance.Load(
			TextResourceManager.TextGroup.MENU);
		TextResourceManager.instance.Load(
			TextResourceManager.TextGroup.MISSION_DETAIL);
		TextResourceManager.instance.Load(
			TextResourceManager.TextGroup.MISSION_NAME);
		TextResourceManager.instance.Load(
			TextResourceManager.TextGroup.OPERATION_NAME);
		TextResourceManager.instance.Load(
			TextResourceManager.TextGroup.OPERATION_DETAIL);
		TextResourceManager.instance.Load(
			TextResourceManager.TextGroup.BOSS_NAME);
	}

	// Start関数
	void Start () 
	{
		LoadingDisp.needDispRequest = false;


		// フェードイン開始
		Fade.instance.BlackIn(0.5f);
	
		// ゲームオーションオブジェクト取得
		m_roomSelect	= transform.FindChild("roomSelect").GetComponent<MissionRoomSelect>();
		// Children are found by exact name. A renamed child makes FindChild return null, and the
		// GetComponent call then throws.
		m_roomJoin		= transform.FindChild("RoomJoin").GetComponent<MissionRoomJoin>();
		m_roomCreate	= transform.FindChild("RoomCreate").GetComponent<MissionRoomCreate>();
		// Only the create component is initialised here. The room select component is initialised
		// on the first Update, by UpdateInit.
		m_roomCreate.Init(this);
	}

	// 更新
	void Update () 
	{
		// Exactly one handler runs per frame, so each state change takes effect on the next frame.
		switch( m_state ) {
		case State.Init:				// 初期化
			UpdateInit();
			break;
		case State.RoomSelectStart: 	// ルーム選択準備
			UpdateRoomSelectStart();
			break;
		case State.RoomSelect: 			// ルーム選択
			UpdateRoomSelect();
			break;
		case State.RoomJoinStart: 		// 部屋に参加準備
			UpdateRoomJoinStart();
			break;
		case State.RoomJoin: 			// 部屋に参加
			UpdateRoomJoin();
			break;
		case State.RoomJoinCommStart:	// 部屋参加初期化中
			UpdateRoomJoinCommStart();
			break;
		case State.RoomJoinCommWait:	// 部屋参加初期化完了
			UpdateRoomJoinCommWait();
			break;
		case State.RoomCreateStart:		// 部屋作成準備
			UpdateRoomCreateStart();
			break;
		case State.RoomCreate:			// 部屋作成設定
			UpdateRoomCreate();
			break;
		case State.RoomCreateConfirmStart:	// 部屋作成準備
			UpdateRoomCreateConfirmStart();
			break;
		case State.RoomCreateConfirm:	// 部屋つくる？
			UpdateRoomCreateConfirm();
			break;
		case State.RoomCreateWait:		// パーティ情報設定中
			UpdateRoomCreateWait();
			break;
		case State.RoomJoinError:		// 部屋に入れませんでした
			UpdateRoomJoinError();
			break;
		case State.FadeWait:			// フェード終了待ち
			UpdateUpdateWait();
			break;
		}

		// 1フレームで終わる
		m_pushBackButton = false;
	}

	// 初期化
	void UpdateInit()
	{
		m_roomSelect.Init( this );
		m_state = State.RoomSelectStart;
	}

	// ルーム選択開始
	void UpdateRoomSelectStart()
	{
		// Every return to room selection deactivates m_allScreenButton again and restarts
		// selection in m_roomSelect.
		m_allScreenButton.isActive = false;
		m_roomSelect.StartSelect();
		m_state = State.RoomSelect;
	}

	void UpdateRoomSelect()
	{

		// isSelectEnd is polled every frame. The chosen index is saved in m_roomIndex because
		// UpdateRoomCreateStart looks the room up again later.
		if( m_roomSelect.isSelectEnd )
		{
			RoomInfo roomInfo = RoomList.instance.Get( m_roomSelect.roomIndex );
			m_roomIndex = m_roomSelect.roomIndex;
			// enable decides the path: an existing room goes to joining, and an empty slot goes to
			// creating a room.
			if( roomInfo.enable ) {
				// 選択した部屋の情報が存在する場合、部屋に入るための処理に
				m_state = State.RoomJoinStart;
			}
			else {
				// 部屋がない場合、

				m_state = State.RoomCreateStart;
				DebugUtil.LogIxravio("部屋作成開始");
			}
		}
		else if( m_pushBackButton ){

			m_nextScene	= NextScene.Back;
			m_state 	= State.FadeWait;

			StopAllButton();

			// Half a second, counted down by UpdateUpdateWait before the scene changes.
			m_timer 	= 0.5f;

			LoadingDisp.instance.needDisp = true;
		}
	}
	/// <summary>
	/// Shared by the three paths into FadeWait; it passes this scene's GameObject to
	/// MenuDragButton.StopAllButton.
	/// </summary>
	void StopAllButton()
	{
		MenuDragButton.StopAllButton(gameObject);
	}

	void UpdateRoomJoinStart()
	{
		// 部屋情報を記憶しておく
		m_roomInfo_hold = RoomList.instance.Get( m_roomSelect.roomIndex );
		// The same RoomInfo handed to the join dialog is kept in m_roomInfo_hold, so that
		// UpdateRoomJoinCommStart sends the request for that room.
		m_roomJoin.StartJoin( m_roomInfo_hold );
		m_state = State.RoomJoin;
	}

	void UpdateRoomJoin()
	{
		if( m_roomJoin.isSelectEnd == false ) {
			return;
		}

		// Any result other than Cancel or Join leaves the state unchanged, so the result is read
		// again on the next frame.
		switch( m_roomJoin.result ) {
		case MissionRoomJoin.Result.Cancel:
			m_state = State.RoomSelectStart;

			DebugUtil.LogIxravio("部屋に参加しませんでした(キャンセル)");
			break;
		case MissionRoomJoin.Result.Join:
			// 身タッチ関係の初期化
			m_state = State.RoomJoinCommStart;

			DebugUtil.LogIxravio("部屋に参加開始");
			break;
		}
	}

	void UpdateRoomJoinCommStart()
	{
		// Sends the join request with the password typed into the join dialog;
		// UpdateRoomJoinCommWait polls for the result.
		MissionRoomComm.CreateRoomIn( m_roomInfo_hold, m_roomJoin.inputPassword );
		m_state = State.RoomJoinCommWait;
	}

	// 部屋参加初期化待ち
	void UpdateRoomJoinCommWait()
	{
		if( MissionRoomComm.instance.isRoomInEnd == false ) {
			return;
		}

		// Only Success leads into the room. FailedEmpty and Failed each show a MENU error text and
		// move to RoomJoinError. Any other result logs a warning and is checked again on the next
		// frame.
		switch( MissionRoomComm.instance.roomInResult ) {
		    // 成功
			case MissionRoomComm.RoomInResult.Success:
				m_nextScene = NextScene.MissionRoom;
				m_state		= State.FadeWait;

				StopAllButton();

				m_timer 	= 0.5f;

				LoadingDisp.instance.needDisp = true;

				DebugUtil.LogIxravio("既存の部屋に参加します");
				break;
			// 満員
			case MissionRoomComm.RoomInResult.FailedEmpty:
			{
				string mes = TextResourceManager.instance.GetString(TextResourceManager.TextGroup.MENU, 41); 
				InitMessage( mes, MessageWindow.MessageLevel.Error, MessageWindow.MessageType.Ok);
				m_state	= State.RoomJoinError;
				break;
			}
			// オペレーション終了済み
			case MissionRoomComm.RoomInResult.Failed:
			{
				string mes = TextResourceManager.instance.GetString(TextResourceManager.TextGroup.MENU, 38); 
				InitMessage( mes, MessageWindow.MessageLevel.Error, MessageWindow.MessageType.Ok );
				m_state 	= State.RoomJoinError;
				break;
			}
			default://ウェイト
				DebugUtil.LogWarning("未知の結果");
			break;
		}
	}

	// 部屋作成開始
	void UpdateRoomCreateStart()
	{
		// 作成したい場所を説明する
		RoomInfo roomInfo = RoomList.instance.Get( m_roomIndex );

		// The create dialog receives the room number of the slot picked in UpdateRoomSelect.
		m_roomCreate.StartSelect( roomInfo.roomNo );
		m_state = State.RoomCreate;
	}

	// 部屋作成
	void UpdateRoomCreate()
	{
		if( m_roomCreate.isSelectEnd == false ) {
			return;
		}

		switch( m_roomCreate.result ) {
		case MissionRoomCreate.Result.Cancel:
			m_state = State.RoomSelectStart;
			break;
		case MissionRoomCreate.Result.Create:
			m_state = State.RoomCreateConfirmStart;
			break;
		}
	}

	// 部屋つくる準備
	void UpdateRoomCreateConfirmStart()
	{
		// Advances at once without a prompt, so UpdateRoomCreateConfirm sends its request on the
		// following frame.
		m_state = State.RoomCreateConfirm;

	}

	//----------------------------
	// ミニメッセージウィンドウ
	//----------------------------
	void InitMessage( string _message, MessageWindow.MessageLevel _level, MessageWindow.MessageType _type )
	{
		// The window is kept in m_messageWindow, which UpdateRoomJoinError polls for isEnd and
		// then destroys; only one window is tracked at a time.
		GameObject messageObject = Instantiate( m_messageWindowPrefab ) as GameObject;
		m_messageWindow          = messageObject.GetComponent<MessageWindow>();
		m_messageWindow.StartWindow( _message, _level, _type );	
		m_messageWindow.dispZ	 = DISP_Z_MESSAGE;
	}

	// 部屋作成？
	void UpdateRoomCreateConfirm()
	{
		DebugUtil.LogIxravio("部屋を作成します");
		// Uses the mission info and password chosen in the create dialog. The result arrives
		// through the same MissionRoomComm flags that a join uses.
		MissionRoomComm.MissionSettingNewRoom( m_roomCreate.missionInfo, m_roomCreate.password );
		m_state	= State.RoomCreateWait;
	}

	// パーティ内容設定中
	void UpdateRoomCreateWait()
	{
		if( MissionRoomComm.instance.isRoomInEnd == false ) {
			return;
		}

		if( MissionRoomComm.instance.roomInResult == MissionRoomComm.RoomInResult.Success ) {

			DebugUtil.LogIxravio("入室します");
			m_nextScene = NextScene.MissionRoom;
			m_state		= State.FadeWait;

			StopAllButton();

			m_timer 	= 0.5f;

			LoadingDisp.instance.needDisp = true;

		} else {
			// Every result other than Success shows the same MENU message, whatever the cause.
			string mesT 	= TextResourceManager.instance.GetString(TextResourceManager.TextGroup.MENU, 39); 
			InitMessage( mesT, MessageWindow.MessageLevel.Error, MessageWindow.MessageType.Ok );
			m_state 	= State.RoomJoinError;
		}
	}

	void UpdateRoomJoinError()
	{
		// Shared by join and create failures. Nothing happens until the player closes the message
		// window.
		if( m_messageWindow.isEnd == false ) {
			return;
		}

		// The join dialog is hidden on both paths before returning to room selection.
		m_roomJoin.Hide();
		m_state = State.RoomSelectStart;
		Destroy( m_messageWindow.gameObject );
	}

	// フェード待ち
	void UpdateUpdateWait()
	{
		// The switch runs once m_timer falls below zero. Starting from 0.5, that takes about 30
		// frames at 60 fps.
		m_timer -= Time.deltaTime;
		if( m_timer >= 0f  ) {
			return;
		}

		switch( m_nextScene ) {
		// 前のシーンに戻る
		case NextScene.Back:
			SceneManager.instance.PopScene();
			m_state = State.End;
			break;
		// ミッションルーム
		case NextScene.MissionRoom:
			SceneManager.instance.PushMissionRoom();
			m_state = State.End;
		break;
		}
		
	}

	// もどるボタンが押された
	void OnPushBackButton(GameObject _sender)
	{
		// This flag is read only by UpdateRoomSelect and is cleared at the end of every Update, so
		// a back press made in any other state is dropped.
		m_pushBackButton = true;
	}

	void OnGUI() {

		// Debug overlay, drawn only when DebugEnvironment.ixravio is set. It shows whether
		// OnlineBehaviour reports being in the lobby.
		if( DebugEnvironment.ixravio == false ) {
			return;
		}

		// 表示開始位置
		int x = 32;
		int y = 32;

		// サイズ
		int width 	= Screen.width/2;
		int height 	= 20;

		// 縦間隔
		int offsetY = height + 10;


		OnlineBehaviour online = OnlineBehaviour.Instance();
		if( online == null ) {
			return;
		}

		// ロビー
		GUI.Label( new Rect( x, y, width, height), "isLobby:" + online.isLobby().ToString() );
		// Moves down by the label height plus 10 pixels, ready for any label drawn after this one.
		y += offsetY;
	}
}
