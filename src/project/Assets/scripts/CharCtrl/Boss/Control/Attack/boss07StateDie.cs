/*
 * Plays the boss's death. Init optionally starts the camera event and the finish effects, clears
 * bullets and roars. Exec then chains three clips and either switches to the ATK_LAST action state
 * or reports the boss destroyed.
 */
using UnityEngine;

public class boss07StateDie : boss07StateBase
{
	enum InnerState
	{
		DIE_ST_WAIT,
		DIE_DOWN_WAIT,
		DIE_ED,
	};

	InnerState		m_InnerState;

	bool			m_IsLastAttack;
	/// <summary>
	/// When false, no finish effects are registered and OnBossDeadMotionStart is skipped.
	/// </summary>
	bool			m_CameraExec;

	public boss07StateDie( boss07Control _control, bool _isLastAttack, bool _cameraExec )
						  :base( _control )
	{
		m_IsLastAttack	= _isLastAttack;
		m_CameraExec	= _cameraExec;
	}

	public override void Init()
	{
		if( m_CameraExec )
		{
			int index		= 27;
			Vector3 offset	= Vector3.zero;
			string key		= m_Control.Motion.MotionStr( index );
			Transform tr = null;	// エフェクトを生成するためのノードのトランスフォームを入れる変数
			tr = m_Control.BossModelNode.GetNodeTransform( "nc_b_asiL2" );
			// The four effects on clip 27 share every setting except the node and the final
			// numeric argument, which runs 0, 0.5, 1.0 and 1.5.
			m_Control.LinkUtil.AddCreateRepeatEffect( key, 0.0f, LinkUtilInfo.WatchLoop.NO, LinkUtilInfo.Deletable.YES,
														m_Control.m_FinishPrefab, 1, offset, tr, LinkUtilInfo.Attach.NO,
														1.5f,0.0f,string.Empty );

			tr = m_Control.BossModelNode.GetNodeTransform( "nc_b_atama" );
			m_Control.LinkUtil.AddCreateRepeatEffect( key, 0.0f, LinkUtilInfo.WatchLoop.NO, LinkUtilInfo.Deletable.YES,
														m_Control.m_FinishPrefab, 1, offset, tr, LinkUtilInfo.Attach.NO,
														1.5f,0.5f,string.Empty );

			tr = m_Control.BossModelNode.GetNodeTransform( "nc_b_haneR_1" );
			m_Control.LinkUtil.AddCreateRepeatEffect( key, 0.0f, LinkUtilInfo.WatchLoop.NO, LinkUtilInfo.Deletable.YES,
														m_Control.m_FinishPrefab, 1, offset, tr, LinkUtilInfo.Attach.NO,
														1.5f,1.0f,string.Empty );

			tr = m_Control.BossModelNode.GetNodeTransform( "nc_b_kataL" );
			m_Control.LinkUtil.AddCreateRepeatEffect( key, 0.0f, LinkUtilInfo.WatchLoop.NO, LinkUtilInfo.Deletable.YES,
														m_Control.m_FinishPrefab, 1, offset, tr, LinkUtilInfo.Attach.NO,
														1.5f,1.5f,string.Empty );
		}

		m_Control.Motion.SetAnimation( 18,0.3f );
		m_Control.CalcFlyingOffsetY = false;

		if( m_CameraExec && (StageStatic.instance != null) )
		{
			// ボスのムービー再生用のカメラを出す
			StageStatic.instance.OnBossDeadMotionStart();
		}

		// 行動終了なので飛行中の弾はすべて消し去る
		if( StageStatic.instance != null )
		{
			StageStatic.instance.DestroyAllAbortBullet( "Untagged",0.0f );
		}

		SoundManager.instance.Play3D( SoundID.SE_BS007_ROAR,m_Control.transform.position );
	}

	public override void Finish()
	{
		m_Control.LinkUtil.ListClear();
		m_Control.Attack.AttackEnd();
	}

	public override void Exec()
	{
		switch( m_InnerState )
		{
			case InnerState.DIE_ST_WAIT:
				// Flying and the hover effect are switched off at 1.2 s and 1.5 s into clip 18.
				// Flying is forced off again at the loop point, in case the clip connects before
				// 1.2 s.
				if( m_Control.Motion.NowMotion.time >= 1.2f )
				{
					m_Control.MoveControl.Flying = false;
				}

				if( m_Control.Motion.NowMotion.time >= 1.5f )
				{
					m_Control.HoveringEffectEnable = false;
				}

				if( m_Control.Motion.isLoopConnectAnimation )
				{
					m_Control.MoveControl.Flying = false;
					// The landing clips use a short 0.04 blend, unlike the 0.3 used elsewhere.
					m_Control.Motion.SetAnimation( 19,0.04f );
					BossUtil.CameraShake(0.8f);
					SoundManager.instance.Play3D( SoundID.SE_BS000_DOWN_W,m_Control.transform.position );
					m_InnerState = InnerState.DIE_DOWN_WAIT;
				}
				break;
			case InnerState.DIE_DOWN_WAIT:
				if( !m_Control.Motion.isPlaying )
				{
					m_Control.Motion.SetAnimation( 20,0.04f );
					m_InnerState = InnerState.DIE_ED;
				}
				break;
			case InnerState.DIE_ED:
				if( !m_Control.Motion.isPlaying )
				{
					// With m_IsLastAttack set, the boss goes on to the ATK_LAST action state
					// instead of being destroyed; otherwise the stage is told only if StageStatic
					// exists.
					if( m_IsLastAttack )
					{
						m_Control.SetNextActionState( boss07Control.ActionState.ATK_LAST, false );
					}
					else
					{
						if( StageStatic.instance != null )
						{
							StageStatic.instance.OnBossDestroy();
						}
					}
				}
				break;
		}
	}
}
