/*
 * Performs a tail stamp attack. The base Run moves and aims the boss until isRunningAimMov is
 * false, and then the TailStamp animation is played. After 1.44 seconds into that motion, a stamp
 * effect is spawned on the ground below the tail node and the TailStamp and BreakShelter attacks
 * start. The camera shake registered in onInit uses the same 1.44 time. When the animation stops,
 * the boss returns to Idle and Run reports done on the next call.
 */
using UnityEngine;

public class Boss004_TailStampTask : BossAimandMovingTask
{
	public enum State
	{
		Move,
		Start,
		Loop,
		End,
	}
	private State m_Status;
	private Transform m_StampEffectPos;
	private GameObject m_StampEffectPrefab;
	public Boss004_TailStampTask( BossMotion _motion ) : base( _motion )
	{
	}

	public GameObject StampEffect
	{
		set{ m_StampEffectPrefab = value; }
	}

	public override void onInit()
	{
		base.onInit();

		m_Motion.SetAnimation( (int)boss04Motion.AnimeRequestState.Idle, boss004Param.ATTACK_CONNECT_TIME );
		
		if( MotionLinkUtil != null && CollectNode != null )
		{
			string path = m_Motion.MotionStr( (int)boss04Motion.AnimeState.TailStamp );
			
			MotionLinkUtil.AddCameraShake(
				path,
				1.44f,
				LinkUtilInfo.WatchLoop.NO,
				LinkUtilInfo.Deletable.YES,
				1f,
				string.Empty
			);
		}
		// The tail node transform is kept so its position can be read at the moment of the stamp.
		m_StampEffectPos = CollectNode.GetNodeTransform( "nb_tail" );
	}

	public override bool Run()
	{
		switch( m_Status )
		{
		case State.Move:
			base.Run();
			if( isRunningAimMov == false )
			{
				m_Status = State.Start;
			}
			break;
		
		case State.Start:
			m_Motion.SetAnimation( (int)boss04Motion.AnimeRequestState.TailStamp, boss004Param.ATTACK_CONNECT_TIME );
			m_Status = State.Loop;
			break;
		
		case State.Loop:
			// The isAttack guard limits spawning to frames where no attack is active, so one stamp
			// effect appears per attack.
			if( m_Motion.NowMotion.time > 1.44f && BossAttack.isAttack == false )
			{
				Vector3 Pos = m_StampEffectPos.position;
				// Setting y to zero puts the effect on the ground plane, directly below the tail.
				Pos.y = 0f;
				
				PrefabCreate.Create( m_StampEffectPrefab, Pos );

				BossAttack.AttackStart( (int)boss04Attack.AttackType.TailStamp, WeaponGroupNo );
				BossAttack.AttackStart( (int)boss04Attack.AttackType.BreakShelter, WeaponGroupNo );
			}

			if( m_Motion.isPlaying == false )
			{
				m_Status = State.End;
				m_Motion.SetAnimation( (int)boss04Motion.AnimeRequestState.Idle, boss004Param.ATTACK_CONNECT_TIME );
			}
			break;
		
		case State.End:
			return true;
		}
		return false;
	}

	public override void onFinish()
	{
		base.onFinish();
		autoMoving.Enable = false;
		autoAiming.Enable = false;
		autoAiming.IsQuitAimingatFinished = true;

		if( BossAttack != null )
		{
			BossAttack.AttackEnd();
		}

		if( MotionLinkUtil != null )
		{
			MotionLinkUtil.ListClear();
		}
	}
}
