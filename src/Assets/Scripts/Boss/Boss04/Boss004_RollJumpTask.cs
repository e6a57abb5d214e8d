/*
 * The boss rolls along the inherited path. When the roll completes, the task requests the
 * stick-jump motion and moves the lock-on object to the head node. It reports completion only once
 * the motion reaches stick idle, and on finish it forces the stick-idle AI state. BossControl and
 * LockObject must be set before Run, because the jump step reads both.
 */
using UnityEngine;

/// <summary>
/// ボス004用ジャンプタスク. 経路を転がった後スティックへ跳び乗り, スティック待機(ビーム)へつなぐ.
/// 乗っている間のロックオン位置は頭(降りると boss04Control.InitLockObjectPos で戻す).
/// </summary>
public class Boss004_RollJumpTask : Boss004_RollStraightTask
{
	private boss04Control	m_control;
	private GameObject		m_LockObject;
	private bool			m_jump;

	public Boss004_RollJumpTask( BossMotion _motion ) : base( _motion )
	{
	}

	public new boss04Control BossControl
	{
		// The hidden base setter still receives the value, so inherited roll code and this task
		// both see the same control.
		set { base.BossControl = value; m_control = value; }
	}

	public GameObject LockObject
	{
		set { m_LockObject = value; }
	}

	public override bool Run()
	{
		if( !m_jump )
		{
			if( base.Run() )
			{
				m_jump = true;
				m_Motion.SetAnimation( (int)boss04Motion.AnimeRequestState.Stick_Jump_St, boss004Param.ATTACK_CONNECT_TIME );
				BossUtil.SetAttachGameObject( m_LockObject, m_control.BossModelNodeCollect, "nb_head" );
			}
			// The frame that starts the jump still returns false, so completion is judged only on
			// later frames.
			return false;
		}
		// 着地してスティック待機になったら終了
		return m_Motion.NowState == (int)boss04Motion.AnimeState.Stick_Idle;
	}

	public override void onFinish()
	{
		base.onFinish();

		TransParam = new BossStateTransParam();
		TransParam.stateForceLink = (int)boss04Control.AIState.StickIdle;
	}
}
