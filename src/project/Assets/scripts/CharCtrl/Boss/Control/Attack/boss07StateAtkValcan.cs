/*
 * Makes the boss fire attack 1 and lunge. Init saves the move and rotate speeds before replacing
 * them with faster ones, turns off CalcFlyingOffsetY, and links forward moves to clips 7 and 8.
 * Exec starts the attack 0.9 s into the current clip, dips the boss for m_FireTime seconds after
 * the loop point, and returns to IDLE after the closing clip. Finish restores the saved speeds and
 * the flag.
 */
using UnityEngine;

public class boss07StateAtkValcan : boss07StateBase
{
	enum InnerState
	{
		FIRE_READY,
		WAIT,
		FIRE,
		END_WAIT,
	};

	int						m_WeaponGroupNo;

	InnerState				m_InnerState;

	float					m_SaveMoveSpeed;	// 退避
	float					m_SaveRotSpeed;

	/// <summary>
	/// Used both as the dip length in FIRE and as the duration argument of the clip 7 move, so
	/// changing it changes both.
	/// </summary>
	float					m_FireTime = 1.0f;
	float					m_FireTimer;

	float					m_SavePosY;

	public boss07StateAtkValcan( boss07Control _control , int _weaponGroupNo )
							:base(_control)
	{
		m_WeaponGroupNo = _weaponGroupNo;
	}

	public override void Init()
	{
		m_Control.CalcFlyingOffsetY = false;
		m_SaveMoveSpeed = m_Control.m_MoveSpeed;
		m_SaveRotSpeed = m_Control.m_RotSpeed;

		m_Control.m_MoveSpeed = 30.0f;
		m_Control.m_RotSpeed = 20.0f;
		m_Control.Motion.SetAnimation( 5,0.3f );

		int index1 = 7;
		string key1 = m_Control.Motion.MotionStr( index1 );
		m_Control.LinkUtil.AddObjMove( key1,0.0f,LinkUtilInfo.WatchLoop.NO,LinkUtilInfo.Deletable.YES,
										m_Control.gameObject, Vector3.forward, 125.0f, m_FireTime, string.Empty );

		int index2 = 8;
		string key2 = m_Control.Motion.MotionStr( index2 );
		m_Control.LinkUtil.AddObjMove( key2,0.0f,LinkUtilInfo.WatchLoop.NO,LinkUtilInfo.Deletable.YES,
										m_Control.gameObject, Vector3.forward, 100.0f, 0.6f, string.Empty );
		m_Control.LinkUtil.AddObjMove( key2,0.6f,LinkUtilInfo.WatchLoop.NO,LinkUtilInfo.Deletable.YES,
										m_Control.gameObject, Vector3.forward, 50.0f, 0.2f, string.Empty );
	}

	public override void Finish()
	{
		m_Control.LinkUtil.ListClear();
		m_Control.Attack.AttackEnd();

		m_Control.m_MoveSpeed = m_SaveMoveSpeed;
		m_Control.m_RotSpeed = m_SaveRotSpeed;
		m_Control.CalcFlyingOffsetY = true;
	}

	public override void Exec()
	{
		switch( m_InnerState )
		{
			case InnerState.FIRE_READY:
                if (m_Control.Motion.NowMotion.time >= 0.9f)
                {
                    m_Control.Attack.AttackStart(1, m_WeaponGroupNo);
                    m_InnerState = InnerState.WAIT;
                }
				break;
			case InnerState.WAIT:
				if( m_Control.Motion.isLoopConnectAnimation )
				{
					// The base height for the dip is taken at the loop point, after any movement
					// linked before it.
					m_SavePosY = m_Control.transform.position.y;
					m_InnerState = InnerState.FIRE;
				}
				break;
			case InnerState.FIRE:
				m_FireTimer += Time.deltaTime;
				// The sine of the progress makes the dip deepest at mid-fire. With m_FireTime 1,
				// at 0.5 s the rate is 1 and y is m_SavePosY − 8; at 1 s, y is back to m_SavePosY.
				float rate = Mathf.InverseLerp( 0.0f, m_FireTime, m_FireTimer );
				rate = Mathf.Sin( Mathf.PI * rate );
				Vector3 pos = m_Control.transform.position;
				pos.y = Mathf.Lerp( m_SavePosY, m_SavePosY - 8.0f, rate );
				m_Control.transform.position = pos;
				if( m_FireTimer >= m_FireTime )
				{
					m_InnerState = InnerState.END_WAIT;
					m_Control.Attack.AttackEnd();
					m_Control.Motion.SetAnimation( 6,0.3f );
				}
				break;
			case InnerState.END_WAIT:
				if( !m_Control.Motion.isPlaying )
				{
					m_Control.SetNextActionState( boss07Control.ActionState.IDLE, false );
				}
				break;
		}
	}
}
