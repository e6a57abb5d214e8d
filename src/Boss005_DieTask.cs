/*
 * Plays the boss's death: movement and aiming stop, the stage is told the death motion has begun,
 * the Died animation starts, effects are registered and bullets tagged "Untagged" are destroyed.
 * Run never reports completion; once the motion stops playing, it calls OnBossDestroy on every
 * later frame. The static LinkUtilInit is also called by Boss005_LastAttackDieTask, so both death
 * paths register the same effects.
 */
using UnityEngine;

public class Boss005_DieTask : BossStateTask
{
    private GameObject m_FinishEffectPrefab;
    private GameObject m_RunEffectPrefab;

    public Boss005_DieTask(BossMotion _motion) : base(_motion)
    {

    }

    public GameObject FinishEffect { set { m_FinishEffectPrefab = value; } }
    public GameObject RunEffect { set { m_RunEffectPrefab = value; } }

    /// <summary>
    /// Registers effects under the ChargeEnd motion name, using the given motion only for the name
    /// lookup; it does nothing when the link utility or the node collection is null.
    /// </summary>
    public static void LinkUtilInit(BossMotion _Motion, BossMotionLinkUtility _MotionLinkUtil, CollectNode _CollectNode, GameObject _finish_prefab, GameObject _smoke_prefab)
    {
        if (_MotionLinkUtil != null && _CollectNode != null)
        {
            string motion_name = _Motion.MotionStr((int)Boss005AnimationID.ChargeEnd);
            Vector3 pos = Vector3.zero;
            Transform node = null;

            node = _CollectNode.GetNodeTransform("nc_b_ago");
            // The four repeat effects use the finish prefab with identical arguments except for
            // their node and their last value (0, 0.6, 1.2, 2).
            _MotionLinkUtil.AddCreateRepeatEffect(motion_name, 0f, LinkUtilInfo.WatchLoop.NO, LinkUtilInfo.Deletable.YES, _finish_prefab,
                                                1, pos, node, LinkUtilInfo.Attach.NO, 1.5f, 0f);

            node = _CollectNode.GetNodeTransform("nc_b_asi_L2");
            _MotionLinkUtil.AddCreateRepeatEffect(motion_name, 0f, LinkUtilInfo.WatchLoop.NO, LinkUtilInfo.Deletable.YES, _finish_prefab,
                                                1, pos, node, LinkUtilInfo.Attach.NO, 1.5f, 0.6f);

            node = _CollectNode.GetNodeTransform("nc_b_weapon");
            _MotionLinkUtil.AddCreateRepeatEffect(motion_name, 0f, LinkUtilInfo.WatchLoop.NO, LinkUtilInfo.Deletable.YES, _finish_prefab,
                                                1, pos, node, LinkUtilInfo.Attach.NO, 1.5f, 1.2f);

            node = _CollectNode.GetNodeTransform("nc_n_arm_R4");
            _MotionLinkUtil.AddCreateRepeatEffect(motion_name, 0f, LinkUtilInfo.WatchLoop.NO, LinkUtilInfo.Deletable.YES, _finish_prefab,
                                                1, pos, node, LinkUtilInfo.Attach.NO, 1.5f, 2f);

            node = _CollectNode.GetNodeTransform("nc_b_asi_L2");
            // The smoke effect uses a count of 5 and a (30, 0, 30) offset from the foot node; the
            // camera shake is set at 3, just before the smoke at 3.1.
            pos = new Vector3(30f, 0f, 30f);
            _MotionLinkUtil.AddCreateTrgEffect(motion_name, 3.1f, LinkUtilInfo.WatchLoop.YES, LinkUtilInfo.Deletable.YES, _smoke_prefab,
                                                5, pos, node, LinkUtilInfo.Attach.NO);

            _MotionLinkUtil.AddCameraShake(motion_name, 3f, LinkUtilInfo.WatchLoop.NO, LinkUtilInfo.Deletable.YES, 1f);
        }
    }

    public override void onInit()
    {
        autoAiming.Enable = false;
        autoMoving.Enable = false;

        if (StageStatic.instance != null)
        {
            // The stage is notified before the death animation and the effects are set up.
            StageStatic.instance.OnBossDeadMotionStart();
        }

        m_Motion.SetAnimation((int)Boss005AnimationID.Died, LinkUtilInfo.FADE_TIMER);
        LinkUtilInit(m_Motion, MotionLinkUtil, CollectNode, m_FinishEffectPrefab, m_RunEffectPrefab);

        if (StageStatic.instance != null)
        {
            StageStatic.instance.DestroyAllAbortBullet("Untagged");
        }
    }

    public override bool Run()
    {
        // No state or flag guards this, so OnBossDestroy is called again on each Run after the
        // motion has ended.
        if (!m_Motion.isPlaying)
        {
            if (StageStatic.instance != null)
            {
                StageStatic.instance.OnBossDestroy();
            }
        }
        return false;
    }

    public override void onFinish()
    {
    }
}
