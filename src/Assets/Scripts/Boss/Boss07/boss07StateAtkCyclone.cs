/*
 * Drives the boss's cyclone attack. A timed inner state machine starts the tornado effects, fires
 * attack groups, then winds them down. Alongside it, the circle-move block moves the boss every
 * frame along a widening spiral with a rising and falling height, centred on where it stood when
 * the wind-up loop began. The phases after the loop point last 2, 3, 10 and 4 seconds, and
 * TIME_TOTAL is their 19-second sum, which the height curve uses. CalcFlyingOffsetY is off during
 * the flight and restored in Finish, which also clears the cyclone object, LinkUtil, attacks and
 * the tornado sounds.
 */
using UnityEngine;

public class boss07StateAtkCyclone : boss07StateBase
{
	private const float CYCLONE_FADE_IN_TIME = 0.5f;

	private const float CIRCLE_MOVE_LEN = 160f;					// 半径
	/// <summary>
	/// Radius grows linearly from 0 to 160 over 1.2 s; at 0.6 s it is 80.
	/// </summary>
	private const float CIRCLE_MOVE_LEN_MAX_TIME = 1.2f;		// 半径が最大になるまでの時間

	// 旋回時の回転方向（-はRight方向、+はLeft方向）
	private const float CIRCLE_MOVE_ROTATE_BEGIN = -120f;		// 開始時
	/// <summary>
	/// These are turn rates in degrees per second, blended from BEGIN to END over the same 1.2 s;
	/// at 0.6 s the rate is -100.
	/// </summary>
	private const float CIRCLE_MOVE_ROTATE_END = -80f;			// 最終

	private const float TIME_CYCLONE_BEFORE = 2f;
	private const float TIME_CYCLONE = 3f;
	private const float TIME_RISE_ROCK = 10f;
	private const float TIME_FALL_ROCK = 4f;
	private const float TIME_TOTAL
		= TIME_CYCLONE_BEFORE + TIME_CYCLONE + TIME_RISE_ROCK + TIME_FALL_ROCK;

	private int m_WeaponGroupNo;

	private int m_InnerState;
	private float m_Timer;
	private boss07CycloneObject m_CycloneObject;
	private float m_RiseRockTimer;
	private bool m_CircleMoveEnable;
	private float m_CircleMoveTime;
	private Vector3 m_CircleMoveBeginPos;
	private float m_CircleMoveRotY;

	public boss07StateAtkCyclone( boss07Control _control, int _weaponGroupNo ) : base(_control)
	{
		m_WeaponGroupNo = _weaponGroupNo;
		m_CycloneObject = m_Control.m_CycloneObject;
	}

	public override void Init()
	{
		m_Control.CycloneBegin();
		m_Control.Motion.SetAnimation( 10, 0.3f );

        SoundManager.instance.Play3D( SoundID.SE_BS007_ROAR, m_Control.transform.position );
	}

	public override void Finish()
	{
		m_Control.CycloneEnd();
		m_CircleMoveEnable = false;
		m_CycloneObject.Clear();

		m_Control.LinkUtil.ListClear();

		m_Control.Attack.AttackEnd();
		m_Control.CalcFlyingOffsetY = true;

        // Stopping both tornado sounds here covers leaving the state before case 4 stops the loop.
        SoundManager.instance.StopSE( SoundID.SE_BS007_TORNADO_ST );
        SoundManager.instance.StopSE( SoundID.SE_BS007_TORNADO_LP );
	}

	public override void Exec()
	{
		switch( m_InnerState )
		{
		case 0:
			if( m_Control.Motion.isLoopConnectAnimation )
			{
				// The flight is measured from this position and yaw, and the radius starts at 0,
				// so the boss does not jump when it begins.
				m_CircleMoveBeginPos = m_Control.transform.position;
				m_CircleMoveRotY = m_Control.transform.eulerAngles.y;
				m_CircleMoveTime = 0f;
				m_CircleMoveEnable = true;
				m_Control.CalcFlyingOffsetY = false;

                SoundManager.instance.Play3D( SoundID.SE_BS007_TORNADO_ST, Vector3.zero );

				m_InnerState = 1;
			}
			break;
		case 1:
			m_Timer += Time.deltaTime;
			if( m_Timer >= TIME_CYCLONE_BEFORE )
			{
				m_Timer = 0f;
				m_CycloneObject.TornadoGroundBoot( 1.5f );

                SoundManager.instance.Play3D( SoundID.SE_BS007_TORNADO_LP, Vector3.zero );

				m_InnerState = 2;
			}
			break;
		case 2:
			m_Timer += Time.deltaTime;
			if( m_Timer >= TIME_CYCLONE )
			{
				m_Timer = 0f;
				m_CycloneObject.TornadoBoot( 0.5f );
				// The first rock comes 0.7 s into this phase and later ones every 1 to 1.4 s, so
				// the 10 s phase launches between 7 and 10 of them.
				m_RiseRockTimer = 0.7f;
				m_Control.Attack.AttackStart( 5, m_WeaponGroupNo );
				m_InnerState = 3;
			}
			break;
		case 3:
			m_Timer += Time.deltaTime;
			m_RiseRockTimer -= Time.deltaTime;
			if( m_RiseRockTimer <= 0f )
			{
				m_RiseRockTimer = Random.Range( 1f, 1.4f );	// 小岩射出間隔時間
				m_CycloneObject.RiseObjectAdd( Random.Range( 0f, 360f ) );			// Y軸角度はランダム

				// 小岩射出
				m_Control.Attack.AttackStart( 6, m_WeaponGroupNo );
			}

			// m_Timer sets the phase length while m_RiseRockTimer counts down on its own, so a
			// rock can launch in the same frame the phase ends.
			if( m_Timer >= TIME_RISE_ROCK )
			{
				m_Timer = 0f;
				m_Control.Attack.AttackStart( 4, m_WeaponGroupNo );
				m_InnerState = 4;
			}
			break;
		case 4:
			m_Timer += Time.deltaTime;
			if( m_Timer >= TIME_FALL_ROCK )
			{
				m_Timer = 0f;
				m_CycloneObject.TornadoGroundEnd( 2f );
				m_CycloneObject.TornadoEnd();
				m_Control.Motion.SetAnimation( 11, 0.3f );
				// Stops the flight, so the closing motion plays wherever the spiral left the boss.
				m_CircleMoveEnable = false;

                SoundManager.instance.StopSE( SoundID.SE_BS007_TORNADO_LP );
                SoundManager.instance.Play3D( SoundID.SE_BS007_TORNADO_ED, Vector3.zero );

				m_InnerState = 5;
			}
			break;
		case 5:
			if( !m_Control.Motion.isPlaying )
			{
				m_Control.SetNextActionState( boss07Control.ActionState.IDLE, false );
			}
			break;
		}

		// 円移動
		if( m_CircleMoveEnable )
		{
			m_CircleMoveTime += Time.deltaTime;
			// InverseLerp clamps to 0..1, so after 1.2 s the radius stays at 160 and the turn rate
			// at -80 degrees per second.
			float clampTime = Mathf.InverseLerp( 0f, CIRCLE_MOVE_LEN_MAX_TIME, m_CircleMoveTime );
			float circleRadius = CIRCLE_MOVE_LEN * clampTime;

			// Y軸回転角度
			// 半径が最大になるまでの時間から算出した係数で、開始時のAdd値からend時のAdd値を線形補完する
			m_CircleMoveRotY += (CIRCLE_MOVE_ROTATE_END * clampTime + CIRCLE_MOVE_ROTATE_BEGIN * (1f - clampTime)) * Time.deltaTime;
			float rotYRad = m_CircleMoveRotY * Mathf.Deg2Rad;
			// The offset is added to the saved start position each frame rather than to the
			// current one, so per-frame steps do not build up error.
			Vector3 movePos = Vector3.zero;
			movePos.x = circleRadius * Mathf.Sin(rotYRad);
			movePos.z = circleRadius * Mathf.Cos(rotYRad);

			// 移動Y値
			float clampTimeAll = Mathf.InverseLerp( 0f, TIME_TOTAL, m_CircleMoveTime );
			// With u = elapsed / 19, the height offset is a 60-unit arch plus a 30-unit wave of
			// three cycles; at u = 0.5 it is 60 + 0 = 60, and at u = 1 both terms return to 0.
			movePos.y = 60f * Mathf.Sin( 3.1415926f * clampTimeAll )
					  + 30f * Mathf.Sin( 2f * 3.1415926f * ( clampTimeAll * 3f ) );


			// 向いている方向は自身位置-円半径の距離先になるようRotateToを作成し、
			// Rotate代入する
			Vector3 sabun = m_CircleMoveBeginPos + movePos - m_Control.transform.position;
			// Facing uses only the horizontal step from the current position to the next one, so
			// the height wave never tilts the boss.
			sabun.y = 0f;
			Quaternion rotateTo = Quaternion.LookRotation( sabun );
			// Slerp at 8 times deltaTime turns the boss gradually toward its direction of travel
			// instead of snapping to it.
			m_Control.MoveControl.Rotate = Quaternion.Slerp( m_Control.MoveControl.Rotate, rotateTo, Time.deltaTime * 8f );

			// 移動値代入
			m_Control.transform.position = m_CircleMoveBeginPos + movePos;
		}
	}
}
