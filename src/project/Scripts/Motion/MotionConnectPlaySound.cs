/*
 * Plays a sound ID once per timer trigger. It either plays at this object's position through
 * SoundManager.Play3D or plays unpositioned through Play. The 3D case reads the transform cached
 * in Start, so Update relies on Start having run first.
 */
using UnityEngine;

// モーションに連動して　SE再生
public class MotionConnectPlaySound : MonoBehaviour {
	// 再生タイプ
	public	enum PlayType {
				PLAY_3D ,
				PLAY_2D ,
			}
	
	// 連動用
	public	MotionConnectTimer	m_motionTimer = null;
	// サウンドID
	public	SoundID				m_soundID;
	// モーションに連動して　サウンドを出す場所
	public	PlayType			m_playType;
	
	// Transform
	private	Transform			m_Transform;
	
	// 連動タイマー
	public MotionConnectTimer ConnectTimer { get { return m_motionTimer; } }

	// 初期化
	public	static void	InitConnectSound( MotionConnectPlaySound _obj , Animation _animation ) {		
		if ( _obj != null && _animation != null ) {
			// MotionConnectTimer init
			MotionConnectTimer.SetAnimationComponent( _obj.ConnectTimer , _animation );
		}
	}
	
	// Transform取得
	void Start() {
		m_Transform = transform;
	}

	// 再生
	void Update () {
	
		if( m_motionTimer != null ) {
			if( m_motionTimer.Update() ) {
				// サウンド再生
				if ( m_playType == PlayType.PLAY_3D ) {
					// 3D
					SoundManager.instance.Play3D( m_soundID , m_Transform.position );
				}else
				if ( m_playType == PlayType.PLAY_2D ) {
					// 2D
					SoundManager.instance.Play( m_soundID );
				}
			}
		}
	}
}
