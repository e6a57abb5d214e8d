/*
 * Runs a timed bind reaction for the boss: a start animation, a loop held for a set time, then an
 * end animation, after which Run reports completion. onInit stops aiming and movement, creates
 * bind effects on the given nodes, registers a camera shake, plays a scream and raises
 * isGimmickDown on the control. onFinish clears the link registrations, lowers the flag and
 * deletes the effects. BindTime must be set before the loop state is reached, because the loop
 * counts it down in place.
 */
using UnityEngine;

public class Boss005_BindTask : BossStateTask
{
    private enum State
    {
        BindStart,
        BindLoop,
        BindEnd,
    };

    /// <summary>
    /// Starts at BindStart, the enum default, and only ever moves forward to BindLoop and then
    /// BindEnd.
    /// </summary>
    private Boss005_BindTask.State m_State;

    private boss05Control m_control;
    private GameObject m_BindEffectPrefab;
    private Transform[] m_NodeChildlen;
    private GameObject[] m_BindEffect;

    private float m_BindTime;

    public Boss005_BindTask(BossMotion _motion)
        : base(_motion)
    {

    }

    public boss05Control BossControl { set { m_control = value; } }
    public GameObject BindEffect { set { m_BindEffectPrefab = value; } }
    public Transform[] NodeChildlen { set { m_NodeChildlen = value; } }
    public float BindTime { set { m_BindTime = value; } }

    public override void onInit()
    {
        autoAiming.Enable = false;
        autoMoving.Enable = false;
        m_Motion.SetAnimation((int)Boss005AnimationID.BindStart, LinkUtilInfo.FADE_TIMER);

        BossUtil.CreateEffect(m_NodeChildlen, m_BindEffectPrefab, (int)Boss005AnimationID.BindEnd, out m_BindEffect);

        if (MotionLinkUtil != null)
        {
            string motion_name = m_Motion.MotionStr((int)Boss005AnimationID.BindEnd);
            MotionLinkUtil.AddCameraShake(motion_name, 0.6f, LinkUtilInfo.WatchLoop.NO, LinkUtilInfo.Deletable.YES, 1f);
        }

        if (m_control != null)
        {
            SoundManager.instance.Play3D(SoundID.SE_BS005_SCREAM, m_control.transform.position);
            m_control.isGimmickDown = true;
        }
    }

    public override bool Run()
    {
        // Runs on every Run call in every state while the control reports isLobby, before the
        // state switch is reached.
        if (m_control != null && m_control.isLobby)
        {
            m_control.SendTrapHit();
        }

        switch (m_State)
        {
            case Boss005_BindTask.State.BindStart:
                if (m_Motion.isLoopConnectAnimation)
                {
                    m_State = State.BindLoop;
                }
                break;
            case Boss005_BindTask.State.BindLoop:
                // m_BindTime is consumed in place: with BindTime 2 at 60 fps it drops by about
                // 0.0167 per frame and passes below zero after roughly 120 frames; a value of 0
                // ends the loop on its first frame.
                m_BindTime -= Time.deltaTime;
                if (m_BindTime < 0f)
                {
                    m_State = State.BindEnd;
                    // Effects are removed as soon as the end animation starts, not when it
                    // finishes.
                    BossUtil.DeleteEffect(m_BindEffect);
                    m_Motion.SetAnimation((int)Boss005AnimationID.BindEnd, LinkUtilInfo.FADE_TIMER);
                }
                break;
            case Boss005_BindTask.State.BindEnd:
                if (!m_Motion.isPlaying)
                {
                    return true;
                }
                break;
        }

        return false;
    }

    public override void onFinish()
    {
        if (MotionLinkUtil != null)
        {
            MotionLinkUtil.ListClear();
        }

        if (m_control != null)
        {
            m_control.isGimmickDown = false;
        }

        // The effects are deleted here as well, so they are removed even if onFinish is reached
        // while still in BindStart or BindLoop.
        BossUtil.DeleteEffect(m_BindEffect);
    }
}
