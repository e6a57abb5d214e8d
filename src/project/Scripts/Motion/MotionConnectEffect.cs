/*
 * Spawns copies of an effect prefab each time the linked MotionConnectTimer reports that its
 * animation clip has passed the start time, giving one burst per trigger. The timer needs an
 * Animation component, from InitConnectEffect or the inspector, before Update can fire.
 */
using System;
using UnityEngine;

// モーションに連動して　エフェクトを生成するスクリプト
public class MotionConnectEffect : MonoBehaviour {
	public MotionConnectTimer	m_motionTimer = null;

	// エフェクトプレハブ
	public	GameObject			m_effectPrefab = null;
	public	bool				m_attach = false;
	
	// 生成数
	public	int					m_count = 1;
	// ランダムエリア
	public	Vector3				m_randomArea = Vector3.zero;
	
	// 連動タイマー
	public MotionConnectTimer ConnectTimer { get { return m_motionTimer; } }

	// 初期化関数
	public	static void	InitConnectEffect( MotionConnectEffect _obj , Animation _animation ) {		
		if ( _obj != null && _animation != null ) {
			// MotionConnectTimer init
			MotionConnectTimer.SetAnimationComponent( _obj.ConnectTimer , _animation );
		}
	}
	
	// 更新
	void Update() {
		if ( m_motionTimer != null ) {
			if( m_motionTimer.Update() ) {
				if ( m_effectPrefab != null ) {
					// Spawns m_count copies per trigger, each at its own random offset; a zero or
					// negative count spawns nothing.
					for( int i = 0 ; i < m_count ; i++ ) {
						var pos = GetRandomAreaVec3( m_randomArea );
						PrefabCreate.Create( m_effectPrefab , transform.position + pos , transform.rotation , m_attach , transform );
					}
				}
			}
		}
	}
	// ランダムエリアの範囲内の座標を返す
	private Vector3 GetRandomAreaVec3( Vector3 _randomArea ) {
		return new Vector3( GetRandomArea( _randomArea.x ) , GetRandomArea( _randomArea.y ) , GetRandomArea( _randomArea.z ) );
	}

	// [-_num～_num]のxyz値を返す
	private float GetRandomArea(float _num) {
		// Abs makes a negative extent act like a positive one: -2 and 2 both give a value in [-2,
		// 2], and 0 always gives 0.
		return ( UnityEngine.Random.Range( Mathf.Abs( _num ) * -1.0f , Mathf.Abs( _num ) ) );
	}

}
