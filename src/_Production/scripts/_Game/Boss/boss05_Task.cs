/*
 * Runs four boss attack sequences, each a state machine stepped once per frame by Run, which
 * returns true when the sequence ends. Every task starts in Move, where base.Run drives auto
 * moving and aiming until isRunningAimMov goes false. The laser task then charges, fires two beams
 * and fades them out. The flame task plays a timed breath attack, the cannon task fires a cannon
 * attack picked by life state, and the approach task only moves for a fixed time. onInit registers
 * motion-linked effects where needed, and onFinish turns off auto moving and aiming, destroys
 * spawned effects, ends the attack and clears the motion links.
 */
using UnityEngine;

public class Boss005_LaserTask : BossAimandMovingTask
{
    /// <summary>
    /// Used both as the charge time in Ready, counted from when the charge animation reaches its
    /// loop, and as the value given to Boss005MoveAttackControl.
    /// </summary>
    private const float CHARGE_TIME = 3.0f;
    /// <summary>
    /// Tag for the beam bullets in StageStatic: Loop fetches them by this tag, and End and onFinish
    /// destroy them by it.
    /// </summary>
    private const string BEAM_TAG = "BossBeam";

    /// <summary>
    /// Run walks these states in declared order. m_Status starts as Move because that is the
    /// field's default value.
    /// </summary>
    public enum State
    {
        Move,
        Start,
        Ready,
        Loop,
        End,
    }

    State m_Status;
    /// <summary>
    /// Adds up Time.deltaTime only while Ready is looping, and is set back to 0 on each state
    /// change that uses it.
    /// </summary>
    float m_time;
    boss05Attack m_attack;
    GameObject m_BossObj;
    GameObject m_RunEffectPrefab;
    GameObject m_ChargeEffectPrefab;
    GameObject m_HoverEffectPrefab;

    /// <summary>
    /// Index 0 is the left weapon and index 1 the right one, in all four of these arrays.
    /// </summary>
    BossBeamControl[] m_beamControl = new BossBeamControl[2];
    Transform[] m_effect_pos = new Transform[2];
    GameObject[] m_charge_obj = new GameObject[2];
    GameObject[] m_hover_obj = new GameObject[2];

    Boss005MoveAttackControl m_moveAttack;

    /// <summary>
    /// Fetched lazily in Loop. While it is null, the lookup is tried again every frame.
    /// </summary>
    GameObject[] m_BeamObj;
    float[] m_beam_width;

    /// <summary>
    /// Lets each state's sound play once. It is set back to false on Ready→Loop and Loop→End, so
    /// the next state's sound can start.
    /// </summary>
    bool m_play_SE = false;

   
    public Boss005_LaserTask(BossMotion _motion)
        : base(_motion)
    {
    }

    /// <summary>
    /// These setters must be called before onInit, which passes m_BossObj and m_RunEffectPrefab to
    /// MotionLinkUtil during setup.
    /// </summary>
    public GameObject BossObj { set { m_BossObj = value; } }
    public GameObject RunEffect { set { m_RunEffectPrefab = value; } }
    public GameObject ChargeEffect { set { m_ChargeEffectPrefab = value; } }
    public GameObject HoverEffect { set { m_HoverEffectPrefab = value; } }
    /// <summary>
    /// Handed unchanged to every BossBeamControl.Init once the beam bullets are found.
    /// </summary>
    public float[] BeamWidthArray { set { m_beam_width = value; } }

    /** 初期化 */
    public override void onInit()
    {
        base.onInit();
        m_Motion.SetAnimation(Motion.Patrol, Motion.FADE_TIME_DEFAULT);
        // The beam controls are built only when BossAttack is a boss05Attack. Otherwise both slots
        // stay null.
        m_attack = BossAttack as boss05Attack;
        if (m_attack != null)
        {
            m_beamControl[0] = new BossBeamControl(m_attack.m_LaserWeaponL);
            m_beamControl[1] = new BossBeamControl(m_attack.m_LaserWeaponR);
        }

		// Registers callbacks tied to named motions and trigger values. The value 0.7 goes with
		// LASER_END, and the run-effect calls use values such as 0.5 and 1.2.
		if( MotionLinkUtil != null && CollectNode != null )
		{
			string str = m_Motion.MotionStr(MOTID.LASER_END);
			Vector3 add_pos = new Vector3(-1.0f, 0.0f, 1.0f);
			Vector3 effect_pos = Vector3.zero;
			Transform t = null;

			// On the LASER_END motion this moves m_BossObj by add_pos, with 50.0 and 0.4 passed
			// through unchanged.
			MotionLinkUtil.AddObjMove(
				str, 0.7f, LinkUtilInfo.WatchLoop.NO, LinkUtilInfo.Deletable.YES,
				m_BossObj, add_pos, 50.0f, 0.4f );

			// While READY_R plays, the run effect spawns at the right foot node and then at the
			// left one, unattached.
			str = m_Motion.MotionStr(MOTID.LASER_READY_R);
			t = CollectNode.GetNodeTransform("nc_b_asisaki_R2");
			MotionLinkUtil.AddCreateTrgEffect(
				str, 0.5f, LinkUtilInfo.WatchLoop.NO, LinkUtilInfo.Deletable.YES,
				m_RunEffectPrefab, 1, effect_pos, t, LinkUtilInfo.Attach.NO );
			t = CollectNode.GetNodeTransform("nc_b_asisaki_L2");
			MotionLinkUtil.AddCreateTrgEffect(
				str, 1.2f, LinkUtilInfo.WatchLoop.NO, LinkUtilInfo.Deletable.YES,
				m_RunEffectPrefab, 1, effect_pos, t, LinkUtilInfo.Attach.NO );

			str = m_Motion.MotionStr(MOTID.LASER_READY_L);
			t = CollectNode.GetNodeTransform("nc_b_asisaki_L2");
			MotionLinkUtil.AddCreateTrgEffect(
				str, 0.36f, LinkUtilInfo.WatchLoop.NO, LinkUtilInfo.Deletable.YES,
				m_RunEffectPrefab, 1, effect_pos, t, LinkUtilInfo.Attach.NO );

			str = m_Motion.MotionStr(MOTID.LASER_END);
			t = CollectNode.GetNodeTransform("nc_b_asisaki_R2");
			MotionLinkUtil.AddCreateTrgEffect(
				str, 1.12f, LinkUtilInfo.WatchLoop.NO, LinkUtilInfo.Deletable.YES,
				m_RunEffectPrefab, 1, effect_pos, t, LinkUtilInfo.Attach.NO );
		}

        // These two transforms are where the charge and hover effects spawn in Ready. They stay
        // null when CollectNode is null.
        if( CollectNode != null )
        {
            m_effect_pos[0] = CollectNode.GetNodeTransform("wepon_laser_L");
            m_effect_pos[1] = CollectNode.GetNodeTransform("wepon_laser_R");
        }

        // A new move-attack control is made on each init. It is updated only while in Move.
        m_moveAttack = new Boss005MoveAttackControl(BossAttack, CHARGE_TIME);
    }

    
    /** 更新 */
    public override bool Run()
    {
        switch (m_Status)
        {
            case State.Move:
                // base.Run moves and aims the boss, and isRunningAimMov turning false ends the
                // approach.
                base.Run();

                m_moveAttack.Update();

                if (!isRunningAimMov)
                {
                    m_Status = State.Start;

                    if (BossAttack != null)
                    {
                        // Ends any attack the move-attack control started before the laser
                        // sequence begins.
                        BossAttack.AttackEnd();
                    }

                    if (m_BossObj != null)
                    {
                        SoundManager.instance.Play3D(SoundID.SE_BS005_ROAR, m_BossObj.transform.position);
                    }

                }
                break;

            case State.Start:
                {
                    
                    // Start lasts one frame. It sets the charge animation and shows the danger
                    // object, then hands over to Ready.
                    m_Motion.SetAnimation(Motion.Charge, Motion.FADE_TIME_DEFAULT);
                    if (BossAttack != null)
                    {
                        BossAttack.CreateDangerObject();
                    }
                    m_Status = State.Ready;
                }
                break;

            case State.Ready:
                // Nothing happens in Ready, and no time is counted, until the charge animation
                // reaches its loop connection.
                if (m_Motion.isLoopConnectAnimation)
                {
                    if (!m_play_SE)
                    {
                        if (m_BossObj != null)
                        {
                            m_play_SE = true;
                            SoundManager.instance.Play(SoundID.SE_BS005_LASER_CHARGE);
                        }
                    }

                    // The null checks create each effect once. A destroyed Unity object also
                    // compares equal to null.
                    if (m_charge_obj[0] == null)
                        m_charge_obj[0] = PrefabCreate.Create(m_ChargeEffectPrefab, m_effect_pos[0], true);
                    if (m_charge_obj[1] == null)
                        m_charge_obj[1] = PrefabCreate.Create(m_ChargeEffectPrefab, m_effect_pos[1], true);

                    if (m_hover_obj[0] == null)
                    {
                        // Hover effects are not attached. Their height is then set to y = 0,
                        // keeping x and z from the weapon node.
                        m_hover_obj[0] = PrefabCreate.Create(m_HoverEffectPrefab, m_effect_pos[0], false);
                        if (m_hover_obj[0] != null)
                        {
                            Vector3 pos = m_hover_obj[0].transform.position;
                            m_hover_obj[0].transform.position = new Vector3(pos.x, 0.0f, pos.z);
                        }
                    }
                    if (m_hover_obj[1] == null)
                    {
                        m_hover_obj[1] = PrefabCreate.Create(m_HoverEffectPrefab, m_effect_pos[1], false);
                        if (m_hover_obj[1] != null)
                        {
                            Vector3 pos = m_hover_obj[1].transform.position;
                            m_hover_obj[1].transform.position = new Vector3(pos.x, 0.0f, pos.z);
                        }
                    }
                    m_time += Time.deltaTime;
                    // The comparison is strict. At a steady 0.02 s per frame the total first goes
                    // past 3.0 on about the 151st looping frame.
                    if (m_time > CHARGE_TIME)
                    {
                        m_play_SE = false;
                        m_Status = State.Loop;
                        m_time = 0.0f;
                        m_Motion.SetAnimation(Motion.Loop, Motion.FADE_TIME_DEFAULT);
                        // Charge and hover effects are removed as the laser loop animation begins
                        // and the laser attack starts.
                        Object.Destroy(m_charge_obj[0]);
                        Object.Destroy(m_charge_obj[1]);
                        Object.Destroy(m_hover_obj[0]);
                        Object.Destroy(m_hover_obj[1]);

                        BossAttack.AttackStart(Boss005_AttackParam.LASER, WeaponGroupNo);
                       
                    }
                }
                break;
            
            case State.Loop:

                if(!m_play_SE)
                {
                    if (m_BossObj != null)
                    {
                        m_play_SE = true;
                        SoundManager.instance.Play(SoundID.SE_BS005_LASER);
                    }
                }

                // The beam bullets are looked up only after AttackStart. A null result leaves
                // m_BeamObj null for another try next frame.
                if (m_BeamObj == null && StageStatic.instance != null)
                {
                    m_BeamObj = StageStatic.instance.GetAbortBulletArray(BEAM_TAG);
                    if( m_BeamObj != null)
                    {
                        foreach(var beam in m_beamControl)
                        {
                            beam.Init(m_BeamObj, m_beam_width);
                        }
                    }
                    else
                    {
                        m_BeamObj = null;
                    }
               }


                    // Beams are updated every Loop frame, even before Init has run on them.
                    foreach(var beam in m_beamControl)
                {
                    beam.Update();
                }


                // Loop ends when the loop animation reaches its loop connection and has stopped
                // playing. Each beam then begins a 0.4 end effect.
                if (m_Motion.isLoopConnectAnimation && !m_Motion.isPlaying)
                {
                    m_play_SE = false;
                    m_Status = State.End;
                    m_time = 0.0f;
                    m_Motion.SetAnimation(Motion.LaserEnd, Motion.FADE_TIME_DEFAULT);
                   

                    foreach(var beam in m_beamControl)
                    {
                        beam.StartEndEffect(0.4f);
                    }
                }
                break;

            case State.End:
                // Beams go on updating in End so their end effect can play out.
                foreach (var beam in m_beamControl)
                {
                    beam.Update();
                }

                // Once LASER_END reaches time 0.4, the attack ends and the danger object and beam
                // bullets are removed. This repeats every frame until the return below.
                if (
                    m_Motion.NowState == (int)MOTID.LASER_END &&
                    m_Motion.NowMotion.time >= 0.4f)
                {
                    if (BossAttack != null)
                    {
                        BossAttack.AttackEnd();
                        BossAttack.DeleteDangerObject();
                    }

                    if (StageStatic.instance != null)
                    {
                        StageStatic.instance.DestroyAllAbortBullet(BEAM_TAG, 0.0f);
                    }
                }

                // The task completes when the end motion reaches its loop connection.
                if (m_Motion.isLoopConnectAnimation)
                {
                    
                    return true;
                }
                break;


        }

        return false;
    }

    /// <summary>
    /// Runs however far the sequence got, so it repeats the cleanup that Ready and End would
    /// otherwise have done.
    /// </summary>
    public override void onFinish()
    {
        base.onFinish();

        autoMoving.Enable = false;
        autoAiming.Enable = false;
        autoAiming.IsQuitAimingatFinished = true;

        Object.Destroy(m_charge_obj[0]);
        Object.Destroy(m_charge_obj[1]);
        Object.Destroy(m_hover_obj[0]);
        Object.Destroy(m_hover_obj[1]);

        // Stops both laser sounds in case the task ends mid-charge or mid-fire.
        SoundManager.instance.StopSE(SoundID.SE_BS005_LASER_CHARGE);
        SoundManager.instance.StopSE(SoundID.SE_BS005_LASER);

        if (BossAttack != null)
        {
            BossAttack.AttackEnd();
            BossAttack.DeleteDangerObject();
        }
        
		if(MotionLinkUtil != null)
		{
			MotionLinkUtil.ListClear();
		}
		
		if (StageStatic.instance != null)
        {
            StageStatic.instance.DestroyAllAbortBullet(BEAM_TAG, 0.0f);
        }
    }
}


public class Boss005_FlameTask : BossAimandMovingTask
{
    /// <summary>
    /// Seconds of flame, counted only while Fire2On is at its loop connection.
    /// </summary>
    private const float FIRE_TIME = 3.5f;

    public enum State
    {
        Move,
        Start,
        Loop,
        End,
    }

    State m_Status;
    float m_time;
    GameObject m_FlameEffectPrefab;
    Boss005MoveAttackControl m_moveAttack;
    /// <summary>
    /// Used only for the position of the 3D sounds.
    /// </summary>
    boss05Control m_control;
    GameObject m_FlameEffectObj;
    Transform m_FlameEffectPos;

    public Boss005_FlameTask(BossMotion _motion)
        : base(_motion)
    {
    }

    public boss05Control BossControl { set { m_control = value; } }
    public GameObject FlameEffect { set { m_FlameEffectPrefab = value; } }

    /** 初期化 */
    public override void onInit()
    {
        base.onInit();
        m_Motion.SetAnimation(Motion.Patrol, Motion.FADE_TIME_DEFAULT);
        // Same move-attack interval as the laser task, but given as a literal.
        m_moveAttack = new Boss005MoveAttackControl(BossAttack, 3.0f);

        if (CollectNode != null)
        {

            // The flame effect spawns at this mouth node.
            m_FlameEffectPos = CollectNode.GetNodeTransform("wepon_mouth");
        }
    }


    public override bool Run()
    {
        switch (m_Status)
        {
            case State.Move:
                base.Run();

                m_moveAttack.Update();

                if (!isRunningAimMov)
                {
                    m_Status = State.Start;

                    if (BossAttack != null)
                    {
                        BossAttack.AttackEnd();
                    }

                    if (m_control != null)
                    {
                        SoundManager.instance.Play3D(SoundID.SE_BS005_ROAR, m_control.transform.position);
                    }
                }
                break;

            case State.Start:
                {
                    // Start lasts one frame: it starts the fire animation and goes straight to
                    // Loop.
                    m_Motion.SetAnimation(Motion.Fire2On, Motion.FADE_TIME_DEFAULT);
                    m_Status = State.Loop;
                }
                break;

            case State.Loop:
                if (m_Motion.isLoopConnectAnimation)
                {
                    
                    // Starting the attack depends on BossAttack reporting no attack in progress.
                    // The sound, the effect and AttackStart go together in this block.
                    if(BossAttack != null && !BossAttack.isAttack)
                    {
                        SoundManager.instance.Play3D(SoundID.SE_BS005_RADIATION, m_control.transform.position);
                        m_FlameEffectObj = PrefabCreate.Create(m_FlameEffectPrefab, m_FlameEffectPos, true);
                        BossAttack.AttackStart(Boss005_AttackParam.FIRE, WeaponGroupNo);
                    }
                    m_time += Time.deltaTime;
                    // After more than 3.5 s at the loop, the sequence switches to Fire2Off,
                    // removes the flame effect and ends the attack.
                    if (m_time > FIRE_TIME)
                    {
                        m_Status = State.End;
                        m_time = 0.0f;
                        m_Motion.SetAnimation(Motion.Fire2Off, Motion.FADE_TIME_DEFAULT);
                        Object.Destroy(m_FlameEffectObj);

						if( BossAttack != null )
						{
							BossAttack.AttackEnd();
						}
                    }
                }
                break;

            case State.End:
                // Completes when Fire2Off reaches its loop connection.
                if (m_Motion.isLoopConnectAnimation)
                {
                    return true;
                }
                break;

        }

        return false;

    }

    public override void onFinish()
    {
        base.onFinish();

        autoMoving.Enable = false;
        autoAiming.Enable = false;
        autoAiming.IsQuitAimingatFinished = true;

        // Removes the flame effect if the task ends during the attack.
        Object.Destroy(m_FlameEffectObj);

        if (BossAttack != null)
        {
            BossAttack.AttackEnd();
        }
        
		if(MotionLinkUtil != null)
		{
			MotionLinkUtil.ListClear();
		}
    }
}

public class Boss005_CannonTask : BossAimandMovingTask
{
    /// <summary>
    /// Used only as the duration given to the warning effect. The end of the shot depends on the
    /// animation.
    /// </summary>
    private const float FIRE_TIME = 3.0f;

    public enum State
    {
        Move,
        Start,
        Loop,
        End,
    }
    State m_Status;
    /// <summary>
    /// Set from outside. It picks the bomb variant in Loop.
    /// </summary>
    BossStatus.LifeState m_lifeState;

    boss05Control m_control;

    GameObject m_RunEffectPrefab;
    GameObject m_BombEffectPrefab;


    public Boss005_CannonTask(BossMotion _motion)
        : base(_motion)
    {
    }

    public boss05Control BossControl { set { m_control = value; } }
    public BossStatus.LifeState LifeState { set { m_lifeState = value; } }

    public GameObject RunEffect { set { m_RunEffectPrefab = value; } }
    public GameObject BombEffect { set { m_BombEffectPrefab = value; } }


    /** 初期化 */
    public override void onInit()
    {
        base.onInit();
        m_Motion.SetAnimation(Motion.Patrol, Motion.FADE_TIME_DEFAULT);
        if (MotionLinkUtil != null && CollectNode != null)
        {
            // 腕の移動中エフェクト
            string str = m_Motion.MotionStr(MOTID.CANNON_CHARGE_L);
            Vector3 effect_pos = Vector3.zero;
            Transform t = null;

            t = CollectNode.GetNodeTransform("nc_b_asisaki_L2");
            MotionLinkUtil.AddCreateTrgEffect(
                str, 0.66f, LinkUtilInfo.WatchLoop.NO, LinkUtilInfo.Deletable.YES,
                m_RunEffectPrefab, 1, effect_pos, t, LinkUtilInfo.Attach.NO);

            // キャノン砲発射のエフェクト＆SE＆画面揺れ
            str = m_Motion.MotionStr(MOTID.CANNON_SHOT);
            t = CollectNode.GetNodeTransform("wepon_cannon");
            MotionLinkUtil.AddCreateTrgEffect(
                str, 0.12f, LinkUtilInfo.WatchLoop.NO, LinkUtilInfo.Deletable.YES,
                m_BombEffectPrefab, 1, effect_pos, t, LinkUtilInfo.Attach.NO );
            MotionLinkUtil.AddSoundPlay(
                str, 0.2f, LinkUtilInfo.WatchLoop.NO, LinkUtilInfo.Deletable.YES,
                SoundID.SE_BS005_MORTAR_SHOT, LinkUtilInfo.PlayInfo.PL3D, t );
            t = CollectNode.GetNodeTransform("nc_b_asisaki_L2");
            MotionLinkUtil.AddCreateTrgEffect(
                str, 0.3f, LinkUtilInfo.WatchLoop.NO, LinkUtilInfo.Deletable.YES,
                m_RunEffectPrefab, 1, effect_pos, t, LinkUtilInfo.Attach.NO);
            t = CollectNode.GetNodeTransform("nc_b_asisaki_R2");
            MotionLinkUtil.AddCreateTrgEffect(
                str, 0.3f, LinkUtilInfo.WatchLoop.NO, LinkUtilInfo.Deletable.YES,
                m_RunEffectPrefab, 1, effect_pos, t, LinkUtilInfo.Attach.NO );

            // The shot motion also triggers a camera shake with strength argument 1.0, at the same
            // trigger value as the foot effects.
            MotionLinkUtil.AddCameraShake(
                str, 0.3f, LinkUtilInfo.WatchLoop.NO, LinkUtilInfo.Deletable.YES,
                1.0f );

            // 腕の移動中エフェクト
            str = m_Motion.MotionStr(MOTID.CANNON_RETURN);
            t = CollectNode.GetNodeTransform("nc_b_asisaki_L2");
            MotionLinkUtil.AddCreateTrgEffect(
                str, 0.4f, LinkUtilInfo.WatchLoop.NO, LinkUtilInfo.Deletable.YES,
                m_RunEffectPrefab, 1, effect_pos, t, LinkUtilInfo.Attach.NO);
        }
    }


    public override bool Run()
    {
        switch (m_Status)
        {
            case State.Move:
                base.Run();

                // Unlike the laser and flame tasks, no move-attack control runs while moving here.
                if (!isRunningAimMov)
                {
                    m_Status = State.Start;

                    if (m_control != null)
                    {
                        SoundManager.instance.Play3D(SoundID.SE_BS005_ROAR, m_control.transform.position);
                    }
                }
                break;

            case State.Start:
                {
                    // The left charge animation is set once, and Loop waits for its loop
                    // connection.
                    m_Motion.SetAnimation(Motion.CannonAtkChrgL, Motion.FADE_TIME_DEFAULT);
                    m_Status = State.Loop;

                    
                }
                break;

			case State.Loop:
                if (m_Motion.isLoopConnectAnimation)
                {
                    if (BossAttack != null && !BossAttack.isAttack)
                    {
						// Shows a warning lasting FIRE_TIME, once per attack start, gated by the
						// same isAttack check.
						StageStatic.instance.CreateWarningEffect(true,false,false,false,FIRE_TIME);

						// Compares by enum order: values before HP50 pick CANNON_LEFT_WITH_BOMB,
						// and all others pick CANNON_LEFT_DENSE_BOMB.
						if(m_lifeState < BossStatus.LifeState.HP50)
						{
							BossAttack.AttackStart(Boss005_AttackParam.CANNON_LEFT_WITH_BOMB, WeaponGroupNo);
						}
						else
						{
							BossAttack.AttackStart(Boss005_AttackParam.CANNON_LEFT_DENSE_BOMB, WeaponGroupNo);
						}

                        
                    }

                    // Once the charge animation stops playing, the end animation starts and End
                    // waits for it to reach its loop connection.
                    if (!m_Motion.isPlaying)
                    {

                        m_Status = State.End;
                        m_Motion.SetAnimation(Motion.CannonAtkEndL, Motion.FADE_TIME_DEFAULT);
                        
                    }
                }
                break;

            case State.End:
                if (m_Motion.isLoopConnectAnimation)
                {
                    
                    return true;
                }
                break;

        }

        return false;
    }

    public override void onFinish()
    {
        base.onFinish();

        autoMoving.Enable = false;
        autoAiming.Enable = false;
        autoAiming.IsQuitAimingatFinished = true;

		
		// Only ends the attack. This task spawns no effects or bullets of its own to clear.
		if (BossAttack != null)
        {
            BossAttack.AttackEnd();
        }

        if (MotionLinkUtil != null)
		{
			MotionLinkUtil.ListClear();
		}
    }
}


public class Boss005_ApproachTask : BossAimandMovingTask
{
    /// <summary>
    /// Seconds of approach before the task ends.
    /// </summary>
    private const float MOVE_TIME = 10f;

    public enum State
    {
        Move,
        End
    }


    float m_time;
    State m_status;
    Boss005MoveAttackControl m_moveAttack;

    public Boss005_ApproachTask(BossMotion _motion)
        : base(_motion)
    {
    }

	public override void onInit()
	{
		base.onInit();
        // Sets MinDist to -1 and leaves IsQuitAimingatFinished false for this task. onFinish sets
        // the latter back to true.
        autoMoving.MinDist = -1f;
        autoAiming.IsQuitAimingatFinished = false;
        m_Motion.SetAnimation(Motion.Patrol, Motion.FADE_TIME_DEFAULT);

        m_moveAttack = new Boss005MoveAttackControl(BossAttack, 3.0f);
    }

    public override bool Run()
    {
        switch (m_status)
        {
            case State.Move:
                base.Run();

                m_moveAttack.Update();

                m_time += Time.deltaTime;
                // After 10 s of Move frames, the sequence ends the attack, switches to Idle and
                // stops moving and aiming.
                if (m_time >= MOVE_TIME)
                {
                    if (BossAttack != null)
                    {
                        BossAttack.AttackEnd();
                    }

                    m_Motion.SetAnimation(Motion.Idle, Motion.FADE_TIME_DEFAULT);
                    autoMoving.Enable = false;
                    autoAiming.Enable = false;
                    m_status = State.End;
                }
                break;


            case State.End:
                // End completes on the next Run call, one frame after the timer expires.
                return true;
        }

        return false;
    }

    public override void onFinish()
    {
        // AfterSkillWait is set to 2.0 before base.onFinish. None of the other tasks here set it.
        AfterSkillWait = 2.0f;
        base.onFinish();

        autoMoving.Enable = false;
        autoAiming.Enable = false;
        autoAiming.IsQuitAimingatFinished = true;

        if (BossAttack != null)
        {
            BossAttack.AttackEnd();
        }

		if(MotionLinkUtil != null)
		{
			MotionLinkUtil.ListClear();
		}
    }
}
