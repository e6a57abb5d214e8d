/*
 * Runs a combined attack as a five-step inner state machine. It waits for the wind-up loop, holds
 * a blast, switches motion and waits for that loop, runs a second attack, then waits for the
 * closing motion before returning to IDLE. Init saves the controller's move and turn speeds,
 * registers LinkUtil smoke and object moves, and spawns the wind effect. Finish destroys the
 * effect, clears LinkUtil, ends any attack and writes the saved speeds back. The boss turns toward
 * its aim, and the wind tracks its facing, only during the blast part.
 */
using UnityEngine;

public class boss07StateAtkBlastValcan : boss07StateBase
{
	/// <summary>
	/// Seconds the first attack stays active in case 1; m_ValcanTime is the same limit for the
	/// second attack in case 3.
	/// </summary>
	private const float m_BlastTime = 2.4f;
	private const float m_ValcanTime = 1f;

	private int m_WeaponGroupNo;
	private int m_InnerState;
	private float m_SaveMoveSpeed;
	private float m_SaveRotSpeed;
	private float m_Timer;

	public float m_RotSpeed = 10f;

	private GameObject m_EffectWind;
	bool m_IsRotateAim;

	public boss07StateAtkBlastValcan( boss07Control _control, int _weaponGroupNo, float _rotSpeed ) : base(_control)
	{
		m_WeaponGroupNo = _weaponGroupNo;
		m_RotSpeed = _rotSpeed;
		m_IsRotateAim = false;
	}

	public override void Init()
	{
		m_IsRotateAim = true;
		// Saved here and restored in Finish, so the controller's speeds are the same after this
		// state as before it, however the state is left.
		m_SaveMoveSpeed = m_Control.m_MoveSpeed;
		m_SaveRotSpeed = m_Control.m_RotSpeed;

		m_Control.Motion.SetAnimation( 3, 0.3f );

		int MOT_IDX_STD1 = 4;
		string std1_mot = m_Control.Motion.MotionStr( MOT_IDX_STD1 );
		// 砂煙
		m_Control.LinkUtil.AddCreateTrgEffect( std1_mot, 0.2f, LinkUtilInfo.WatchLoop.YES,
		                                      LinkUtilInfo.Deletable.YES, m_Control.EffPrefabBlastGroundSmoke, 1, Vector3.zero,
		                                      m_Control.m_EffTransfomeBlastGroundSmock, LinkUtilInfo.Attach.NO );

		int MOT_IDX_SP1 = 7;
		string sp1_mot = m_Control.Motion.MotionStr( MOT_IDX_SP1 );
		// 回転１
		m_Control.LinkUtil.AddObjMove( sp1_mot, 0f, LinkUtilInfo.WatchLoop.NO, LinkUtilInfo.Deletable.YES, m_Control.gameObject,
		                              Vector3.forward, 200f, 1f );

		int MOT_IDX_SP2 = 8;
		string sp2_mot = m_Control.Motion.MotionStr( MOT_IDX_SP2 );
		// 回転２
		m_Control.LinkUtil.AddObjMove( sp2_mot, 0f, LinkUtilInfo.WatchLoop.NO, LinkUtilInfo.Deletable.YES, m_Control.gameObject,
		                              Vector3.forward, 100f, 0.6f );

		// 回転３
		m_Control.LinkUtil.AddObjMove( sp2_mot, 0.6f, LinkUtilInfo.WatchLoop.NO, LinkUtilInfo.Deletable.YES, m_Control.gameObject,
		                              Vector3.forward, 50f, 0.2f );

		m_EffectWind = PrefabCreate.Create( m_Control.EffPrefabBlastWind, m_Control.transform, false );
		// Wind points opposite to the boss horizontally: x and z of its forward are negated and y
		// is kept.
		Vector3 rotate = m_Control.transform.forward;
		rotate.x = (-rotate.x);
		rotate.z = (-rotate.z);
		m_EffectWind.transform.forward = rotate;

		Vector3 effPos = m_EffectWind.transform.position;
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

		m_Control.m_MoveSpeed = m_SaveMoveSpeed;
		m_Control.m_RotSpeed = m_SaveRotSpeed;
	}

	public override void Exec()
	{
		// From the first loop point to the closing motion takes at least 2.4 + 1 = 3.4 seconds,
		// plus the two waits for motion loop points.
		switch( m_InnerState )
		{
		case 0:
			if( m_Control.Motion.isLoopConnectAnimation )
			{
				m_Control.Attack.AttackStart( 2, 1 );
				m_InnerState = 1;
			}
			break;
		case 1:
			m_Timer += Time.deltaTime;
			if( m_Timer >= m_BlastTime )
			{
				// m_Timer is shared by cases 1 and 3, so it is reset at each handover; without
				// this, case 3 would begin with 2.4 s already counted and end on its first frame.
				m_Timer = 0f;

                if( m_EffectWind != null )
                {
                    GameObject.Destroy( m_EffectWind );
                }

				// Aiming stops with the blast, so the boss holds its heading through the second
				// attack and the closing motion.
				m_IsRotateAim = false;

				m_Control.Attack.AttackEnd();
				m_Control.Motion.SetAnimation( 5, 0.3f );
				m_InnerState = 2;
			}
			break;
		case 2:
			// Waits for the motion set in case 1 to reach its loop point before starting the
			// second attack.
			if( m_Control.Motion.isLoopConnectAnimation )
			{
				m_Control.Attack.AttackStart( 1, 0 );
				m_InnerState = 3;
			}
			break;
		case 3:
			m_Timer += Time.deltaTime;
			if( m_Timer >= m_ValcanTime )
			{
				m_Timer = 0f;

				m_Control.Attack.AttackEnd();
				m_Control.Motion.SetAnimation( 6, 0.3f );
				m_InnerState = 4;
			}
			break;
		case 4:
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

		if( m_EffectWind )
		{
			Vector3 windVec = m_Control.transform.forward;
			windVec.x = (-windVec.x);
			windVec.z = (-windVec.z);
			m_EffectWind.transform.forward = windVec;
		}
	}
}
