/*
 * Drives one beam attack for the boss as a state machine that is advanced one step per Run call.
 * Run returns false until the end clip stops, then true. After the inherited aim-and-move phase
 * finishes, it plays the beam start clip. When that clip stops, it plays the loop clip. During the
 * loop, attack id 1 is started whenever none is running, and the loop is left after LoopPartLength
 * seconds of summed frame time. onFinish ends the attack whether or not the loop was reached.
 */
using UnityEngine;

/*==============================================================================*/
///@brief	ボスのタスク
public class Boss008_BreastCannonTask : BossAimandMovingTask
{
	//-------------------------------------------------------
	public enum State
	{
		AimandMove,	// 回避＆移動
		KickAnimation_st,	// 攻撃鎌振りかぶる
		KickAnimation_lp,	// 鎌振りかぶるlp
		ShotTrigger,		// 弾
		FinishMotion,		// 終了
	}
	/// <summary>
	/// Starts as AimandMove. loop_time holds seconds spent in ShotTrigger and is reset when the
	/// loop clip begins.
	/// </summary>
	State state;
	
	// 攻撃モーションの際に必要
	float loop_time;
	
	/******************************************************************/
	// プロパティ
	/******************************************************************/
	
	/******************************************************************/

	public Boss008_BreastCannonTask(BossMotion _motion) : base(_motion) { }
	
	/*
     * \brief   初期化
     */
    public override void onInit()
    {
		base.onInit();
	}
    
	/*
     * \brief   実行
     * \retval  true    処理終了
     * \retval  false   処理継続
     */
    public override bool Run()
    {
		switch(state)
		{
		case State.AimandMove:
			base.Run();
			
			if(!isRunningAimMov)
			{
				// The next call sets the start clip, and that state lasts a single call.
				state = State.KickAnimation_st;
			}
            break;
    
        case State.KickAnimation_st:
			//-----------------------------
			// ビーム攻撃前のモーション
			//-----------------------------
			m_Motion.SetAnimation((int)boss08Control.MotionTable.ATK_BEAM_ST, 0.30f);
			state = State.KickAnimation_lp;
			break;

		case State.KickAnimation_lp:
			//-----------------------------
			// ビーム前モーションを抜けたら
			//-----------------------------
			if(m_Motion.isPlaying==false)
			{
				// The loop clip is set only once the start clip has stopped, and loop_time is
				// zeroed in the same step.
				m_Motion.SetAnimation((int)boss08Control.MotionTable.ATK_BEAM_LP, 0.30f);
				state = State.ShotTrigger;
				loop_time = 0.0f;
			}
			break;
		case State.ShotTrigger:
			//-----------------------------
			// ビーム攻撃
			//-----------------------------
			loop_time += Time.deltaTime;
			AnimationState now_animation = m_Motion.NowMotion;
			// When no clip is current, the attack check is skipped for that call, but loop_time
			// still grows and the loop can still end.
			if(now_animation != null)
			{
				// From 0.0333 s into the loop clip onward, the attack is restarted whenever
				// isAttack is false, until the end clip is set.
				if (now_animation.time >= 0.0333f )
				{
					// 頭部のビームバルカン
					if ( BossAttack != null )
					{
						if(BossAttack.isAttack==false)
							BossAttack.AttackStart(1, WeaponGroupNo);
					}
				}
			}
			// Example: with LoopPartLength 1.5 at 60 frames per second, the end clip starts after
			// about 90 calls.
			if(LoopPartLength < loop_time)
			{
				state = State.FinishMotion;
				m_Motion.SetAnimation((int)boss08Control.MotionTable.ATK_BEAM_ED, 0.30f);
			}
			break;
		case State.FinishMotion:
			//-----------------------------
			if(m_Motion.isPlaying==false)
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

        // Ends the attack even when the task is stopped early.
        if ( BossAttack != null ) BossAttack.AttackEnd();

	}
		
}// Boss008_BreastCannonTask
