/*
 * After the linked timer fires, waits m_DelayTime and then spawns the effect prefab every
 * m_RepeatTime seconds while the clip keeps playing. MotionEnable is read right after the timer's
 * Update, so the repeats stop on the first frame the clip is disabled.
 */
using UnityEngine;

// モーションに連動してエフェクト生成
public class MotionWatchRepeatEffect : MonoBehaviour {
	public	MotionConnectTimer	m_motionTimer = null;
	
	// エフェクトの生成プレハブ
	public	GameObject			m_effectPrefab = null;
	// 生成する時間
	public	float				m_DelayTime;
	// リピート生成時間（登場後の表示時間）
	public	float				m_RepeatTime = 1.0f;
	// エフェクトをキャラに付けるかどうか
	public	bool				m_attach = false;
	
	// 生成フラグ
	private	bool				m_enable = false;
	// 経過時間
	private	float				m_timer;	
	// Transform
	private	Transform			m_Transform;
	
	// 連動タイマー
	public MotionConnectTimer ConnectTimer { get { return m_motionTimer; } }

	// 初期化関数
	public	static void	InitRepeatEffect( MotionWatchRepeatEffect _obj , Animation _animation ) {		
		if ( _obj != null && _animation != null ) {
			// MotionConnectTimer init
			MotionConnectTimer.SetAnimationComponent( _obj.ConnectTimer , _animation );
		}
	}

	//============================================================
	// 初期化
	//============================================================
	void Start () {
	
		m_timer = m_DelayTime;
		m_Transform = transform;
	}

	// 更新
	void Update () {
		
		if( m_motionTimer != null) {
			if( m_motionTimer.Update() ) {
				// 動作スタート
				m_timer = m_DelayTime;
				m_enable = true;
			}
			
			if ( m_enable && m_motionTimer.MotionEnable ) {
				// エフェクト生成
				m_timer -= Time.deltaTime;
				// With a delay of 0.2 and a repeat of 1, spawns happen about 0.2, 1.2 and 2.2
				// seconds after the trigger.
				if ( m_timer < 0.0f ) {
					m_timer = m_RepeatTime;
					// エフェクトの生成
					if ( m_effectPrefab != null ) {
						PrefabCreate.Create( m_effectPrefab , m_Transform.position , m_Transform.rotation , m_attach , m_Transform );					
					}
				}
			}else{
				// 動作終了
				m_enable = false;
			}
		}
	}
}
