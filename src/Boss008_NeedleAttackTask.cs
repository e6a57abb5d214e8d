/*
 * Runs a charging needle attack as a state machine that is advanced one step per Run call. After
 * the inherited aim-and-move phase, it plays the needle start clip with auto move switched off.
 * When that clip stops, it plays a sound, spawns the needle effect and plays the attack clip. At
 * the same time it turns auto move and SLERP aiming back on with faster settings and starts attack
 * id 2. The attack lasts NEEDLE_ATTACK_TIME seconds, or ends on the same call when the needle
 * collider reports a hit. Then the end clip plays, and the task returns true when it stops.
 * onFinish restores the aiming defaults, ends the attack and destroys the effect.
 */
using UnityEngine;

/*==============================================================================*/
///@brief	ボスのタスク
public class Boss008_NeedleAttackTask : BossAimandMovingTask
{
	//-------------------------------------------------------
	public enum State
	{
		AimandMove,		// 回避＆移動
		KickAnimation_st,	// 攻撃鎌振りかぶる
		KickAnimation_lp,	// 鎌振りかぶるlp
		AttackLoop,			// 攻撃
		AttackFinish,		// 終了
	}
	private State state;
	
	// 攻撃モーションの際に必要
	float attack_time;
	/// <summary>
	/// The length of the attack loop in seconds. attack_time is also set to this value on a hit.
	/// </summary>
	static readonly float NEEDLE_ATTACK_TIME = 1.5f;
	
	/******************************************************************/
	// プロパティ
	/******************************************************************/
	public 	Boss008_NeedleAttackTask.State Status
	{
		// Public, so outside code can read or force the state. Run switches on this property, not
		// on the field.
		get{ return state;}
		set{ state = value;}
	}

	/// <summary>
	/// Only used as the sound position; when it is null, the sound is skipped.
	/// </summary>
	Transform			m_AttachTransform;			// 機体(ボスが動くと一緒に動く)
	/// <summary>
	/// Its isHit flag cuts the attack short. When it is null, the attack always lasts the full
	/// time.
	/// </summary>
	BossAttackHit		m_NeedleCollider;
	GameObject			m_NeedleEffectPrefab;
	/// <summary>
	/// The spawned instance. It is destroyed when the attack loop ends and again in onFinish.
	/// </summary>
	GameObject			m_NeedleEffect;
	Transform			m_NeedleEffectPos;

	public Transform	AttachTransform{set{
		m_AttachTransform = value;
	}}

	public BossAttackHit	NeedleCollider{set{
		m_NeedleCollider = value;
	}}
	
	public GameObject		NeedleEffect{set{
		m_NeedleEffectPrefab = value;
	}}

	public Transform		NeedleEffectPos{set{
		m_NeedleEffectPos = value;
	}}

	/******************************************************************/

	public Boss008_NeedleAttackTask(BossMotion _motion) : base(_motion) { }
	
	/*
     * \brief   実行
     * \retval  true    処理終了
     * \retval  false   処理継続
     */
    public override bool Run()
    {
		switch(Status)
		{
		case State.AimandMove:
			base.Run();
			
			if(!isRunningAimMov)
			{
				Status = State.KickAnimation_st;
			}
            break;

		case State.KickAnimation_st:
			//-----------------------------
			// 針前モーション
			//-----------------------------
			m_Motion.SetAnimation((int)boss08Control.MotionTable.ATK_NEEDLE_ST, 0.30f);
			Status = State.KickAnimation_lp;

            // 動きがカクカクになる原因を特定出来ない為、システムは切っておく
            autoMoving.Enable = false;
			break;

		case State.KickAnimation_lp:

			//-----------------------------
			// 針前モーションを抜けたら
			//-----------------------------
			if(m_Motion.isPlaying==false)
			{
				
				if(m_AttachTransform!=null){
					SoundManager.instance.Play3D( SoundID.SE_BS008_ACULEUS, m_AttachTransform.position );
				}
				
				//-------------
				// 針エフェクト
				//-------------
				if(m_NeedleEffectPrefab!=null){
					// When the prefab is null, no effect is spawned, and the later Destroy calls
					// receive whatever m_NeedleEffect holds.
					m_NeedleEffect = PrefabCreate.Create(m_NeedleEffectPrefab, m_NeedleEffectPos, true);
				}

				m_Motion.SetAnimation((int)boss08Control.MotionTable.ATK_NEEDLE_ING, 0.30f);
				Status = State.AttackLoop;
				
                autoMoving.Enable = true;
                autoMoving.MaxSpeed = 500.0f;
                autoMoving.Speed = 200.0f;
                autoMoving.Accel = 30.0f;
                
                autoMoving.MinDist = -1; 

				// Aiming switches to SLERP at speed 0.45 during the charge. onFinish sets the mode
				// back to TOWARDS.
				autoAiming.Enable = true;
				autoAiming.Mode = AimingHelper.AimingMode.SLERP;	// モードを補間が有効な回転に変更
				autoAiming.AimingSpeed = 0.45f;
				autoAiming.IsQuitAimingatFinished = false;			// 攻撃終了後に自機を見続けるようにする

				// 突撃針攻撃
				BossAttack.AttackStart(2, WeaponGroupNo);
				

			}
			break;
		case State.AttackLoop:
            // 当たった場合は攻撃終了を早める
            if ( m_NeedleCollider != null && m_NeedleCollider.isHit )
            {
                // Setting attack_time to the limit before deltaTime is added makes the check below
                // pass on this same call. Example: a hit at 0.4 s sets 1.5, adding 0.016 gives
                // 1.516, and the attack ends.
                attack_time = NEEDLE_ATTACK_TIME;
            }
            
            // Without a hit, the attack ends after 1.5 s of frame time, about 90 calls at 60
            // frames per second.
            attack_time += Time.deltaTime;
			if(NEEDLE_ATTACK_TIME < attack_time)
			{
				BossAttack.AttackEnd();
				Status = State.AttackFinish;
				m_Motion.SetAnimation((int)boss08Control.MotionTable.ATK_NEEDLE_ED, 0.30f);
				// While the end clip plays, aiming is off and its speed is lowered to 0.25.
				autoAiming.Enable = false;
				autoAiming.AimingSpeed = 0.25f;
				autoAiming.IsQuitAimingatFinished = true;	// 攻撃終了後に自機を見続けるようにする
				Object.Destroy(m_NeedleEffect);
			}
			break;
			
		case State.AttackFinish:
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
     * \brief   初期化
     */
    public override void onInit()
    {
        // 基底実行
        base.onInit();
    }

	/*
     * \brief   後処理
     */
    public override void onFinish()
    {
        // 基底実行
        base.onFinish();

		autoMoving.Enable = false;
		autoAiming.Enable = false;
		// Resets the mode so autoAiming is not left in the SLERP mode set for the charge.
		autoAiming.Mode = AimingHelper.AimingMode.TOWARDS;	// デフォルトのモードに変更
		autoAiming.IsQuitAimingatFinished = true ;	// 攻撃終了後に自機を見続けるようにする

        if ( BossAttack != null ) BossAttack.AttackEnd();
		// Runs even if the effect was already destroyed when the attack loop ended.
		Object.Destroy(m_NeedleEffect);
	}
}
