/*
 * One operation entry in the mission select list, showing its title, two-digit operation number
 * and per-mission completion icons. Init binds the OperationData and sets the title and digits.
 * Update then recomputes the icons every frame from the active character's progress, so they
 * follow completion without further calls. The onPush callback receives the bound operation when
 * the button is pressed.
 */
using UnityEngine;


public sealed class MissionSelectOperationButton
	: MonoBehaviour
{
	public delegate void ButtonEvent( OperationData _operationData );

	public UILabel	m_title;
	public UISprite m_spriteOperationNo_1;
	public UISprite m_spriteOperationNo_10;

	public OperationData m_operationInfo;

	public UISprite[] m_spriteClearMission;		// 各ミッションの完了スプライト

	public UISprite[] m_spriteMissionEnd;		// 各ミッションの完了スプライト - もう1つのなにか
	
	// プッシュ通知
	private ButtonEvent m_pushButton;
	
	private bool m_initEnd;
	
	/*! プッシュ通知 */
	public ButtonEvent onPush
	{
		get { return m_pushButton; }
		set { m_pushButton = value; }
	}

	private void Update()
	{
		//---------------
		// 各ミッションの完了状況
		//---------------
		OperationOpenManager operationManager =
			PlayerData.instance.ActiveCharacterData.operationManager;
		
		MissionTargetManager mtManager
			= PlayerData.instance.ActiveCharacterData.missionTargetManager;
		
		// The all-clear sprites stay hidden until Init has run; after that every non-null entry
		// shows the same all-clear result for the whole operation.
		if ( m_initEnd ) {
			for ( int i = 0; i < m_spriteClearMission.Length; ++i ) {
				if ( m_spriteClearMission[i] != null ) {
					m_spriteClearMission[i].gameObject.active =
						operationManager.IsOperationMissionAllClear( m_operationInfo, mtManager );
				}
			}
		}

		int liveSpriteCount = 0;
		bool[] isMissionCompletes = new bool[m_spriteMissionEnd.Length];

		MissionTargetManager mtManager2 = PlayerData.instance.ActiveCharacterData.missionTargetManager;
		// This operation's missions fill m_spriteMissionEnd in MissionList order, one slot each,
		// with the on or off icon, so the slot array must be at least as long as the operation's
		// mission count.
		for ( int i = 0; i < MissionList.instance.missionCount; ++i ) {
			MissionList.MissionInfo missionInfo = MissionList.instance.Get( i );
			
			if ( missionInfo.phase != m_operationInfo.phase
			    || missionInfo.operationNo != m_operationInfo.operationNo )
			{
				continue;
			}

			isMissionCompletes[liveSpriteCount] = mtManager2.IsCompleteMission( missionInfo );
			m_spriteMissionEnd[liveSpriteCount].gameObject.active = true;
			
			if ( isMissionCompletes[liveSpriteCount] ) {
				m_spriteMissionEnd[liveSpriteCount].spriteName = "icon_bullet_on";
			} else {
				m_spriteMissionEnd[liveSpriteCount].spriteName = "icon_bullet_off";
			}

			++liveSpriteCount;
		}
		
		// Slots past the operation's mission count are hidden; for example, three missions with
		// five slots hides slots 3 and 4.
		for ( int i = liveSpriteCount; i < m_spriteMissionEnd.Length; ++i ) {
			m_spriteMissionEnd[i].gameObject.active = false;
		}
	}

	/*! 初期化 */
	public void Init( OperationData _operation )
	{
		m_initEnd = true;
		
		//---------------
		// 各ミッションの完了状況
		//---------------
		for ( int i = 0; i < m_spriteClearMission.Length; ++i ) {
			if ( m_spriteClearMission[i] != null ) {
				m_spriteClearMission[i].gameObject.active = false;
			}
		}

		m_operationInfo = _operation;

		// ミッション名の設定
		m_title.text = TextResourceManager.instance.GetString( 
			TextResourceManager.TextGroup.OPERATION_NAME, _operation.id );
	
		m_spriteOperationNo_1.spriteName = "operation_num_" + ( _operation.operationNo % 10 );
		m_spriteOperationNo_10.spriteName = "operation_num_" + ( _operation.operationNo / 10 );
	
		int[] indexOffset = new int[] { 0, 1, 12, 27 };

		int textID;
		// The text id is a per-phase base plus the one-based operation number, e.g. phase 2,
		// operation 3 gives 12 + 3 - 1 = 14; phase must be 0 to 3 to index the table, and this
		// text replaces the title set from _operation.id above.
		textID = indexOffset[_operation.phase] + _operation.operationNo - 1;
		
		m_title.text =
			TextResourceManager.instance.GetString( TextResourceManager.TextGroup.OPERATION_NAME, textID );
	}
	
	//! ボタンが押された
	public void OnPushButton( GameObject _sender )
	{
		if ( m_pushButton != null ) {
			m_pushButton( m_operationInfo );
		}
	}
}
