/*
 * Plays a death that recovers into a final attack before the boss is destroyed. onInit repeats the
 * plain death setup: it notifies the stage, starts the death clip at half speed, stops auto aim
 * and move, registers effects and a camera shake on the death loop clip, and removes the hovering
 * effect. Run then lets the boss fall and waits for the death motion to stop. It registers two
 * shakes on the wake-up loop clip and waits three seconds. It shows a warning and raises the boss
 * to its initial height during the fly clip, then plays the last attack and reports the boss
 * destroyed. Run never returns true.
 */
using UnityEngine;

[AddComponentMenu("Script/BossState/Boss008_LastAttackDieTask")]
/*==============================================================================*/
///@brief	ボスのタスク〜ラスト攻撃〜
public class Boss008_LastAttackDieTask : BossStateTask
{
	/*========================================================*/
	// ステート
	private const float UP_FRAME = 1.50f;
	public enum State
	{
		Die_St,			// 死
		Die_Lp,			// 死
		Die_WakeUpSt,	// 起き上がり
		Die_WakeUpEd,	// 起き上がり
		Die_Attack,		// 攻撃
		Die_End,		// 死
	}
		
	/// <summary>
	/// Starts as Die_St.
	/// </summary>
	State m_State;
	
	/*========================================================*/
	// プロパティ
	private boss08Control m_bossObject;
	/// <summary>
	/// Taken from m_bossObject in onInit. Its y position is written directly during the rise.
	/// </summary>
	private Transform m_AttachTransform;			// 機体(ボスが動くと一緒に動く)
	
	/// <summary>
	/// Seconds waited in Die_WakeUpSt. Nothing here resets it after its zero start.
	/// </summary>
	private float m_time=0;
	/// <summary>
	/// The ground height recorded when the fly clip starts; the rise interpolates up from it.
	/// </summary>
	private float m_downY;
	private GameObject m_FinishEffectPrefab;		// エフェクト


	public boss08Control BossObject{set{
		m_bossObject = value;
	}}

	public GameObject FinishEffect{set{
		m_FinishEffectPrefab = value;
	}}

	public Boss008_LastAttackDieTask(BossMotion _motion) : base(_motion) { }
	/******************************************************************/
	
	/*
     * \brief   初期化
     */
    public override void onInit()
    {
		// ボスをキルした時のイベントを送る
		if(StageStatic.instance!=null){
			StageStatic.instance.OnBossDeadMotionStart();
		}

		// BossObject must be set before onInit, because its transform is read here.
		m_AttachTransform = m_bossObject.gameObject.transform;

        // Hazardsのエージェントを強制停止
        autoAiming.Enable = false;
		autoMoving.Enable = false;

        // モーション情報
		m_Motion.SetAnimation((int)boss08Control.MotionTable.DIE_ST, 0.30f);
		m_Motion.NowMotion.speed = 0.5f;	// 再生速度調整

		if(MotionLinkUtil!=null)
		{
			if(CollectNode!=null)
			{
				string NAME = m_Motion.MotionStr((int)boss08Control.MotionTable.DIE_LP);
				Vector3 offset = Vector3.zero;
				
				Transform _transform;
				_transform = CollectNode.GetNodeTransform("nc_b_head");
				MotionLinkUtil.AddCreateRepeatEffect( NAME, 0f,
					LinkUtilInfo.WatchLoop.NO,
					LinkUtilInfo.Deletable.YES,
					m_FinishEffectPrefab, 1, offset, _transform, LinkUtilInfo.Attach.NO, UP_FRAME 
				);
				_transform = CollectNode.GetNodeTransform("nc_b_gene");
				MotionLinkUtil.AddCreateRepeatEffect( NAME, 0f,
					LinkUtilInfo.WatchLoop.NO,
					LinkUtilInfo.Deletable.YES,
					m_FinishEffectPrefab, 1, offset, _transform, LinkUtilInfo.Attach.NO, UP_FRAME, 0.3f 
				);
				_transform = CollectNode.GetNodeTransform("nc_b_R_fang");
				MotionLinkUtil.AddCreateRepeatEffect( NAME, 0f,
					LinkUtilInfo.WatchLoop.NO,
					LinkUtilInfo.Deletable.YES,
					m_FinishEffectPrefab, 1, offset, _transform, LinkUtilInfo.Attach.NO, UP_FRAME, 0.6f 
				);
				
				// カメラシェイク
				MotionLinkUtil.AddCameraShake( NAME, 0.8f,
					LinkUtilInfo.WatchLoop.NO,
					LinkUtilInfo.Deletable.YES,
					1.0f
				);
				
			}
		}

		// エフェクトを削除
		if(m_bossObject!=null)
		{
			m_bossObject.DeleteHoveringEffect();
		}
    }
    
	/*
     * \brief   実行
     * \retval  true    処理終了
     * \retval  false   処理継続
     */
    public override bool Run()
    {
		switch(m_State)
		{
		case State.Die_St:
			if(0.5f <= m_Motion.NowMotion.time )
			{
				m_State = State.Die_Lp;
				MoveControl.Flying = false;			// 自由落下
			}
			break;
		case State.Die_Lp:
			if(m_Motion.isPlaying==false)
			{
				if(MotionLinkUtil!=null)
				{
					// The death-loop links are cleared, then two shakes are registered on the
					// wake-up loop clip, at 2.3 and 3.8.
					MotionLinkUtil.ListClear();
					
					// カメラシェイク
					string NAME = m_Motion.MotionStr((int)boss08Control.MotionTable.WAKEUP_LP);
					MotionLinkUtil.AddCameraShake( NAME, 2.3f,
						LinkUtilInfo.WatchLoop.NO,
						LinkUtilInfo.Deletable.YES,
						1.0f
					);
					MotionLinkUtil.AddCameraShake( NAME, 3.8f,
						LinkUtilInfo.WatchLoop.NO,
						LinkUtilInfo.Deletable.YES,
						1.0f
					);
				}
				// The state advances even when MotionLinkUtil is null; only the shakes are
				// skipped.
				m_State = State.Die_WakeUpSt;
			}
			break;
		case State.Die_WakeUpSt:
			// This is three seconds of summed frame time, for example about 180 calls at 60 frames
			// per second.
			m_time += Time.deltaTime;
			if(m_time > 3.0f)
			{
				// StageStatic.instance is called here without a null check, so it must exist by
				// this point.
				StageStatic.instance.CreateWarningEffect(true, true, true, true, 3.0f);
				m_Motion.SetAnimation((int)boss08Control.MotionTable.FLY_ST, 0.30f);
				// The height is recorded before flying is turned back on, so the rise starts from
				// where the boss landed.
				m_downY = m_AttachTransform.position.y;
                MoveControl.Flying = true;			// 浮力を有効化
                m_State = State.Die_WakeUpEd;
			}
			break;
		case State.Die_WakeUpEd:
			// The rise begins at UP_FRAME of clip time. Example: with a 3.5 s clip, maxTime is
			// 2.0; at time 2.5, rate is 0.5 and y sits halfway from m_downY to InitY. InverseLerp
			// clamps rate to the range 0 to 1.
			if(UP_FRAME <= m_Motion.NowMotion.time)
			{
				float maxTime = m_Motion.NowMotion.length - UP_FRAME;
				float time = m_Motion.NowMotion.time - UP_FRAME;
				float rate = Mathf.InverseLerp( 0, maxTime, time );
				float y = Mathf.Lerp (m_downY, m_bossObject.InitY, rate);
				m_AttachTransform.position = new Vector3 (m_AttachTransform.position.x, y, m_AttachTransform.position.z);
				// This condition holds on every call while rate exceeds 0.3, so
				// CreateHoveringEffect is called repeatedly, not once.
				if ( rate > 0.3f && m_bossObject != null)
				{
					m_bossObject.CreateHoveringEffect();
				}
			}

			// Snapping y to InitY here makes the boss end exactly at its initial height, even if
			// rate had not reached 1.
			if(m_Motion.isLoopConnectAnimation)
			{
				m_State = State.Die_Attack;
				m_AttachTransform.position = new Vector3 (m_AttachTransform.position.x, m_bossObject.InitY, m_AttachTransform.position.z);
				m_Motion.SetAnimation((int)boss08Control.MotionTable.LAST_ATK, 0.30f);
			}
			break;
		case State.Die_Attack:
			// From 0.60 s, attack id 6 is restarted whenever it is not running. At 1.40 s the
			// attack is ended, the hovering effect is removed and the state moves on.
			if ( m_Motion.NowMotion.time >= 0.60f )
			{
				if ( BossAttack != null && !BossAttack.isAttack )
				{
					BossAttack.AttackStart(6);
				}
			}
			if ( m_Motion.NowMotion.time >= 1.40f )
			{
				if ( BossAttack != null ) BossAttack.AttackEnd();
				if(m_bossObject != null)
				{
					m_bossObject.DeleteHoveringEffect();
				}
				m_State = State.Die_End;
			}
			break;
		case State.Die_End:
			// The state does not change here, so OnBossDestroy repeats on every call once the clip
			// connects to its loop.
			if(m_Motion.isLoopConnectAnimation )
			{
				//-----------------------------
				if(StageStatic.instance!=null)
				{
					StageStatic.instance.OnBossDestroy();
				}
			}
			break;
		}
		// Always false, so this task never reports completion itself.
		return false;
    }

	/*
     * \brief   後処理
     */
    public override void onFinish()
    {
	}
		
}// Boss008_LastAttackDieTask
