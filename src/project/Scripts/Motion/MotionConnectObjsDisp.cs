/*
 * Applies m_SetDisp to every non-null entry of an array of objects each time the linked timer
 * fires. Both the timer and the array must be set, or the timer isn't advanced at all.
 */
using UnityEngine;

// モーションに連動して　複数オブジェクトのOn・Off
public class MotionConnectObjsDisp : MonoBehaviour {
	public	MotionConnectTimer	m_motionTimer = null;
	public	GameObject[]		m_DispObject = null;
	public bool					m_SetDisp = true;
	
	// 連動タイマー
	public MotionConnectTimer ConnectTimer { get { return m_motionTimer; } }
	public GameObject[] DispObject { set { m_DispObject = value; } }
	
	// 初期化関数
	public	static void	InitObjDisp( MotionConnectObjsDisp _obj , Animation _animation , GameObject[] _disp_object ) {		
		if ( _obj != null && _animation != null ) {
			// MotionConnectTimer init
			MotionConnectTimer.SetAnimationComponent( _obj.ConnectTimer , _animation );
		}
		if ( _obj != null && _disp_object != null ) {
			// disp data init
			_obj.DispObject = _disp_object;
		}
	}
	
	// 更新
	void Update () {
	
		if( m_motionTimer != null && m_DispObject != null) {
			if( m_motionTimer.Update() ) {
				// Null slots are skipped, so a partly filled array still works.
				for( int i=0; i<m_DispObject.Length; i++ ) {
					if ( m_DispObject[i] != null ) {
						// 表示・非表示
						UnityUtil.SetActiveRelativeGameObject( m_DispObject[i] , m_SetDisp ); 
					}
				}
			}
		}
	}
}
