/*
 * A single mission entry button. Init stores the mission and fills the boss and map labels,
 * SetSelected tints the background by comparing mission numbers with the chosen one, and a press
 * passes the stored mission to the onPush callback.
 */
using UnityEngine;


public sealed class MissionSelectButton
	: MonoBehaviour
{
	public delegate void ButtonEvent( MissionList.MissionInfo _missionInfo );


	public UILabel		m_labelStage;
	public UILabel		m_labelTarget;
	
	public UISprite		m_spriteBack;
	public Color		m_backColorSelect;
	public Color		m_backColorNonSelect;

	private MissionList.MissionInfo	m_missionInfo;
	private ButtonEvent				m_buttonEvent;

	// プッシュ通知 
	public ButtonEvent onPush
	{
		get	{ return m_buttonEvent; }
		set	{ m_buttonEvent = value; }
	}

	/*! 初期化 */
	public void Init( MissionList.MissionInfo _info )
	{
		m_missionInfo = _info;
		
		// Either label may be left unassigned; it is then skipped.
		if ( m_labelTarget != null ) {
			m_labelTarget.text = BossLifeGauge.GetBossName( _info.bossType );
		}
		if ( m_labelStage != null ) {
			m_labelStage.text = GameConst.GetMapString( _info.mapType );
		}
	}

	/*! 選択状態の更新 */
	public void SetSelected( MissionList.MissionInfo _info )
	{
		bool enable = true;
		
		// Only missionNo is compared, so two missions with the same number would both be
		// highlighted.
		if ( _info.missionNo != m_missionInfo.missionNo ) {
			enable = false;
		}

		if ( m_spriteBack != null ) {
			if ( enable ) {
				DebugUtil.LogMenu( "Active: " + "buttonMissionNo = " + m_missionInfo.missionNo + " selectMissionNo = " + _info.missionNo );
				m_spriteBack.color = m_backColorSelect;
			} else {
				DebugUtil.LogMenu( "NoActive " +"buttonMissionNo = " + m_missionInfo.missionNo + " selectMissionNo = " + _info.missionNo );
				m_spriteBack.color = m_backColorNonSelect;
			}
		}
	}

	private void OnPushButton(GameObject _sender)
	{
		if ( m_buttonEvent != null ) {
			m_buttonEvent( m_missionInfo );
		}
	}
};
