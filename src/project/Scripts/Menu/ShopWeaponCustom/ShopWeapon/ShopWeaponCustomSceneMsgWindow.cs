/*
 * Shows one message, either an Ok error window or a tips window. When it closes, the scene either
 * returns to the previous state or forces a given next state.
 */
using UnityEngine;

public class ShopWeaponCustomSceneMsgWindow : ShopWeaponCustomSceneBase
{
	private MessageWindowNGUI	m_MsgWindow;
	private string				m_Message;
	private ShopWeaponCustom.eSceneState	m_NextSceneState;
	private bool				m_IsTips = false;
	private int					m_TipStep = 0;

	public ShopWeaponCustomSceneMsgWindow( ShopWeaponCustom _manager, string _msg, ShopWeaponCustom.eSceneState _nextSceneState, int _tipStep = 0 ) : base( _manager ) {
		m_Message = _msg;
		m_NextSceneState = _nextSceneState;
		m_TipStep = _tipStep;
		// Any step above zero makes this a tips window; zero or below shows the plain error
		// window.
		m_IsTips = _tipStep <= 0 ? false : true;
	}

	public override void Init() {
		if( !m_IsTips ) {
			m_MsgWindow = m_Manager.OpenMessageWindow( m_Message, MessageWindowNGUI.MessageType.Ok, MessageWindowNGUI.MessageLevel.Error );
		} else {
			m_MsgWindow = m_Manager.OpenTipsWindow( m_Message, m_TipStep );
		}
	}

	public override void Finish() {
		// Destroy
		if( m_MsgWindow != null ) {
			GameObject.Destroy( m_MsgWindow.gameObject );
			m_MsgWindow = null;
		}
	}

	public override void Exec() {
		if( m_MsgWindow != null && m_MsgWindow.isEnd ) {
			GameObject.Destroy( m_MsgWindow.gameObject );
			m_MsgWindow = null;


			// INVALID means there is no fixed target, so the scene steps back; otherwise it forces
			// m_NextSceneState with the flags true and false.
			if( m_NextSceneState == ShopWeaponCustom.eSceneState.INVALID ) {
				// Manual
				m_Manager.SetPrevSceneState();
			} else {
				// Force
				m_Manager.SetNextSceneState( m_NextSceneState, true, false );
			}
		}
	}



}
