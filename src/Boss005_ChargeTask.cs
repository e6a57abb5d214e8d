/*
 * Drives a repeated charge attack: the boss aims and moves under the base task, winds up, runs
 * straight for a fixed time, brakes, and then either turns toward its target and starts over or
 * finishes. One counter, m_cnt, decides how many charges happen; it rises after each brake and
 * also whenever total task time passes another multiple of ACTION_TIME. onInit registers foot
 * effects, footstep sounds and camera shakes on the running and charge-loop motions. onFinish
 * restores the movement and aiming helpers, ends any attack and clears those registrations.
 */
using UnityEngine;

public class Boss005_ChargeTask : BossAimandMovingTask
{
    /// <summary>
    /// Seconds of total task time allowed per charge before m_cnt is raised without waiting for a
    /// brake.
    /// </summary>
    private const float ACTION_TIME = 8f;
    /// <summary>
    /// Seconds spent in Loop; aiming is switched off after half of it, and the value is also handed
    /// to the move attack control.
    /// </summary>
    private const float CHARGE_TIME = 3f;
    public enum State
    {
        Move,
        Start,
        Ready,
        Loop,
        Brake,
        Turn,
        End,
    };

    /// <summary>
    /// Starts at Move, the enum default; onInit does not reset it, nor m_cnt, m_time or
    /// m_state_time, so their starting values come from the field defaults.
    /// </summary>
    private State m_Status;

    private float m_time;
    private float m_rotYSpeed;
    private int m_cnt;

    private Boss005MoveAttackControl m_moveAttack;
    private GameObject m_RunEffectPrefab;

    private boss05Control m_control;
    private float m_state_time;

    /// <summary>
    /// Number of charges before End: with the default 3, the Brake check passes when m_cnt is 1 or
    /// 2, and the third brake ends the task.
    /// </summary>
    private int m_max_cnt = 3;
    private float m_MaxSpeed = 60f;
    private float m_AimSpeed = 25f;

    public Boss005_ChargeTask(BossMotion _motion)
        : base(_motion)
    {
    }

    public GameObject RunEffect { set { m_RunEffectPrefab = value; } }
    public boss05Control BossControl { set { m_control = value; } }
    public int ChargeCnt { set { m_max_cnt = value; } }

    public float MaxSpeed { set { m_MaxSpeed = value; } }
    public float AimSpeed { set { m_AimSpeed = value; } }

    public override void onInit()
    {
        base.onInit();
        m_Motion.SetAnimation((int)Boss005AnimationID.Charge, LinkUtilInfo.FADE_TIMER);

        // Each registration ties an effect, sound or camera shake to a moment in a named motion;
        // the node variable keeps its last lookup until it is reassigned, so the sound on the Run
        // motion uses the same node as its effect.
        if (MotionLinkUtil != null && CollectNode != null)
        {
            string motion_name = m_Motion.MotionStr((int)Boss005AnimationID.Run);
            Vector3 pos = Vector3.zero;
            Transform node = null;

            node = CollectNode.GetNodeTransform("nc_b_asisaki_L2");
            MotionLinkUtil.AddCreateTrgEffect(motion_name, 1.08f, LinkUtilInfo.WatchLoop.NO, LinkUtilInfo.Deletable.YES, m_RunEffectPrefab,
                                                1, pos, node, LinkUtilInfo.Attach.NO);

            MotionLinkUtil.AddCameraShake(motion_name, 1.08f, LinkUtilInfo.WatchLoop.NO, LinkUtilInfo.Deletable.YES, 0.2f);

            MotionLinkUtil.AddSoundPlay(motion_name, 1.08f, LinkUtilInfo.WatchLoop.YES, LinkUtilInfo.Deletable.YES, SoundID.SE_BS005_FOOTSTEPS_1, LinkUtilInfo.PlayInfo.PL3D, node);

            // The charge loop gets two footfalls per cycle, at 0.5 on one foot node and 0.9 on the
            // other, each with its own effect, sound and camera shake.
            motion_name = m_Motion.MotionStr((int)Boss005AnimationID.ChargeLoopL);
            
            node = CollectNode.GetNodeTransform("nc_b_asisaki_R2");
            MotionLinkUtil.AddCreateTrgEffect(motion_name, 0.5f, LinkUtilInfo.WatchLoop.YES, LinkUtilInfo.Deletable.YES, m_RunEffectPrefab,
                                                1, pos, node, LinkUtilInfo.Attach.NO);

            MotionLinkUtil.AddSoundPlay(motion_name, 0.5f, LinkUtilInfo.WatchLoop.YES, LinkUtilInfo.Deletable.YES, SoundID.SE_BS005_FOOTSTEPS_2, LinkUtilInfo.PlayInfo.PL3D, node);

            node = CollectNode.GetNodeTransform("nc_b_asisaki_L2");
            MotionLinkUtil.AddCreateTrgEffect(motion_name, 0.9f, LinkUtilInfo.WatchLoop.YES, LinkUtilInfo.Deletable.YES, m_RunEffectPrefab,
                                                1, pos, node, LinkUtilInfo.Attach.NO);

            MotionLinkUtil.AddSoundPlay(motion_name, 0.9f, LinkUtilInfo.WatchLoop.YES, LinkUtilInfo.Deletable.YES, SoundID.SE_BS005_FOOTSTEPS_1, LinkUtilInfo.PlayInfo.PL3D, node);

            MotionLinkUtil.AddCameraShake(motion_name, 0.5f, LinkUtilInfo.WatchLoop.YES, LinkUtilInfo.Deletable.YES, 0.2f);
            MotionLinkUtil.AddCameraShake(motion_name, 0.9f, LinkUtilInfo.WatchLoop.YES, LinkUtilInfo.Deletable.YES, 0.2f);

            motion_name = m_Motion.MotionStr((int)Boss005AnimationID.ChargeLoopR);

            node = CollectNode.GetNodeTransform("nc_b_asisaki_R2");
            MotionLinkUtil.AddCreateRepeatEffect(motion_name, 0f, LinkUtilInfo.WatchLoop.NO, LinkUtilInfo.Deletable.YES, m_RunEffectPrefab,
                                                1, pos, node, LinkUtilInfo.Attach.NO, 1f, 0f);
        }

        // The aiming speed as left by base.onInit is kept so that Turn can double it and the
        // return to Move can restore it.
        m_rotYSpeed = autoAiming.AimingSpeed;

        m_moveAttack = new Boss005MoveAttackControl(this.BossAttack,CHARGE_TIME);
    }

    public override bool Run()
    {
        // m_state_time is never reset, so the thresholds run 8, 16, 24 s: at 8.01 s with m_cnt 0
        // the count becomes 1, and the next forced step waits until past 16 s; at most one step
        // happens per frame.
        m_state_time += Time.deltaTime;
        if( m_state_time > (m_cnt+1)*ACTION_TIME)
        { 
            m_cnt++;
            DebugUtil.LogZalvolio("強制的に突進回数を増やす:"+(m_cnt-1)+" -> "+m_cnt);
        }

        switch (m_Status)
        {
            case Boss005_ChargeTask.State.Move:
                // The base task handles aiming and moving; once isRunningAimMov turns false the
                // approach is over, the move attack is ended and the wind-up begins.
                base.Run();
                m_moveAttack.Update();

                if (isRunningAimMov == false)
                {
                    m_time = 0f;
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

            case Boss005_ChargeTask.State.Start:
                // Start lasts a single frame: it only plays the wind-up and halts movement until
                // that animation reaches its loop connection.
                m_Motion.SetAnimation((int)Boss005AnimationID.ChargeStart, LinkUtilInfo.FADE_TIMER);
                m_Status = State.Ready;
                autoMoving.Enable = false;
                break;

            case Boss005_ChargeTask.State.Ready:
                if (m_Motion.isLoopConnectAnimation)
                {
                    // Movement restarts at m_MaxSpeed (default 60) with a cap of 100 and an
                    // acceleration of 30; MinDist is passed as -1.
                    autoMoving.Enable = true;
                    autoMoving.MaxSpeed = 100f;
                    autoMoving.Speed = m_MaxSpeed;
                    autoMoving.Accel = 30f;
                    autoMoving.MinDist = -1f;

                    autoAiming.Enable = true;
                    autoAiming.AimingSpeed = m_AimSpeed;
                    // Set to false here and set back to true in onFinish.
                    autoAiming.IsQuitAimingatFinished = false;

                    if (BossAttack != null)
                    {
                        BossAttack.AttackStart((int)boss05Attack.WEAPON_NAME_INDEX.CHARGE_MAIN, WeaponGroupNo);
                    }

                    m_Status = State.Loop;
                }
                break;

            case Boss005_ChargeTask.State.Loop:
                m_time += Time.deltaTime;

                // With CHARGE_TIME 3, steering stops after 1.5 s and the boss keeps its heading
                // for the remaining 1.5 s.
                if (m_time > CHARGE_TIME / 2)
                {
                    autoAiming.Enable = false;
                }
                if (m_time > CHARGE_TIME)
                {
                    m_Status = State.Brake;
                    m_Motion.SetAnimation((int)Boss005AnimationID.ChargeEnd, LinkUtilInfo.FADE_TIMER);

                    autoMoving.Enable = true;
                    // Accel is set to MaxSpeed with the Decrease type while ChargeEnd plays, so
                    // the run slows down during the brake.
                    autoMoving.Accel = autoMoving.MaxSpeed;
                    autoMoving.AccelType = FrontMoveHelper.TAccelType.Decrease;
                }
                break;

            case Boss005_ChargeTask.State.Brake:
                {
                    if (m_Motion.isLoopConnectAnimation)
                    {
                        if (this.BossAttack != null)
                        {
                            this.BossAttack.AttackEnd();
                        }

                        // m_cnt counts finished charges on top of any time-forced increments; the
                        // comparison then picks either another turn or End.
                        ++m_cnt;

                        if (m_cnt < m_max_cnt)
                        {
                            autoMoving.Enable = false;
                            autoAiming.AimingSpeed = m_rotYSpeed * 2f;

                            // Without a target there is no side to turn toward, so the task goes
                            // to End instead.
                            if (m_control != null && m_control.Target != null)
                            {
                                float diffRotY = MathUtil.GetTowardsAngleXZ(m_control.transform, m_control.Target.position);
                                // A positive angle picks TurnRight; zero or a negative angle picks
                                // TurnLeft.
                                if (diffRotY > 0)
                                {
                                    m_Motion.SetAnimation((int)Boss005AnimationID.TurnRight, LinkUtilInfo.FADE_TIMER);
                                }
                                else
                                {
                                    m_Motion.SetAnimation((int)Boss005AnimationID.TurnLeft, LinkUtilInfo.FADE_TIMER);
                                }

                                m_Status = State.Turn;
                            }
                            else
                            {
                                m_Status = State.End;
                            }
                        }
                        else
                        {
                            m_Status = State.End;
                        }
                    }
                    break;
                }

            case Boss005_ChargeTask.State.Turn:
                {
                    float m_turn_time = m_Motion.NowMotion.time;

                    // Aiming and the turn attack are active only while the turn motion time lies
                    // between 0.3 and 1.5; outside that window aiming is off. The isAttack check
                    // keeps the attack from being restarted on every frame inside the window.
                    if (m_turn_time >= 0.3f && m_turn_time <= 1.5f)
                    {
                        if (BossAttack != null && !BossAttack.isAttack)
                        {
                            BossAttack.AttackStart((int)boss05Attack.WEAPON_NAME_INDEX.TURN_EFFECT, WeaponGroupNo);
                        }

                        autoAiming.Enable = true;
                    }
                    else
                    {
                        autoAiming.Enable = false;
                    }

                    if (m_Motion.isLoopConnectAnimation)
                    {
                        if (BossAttack != null)
                        {
                            // Ends the turn attack, then starts both search attacks with group -1
                            // before the next approach.
                            BossAttack.AttackEnd();

                            BossAttack.AttackStart((int)boss05Attack.WEAPON_NAME_INDEX.SEARCH_MAIN_B, -1);
                            BossAttack.AttackStart((int)boss05Attack.WEAPON_NAME_INDEX.SEARCH_MAIN_MD, -1);
                        }
                        m_Motion.SetAnimation((int)Boss005AnimationID.Charge, LinkUtilInfo.FADE_TIMER);

                        // base.onInit re-arms the base approach so Move can run again, and aiming
                        // speed returns to the value captured in onInit.
                        base.onInit();

                        autoMoving.Reset();
                        autoAiming.AimingSpeed = m_rotYSpeed;
                        m_Status = State.Move;
                    }
                    break;
                }

            case Boss005_ChargeTask.State.End:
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
        // Undoes what Ready and Turn changed: movement is reset and disabled, aiming is disabled,
        // its mode goes back to TOWARDS and IsQuitAimingatFinished returns to true.
        base.onFinish();

        autoMoving.Reset();
        autoMoving.Enable = false;
        autoAiming.Enable = false;
        autoAiming.Mode = AimingHelper.AimingMode.TOWARDS;
        autoAiming.IsQuitAimingatFinished = true;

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
