/*
 * Drives one missile attack for the boss as a state machine that is advanced one step per Run
 * call. Run returns false until the closing clip has stopped, then true. It first lets the
 * inherited aim-and-move step run until isRunningAimMov clears. Then it plays the start, loop and
 * end clips of the missile motion in turn. While the loop clip plays, it starts an attack through
 * BossAttack once the clip is past 0.6 s, and it leaves the loop after LoopPartLength seconds of
 * summed frame time. onFinish ends the attack in whatever state the task stopped.
 */
using UnityEngine;

/*==============================================================================*/
///@brief	ボスのタスク
public class Boss008_BackMissileTask : BossAimandMovingTask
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
	/// Starts as AimandMove, the first enum value. loop_time below counts seconds spent in
	/// ShotTrigger and is zeroed when the loop clip starts.
	/// </summary>
	State state;
	
	// 攻撃モーションの際に必要
	float loop_time;
	
	/******************************************************************/
	// プロパティ
	/******************************************************************/
	
	/******************************************************************/

	public Boss008_BackMissileTask(BossMotion _motion) : base(_motion) { }
	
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
			
			// The attack motion starts only after the base class reports that aiming and moving
			// are done.
			if(!isRunningAimMov)
			{
				state = State.KickAnimation_st;
			}
            break;

		case State.KickAnimation_st:
			//-----------------------------
			// ミサイル攻撃前のモーション
			//-----------------------------
			m_Motion.SetAnimation((int)boss08Control.MotionTable.ATK_MISSILE_ST, 0.30f);
			// KickAnimation_st lasts a single call: the clip is set and the state moves on at
			// once.
			state = State.KickAnimation_lp;
			break;

		case State.KickAnimation_lp:
			//-----------------------------
			// ミサイル前モーションを抜けたら
			//-----------------------------
			if(m_Motion.isPlaying==false)
			{
				// Waits for the start clip to stop playing before the loop clip is set, so the
				// wind-up is never cut short.
				m_Motion.SetAnimation((int)boss08Control.MotionTable.ATK_MISSILE_LP, 0.30f);
				state = State.ShotTrigger;
				loop_time = 0.0f;
			}
			break;
		case State.ShotTrigger:
			//-----------------------------
			// ミサイル攻撃
			//-----------------------------
			loop_time += Time.deltaTime;
			if (m_Motion.NowMotion.time > 0.6f )
			{
				if ( BossAttack != null )
				{
					// The isAttack guard keeps a running attack from being restarted. The id
					// passed is 3 when aiState equals 9 and 4 otherwise, with the same
					// WeaponGroupNo in both cases.
					if(BossAttack.isAttack==false)
						if (aiState == 9)
							BossAttack.AttackStart(3, WeaponGroupNo);	// フレア
						else
							BossAttack.AttackStart(4, WeaponGroupNo);	// 大型低音ミサイル
				}
			}
			// Example: with LoopPartLength 2.0 at 60 frames per second, about 120 calls pass
			// before the end clip starts.
			if(LoopPartLength < loop_time)
			{
				state = State.FinishMotion;
				m_Motion.SetAnimation((int)boss08Control.MotionTable.ATK_MISSILE_ED, 0.30f);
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

        // Runs even if the task stops before ShotTrigger was reached.
        if ( BossAttack != null ) BossAttack.AttackEnd();

	}
		
}// Boss008_BackMissileTask
