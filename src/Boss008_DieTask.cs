/*
 * Plays the boss's death and reports it to the stage. onInit notifies StageStatic that the death
 * motion has begun and starts the death clip at half speed. It also turns off auto aim and move,
 * registers three effects and a camera shake against the death loop clip through MotionLinkUtil,
 * and removes the hovering effect. Run takes the boss out of flight once the clip is 0.5 s in.
 * After the motion stops, Run clears the registered links and calls OnBossDestroy. Run always
 * returns false, so the task never reports completion itself.
 */
using UnityEngine;

[AddComponentMenu("Script/BossState/Boss008_DieTask")]
/*==============================================================================*/
///@brief	ボスのタスク〜死体〜
public class Boss008_DieTask : BossStateTask
{
	/*========================================================*/
	// ステート
	private enum State
	{
		DieStart,		// 死
		DieEnd,			// 死
	}
		
	/// <summary>
	/// Starts as DieStart, the first enum value.
	/// </summary>
	State m_State;
	
	/*========================================================*/
	// プロパティ
	private GameObject m_FinishEffectPrefab;		// エフェクト
	private boss08Control m_bossObject;

	/// <summary>
	/// This prefab is used by the effects registered in onInit, so it must be set before onInit
	/// runs.
	/// </summary>
	public GameObject FinishEffect{set{
		m_FinishEffectPrefab = value;
	}}

	/// <summary>
	/// When this is null, onInit skips removing the hovering effect.
	/// </summary>
	public boss08Control BossObject{set{
		m_bossObject = value;
	}}

	public Boss008_DieTask(BossMotion _motion) : base(_motion) { }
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

        // モーション再生
		m_Motion.SetAnimation((int)boss08Control.MotionTable.DIE_ST, 0.30f);
		// The speed applies to the clip just started, so clip time advances at half the real rate.
		m_Motion.NowMotion.speed = 0.5f;	// 再生速度調整

        // Hazardsのエージェントを強制停止
        autoAiming.Enable = false;
		autoMoving.Enable = false;

		if(MotionLinkUtil!=null)
		{
			if(CollectNode!=null)
			{
				// Every entry below is registered against the name of the death loop clip, not the
				// start clip set above.
				string NAME = m_Motion.MotionStr((int)boss08Control.MotionTable.DIE_LP);
				Vector3 offset = Vector3.zero;
				
				Transform _transform;
				// The three effect calls differ only in their node and their trailing argument:
				// none, 0.3 and 0.6.
				_transform = CollectNode.GetNodeTransform("nc_b_head");
				MotionLinkUtil.AddCreateRepeatEffect( NAME, 0f,
					LinkUtilInfo.WatchLoop.NO,
					LinkUtilInfo.Deletable.YES,
					m_FinishEffectPrefab, 1, offset, _transform, LinkUtilInfo.Attach.NO, 1.50f 
				);
				_transform = CollectNode.GetNodeTransform("nc_b_gene");
				MotionLinkUtil.AddCreateRepeatEffect( NAME, 0f,
					LinkUtilInfo.WatchLoop.NO,
					LinkUtilInfo.Deletable.YES,
					m_FinishEffectPrefab, 1, offset, _transform, LinkUtilInfo.Attach.NO, 1.50f, 0.3f 
				);
				_transform = CollectNode.GetNodeTransform("nc_b_R_fang");
				MotionLinkUtil.AddCreateRepeatEffect( NAME, 0f,
					LinkUtilInfo.WatchLoop.NO,
					LinkUtilInfo.Deletable.YES,
					m_FinishEffectPrefab, 1, offset, _transform, LinkUtilInfo.Attach.NO, 1.50f, 0.6f 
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
		// モーションがLoopに繋がらない場合は抜ける
		case State.DieStart:
			// Because the clip plays at half speed, 0.5 s of clip time takes about 1 s of real
			// time.
			if(0.5f <= m_Motion.NowMotion.time)
			{
				m_State = State.DieEnd;
				MoveControl.Flying = false;			// 自由落下
			}
			break;
		// 終了
		case State.DieEnd:
			// The state does not change here, so while the task keeps being run, both calls repeat
			// on every call after the motion stops.
			if( m_Motion.isPlaying==false )
			{
				if(MotionLinkUtil!=null)
				{
					MotionLinkUtil.ListClear();
				}

				//-----------------------------
				if(StageStatic.instance!=null)
				{
					StageStatic.instance.OnBossDestroy();
				}
			}
			break;
		}

		// Always false, so finishing is left to outside code.
		return false;	
	}
	
	/*
     * \brief   後処理
     */
    public override void onFinish()
    {
	}

}// Boss008_DieTask
