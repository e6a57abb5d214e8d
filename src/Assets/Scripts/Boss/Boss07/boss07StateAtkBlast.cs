/*
 * Runs one blast attack of the boss as a state. Init starts the wind-up motion, registers ground
 * smoke and three timed object moves with LinkUtil, and spawns a wind effect. Exec then steps
 * WAIT, FIRE and END_WAIT once per frame. While m_IsRotateAim is set, the boss keeps turning
 * toward its aim and the wind effect is re-pointed to match. Finish clears the LinkUtil list, so
 * the entries added in Init last only as long as this state.
 */
using UnityEngine;

public class boss07StateAtkBlast : boss07StateBase
{
	enum InnerState
	{
		WAIT,
		FIRE,
		END_WAIT,
	}

	private int m_WeaponGroupNo;
	private InnerState m_InnerState;
	/// <summary>
	/// Length in seconds of the FIRE phase, counted by m_FireTimer from the frame the attack
	/// starts.
	/// </summary>
	private float m_FireTime = 3f;
	private float m_FireTimer; 

	private GameObject m_EffectWind;

	float m_RotSpeed = 10f;
	bool m_IsRotateAim;

	public boss07StateAtkBlast( boss07Control _control, int _weaponGroupNo, float _rotSpeed ) : base(_control)
	{
		m_WeaponGroupNo = _weaponGroupNo;
		m_RotSpeed = _rotSpeed;
		m_IsRotateAim = false;
	}

	public override void Init()
	{
		m_IsRotateAim = true;

		m_Control.Motion.SetAnimation( 3, 0.3f );

		int MOT_IDX_STD1 = 4;
		string std1_mot = m_Control.Motion.MotionStr( MOT_IDX_STD1 );
		// 砂煙
		m_Control.LinkUtil.AddCreateTrgEffect( std1_mot, 0.2f, LinkUtilInfo.WatchLoop.YES,
		                                      LinkUtilInfo.Deletable.YES, m_Control.EffPrefabBlastGroundSmoke, 1, Vector3.zero,
		                                      m_Control.m_EffTransfomeBlastGroundSmock, LinkUtilInfo.Attach.NO );

		int lastSp_mot = 5;

		// 回転１
		m_Control.LinkUtil.AddObjMove( m_Control.Motion.MotionStr( lastSp_mot ), 0.7f, LinkUtilInfo.WatchLoop.NO,
		                              LinkUtilInfo.Deletable.YES, m_Control.gameObject, Vector3.forward, 180f, 0.5f );

		// 回転２
		m_Control.LinkUtil.AddObjMove( m_Control.Motion.MotionStr( lastSp_mot ), 1.2f, LinkUtilInfo.WatchLoop.NO,
		                              LinkUtilInfo.Deletable.YES, m_Control.gameObject, Vector3.forward, 120f, 0.2f );

		// 回転３
		m_Control.LinkUtil.AddObjMove( m_Control.Motion.MotionStr( lastSp_mot ), 1.4f, LinkUtilInfo.WatchLoop.NO,
		                              LinkUtilInfo.Deletable.YES, m_Control.gameObject, Vector3.forward, 60f, 0.15f );

		m_EffectWind = PrefabCreate.Create( m_Control.EffPrefabBlastWind, m_Control.transform, false );
		// The wind takes the boss's forward with x and z negated and y kept, so horizontally it
		// points the opposite way; a forward of (0.6, 0, 0.8) gives (-0.6, 0, -0.8).
		Vector3 rotate = m_Control.transform.forward;
		rotate.x = (-rotate.x);
		rotate.z = (-rotate.z);
		m_EffectWind.transform.forward = rotate;

		Vector3 effPos = m_EffectWind.transform.position;
		// Lowers the freshly spawned effect by 25 units in world y.
		effPos.y -= 25f;
		m_EffectWind.transform.position = effPos;
	}

	public override void Finish()
	{
		if( m_EffectWind != null )
		{
			GameObject.Destroy( m_EffectWind );
		}

		m_Control.LinkUtil.ListClear();

		m_Control.Attack.AttackEnd();
	}

	public override void Exec()
	{
		switch( m_InnerState )
		{
		case InnerState.WAIT:
			// The attack starts only once the wind-up motion reaches its loop point; until then no
			// attack is active.
			if( m_Control.Motion.isLoopConnectAnimation )
			{
				m_InnerState = InnerState.FIRE;
				m_Control.Attack.AttackStart( 2, m_WeaponGroupNo );
			}
			break;
		case InnerState.FIRE:
			m_FireTimer += Time.deltaTime;
			if( m_FireTimer >= m_FireTime )
			{
				m_InnerState = InnerState.END_WAIT;
				m_Control.Motion.SetAnimation( 4, 0.3f );
				m_Control.Attack.AttackEnd();
				m_IsRotateAim = false;

				if( m_EffectWind != null )
				{
					GameObject.Destroy( m_EffectWind );
				}
			}
			break;
		case InnerState.END_WAIT:
			// Returns to IDLE only after the closing motion set at the end of FIRE has stopped
			// playing.
			if( !m_Control.Motion.isPlaying )
			{
				m_Control.SetNextActionState( boss07Control.ActionState.IDLE, false );
			}
			break;
		}

		if( m_IsRotateAim)
		{
			m_Control.RotateAim( m_RotSpeed );
		}

		// Unity's bool conversion of a destroyed object is false, so re-aiming stops once FIRE has
		// destroyed the effect.
		if( m_EffectWind )
		{
			Vector3 windVec = m_Control.transform.forward;
			windVec.x = (-windVec.x);
			windVec.z = (-windVec.z);
			m_EffectWind.transform.forward = windVec;
		}
	}
}
