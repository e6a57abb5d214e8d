/*
 * Watches one named AnimationState and makes Update return true once when the clip's play time
 * passes m_StartTime; every MotionConnect component here uses it as its trigger. Elapsed time is
 * summed from the change in AnimationState.time between calls, so Update should be called once per
 * frame. A stopped clip resets the count.
 */
using System;
using UnityEngine;

// モーションに連動するタイマー
[System.Serializable]
public class MotionConnectTimer {
	// アニメーションデータ
	public		Animation	m_animation;
	// モーション指定文字列
	public		string		m_motionString = string.Empty;
	// モーションに連動する開始時間
	public		float		m_StartTime;
	// ループ時にリセットするか
	public		bool		m_LoopReset = true;

	// 経過時間
	private		float		m_timer;
	// アニメーション経過時間前回値
	private		float		m_motion_old_time;
	// 動作中
	private		bool		m_enable;
	// モーション再生中
	private		bool		m_motionEnable;
	// アニメーションステート
	private		AnimationState	m_animeState;
	
	// コンストラクタ
	public		MotionConnectTimer() {
				m_animation = null;
				m_motionString = string.Empty;
				m_StartTime = 0.0f;
				m_LoopReset = false;
				m_timer = 0.0f;
				m_motion_old_time = 0.0f;
				m_enable = false;
				m_animeState = null;
	}
	
  	// Animationコンポーネント取得
	public Animation AnimationComponent {
		set { m_animation = value;	}
	}
    // モーションが動作中か
	public bool MotionEnable {
		get { return m_motionEnable;	}
	}
	
	// 初期化関数
	public	static void	SetAnimationComponent( MotionConnectTimer _obj , Animation _animation ) {		
		if ( _obj != null && _animation != null ) {
			// MotionConnectTimer init
			_obj.AnimationComponent = _animation;
		}
	}

	// データ初期化
	public void		Init( Animation _animation ,string _motion_str , float _start_time , bool _loop_reset ) {
		m_animation = _animation;
		m_motionString = _motion_str;
		m_StartTime = _start_time;
		m_LoopReset = _loop_reset;
		m_timer	= 0.0f;
		m_motion_old_time = 0.0f;
		m_enable = false;
		// Indexes the Animation directly, so Init needs a non-null _animation, unlike Update,
		// which checks for null.
		m_animeState = m_animation[ m_motionString ];
	}
	// 動作チェック
	public bool		Update() {
		if ( m_animation != null && m_motionString != string.Empty ) {
			// m_animeState 取得チェック
			if ( m_animeState == null ) {
				// The state is looked up lazily because the Animation can be assigned after
				// construction through AnimationComponent.
				m_animeState = m_animation[ m_motionString ];
			}
			// m_animeState が取得できない
			if ( m_animeState == null ) {
				return false;
			}
			
			m_motionEnable = m_animeState.enabled;
			// モーション再生中
			if ( m_motionEnable ) {
				// 時間経過計算
				m_timer += m_animeState.time - m_motion_old_time;
				m_motion_old_time = m_animeState.time;
				// ループ時リセット
				if ( m_timer >= m_animeState.length && m_LoopReset ) {
					m_enable = false;
					m_timer -= m_animeState.length;
				}
				// モーションに連動する時間に経過した
				if ( m_timer >= m_StartTime && !m_enable ) {
					m_enable = true;
					// 動作スタート
					return true;
				}
			}else{
				// モーション動作終了
				Reset();
			}
		}
		return false;
	}
	// リセット
	public void		Reset() {
		m_enable = false;
		m_timer	= 0.0f;
		m_motion_old_time = 0.0f;
    }
}
