/*
 * Runs the boss's dive. The boss backs off and climbs, pauses, then flies forward at 280 units per
 * second for a time set by its distance to the target, easing its height to 40. It then slows and
 * eases back to its normal height before returning to IDLE. The inner states run TEST_000 to
 * TEST_004 in order, each left on a motion loop point, a timer or a motion end. Aim turns at 45
 * until the dive starts, 12 during it, and stops when it ends. CalcFlyingOffsetY stays off for the
 * whole state, and Finish turns it back on.
 */
using UnityEngine;

public class boss07StateAtkDive : boss07StateBase
{
	enum InnerState
	{
		TEST_000,
		TEST_001,
		TEST_002,
		TEST_003,
		TEST_004,
		TEST_005,
		TEST_006,
	}

	private int m_WeaponGroupNo;
	private InnerState m_InnerState;
	private float m_Timer;
	private bool m_IsRotateAim;
	private float m_Distance;
	private float m_EndTime;
	private Vector3 m_SavePos;
	private bool m_Flag;
	private float m_RotateAimSpeed;

	private float m_AttackSpeed = 280f;

	public boss07StateAtkDive( boss07Control _control, int _weaponGroupNo ) : base(_control)
	{
		m_WeaponGroupNo = _weaponGroupNo;
	}

	public override void Init()
	{
		m_Control.CalcFlyingOffsetY = false;
		m_IsRotateAim = true;
		m_RotateAimSpeed = 45f;
		m_Control.Motion.SetAnimation( 23, 0.3f );

        SoundManager.instance.Play3D( SoundID.SE_BS007_FLAP, m_Control.transform.position );
	}

	public override void Finish()
	{
		m_Control.LinkUtil.ListClear();
		m_Control.Attack.AttackEnd();
		m_Control.CalcFlyingOffsetY = true;
	}

	public override void Exec()
	{
		switch( m_InnerState )
		{
		case InnerState.TEST_000:
			m_Control.MoveControl.MoveVec = (-m_Control.transform.forward) * 50f;
			m_Control.MoveControl.MoveVecY = 65f;

			if( m_Control.Motion.isLoopConnectAnimation )
			{
				m_SavePos = m_Control.transform.position;
				m_InnerState = InnerState.TEST_001;
			}
			break;

		case InnerState.TEST_001:
			// TEST_001 keeps the back-and-up movement going for 15 / 60 = 0.25 s after the loop
			// point.
			float time = 15f / 60f;

			m_Timer += Time.deltaTime;

			m_Control.MoveControl.MoveVec = (-m_Control.transform.forward) * 50f;
			m_Control.MoveControl.MoveVecY = 65f;

			if( m_Timer >= time  )
			{
				// The timer is reset so that TEST_003, which reuses it, counts from zero.
				m_Timer = 0f;
				m_Control.Motion.SetAnimation( 24, 0.3f );
				m_Control.MoveControl.MoveVec = Vector3.zero;
				m_SavePos =m_Control.transform.position;

                SoundManager.instance.Play3D( SoundID.SE_BS007_FLAP, m_Control.transform.position );
                SoundManager.instance.Play3D( SoundID.SE_BS007_ROAR, m_Control.transform.position );
				
				m_InnerState = InnerState.TEST_002;
			}
			break;

		case InnerState.TEST_002:
			if( m_Control.Motion.isLoopConnectAnimation )
			{
				m_RotateAimSpeed = 12f;

				Vector3 targetPos = Vector3.zero;
				// With no target, distance is measured to the world origin.
				if( m_Control.Target != null )
				{
					targetPos = m_Control.Target.position;
					targetPos.y = 0f;
				}

				Vector3 savePos = m_Control.transform.position;
				savePos.y = 0f;
				m_Distance = Vector3.Distance( targetPos, savePos );
				// Dive length is the horizontal gap less 20, with a floor of 30: a target 200
				// units away gives 180, and one 40 units away gives 30.
				m_Distance = m_Distance - 20f;

				// min 30
				if( m_Distance < 30f )
				{
					m_Distance = 30f;
				}
				
				m_InnerState = InnerState.TEST_003;
			}
			break;

		case InnerState.TEST_003:
			m_Timer += Time.deltaTime;
			// Dive duration is length over speed: 180 / 280 is about 0.64 s, and the minimum of 30
			// gives about 0.11 s.
			float endTime = m_Distance / m_AttackSpeed;

			float clampTime = Mathf.InverseLerp( 0f, endTime, m_Timer );
			// Sine easing makes the height change fast at first and settle toward 40 at the end.
			clampTime = Mathf.Sin(( Mathf.PI / 2 ) * clampTime );

			Vector3 pos = m_Control.transform.position;
			pos.y = Mathf.Lerp( m_SavePos.y, 40, clampTime );
			m_Control.transform.position = pos;

			m_Control.MoveControl.MoveVec = m_Control.transform.forward * m_AttackSpeed;

			if( !m_Flag )
			{
				// The attack starts once, 0.5 s before the dive ends; a dive shorter than 0.5 s
				// starts it on its first frame.
				if( endTime - m_Timer <= 0.5f )
				{
					m_Control.Attack.AttackStart( 7, m_WeaponGroupNo );
                    SoundManager.instance.Play3D( SoundID.SE_BS007_GLIDE, m_Control.transform.position );
					m_Flag = true;
				}
			}
			if( m_Timer >= endTime )
			{
				m_Timer = 0f;
				m_Control.Motion.SetAnimation( 25, 0.3f );
				m_SavePos = m_Control.transform.position;
				
				m_IsRotateAim = false;

                SoundManager.instance.Play3D( SoundID.SE_BS007_FLAP, m_Control.transform.position );

				m_InnerState = InnerState.TEST_004;
			}
			break;

		case InnerState.TEST_004:
			// The return to InitPosY is paced by the closing motion's own progress rather than a
			// timer, so it arrives when the motion completes one play.
			float clampTime2 = Mathf.Clamp( m_Control.Motion.NowMotion.normalizedTime, 0f, 1f );
			clampTime2 = Mathf.Sin(( Mathf.PI / 2 ) * clampTime2 );

			Vector3 pos2 = m_Control.transform.position;
			pos2.y = Mathf.Lerp( m_SavePos.y, m_Control.InitPosY, clampTime2 );
			m_Control.transform.position = pos2;

			// Forward speed drops to 280 × 0.2 = 56 during the climb back.
			m_Control.MoveControl.MoveVec = m_Control.transform.forward * ( m_AttackSpeed * 0.2f );

			if( !m_Control.Motion.isPlaying )
			{
				m_Control.SetNextActionState( boss07Control.ActionState.IDLE, false );
			}
			break;

		case InnerState.TEST_005:

			break;
		}

		if( m_IsRotateAim )
		{
			m_Control.RotateAim( m_RotateAimSpeed );
		}
	}
}
