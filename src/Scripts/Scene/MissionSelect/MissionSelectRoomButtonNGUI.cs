/*
 * Shows one room slot of the room list on an NGUI button and keeps it in step with RoomList.
 * InitRoomButton writes the room, phase and operation digits, then picks one of three looks:
 * loading while the data has not arrived, empty, or populated with owner name, member count and
 * password icon. Once InitRoomButton has run, Update polls RoomList every frame and reapplies the
 * look when CheckChange reports a difference. OnPushButton hands the stored RoomInfo to
 * buttonEvent.
 */
using UnityEngine;

//-------------------------------------
// ルーム選択のNGUI版ルームボタン
//--------------------------------------
public sealed class MissionSelectRoomButtonNGUI : MonoBehaviour {

	// ベーススプライト名
	const string SPRITE_BASE_NORMAL 	= "btn_mission";
	const string SPRITE_BASE_EMPTY  	= "btn_mission_empty";
	/// <summary>
	/// FULL and NOT_OPEN hold the same sprite name.
	/// </summary>
	const string SPRITE_BASE_FULL			= "btn_mission_close";
	const string SPRITE_BASE_LOADING	= "room_loading";
	const string SPRITE_BASE_NOT_OPEN = "btn_mission_close";

	// インスペクタ設定
	public UISprite m_passwordIcon;
	public UISprite m_buttonBase;
	public UISprite m_roomNo_1;
	public UISprite m_roomNo_10;
	public UISprite m_phaseNo_1;
	public UISprite m_phaseNo_10;
	public UISprite m_operationNo_1;
	public UISprite m_operationNo_10;
	public UISprite m_operationSubNo_1;
	public UISprite m_operationSubNo_10;
	public UILabel m_ownerName;
	public UILabel m_memberCount;
	/// <summary>
	/// Extra sprites that SetRoomEnableOnlySpriteVisible shows or hides together with the digit
	/// sprites.
	/// </summary>
	public UISprite[] m_normalSprite;
	
	// 部屋の情報
	private RoomInfo m_roomInfo;

	// スプライトのグループ
	FlexArray<UISprite> m_spriteNormal = new FlexArray<UISprite>();

	// ボタンが押された場合に呼ばれるイベント
	public ButtonEvent buttonEvent { get; set;}
	public delegate void ButtonEvent( RoomInfo _roomInfo );	// 押した部屋の情報が渡ってくる

	// まだ、初期化されていなくて、何か処理が走っちゃうから、それを遮断するための処理
	bool m_initEnd = false;

	/// <summary>
	/// Collects the six phase and operation digit sprites into one group so
	/// SetRoomEnableOnlySpriteVisible can toggle them in a loop. It relies on the inspector fields
	/// being assigned before Awake runs.
	/// </summary>
	void Awake( )
	{
		// スプライトのグループ
		m_spriteNormal.PushBack( m_phaseNo_1 );
		m_spriteNormal.PushBack( m_phaseNo_10 );
		m_spriteNormal.PushBack( m_operationNo_1 );
		m_spriteNormal.PushBack( m_operationNo_10 );
		m_spriteNormal.PushBack( m_operationSubNo_1 );
		m_spriteNormal.PushBack( m_operationSubNo_10 );
	}
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {

		// Until InitRoomButton has run once, m_roomInfo has not been set and there is no room
		// number to look up, so polling is skipped.
		if( m_initEnd == false ) {
			return;
		}

		// データが古い場合は再設定
		RoomInfo roomInfo = RoomList.instance.Get( m_roomInfo.roomNo );
		// The entry is looked up by the stored room number. When CheckChange reports that the
		// stored snapshot differs, the whole button is rebuilt from the newer entry, which also
		// replaces m_roomInfo.
		if( roomInfo.CheckChange( m_roomInfo ) ) {
			InitRoomButton( roomInfo );
		}
		

	}


	//----------------------------
	// ローディングの表示設定
	//----------------------------
	void SetLoadingVisible( bool _visible )
	{
	}

	//--------------------------------
	// 部屋の情報を反映
	//---------------------------------
	public void InitRoomButton( RoomInfo _roomInfo )
	{
		// Reset to the normal base first so that a loading, empty or closed look left by an
		// earlier call does not carry over. The branches below overwrite it where needed.
		m_buttonBase.spriteName = SPRITE_BASE_NORMAL;

		// 部屋情報取得
		m_roomInfo = _roomInfo;

		// 部屋番号を反映( ここは、受け取らなくても、配置すれば、全部の情報を受け取るまで、表示されない )
		int roomNo = _roomInfo.roomNo + 1;
		// Room numbers are shown from 1. For example, roomNo 12 becomes 13, which gives room_num_3
		// for the ones digit and room_num_1 for the tens. Below 10 the tens digit shows
		// room_num_0.
		m_roomNo_1.spriteName = "room_num_" + (roomNo % 10).ToString();
		if( roomNo >= 10 ) {
			m_roomNo_10.spriteName = "room_num_" + (roomNo / 10).ToString();
		}
		else{
			m_roomNo_10.spriteName = "room_num_0";
		}

		// Without mission info, the six digit sprites keep whatever names they had before.
		if( _roomInfo.missionInfo != null ) {
		m_phaseNo_1.spriteName  = "phase_num_" + (_roomInfo.missionInfo.phase % 10 ).ToString();
		// The tens digit is written even for one-digit values, so phase 7 shows phase_num_0 and
		// phase_num_7.
		m_phaseNo_10.spriteName = "phase_num_" + (_roomInfo.missionInfo.phase / 10 ).ToString();

		m_operationNo_1.spriteName  = "phase_num_" + (_roomInfo.missionInfo.operationNo % 10).ToString();
		m_operationNo_10.spriteName = "phase_num_" + (_roomInfo.missionInfo.operationNo / 10).ToString();

		// The mission's index within its operation is zero-based, so adding 1 makes the first
		// mission show as 01.
		int operationSubNo = MissionList.GetMissionIndexInOperation( _roomInfo.missionInfo ) + 1;
		m_operationSubNo_1.spriteName = "phase_num_" + (operationSubNo % 10).ToString();
		m_operationSubNo_10.spriteName= "phase_num_" + (operationSubNo / 10).ToString();
		}

		// データ受信終了前
		if( _roomInfo.receiveEnd == false ) {
			// receiveEnd is checked before enable, so a room whose data is still arriving shows
			// the loading look even if it turns out to be empty.
			InitRoomButtonLoading();
		}
		// 部屋が空
		else if( _roomInfo.enable == false ) 
		{	
			InitRoomButtonEmpty( _roomInfo );
		}
		else
		{
			// 表示物設定
			string peopleNo = TextResourceManager.instance.GetString(TextResourceManager.TextGroup.MENU, 45); 
			// The separator between the current count and the limit comes from the MENU text
			// group, which MissionSelectScene loads in Awake. For example, 2 and 4 give "2", then
			// the separator, then "4".
			string memberCountStr = _roomInfo.currentCount.ToString() + peopleNo + _roomInfo.roomLimit.ToString();
			m_memberCount.text = memberCountStr;
			m_ownerName.text = _roomInfo.ownerName;

			SetRoomEnableOnlySpriteVisible(true);

			// The lock icon is shown for any room whose password is not empty.
			m_passwordIcon.enabled = !_roomInfo.passwordEmpty;

			// 封鎖
			if( _roomInfo.notOpenOperation ) {
				// A room flagged notOpenOperation keeps its texts and digits; only the base sprite
				// is swapped.
				m_buttonBase.spriteName = SPRITE_BASE_NOT_OPEN;
			}
		}

		// Set last so that Update starts polling only after m_roomInfo holds a room.
		m_initEnd = true;
	}
	
	//--------------------------------
	// ローディング用
	//---------------------------------
	void InitRoomButtonLoading( )
	{
		SetRoomEnableOnlySpriteVisible(false);
		m_buttonBase.spriteName = SPRITE_BASE_LOADING;
	}
	
	//--------------------------------
	// 部屋が無いときの見た目を設定
	//---------------------------------
	void InitRoomButtonEmpty( RoomInfo _roomInfo )
	{
		SetRoomEnableOnlySpriteVisible(false);

		// 背景のスプライトを空き部屋用にする
		m_buttonBase.spriteName = SPRITE_BASE_EMPTY;
	}

	// 部屋が存在する時だけ支持するBoardを構成するスプライトの配置切り替え
	void SetRoomEnableOnlySpriteVisible( bool _visible )
	{
		// 部屋情報
		foreach( UISprite obj in m_spriteNormal ) {
			// Whole GameObjects are switched on or off, not just their renderers.
			obj.gameObject.active = _visible;
		}

		// オペレーションオブジェクト
		foreach( UISprite obj in m_normalSprite ) {
			obj.gameObject.active = _visible;
		}

		// テキスト系
		if( _visible == false ) {
			// Texts are cleared only when hiding. When showing, the caller fills them, as
			// InitRoomButton does before calling this with true.
			m_memberCount.text = string.Empty;
			m_ownerName.text	= string.Empty;

			if( m_passwordIcon != null ) {
				m_passwordIcon.enabled = _visible;
			}

		}

	}

	// ボタンコールバック
	void OnPushButton( GameObject _sender )
	{
		// データ受信終了前
		if( m_roomInfo.receiveEnd == false || m_roomInfo.setting ) {
			// Presses are ignored while the room data is still arriving or the room is flagged as
			// being set up.
			return;
		}

		// コールバック実行
		if( buttonEvent != null ) {
			// buttonEvent is optional; with no handler assigned, a press does nothing.
			buttonEvent( m_roomInfo );
		}

	}
}
