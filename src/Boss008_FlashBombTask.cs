/*
 * Runs a charged flash attack as a state machine that is advanced one step per Run call. After the
 * inherited aim-and-move phase, it sets the boss's IsFlashCharge flag and plays a charge start
 * clip. During the charge loop, a MotionConnectTimer made in onInit paces a sound and swaps the
 * wing effects to the next prefab in the array. After three clip lengths, the charge flag is
 * cleared, the wing effects are destroyed and the flash clip starts. Once the flash clip reaches
 * its loop, a sound is registered, attack id 5 runs past 0.6 s, and the task returns true when the
 * following clip connects to its loop. onFinish clears the flag, the attack and the links.
 */
using UnityEngine;

[AddComponentMenu("Script/BossState/Boss008_FlashBombTask")]
/*==============================================================================*/
///@brief	ボスのタスク
public class Boss008_FlashBombTask : BossAimandMovingTask
{
	//-------------------------------------------------------
	public enum State
	{
		AimandMove,		// 回避＆移動
		AttackChargeSt,	// 攻撃チャージ開始
		AttackChargeLp,	// 攻撃チャージ
		AttackSt,		// 攻撃開始
		AttackLp,		// 攻撃
		AttackEnd,		// 攻撃終了
	}
	/// <summary>
	/// Starts as AimandMove.
	/// </summary>
	private State m_state;

	private boss08Control m_bossObject;
	/// <summary>
	/// Created in onInit, so Run must not be called before onInit. Its Update result gates both the
	/// charge-tick block and the wing sound in AttackLp.
	/// </summary>
	private MotionConnectTimer m_MotionTimer;
	private GameObject[] m_FlashBombEffectPrefab;			// エフェクト複数
	/// <summary>
	/// This index only ever increases, so each prefab is used at most once and the wing effects
	/// stop changing once it reaches the array length. The two fields below hold the current left
	/// and right instances.
	/// </summary>
	private int m_effect_idx;
	private GameObject m_L_EffectObj;
	private GameObject m_R_EffectObj;

	public boss08Control BossObject{set{
		m_bossObject = value;
	}}

	public GameObject[] FlashBombEffectPrefab{set{
		m_FlashBombEffectPrefab = value;
	}}

	/******************************************************************/

	public Boss008_FlashBombTask(BossMotion _motion) : base(_motion) { }
	
	/*
     * \brief   初期化
     */
    public override void onInit()
    {
		base.onInit();

		//--------------------------
		// 攻撃エフェクトの開始モーション
		string name = m_Motion.MotionStr((int)boss08Control.MotionTable.PRELIGHT_PL_LP);
		m_MotionTimer = new MotionConnectTimer();
		// The timer is bound to the charge loop clip's name, with the given 0.6 and true.
		m_MotionTimer.Init( m_Motion.Animation, name, 0.6f, true );

	}
    
	/*
     * \brief   実行
     * \retval  true    処理終了
     * \retval  false   処理継続
     */
    public override bool Run()
    {
		switch(m_state)
		{
		case State.AimandMove:
			base.Run();

			if(!isRunningAimMov)
			{
				// 角度調整終了
				m_state = State.AttackChargeSt;
				// m_bossObject is used here without a check, so BossObject must be set before the
				// task runs.
				m_bossObject.IsFlashCharge = true;
				m_Motion.SetAnimation((int)boss08Control.MotionTable.PRELIGHT_PL_ST, 0.30f);
			}
            break;
		case State.AttackChargeSt:
			// isLoopConnectAnimation is the signal that the start clip has handed over to its
			// loop.
			if(m_Motion.isLoopConnectAnimation)
			{
				m_state = State.AttackChargeLp;
			}
			break;
		case State.AttackChargeLp:
			// Clip time is compared with three clip lengths. For a 1.2 s clip, the charge ends
			// once time exceeds 3.6 s.
			if(m_Motion.NowMotion.time > m_Motion.NowMotion.length*3)
			{
				m_state = State.AttackSt;
				m_bossObject.IsFlashCharge = false;
				m_Motion.SetAnimation((int)boss08Control.MotionTable.PRELIGHT_PL_ED, 0.30f);

				Object.Destroy(m_L_EffectObj);
				Object.Destroy(m_R_EffectObj);
				
			}
			
			//---------------------------
			// エフェクト毎に生成
			//---------------------------
			if(m_MotionTimer.Update())
			{
				// 再生
				SoundManager.instance.Play3D( SoundID.SE_BS008_ACULEUS, m_bossObject.transform.position );
				
				// A null array skips only the effect swap; the sound still plays on each timer
				// tick.
				if(m_FlashBombEffectPrefab!=null)
				{
					if(m_effect_idx < m_FlashBombEffectPrefab.Length)
					{
						Transform L_ObjTransform = CollectNode.GetNodeTransform( "nc_b_L_wing" );
						Transform R_ObjTransform = CollectNode.GetNodeTransform( "nc_b_R_wing" );
						
						Object.Destroy( m_L_EffectObj );
						Object.Destroy( m_R_EffectObj );
						
						// Both wings get the same prefab, then the index advances. Example: with
						// three prefabs, ticks 1 to 3 use indices 0, 1 and 2, and later ticks only
						// play the sound.
						m_L_EffectObj = PrefabCreate.Create( m_FlashBombEffectPrefab[m_effect_idx], L_ObjTransform, true );
						m_R_EffectObj = PrefabCreate.Create( m_FlashBombEffectPrefab[m_effect_idx], R_ObjTransform, true );
						
						m_effect_idx++;
					}
				}
			}
			break;
			
		case State.AttackSt:
			if(m_Motion.isLoopConnectAnimation)
			{
				//================================
				// LP入った瞬間設定する必要あり
				//================================
				string MOTION_NAME = m_Motion.MotionStr((int)boss08Control.MotionTable.FLASH_BOMB_ED);
			
				// The sound is registered at 0.60 against the name of the flash end clip, not the
				// clip now playing.
				Transform _transform = m_bossObject.transform;
				
				// SE & Effectを生成(先に登録したものから順に生成)
				{
					SoundID _soundId = SoundID.SE_BS008_WING2;
					MotionLinkUtil.AddSoundPlay( 
							MOTION_NAME, 0.60f, 
							LinkUtilInfo.WatchLoop.NO, 
							LinkUtilInfo.Deletable.YES, 
							_soundId , 
							LinkUtilInfo.PlayInfo.PL3D, _transform, string.Empty );
							
				}
				
				// The state changes on the same call as the registration, so the sound is added
				// only once.
				m_state = State.AttackLp;
			}
			break;
			
		case State.AttackLp:
			
			if(m_MotionTimer.Update())
			{
				// 再生
				SoundManager.instance.Play3D( SoundID.SE_BS008_WING2, m_bossObject.transform.position );
			}
			
			// Past 0.6 s, attack id 5 is restarted whenever isAttack is false, until the clip time
			// passes its length.
			if(m_Motion.NowMotion.time > 0.6f )
			{
				if ( BossAttack.isAttack == false )
				{
					BossAttack.AttackStart(5, WeaponGroupNo);
				}
			}
			if(m_Motion.NowMotion.time > m_Motion.NowMotion.length)
			{
				// The charge loop clip is set here rather than an end clip. AttackEnd waits for
				// that clip to connect to its loop.
				m_Motion.SetAnimation((int)boss08Control.MotionTable.PRELIGHT_PL_LP, 0.30f);
				
				m_state = State.AttackEnd;
			}
			
			
			break;

		case State.AttackEnd:
			if(m_Motion.isLoopConnectAnimation)
			{
				return true;
			}
			break;
		}
		return false;	
	}
	
	/*
     * \brief   後処理
     */
    public override void onFinish()
    {
        // 基底実行
        base.onFinish();

		// These settings are applied even when the task is cut short mid-charge, so the charge
		// flag is always left false.
		autoMoving.Enable = false;
		autoAiming.Enable = false;
		m_bossObject.IsFlashCharge = false;
		if ( BossAttack != null ) BossAttack.AttackEnd();
		
		if(MotionLinkUtil!=null)
		{
			// Drops any links still registered, such as the sound added in AttackSt.
			MotionLinkUtil.ListClear();
		}
	}
	
}// Boss008_FlashBombTask
