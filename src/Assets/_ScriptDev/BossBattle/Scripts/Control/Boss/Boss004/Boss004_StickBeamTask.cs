/*
 * Performs a twin beam attack. It plays Laser_St, starts the left and right attacks between 1.45
 * and 2.6 seconds into that motion, and feeds the beam objects tagged BossBeam into two
 * BossBeamControl instances that are updated every frame. From 2.6 seconds the attack is ended
 * each frame, and the end effect plus the stage's removal of tagged bullets are triggered once.
 * When the motion reaches its loop-connect point, the task switches to Stick_Idle and finishes on
 * the next Run. onFinish passes a forced state link of 15 in a fresh TransParam.
 */
using UnityEngine;

public class Boss004_StickBeamTask : BossAimandMovingTask
{
	public enum State
	{
		Start,
		Loop,
		End,
	}
	private State m_Status;
	private float[] m_beam_width;
	private bool    m_EndEffect;
	private GameObject[] m_BeamObj;
	/// <summary>
	/// The two slots are filled in onInit only when BossAttack is a boss04Attack: index 0 is the
	/// left laser weapon and index 1 is the right.
	/// </summary>
	private BossBeamControl[] m_beamControl = new BossBeamControl[2];
	
	private const float ATTACK_START_TIME = 1.45f;
	private const float ATTACK_END_TIME = 2.6f;
	private const float ATTACK_END_EFFECT_TIME = 0.2f;
	private const string BEAM_TAG = "BossBeam";
	
	public Boss004_StickBeamTask( BossMotion _motion ) : base( _motion )
	{
	}

	public float[] BeamWidthArray
	{
		set { m_beam_width = value; }
	}
	
	public override void onInit()
	{
		base.onInit();
		autoMoving.Enable = false;
		autoAiming.Enable = false;

		boss04Attack attack = BossAttack as boss04Attack;
		if( attack != null )
		{
			m_beamControl[0] = new BossBeamControl( attack.m_LaserLWeapon );
			m_beamControl[1] = new BossBeamControl( attack.m_LaserRWeapon );
		}
	}

	public override bool Run()
	{
		switch( m_Status )
		{
		case State.Start:
			m_Motion.SetAnimation( (int)boss04Motion.AnimeRequestState.Laser_St, boss004Param.ATTACK1_CONNECT_TIME );
			m_Status = State.Loop;
			break;
		
		case State.Loop:

			if( BossAttack != null )
			{
				// For example, at motion time 2.0 with no active attack, both saber attacks start.
				// At time 2.6 or later this branch is skipped.
				if( m_Motion.NowMotion.time >= ATTACK_START_TIME && m_Motion.NowMotion.time < ATTACK_END_TIME )
				{
					if( BossAttack.isAttack == false )
					{
						BossAttack.AttackStart( (int)boss04Attack.AttackType.StarSaberLeft, WeaponGroupNo );
						BossAttack.AttackStart( (int)boss04Attack.AttackType.StarSaberRight, WeaponGroupNo );
					}
				}

				if( m_Motion.NowMotion.time >= ATTACK_END_TIME )
				{
					BossAttack.AttackEnd();
					// m_EndEffect ensures the end effects and bullet removal run once, while
					// AttackEnd above is still called on every frame past the end time.
					if( !m_EndEffect ) 
					{
						m_EndEffect = true;
						foreach( BossBeamControl ctrl in m_beamControl )
						{
							ctrl.StartEndEffect ( ATTACK_END_EFFECT_TIME );
						}
						if( StageStatic.instance != null )
						{
							StageStatic.instance.DestroyAllAbortBullet( BEAM_TAG, ATTACK_END_EFFECT_TIME );
						}
					}
				}
				
				// The stage is polled every frame until it returns a beam array. Each control is
				// then initialised once with it and with BeamWidthArray, which must be set
				// beforehand.
				if( m_BeamObj == null && StageStatic.instance != null  )
				{
					m_BeamObj = StageStatic.instance.GetAbortBulletArray( BEAM_TAG );
					if( m_BeamObj != null )
					{
						foreach( BossBeamControl ctrl in m_beamControl )
						{
							ctrl.Init( m_BeamObj, m_beam_width );
						}
					}else
					{
						m_BeamObj = null;
					}
				}

				foreach( BossBeamControl ctrl in m_beamControl )
				{
					ctrl.Update();
				}
			}

			// This check runs even when BossAttack is null, so the task can still progress to End.
			if( m_Motion.isLoopConnectAnimation == true )
			{
				m_Motion.SetAnimation( (int)boss04Motion.AnimeRequestState.Stick_Idle, boss004Param.ATTACK_CONNECT_TIME );
				m_Status = State.End;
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

		TransParam = new BossStateTransParam();
		TransParam.stateForceLink = 15;
		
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
