/*
 * Runs a timed down reaction: DownStart plays until its loop connection, the loop holds for
 * DownTime seconds, then DownEnd plays and Run returns true once it stops. While the task is
 * active, isGimmickDown is true on the control, a camera shake is tied to DownStart and a scream
 * plays. onFinish clears the link registrations and the flag and sets the Wait animation.
 */
using UnityEngine;

public class Boss005_DownTask : BossStateTask
{
    private enum State
    {
        DownStart,
        DownLoop,
        DownEnd,
    };

    private Boss005_DownTask.State m_State;

    private boss05Control m_control;
    private float m_downtime;
    private float m_time;

    public Boss005_DownTask(BossMotion _motion)
        : base(_motion)
    {

    }

    public boss05Control BossControl { set { m_control = value; } }
    public float DownTime { set { m_downtime = value; } }

    public override void onInit()
    {
        autoAiming.Enable = false;
        autoMoving.Enable = false;
        m_Motion.SetAnimation((int)Boss005AnimationID.DownStart, LinkUtilInfo.FADE_TIMER);

        if (MotionLinkUtil != null)
        {
            string motion_name = m_Motion.MotionStr((int)Boss005AnimationID.DownStart);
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
        if (m_control != null && m_control.isLobby)
        {
            // Repeated on every Run call in every state while the control reports isLobby.
            m_control.SendTrapHit();
        }

        switch (m_State)
        {
            case Boss005_DownTask.State.DownStart:
                if (m_Motion.isLoopConnectAnimation)
                {
                    m_State = State.DownLoop;
                }
                break;
            case Boss005_DownTask.State.DownLoop:
                // Counts up from zero: with DownTime 5 at 60 fps the end starts about 300 frames
                // after the loop begins, and a DownTime of 0 ends the loop on its first frame.
                m_time += Time.deltaTime;
                if (m_time >= m_downtime)
                {
                    m_State = State.DownEnd;
                    m_Motion.SetAnimation((int)Boss005AnimationID.DownEnd, LinkUtilInfo.FADE_TIMER);
                }
                break;
            case Boss005_DownTask.State.DownEnd:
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

        // Wait is set in onFinish, so the boss leaves this task in that animation whatever state
        // it was in.
        m_Motion.SetAnimation((int)Boss005AnimationID.Wait, LinkUtilInfo.FADE_TIMER);
    }
}
