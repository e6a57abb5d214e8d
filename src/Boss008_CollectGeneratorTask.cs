///-----------------------------------------------------------------
/// <summary>
///     Boss008のジェネレータを回収する
/// </summary>
///-----------------------------------------------------------------
using UnityEngine;

/// <summary>
/// Boss008のジェネレータを回収するクラス.
/// </summary>
public class Boss008_CollectGeneratorTask : BossAimandMovingTask {
	/// <summary>
	/// ステート.
	/// </summary>
	public enum State {
		/// <summary>
		/// Run walks the states in declaration order, Collect_Mv to Collect_St to Collect_Lp to
		/// Collect_Ed, and never goes back. m_State starts at Collect_Mv because it is the first
		/// member, so each task begins by moving.
		/// </summary>
		Collect_Mv,	// 移動
		Collect_St,	// 開始演出
		Collect_Lp,	// 回収中演出
		Collect_Ed,	// 終了処理
	};

	/// <summary>
	/// Point in motion 30 at which the generator pickup sound and the camera shake are played.
	/// </summary>
	const float SE_TIME = 1.1f;

	State m_State;
	/// <summary>
	/// GeneratorTarget, BossComm and GeneratorObj are only written through their setters. The task
	/// works without them because every use is null-checked.
	/// </summary>
	boss08GenCreate m_Generator;
	float m_time;
	BossComm m_BossComm;
	GameObject[] m_GeneratorObj;

	public Boss008_CollectGeneratorTask( BossMotion _motion ) : base( _motion ) {
	}

	public boss08GenCreate GeneratorTarget {
		set { m_Generator = value; }
	}
	public BossComm BossComm {
		set { m_BossComm = value; }
	}
	public GameObject[] GeneratorObj {
		set { m_GeneratorObj = value; }
	}

	/// <summary>
	/// GeneratorTarget must be set before onInit runs. Without a generator, no sound or shake is
	/// registered for motion 30.
	/// </summary>
	public override void onInit() {
		base.onInit();

		autoAiming.AimingSpeed = 180.0f;
		autoMoving.MinDist = 5.0f;

		if(MotionLinkUtil!=null){
			
			if(m_Generator!=null){
				string motionStr = m_Motion.MotionStr(30);
				Transform pos = m_Generator.transform;
				SoundID id = SoundID.SE_BS008_GENERATOR_GET;
				// The sound is placed in 3D at the generator's transform, so it plays where the
				// generator is.
				MotionLinkUtil.AddSoundPlay( motionStr, SE_TIME, LinkUtilInfo.WatchLoop.NO, LinkUtilInfo.Deletable.YES, id,LinkUtilInfo.PlayInfo.PL3D,pos, string.Empty );
				MotionLinkUtil.AddCameraShake( motionStr, SE_TIME, LinkUtilInfo.WatchLoop.NO, LinkUtilInfo.Deletable.YES, 1.0f, string.Empty );
			}
		}
	}
	
	public override bool Run() {
		switch(m_State){
		case State.Collect_Mv:	// 移動
			base.Run();
			// Once auto aiming reports it is finished, the aim speed boost is switched on.
			autoAiming.BoostAimSpeed = autoAiming.IsAutoAimFinished;
			// Moving ends when the base aim-and-move no longer reports running. The next Run call
			// then starts the pickup motion.
			if( !isRunningAimMov ) {
				m_State = State.Collect_St;
			}
			break;

		case State.Collect_St:	// 開始演出
			// Collect_St lasts exactly one Run call. It starts motion 25 with a 0.3 blend, then
			// hands over to the loop state.
			m_State = State.Collect_Lp;
			m_Motion.SetAnimation( 25, 0.3f );
			break;

		case State.Collect_Lp:	// 回収中演出
			// Waits until the current motion's time reaches 1.4. The state change right after
			// makes the pickup work below run exactly once.
			if( m_Motion.NowMotion.time >= 1.4f ) {
				// 回収完了
				m_State = State.Collect_Ed;

				if(m_Generator != null) {
					Object.Destroy(m_Generator.gameObject);
				}
				// Only the BossComm whose isTarget is set sends the formation setup, and only when
				// its CommUnq is a BossCommBee.
				if(m_BossComm!=null && m_BossComm.isTarget){
					BossCommBee comm = m_BossComm.CommUnq as BossCommBee;
					if(comm!=null){
						comm.SendBeeFormationSetup();
					}
				}

				// 非表示になっているジェネレータを表示
				if(m_GeneratorObj!=null){
					// Sets every object in GeneratorObj active again and skips null entries.
					foreach(GameObject objNow in m_GeneratorObj){
						if(objNow!=null){
							objNow.active = true;
						}
					}
				}
			}
			break;

		case State.Collect_Ed:	// 終了処理
			// m_time only counts while isLoopConnectAnimation is true. The task reports done on
			// the first call after more than 1.0 second of such frames.
			if( m_Motion.isLoopConnectAnimation ) {
				m_time += Time.deltaTime;
				if( m_time > 1.0f ) {
					return true;
				}
			}
			break;
		}
		return false;
	}

	public override void onFinish() {
		base.onFinish();

		TransParam = new BossStateTransParam();
		// Whatever happened during the task, the boss is forced on to
		// BOSS_ATTACK_BEE_GENERATE_CRUSH next.
		TransParam.stateForceLink = STATE_NO.BOSS_ATTACK_BEE_GENERATE_CRUSH;

		if(MotionLinkUtil!=null){
			// Clears the motion links, which drops the sound and shake that onInit registered.
			MotionLinkUtil.ListClear();
		}

		autoMoving.Enable = false;
		autoAiming.Enable = false;

		// Returns the boss to motion 1 with a 0.3 blend.
		m_Motion.SetAnimation( 1, 0.3f );
	}
}
