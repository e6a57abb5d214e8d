/*
 * Runs the boss's final attack as a timed sequence that Exec advances once per frame. After a 2 s
 * pause the boss starts flying, rises to InitPosY and hops in an arc to the world origin at its
 * current height. It then summons the cyclone, starts the rising-rock attack and repeats it for 10
 * s, shuts the tornado down and calls LastAttackEnd. m_InnerTimer is shared by several steps and
 * zeroed at each hand-off. Once the cyclone begins, a separate circling movement rewrites the boss
 * position every frame after the switch. Finish stops the looping sounds, clears the cyclone and
 * ends attacks, whichever step was reached.
 */
using UnityEngine;

public class boss07StateAtkLast : boss07StateBase
{
	/// <summary>
	/// Steps advance in declaration order, one case handing to the next; WAIT is the first value,
	/// so a new instance starts there.
	/// </summary>
	enum InnerState
	{
		WAIT,
		WAKEUP,
		WAKEUP_WAIT,
		ORIGIN_RETURN_BEGIN,
		ORIGIN_RETURN_BEGIN_WAIT,
		ORIGIN_RETURN,
		CYCLONE_BEGIN,
		CYCLONE_BEGIN_WAIT,
		CYCLONE_GROUND_WAIT,
		CYCLONE_BODY_BOOT_WAIT,
		CYCLONE_ROCK_BOOT,
		CYCLONE_END,
		DIE_WAIT,
	};

	const float CYCLONE_FADE_IN_TIME			= 0.5f;

	/// <summary>
	/// The circling radius grows linearly from 0 to CIRCLE_MOVE_LEN over CIRCLE_MOVE_LEN_MAX_TIME
	/// seconds and then holds; the two ROTATE values are yaw rates in degrees per second, blended
	/// across that same ramp.
	/// </summary>
	const float CIRCLE_MOVE_LEN					= 230.0f;
	const float CIRCLE_MOVE_LEN_MAX_TIME		= 1.2f;
	const float CIRCLE_MOVE_ROTATE_BEGIN		= -160.0f;
	const float CIRCLE_MOVE_ROTATE_END			= -130.0f;

	/// <summary>
	/// 2 + 3 + 10 + 4 equals TIME_TOTAL, and the circling clock starts as CYCLONE_GROUND_WAIT
	/// begins, so the vertical bob of the circling movement finishes about when CYCLONE_END fires.
	/// </summary>
	const float TIME_CYCLONE_BEFORE				= 2.0f;
	const float TIME_CYCLONE					= 3.0f;
	const float TIME_RISE_ROCK					= 10.0f;
	const float TIME_FALL_ROCK					= 4.0f;
	const float TIME_TOTAL						= 19.0f;

	int						m_WeaponGroupNo;
	boss07CycloneObject		m_CycloneObject;

	InnerState				m_InnerState;

	float					m_InnerTimer;
	/// <summary>
	/// Ground height captured at lift-off; WAKEUP_WAIT rises from it to InitPosY.
	/// </summary>
	float					m_DownPosY;
	/// <summary>
	/// Countdown to the next rising rock in CYCLONE_ROCK_BOOT.
	/// </summary>
	float					m_RiseRockTimer;

	bool					m_CircleMoveEnable;
	float					m_CircleMoveTime;

	/// <summary>
	/// Anchor and running yaw of the circling movement; the boss is placed at anchor plus an offset
	/// each frame, not moved incrementally.
	/// </summary>
	Vector3					m_CircleMoveBeginPos;
	float					m_CircleMoveRotY;

	float					m_OriginReturnTimer;
	Vector3					m_OriginReturnPrevPos;

	public boss07StateAtkLast( boss07Control _control, int _weaponGroupNo )
						   :base( _control )
	{
		m_WeaponGroupNo		= _weaponGroupNo;
		// The cyclone object is read from the control once, at construction, and reused by every
		// step and by Finish.
		m_CycloneObject 	= m_Control.m_CycloneObject;
	}

	public override void Init()
	{
		// Only the stage warning effect is raised on entry; all other setup is staged in Exec.
		StageStatic.instance.CreateWarningEffect( true,true,true,true,3.0f );
	}

	public override void Finish()
	{
		m_Control.LinkUtil.ListClear();
		m_Control.Attack.AttackEnd();
		m_CycloneObject.Clear();
		SoundManager.instance.StopSE( SoundID.SE_BS007_TORNADO_ST );
		SoundManager.instance.StopSE( SoundID.SE_BS007_TORNADO_LP );
		SoundManager.instance.StopSE( SoundID.SE_BS007_FLAME_LP );
	}

	public override void Exec()
	{
		switch( m_InnerState )
		{
			case InnerState.WAIT:
				m_InnerTimer += Time.deltaTime;
				if( m_InnerTimer >= 2.0f )
				{
					m_InnerTimer = 0.0f;
					m_Control.Motion.SetAnimation( 21,0.3f );
					m_InnerState = InnerState.WAKEUP;
				}
				break;
			case InnerState.WAKEUP:
				if( m_Control.Motion.isLoopConnectAnimation && m_Control.Motion.NowMotion.time >= 0.12f )
				{
					m_Control.HoveringEffectEnable = true;
					m_Control.MoveControl.Flying = true;
					// The current height is recorded before the rise so WAKEUP_WAIT has a start
					// point.
					m_DownPosY = m_Control.transform.position.y;
					SoundManager.instance.Play3D( SoundID.SE_BS007_FLAP,m_Control.transform.position );
					m_InnerState = InnerState.WAKEUP_WAIT;
				}
				break;
			case InnerState.WAKEUP_WAIT:
				m_InnerTimer += Time.deltaTime;
				Vector3 downpos = m_Control.transform.position;
				downpos.y = m_DownPosY;
				Vector3 upos = m_Control.transform.position;
				upos.y = m_Control.InitPosY;
				// 0.4 s rise: at m_InnerTimer 0.2 the rate is 0.5. Slerp works on the whole
				// vectors, so x and z are overwritten afterwards and only the resulting y is kept.
				float rate = Mathf.InverseLerp( 0.0f, 0.4f, m_InnerTimer );
				Vector3 pos = Vector3.Slerp( downpos, upos, rate );
				pos.x = m_Control.transform.position.x;
				pos.z = m_Control.transform.position.z;
				m_Control.transform.position = pos;
				if( m_InnerTimer >= 0.4f )
				{
					m_InnerTimer = 0.0f;
					m_Control.Motion.SetAnimation( 22,0.3f );
					m_InnerState = InnerState.ORIGIN_RETURN_BEGIN;
				}
				break;
			case InnerState.ORIGIN_RETURN_BEGIN:
				if( !m_Control.Motion.isPlaying )
				{
					m_Control.Motion.SetAnimation( 10,0.3f );
					// Start point of the flight to the origin, fixed before ORIGIN_RETURN begins.
					m_OriginReturnPrevPos = m_Control.transform.position;
					SoundManager.instance.Play3D( SoundID.SE_BS007_ROAR,m_Control.transform.position );
					SoundManager.instance.Play3D( SoundID.SE_BS007_FLAP,m_Control.transform.position );
					m_InnerState = InnerState.ORIGIN_RETURN_BEGIN_WAIT;
				}
				break;
			case InnerState.ORIGIN_RETURN_BEGIN_WAIT:
				if( m_Control.Motion.isLoopConnectAnimation )
				{
					m_Control.Motion.SetAnimation( 11,0.3f );
					m_InnerState = InnerState.ORIGIN_RETURN;
				}
				break;
			case InnerState.ORIGIN_RETURN:
				m_OriginReturnTimer += Time.deltaTime;
				// The flight lasts the current clip length minus 0.2 s, so the move finishes first
				// and the step then waits for the clip to stop.
				float rate2 = Mathf.InverseLerp( 0.0f,m_Control.Motion.NowMotion.length-0.2f, m_OriginReturnTimer );
				Vector3 posOrigin = m_OriginReturnPrevPos;
				Vector3 posTmp = Vector3.zero;
				posTmp.y = m_OriginReturnPrevPos.y;
				// The target is the world origin at the starting height; the sine adds a hop that
				// peaks 70 units up at rate2 0.5 and falls back to zero at 1.
				Vector3 posNow = Vector3.Slerp( posOrigin,posTmp, rate2 );
				posNow.y += 70.0f * Mathf.Sin( Mathf.PI * rate2 );
				m_Control.transform.position = posNow;
				if( rate2 >= 1.0f && !m_Control.Motion.isPlaying )
				{
					m_InnerState = InnerState.CYCLONE_BEGIN;
				}
				break;
			case InnerState.CYCLONE_BEGIN:
				if( !m_Control.Motion.isPlaying )
				{
					m_Control.Motion.SetAnimation( 10,0.3f );
					m_CycloneObject.LastAttackSetting( true );
					m_CycloneObject.AirLineBoot();	// エアーラインを表示させる
					SoundManager.instance.Play3D( SoundID.SE_BS007_ROAR,m_Control.transform.position );
					SoundManager.instance.Play3D( SoundID.SE_BS007_FLAME_ST,m_Control.transform.position );
					m_InnerState = InnerState.CYCLONE_BEGIN_WAIT;
				}
				break;
			case InnerState.CYCLONE_BEGIN_WAIT:
				if( m_Control.Motion.isLoopConnectAnimation )
				{
					// The anchor and yaw come from wherever the origin flight left the boss, and
					// m_CircleMoveTime restarts so the radius ramps up from zero.
					m_CircleMoveBeginPos	= m_Control.transform.position;
					m_CircleMoveRotY		= m_Control.transform.eulerAngles.y;
					m_CircleMoveTime 		= 0.0f;

					m_CircleMoveEnable		= true;

					SoundManager.instance.Play3D( SoundID.SE_BS007_TORNADO_ST,Vector3.zero );
					m_InnerState = InnerState.CYCLONE_GROUND_WAIT;
				}
				break;
			case InnerState.CYCLONE_GROUND_WAIT:
				m_InnerTimer += Time.deltaTime;
				if( m_InnerTimer >= TIME_CYCLONE_BEFORE )
				{
					// フェードインを1.5秒かかるように調整
					m_InnerTimer 	= 0.0f;
					m_CycloneObject.TornadoGroundBoot( 1.5f );
					SoundManager.instance.Play3D( SoundID.SE_BS007_TORNADO_LP,Vector3.zero );
					SoundManager.instance.Play3D( SoundID.SE_BS007_FLAME_LP,Vector3.zero );
					m_InnerState = InnerState.CYCLONE_BODY_BOOT_WAIT;
				}
				break;
			case InnerState.CYCLONE_BODY_BOOT_WAIT:
				m_InnerTimer += Time.deltaTime;
				if( m_InnerTimer >= TIME_CYCLONE )
				{
					m_InnerTimer = 0.0f;
					m_CycloneObject.TornadoBoot( CYCLONE_FADE_IN_TIME );
					// The first rock comes 0.5 × 1.4 = 0.7 s after the tornado boots; later ones
					// come every random 1.0 to 1.4 s.
					m_RiseRockTimer = CYCLONE_FADE_IN_TIME * 1.4f;
					m_Control.Attack.AttackStart( boss07AttackObject09.ATTACK_INDEX, m_WeaponGroupNo );
					m_InnerState = InnerState.CYCLONE_ROCK_BOOT;
				}
				break;
			case InnerState.CYCLONE_ROCK_BOOT:
				m_InnerTimer 	+= Time.deltaTime;
				m_RiseRockTimer -= Time.deltaTime;
				if( m_RiseRockTimer <= 0.0f )
				{
					// The countdown is reset to a fresh interval rather than carrying over the
					// overshoot, and each rock gets its own random angle.
					m_RiseRockTimer = Random.Range(1.0f, 1.4f );
					m_CycloneObject.RiseObjectAdd( Random.Range(0.0f,360.0f) );
					m_Control.Attack.AttackStart( boss07AttackObject10.ATTACK_INDEX, m_WeaponGroupNo );	// ランダム角度で上がってくる攻撃オブジェクト	
				}


				// 岩の攻撃終了処理
				if( m_InnerTimer >= TIME_RISE_ROCK )
				{
					m_InnerTimer = 0.0f;
					// After 10 s of rocks, attack object 08 starts and the tornado keeps running
					// another TIME_FALL_ROCK seconds.
					m_Control.Attack.AttackStart( boss07AttackObject08.ATTACK_INDEX, m_WeaponGroupNo );
					m_InnerState = InnerState.CYCLONE_END;
				}
				break;
			case InnerState.CYCLONE_END:
				m_InnerTimer += Time.deltaTime;
				if( m_InnerTimer >= TIME_FALL_ROCK )
				{
					m_InnerTimer = 0.0f;

					m_CycloneObject.TornadoGroundEnd( 2.0f );
					m_CycloneObject.TornadoEnd();

					// The loops are stopped here and again in Finish, which also covers leaving
					// before this step.
					SoundManager.instance.StopSE( SoundID.SE_BS007_FLAME_LP );
					SoundManager.instance.StopSE( SoundID.SE_BS007_TORNADO_LP );
					SoundManager.instance.Play3D( SoundID.SE_BS007_TORNADO_ED,Vector3.zero );
					m_InnerState = InnerState.DIE_WAIT;
				}
				break;
			case InnerState.DIE_WAIT:
				m_InnerTimer += Time.deltaTime;
				if( m_InnerTimer >= 1.6f )
				{
					m_InnerTimer 		= 0.0f;
					// Circling stops only here, 1.6 s after the tornado ends, right before control
					// is handed back through LastAttackEnd.
					m_CircleMoveEnable	= false;

					m_Control.LastAttackEnd();
				}
				break;
		}

		if( m_CircleMoveEnable )
		{
			m_CircleMoveTime += Time.deltaTime;
			// InverseLerp clamps, so after 1.2 s the rate stays 1: dis holds at 230 and the yaw
			// rate at -130 °/s. At 0.6 s, dis is 115 and the yaw rate is -145 °/s.
			float rate = Mathf.InverseLerp(0.0f, CIRCLE_MOVE_LEN_MAX_TIME, m_CircleMoveTime );
			float dis = CIRCLE_MOVE_LEN * rate;
			m_CircleMoveRotY += ( CIRCLE_MOVE_ROTATE_END * rate + CIRCLE_MOVE_ROTATE_BEGIN * ( 1.0f-rate ) ) * Time.deltaTime;
			float radY = m_CircleMoveRotY * Mathf.Deg2Rad;
			Vector3 addpos = Vector3.zero;
			addpos.x = dis * Mathf.Sin( radY );
			addpos.z = dis * Mathf.Cos( radY );
			// yrate spans 0..1 over 19 s. The first term is one 60-unit hump and the second adds
			// three 30-unit waves; at 9.5 s they sum to 60, and both are zero from 19 s on.
			float yrate = Mathf.InverseLerp(0.0f, TIME_TOTAL, m_CircleMoveTime );
			addpos.y = 60.0f * Mathf.Sin( Mathf.PI * yrate ) + 30.0f * Mathf.Sin( 2.0f * Mathf.PI * ( yrate * 3.0f ) );	// 円移動に緩やかな上下を加える

			// Facing is taken from the current position toward the new target before the position
			// is written, flattened to the horizontal plane, and eased in at 8 × deltaTime per
			// frame.
			Vector3 dir = m_CircleMoveBeginPos + addpos - m_Control.transform.position;
			dir.y = 0.0f;
			Quaternion rotate = Quaternion.LookRotation( dir );
			m_Control.MoveControl.Rotate = Quaternion.Slerp( m_Control.MoveControl.Rotate, rotate, Time.deltaTime * 8.0f );
			m_Control.transform.position = m_CircleMoveBeginPos + addpos;
		}
	}
}
