/*
 * Polls a MotionConnectTimer every frame and calls BossUtil.CameraShake with m_ShakeTime each time
 * the timer's Update returns true. InitCameraShake hands an Animation to the timer through
 * MotionConnectTimer.SetAnimationComponent and does nothing when either argument is null.
 */
using UnityEngine;

//-----------------------------------------------------------
// とある MonoBaeなClass にシームレスアニメーションを繋ぐTimerの Wrapper
//-----------------------------------------------------------
public class MotionConnectCameraShake : MonoBehaviour {

	public MotionConnectTimer m_motionTimer = null;

	public float m_ShakeTime = 1.0f;


	public MotionConnectTimer ConnectTimer{
		get{
			return m_motionTimer;
		}
	}


	// シームレスアニメーションTimer初期化
	public static void InitCameraShake(MotionConnectCameraShake _obj,Animation _animation){

		if( _obj != null && _animation != null ){
			MotionConnectTimer.SetAnimationComponent( _obj.ConnectTimer ,_animation );
		}
	}


	// Update is called once per frame
	void Update () {

		// Without an assigned timer the component does nothing each frame.
		if( m_motionTimer == null)
		{
			return;
		}

		if( m_motionTimer.Update() )
		{
			BossUtil.CameraShake(m_ShakeTime);
		}
	}
}
