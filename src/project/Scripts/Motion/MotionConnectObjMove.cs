/*
 * Moves an object for a fixed time once the linked timer fires. It uses the object's
 * CharacterController when it has one and a world-space Translate otherwise. Start caches the
 * transform and controller. Update arms the move on a trigger and then advances it every frame
 * until more than m_moveTime seconds have passed.
 */
using UnityEngine;

// モーションに連動して　オブジェクトの移動
public class MotionConnectObjMove : MonoBehaviour {
	public	MotionConnectTimer	m_motionTimer = null;
	public	GameObject			m_MoveObject = null;
	
	public	Vector3				m_Direction = Vector3.zero;
	public	float				m_speed = 1.0f;
	public	float				m_moveTime;
	
	private	bool				m_move = false;
	private	bool				m_end = false;
	private	float				m_timer;
	private	Transform			m_moveTransform;
	private	CharacterController	m_controller;
	
	// 連動タイマー
	public MotionConnectTimer ConnectTimer { get { return m_motionTimer; } }

	// 初期化関数
	public	static void	InitObjMove( MotionConnectObjMove _obj , Animation _animation ) {		
		if ( _obj != null && _animation != null ) {
			// MotionConnectTimer init
			MotionConnectTimer.SetAnimationComponent( _obj.ConnectTimer , _animation );
		}
	}

	// 開始
	void Start() {
		if ( m_MoveObject != null ) {
			m_moveTransform = m_MoveObject.transform;
			m_controller = m_MoveObject.GetComponent<CharacterController>();	
		}
	}
	
	// 更新
	void Update () {
		if ( m_motionTimer != null ) {
			if( m_motionTimer.Update() ) {
				// Triggers that arrive while a move is running are ignored, so a move is never
				// restarted midway.
				if ( !m_move ) {
					m_timer = 0.0f;
					m_move = true;
					m_end = false;
				}
			}
			// オブジェクト移動
			if ( !m_end && m_move ) {
				if ( m_MoveObject != null ) {
					if ( m_controller == null ) {
						m_controller = m_MoveObject.GetComponent<CharacterController>();
					}
					// m_Direction is local to the object, and rotating it by the object's rotation
					// gives world space: (0,0,1) at speed 2 with m_moveTime 1 moves about 2 units
					// forward.
					Vector3 vec = m_moveTransform.rotation * m_Direction;
					vec *= m_speed * Time.deltaTime;
					if ( m_controller == null ) {
						// translate
						m_moveTransform.Translate( vec , Space.World );
					}else{
						// move
						m_controller.Move( vec );
					}

					// timer
					m_timer += Time.deltaTime;
					if (m_timer > m_moveTime) {
						m_move = false;
						m_end = true;
					}
				}
			}
		}
	}
}
