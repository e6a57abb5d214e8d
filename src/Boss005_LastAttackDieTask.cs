/*
 * Plays a death sequence that ends in a final beam attack. The Died motion runs with the shared
 * death effects; after a pause a warning appears, the beam and plasma attacks start with the
 * LastAttackStart motion, and after six seconds of its loop the beams are removed and
 * LastAttackEnd plays. Two BossBeamControl objects, built from the attack's left and right laser
 * weapons, are bound on demand to the beam bullets the stage reports and are updated on each frame
 * of the attack. Run never returns true; after the final motion stops it calls OnBossDestroy on
 * every frame.
 */
using UnityEngine;

public class Boss005_LastAttackDieTask : BossStateTask
{
    /// <summary>
    /// Tag used both to fetch the beam bullets and to destroy them at the end of the attack.
    /// </summary>
    const string BEAM_TAG = "BossBeam";
    public enum State
    {
        Start,
        Wait,
        Attack,
        End,
    };
    private GameObject m_FinishEffectPrefab;
    private GameObject m_RunEffectPrefab;

    private State m_State;
    private float m_time;

    private GameObject[] m_BeamObj;
    private float[] m_beam_width;

    /// <summary>
    /// Index 0 wraps the left laser weapon and index 1 the right; they are filled only when
    /// BossAttack is a boss05Attack.
    /// </summary>
    BossBeamControl[] m_beamControl = new BossBeamControl[2];

    public Boss005_LastAttackDieTask(BossMotion _motion) : base(_motion)
    {

    }

    public GameObject FinishEffect { set { m_FinishEffectPrefab = value; } }
    public GameObject RunEffect { set { m_RunEffectPrefab = value; } }
    /// <summary>
    /// Width array handed to each beam control in Init, together with the beam objects.
    /// </summary>
    public float[] BeamWidthArray { set { m_beam_width = value; } }

    public override void onInit()
    {
        autoAiming.Enable = false;
        autoMoving.Enable = false;

        if (StageStatic.instance != null)
        {
            StageStatic.instance.OnBossDeadMotionStart();
        }

        m_Motion.SetAnimation((int)Boss005AnimationID.Died, LinkUtilInfo.FADE_TIMER);
        Boss005_DieTask.LinkUtilInit(m_Motion, MotionLinkUtil, CollectNode, m_FinishEffectPrefab, m_RunEffectPrefab);

        boss05Attack attack = BossAttack as boss05Attack;
        if (attack != null)
        {
            m_beamControl[0] = new BossBeamControl(attack.m_LaserWeaponL);
            m_beamControl[1] = new BossBeamControl(attack.m_LaserWeaponR);
        }

        if (StageStatic.instance != null)
        {
            StageStatic.instance.DestroyAllAbortBullet("Untagged");
        }
    }

    public override bool Run()
    {
        switch (m_State)
        {
            case State.Start:
                // m_time starts counting only after the Died motion stops: the warning shows 3 s
                // after that, and the attack begins 3 s later.
                if (m_Motion.isPlaying == false)
                {
                    m_time += Time.deltaTime;
                    if (m_time > 3f)
                    {
                        m_time = 0f;
                        m_State = State.Wait;

                        StageStatic.instance.CreateWarningEffect(true, true, true, true, 3f);
                    }
                }
                break;

            case State.Wait:
                m_time += Time.deltaTime;
                if (m_time > 3f)
                {
                    m_time = 0f;
                    m_State = State.Attack;

                    if (BossAttack != null)
                    {
                        BossAttack.AttackStart((int)boss05Attack.WEAPON_NAME_INDEX.BEAM_CHARGE, WeaponGroupNo);
                        BossAttack.AttackStart((int)boss05Attack.WEAPON_NAME_INDEX.BEAM_EFFECT, WeaponGroupNo);
                        // PLASMA_NORMAL is started three times, with 0, 1 and 2 as its second
                        // argument.
                        BossAttack.AttackStart((int)boss05Attack.WEAPON_NAME_INDEX.PLASMA_NORMAL, 0f, WeaponGroupNo);
                        BossAttack.AttackStart((int)boss05Attack.WEAPON_NAME_INDEX.PLASMA_NORMAL, 1f, WeaponGroupNo);
                        BossAttack.AttackStart((int)boss05Attack.WEAPON_NAME_INDEX.PLASMA_NORMAL, 2f, WeaponGroupNo);
                    }

                    m_Motion.SetAnimation((int)Boss005AnimationID.LastAttackStart,LinkUtilInfo.FADE_TIMER);
                }
                break;

            case State.Attack:
                // Beam objects are looked up on each Attack frame until the stage returns an
                // array; after that, both controls are initialised once with it.
                if (m_BeamObj == null)
                {
                    if (StageStatic.instance != null)
                    {
                        m_BeamObj = StageStatic.instance.GetAbortBulletArray(BEAM_TAG);
                        if (m_BeamObj != null)
                        {
                            foreach(var beam in m_beamControl)
                            {
                                beam.Init(m_BeamObj, m_beam_width);
                            }
                        } else {
                            m_BeamObj = null;
                        }
                    }
                }

                foreach(var beam in m_beamControl)
                {
                    beam.Update();
                }

                // m_time advances only on frames where isLoopConnectAnimation holds, so the 6 s
                // count begins at the LastAttackStart loop.
                if (m_Motion.isLoopConnectAnimation)
                {
                    m_time += Time.deltaTime;
                    if (m_time > 6f)
                    {
                        m_time = 0f;
                        m_State = State.End;

                        if (BossAttack != null)
                        {
                            BossAttack.AttackEnd();
                        }

                        if (StageStatic.instance != null)
                        {
                            // The beams are destroyed with 0.5 while both controls run their end
                            // effect with 0.4.
                            StageStatic.instance.DestroyAllAbortBullet(BEAM_TAG, 0.5f);
                        }

                        m_Motion.SetAnimation((int)Boss005AnimationID.LastAttackEnd, LinkUtilInfo.FADE_TIMER);
                        foreach(var beam in m_beamControl)
                        {
                            beam.StartEndEffect(0.4f);
                        }
                    }
                }
                break;

            case State.End:
                // As in Boss005_DieTask, OnBossDestroy is called again on each frame once
                // LastAttackEnd has stopped.
                if (m_Motion.isPlaying == false)
                {
                    if (StageStatic.instance != null)
                    {
                        StageStatic.instance.OnBossDestroy();
                    }
                }
                break;
        }

        return false;
    }

    public override void onFinish()
    {
    }
}
