/*
 * Builds the scrolling list of room buttons and reports which room the player picked. Start clones
 * a template once per room in RoomList, stacks each clone at a growing offset and hooks its event;
 * StartSelect switches to Main and tweens the panel in. OnPushRoomButton accepts one press in
 * Main, records the room number, moves to End and tweens out. The caller polls isSelectEnd, then
 * reads roomIndex.
 */
using UnityEngine;


//! ボス選択処理
public sealed class MissionRoomSelect
	: MonoBehaviour
{
	public enum State
	{
		Init,	//!< 初期化
		Main,	//!< 通常
		End,	//!< 終了
	}
	
	public GameObject	m_roomButtonTemplate;	//!< ロードしていないと部屋分確保できないので、テンプレートから作る
	public Vector3		m_roomButtonOffset;		//!< ズレ
	
	public UIDraggablePanel	m_panel;		//!< このパネル(pv5)
	
	public UITweener	m_tween;		//!< 出てくるtween(pv5)
	public State		m_state;		//!< 状態
	
	/// <summary>
	/// Holds the pressed room's roomNo, not its position in RoomList.
	/// </summary>
	private int			m_select;		//!< 選択したインデックス

	//! 選択終了(public) 
	public bool isSelectEnd
	{
		get { return ( m_state == MissionRoomSelect.State.End ); }
	}
	

	//! 選択したインデックスを返す
	public int roomIndex { get { return m_select; }		}
	
	//! 開始
	public void StartSelect()
	{
		m_state = State.Main;
		m_tween.Play( true );
		DebugUtil.LogIxravio( "RoomSelect StartSelect" );
	}

	/*! 初期化(外部から呼んでね) */
	public void Init( MissionSelectScene _parent )
	{
		UpdateButton();
	}
	
	//! インスタンス作成
	private void Awake()
	{
	}
	
	//! タンス更新開始
	private void Start()
	{
		//---------------
		// 部屋ボタンを作る
		//---------------
		Vector3 offset = Vector3.zero;
		
		for ( int i = 0; i < RoomList.instance.roomCount; i++ ) {
			GameObject obj = Instantiate( m_roomButtonTemplate ) as GameObject;
			
			MissionSelectRoomButtonNGUI roomButtonNGUI = obj.GetComponent<MissionSelectRoomButtonNGUI>();
			RoomInfo roomInfo = RoomList.instance.Get( i );
			
			obj.transform.parent = m_roomButtonTemplate.transform.parent;
			obj.transform.localScale = m_roomButtonTemplate.transform.localScale;
			obj.transform.localPosition = m_roomButtonTemplate.transform.localPosition;
			obj.transform.rotation = m_roomButtonTemplate.transform.rotation;
			
			// Button i sits at the template's local position plus i times m_roomButtonOffset; for
			// example, an offset of (0,-80,0) puts the third button 160 units below the template.
			obj.transform.localPosition += offset;
			
			roomButtonNGUI.InitRoomButton( roomInfo );
			roomButtonNGUI.buttonEvent += OnPushRoomButton;
			
			offset += m_roomButtonOffset;
		}

		// After cloning, the template is detached and deactivated so it is not shown as an extra
		// button.
		m_roomButtonTemplate.transform.parent = null;
		UnityUtil.SetActiveRelativeGameObject( m_roomButtonTemplate, false );
		
		if ( m_panel != null ) {
			m_panel.UpdateScrollbars( true );	
		}
	}
	
	private void UpdateButton()
	{
	}
	
	private void UpdateButtonSingle( int _i, int _roomNo )
	{
	}
	
	private void OnPushRoomButton( RoomInfo _room )
	{
		// Presses before StartSelect or after a choice are ignored, so only the first press in
		// Main counts.
		if ( m_state != State.Main ) {
			return;
		}

		//********** PV5 **********
		
		m_select = _room.roomNo;
		m_state = State.End;
		
		m_tween.Play( false );
	}
	
	/*! 毎フレーム更新 */
	private void Update()
	{
		switch ( m_state ) {
		default:
		case State.Init:
			break;
			
		case State.Main:
			UpdateButton();
			break;
		}
	}
}
