/*
 * Moves a boss through a turn around a curve node in two phases and reports when the turn is over.
 * InitCurveParam must run first: it picks a left or right course, then records the starting travel
 * direction, speed and rotation, and the total yaw to add. Each Update then runs StateCurve, which
 * sets speed and yaw on BossMoveControl from how close the boss is to the node. Inside the minimum
 * distance, StateCurveEnd blends the travel direction over CurveEndTime. Once Update returns true,
 * Finish passes the remaining distance and a speed-scaled move time back to RollMoveControl and
 * levels the Z tilt.
 */
using UnityEngine;

//***********************************
//
// カーブ制御クラス
//
//***********************************
public class CurveMoveControl
{
	public enum State
	{
		Curve = 0,
		CurveEnd,
		End,
	}

	/// <summary>
	/// Starts as Curve, the enum's zero value, and InitCurveParam sets it to Curve again for each
	/// new turn.
	/// </summary>
	private State m_Status;

	private Transform m_Transform;

	private BossMoveControl m_MoveControl;
	private RollMoveControl m_RollMoveCtrl;
	private RotateZControl m_RotZCtrl;

	private Transform m_CurveNode;

	private Vector3 m_CurveInitVec = Vector3.zero;
	private Quaternion m_CurveInitRot = Quaternion.identity;
	private float m_time;
	private float m_CurveInitSpd;
	private float m_CurveYAngle;

	private Vector3 m_CurveEndVec = Vector3.zero;
	private float m_CurveEndSpd;

	private const int CURVE_LEFT = 0;
	private const int CURVE_RIGHT = 1;

	/// <summary>
	/// Holds CURVE_LEFT (0) until SetupNextTargetCurveCourse assigns a course.
	/// </summary>
	private int m_CurveCource;

	
	/// <summary>
	/// Distance band for the turn: progress is 1 at CurveDistance or farther and 0 at
	/// CurveMinDistance or closer.
	/// </summary>
	private float m_CurveDist = 100.0f;
	private float m_CurveMinDist = 40.0f;
	private float m_CurveMinSpd = 150.0f;
	private float m_CurveEndTime = 1.0f;
	
	
	public CurveMoveControl( Transform _Transform, BossMoveControl _MoveControl, RollMoveControl _RollMoveCtrl, RotateZControl _RotZCtrl )
	{
		m_Transform = _Transform;

		m_MoveControl = _MoveControl;
		m_RollMoveCtrl = _RollMoveCtrl;
		m_RotZCtrl = _RotZCtrl;
	}

	public float CurveMinSpeed
	{
		get { return m_CurveMinSpd; }
		set { m_CurveMinSpd = value; }
	}
	public float CurveMinDistance
	{
		get { return m_CurveMinDist; }
		set { m_CurveMinDist = value; }
	}
	public float CurveDistance
	{
		get { return m_CurveDist; }
		set { m_CurveDist = value; }
	}

	public float CurveEndTime
	{
		get { return m_CurveEndTime; }
		set { m_CurveEndTime = value; }
	}

	public int CurveCource
	{
		get { return m_CurveCource; }
	}

	public bool isLeftCurve
	{
		get { return m_CurveCource == CURVE_LEFT; }
	}

	public bool isRightCurve
	{
		get { return m_CurveCource == CURVE_RIGHT; }
	}


	/// <summary>
	/// Returns true only while in End, so the frame that switches to End still returns false.
	/// </summary>
	public bool Update()
	{
		switch (m_Status)
		{
		case State.Curve:
			StateCurve();
			break;
		case State.CurveEnd:
			StateCurveEnd();
			break;
		case State.End:
			return true;
		}
		return false;
	}

	public void InitCurveParam( float _curve_dist, Vector3 _next_target_pos, Transform _CurveNode )
	{
		m_Status = State.Curve;

		m_CurveNode = _CurveNode;

		SetupNextTargetCurveCourse( _next_target_pos, m_CurveNode );

		m_CurveInitSpd = m_RollMoveCtrl.NowMoveSpeed;

		m_CurveInitVec = m_Transform.forward;
		// In reverse movement the boss travels backward, so its travel direction is the negated
		// forward vector.
		if( m_RollMoveCtrl.ReverseMove )
		{
			m_CurveInitVec *= -1.0f;
		}
		m_CurveInitRot = m_Transform.rotation;

		Vector3 CurveToTarget = _next_target_pos - m_CurveNode.position;
		// Angle from 0 to 180 between the node-to-target direction and the travel direction, with
		// the fraction dropped. For example 90.7 becomes 90, and a left course turns it into -90
		// so the yaw is added the other way.
		m_CurveYAngle = Mathf.Floor( (Vector3.Angle( CurveToTarget.normalized, m_CurveInitVec )) ); // 小数点は切り捨て
		if( m_CurveCource == CURVE_LEFT )
		{
			m_CurveYAngle *= -1.0f;
		}

		// Turns on Z banking for the turn, 2 degrees per frame at most, rather than levelling.
		m_RotZCtrl.Enable = true;
		m_RotZCtrl.isHorizon = false;
		m_RotZCtrl.AddAngleZ = 2.0f;

		m_RollMoveCtrl.LimitDistance = _curve_dist;
	}

	public void SetupNextTargetCurveCourse( Vector3 _next_target_pos, Transform _CurveNode )
	{
		Vector3 v = _next_target_pos - _CurveNode.transform.position;

		Vector3 dir = m_Transform.forward;
		if( m_RollMoveCtrl.ReverseMove )
		{
			dir *= -1.0f;
		}

		// In Unity's left-handed axes, target east (1,0,0) while travelling north (0,0,1) gives
		// cross.y = 0*0 - 1*1 = -1, so the target lies to the right.
		if( Vector3.Cross( v.normalized, dir ).y < 0.0f )
		{
			m_CurveCource = CURVE_RIGHT;
		}
		else
		{
			m_CurveCource = CURVE_LEFT;
		}
	}


	public void Finish( float _limit_move_dist, float _move_speed_time )
	{
		m_RollMoveCtrl.LimitDistance = _limit_move_dist;

		// InverseLerp clamps to 0..1. With min speed 100, max 300 and an end speed of 150, per is
		// 0.25, so the move time is a quarter of _move_speed_time.
		float per = Mathf.InverseLerp( m_RollMoveCtrl.MinMoveSpeed, m_RollMoveCtrl.MaxMoveSpeed, m_CurveEndSpd );
		m_RollMoveCtrl.InitMoveTime( Mathf.Lerp( 0.0f, _move_speed_time, per ) );

		// Tilt stays enabled but isHorizon makes RotateZControl ease the bank back to level.
		m_RollMoveCtrl.SetNextTarget();

		m_RotZCtrl.Enable = true;
		m_RotZCtrl.isHorizon = true;
	}

	private void StateCurve()
	{
		float dist = MathUtil.GetCircleDistance( m_Transform.position, m_CurveNode.transform.position );

		// Example: CurveDistance 100, CurveMinDistance 40, dist 70 gives per 0.5. With a start
		// speed of 250 and CurveMinSpeed 150, speed is 200.
		float per = Mathf.InverseLerp( m_CurveMinDist, m_CurveDist, dist );
		float speed = Mathf.Lerp( m_CurveMinSpd, m_CurveInitSpd, per );

		// Movement stays along the starting direction; only the facing turns during this phase.
		Vector3 vec = m_CurveInitVec * speed;
		m_MoveControl.MoveVec = vec;
		
		Quaternion rot = m_CurveInitRot;
		// The yaw grows as per falls: at per 0.5 half of m_CurveYAngle is added. It is always
		// added to the stored starting rotation, so it never builds up from frame to frame.
		float yangle = Mathf.Lerp( 0.0f, m_CurveYAngle, 1.0f-per );
		rot.eulerAngles = new Vector3( rot.eulerAngles.x, rot.eulerAngles.y + yangle, rot.eulerAngles.z );
		m_MoveControl.Rotate = rot;
		
		
		// Banking stops once the boss is at or inside the minimum distance.
		if( per <= 0.0f )
		{
			m_RotZCtrl.Enable = false;
		}

		if( dist < m_CurveMinDist )
		{
			m_Status = State.CurveEnd;
			m_time = 0;

			// Stores the last speed and the current facing, which now includes the added yaw.
			// StateCurveEnd blends toward that facing, and Finish scales the move time by that
			// speed.
			m_CurveEndSpd = speed;

			m_CurveEndVec = m_Transform.forward;
			if( m_RollMoveCtrl.ReverseMove )
			{
				m_CurveEndVec *= -1.0f;
			}
		}
	}

	private void StateCurveEnd()
	{
		m_time += Time.deltaTime;
		// Clamped to 0..1, so the direction settles on m_CurveEndVec. The state ends on the first
		// frame whose total time passes CurveEndTime.
		float per = Mathf.InverseLerp( 0.0f, m_CurveEndTime, m_time );

		// 方向変更
		Vector3 vec = Vector3.Lerp( m_CurveInitVec, m_CurveEndVec, per );
		m_MoveControl.MoveVec = vec * m_CurveEndSpd;

		// 終了チェック
		if( m_time > m_CurveEndTime )
		{
			m_Status = State.End;
		}
	}
}
