/*
 * Collects a boss's horizontal velocity, extra vertical velocity and target rotation for the
 * frame, and UpdateMove applies them once per frame. It moves through the CharacterController, or
 * directly through the transform when there is none. MoveVec and MoveVecY must be set again every
 * frame because UpdateMove clears them, while SpeedY persists and builds up gravity whenever the
 * boss is not flying. MoveToTarget fills MoveVec and Rotate for a chase and reports whether the
 * attack range and angle have been reached.
 */
using UnityEngine;

/// <summary>
/// ボスの移動操作.
/// 毎フレーム設定された移動量(MoveVec, MoveVecY)と向き(Rotate)を UpdateMove で CharacterController に反映する.
/// 飛んでいない時は重力で落ち, 着地で縦速度(SpeedY)が止まる.
/// </summary>
public class BossMoveControl
{
	public const float GRAVITY = 980.0f;		//!< 重力加速度(cm/s^2).

	private CharacterController	m_CharacterController;
	private Transform			m_Transform;

	private Vector3				m_MoveVec = Vector3.zero;		//!< 今フレームの移動速度.
	private float				m_MoveVecY = 0.0f;				//!< 今フレームの縦移動速度.
	private float				m_SpeedY = 0.0f;				//!< 重力で変わる縦速度.
	private Quaternion			m_Rotate = Quaternion.identity;	//!< 向き.
	private bool				m_Flying = false;				//!< 飛んでいる(重力なし).
	private CollisionFlags		m_CollisionFlags = CollisionFlags.None;

	private AimingHelper		m_AimHelper;
	private FrontMoveHelper		m_MoveHelper;

	public BossMoveControl( CharacterController _controller, Transform _transform )
	{
		m_CharacterController	= _controller;
		m_Transform				= _transform;
		m_Rotate				= _transform.rotation;
	}

	/// <summary>今フレームの移動速度(UpdateMove で反映して 0 に戻る).</summary>
	public Vector3 MoveVec { get { return m_MoveVec; } set { m_MoveVec = value; } }

	/// <summary>今フレームの縦移動速度(UpdateMove で反映して 0 に戻る).</summary>
	public float MoveVecY { get { return m_MoveVecY; } set { m_MoveVecY = value; } }

	/// <summary>重力のかかる縦速度(飛んでいない時).</summary>
	public float SpeedY { get { return m_SpeedY; } set { m_SpeedY = value; } }

	/// <summary>向き(UpdateMove で Transform に反映).</summary>
	public Quaternion Rotate { get { return m_Rotate; } set { m_Rotate = value; } }

	/// <summary>飛んでいるか(重力なし).</summary>
	public bool Flying { get { return m_Flying; } set { m_Flying = value; } }

	/// <summary>接地しているか.</summary>
	public bool isGround { get { return ( m_CollisionFlags & CollisionFlags.Below ) != 0; } }

	/// <summary>コントローラーが回す自動照準.</summary>
	public AimingHelper AimHelper { get { return m_AimHelper; } set { m_AimHelper = value; } }

	/// <summary>コントローラーが回す自動前進.</summary>
	public FrontMoveHelper MoveHelper { get { return m_MoveHelper; } set { m_MoveHelper = value; } }

	/// <summary>
	/// 移動と回転を反映する.
	/// </summary>
	public void UpdateMove()
	{
		float delta = Time.deltaTime;

		m_Transform.rotation = m_Rotate;

		Vector3 move = m_MoveVec;
		move.y += m_MoveVecY;
		if( !m_Flying ){
			// Gravity adds 980 per second to the fall speed. After 0.5 s of falling, SpeedY is
			// -490, and at delta 0.01 the frame moves 4.9 units down.
			m_SpeedY -= GRAVITY * delta;
			move.y += m_SpeedY;
		}
		move *= delta;

		if( m_CharacterController != null ){
			m_CollisionFlags = m_CharacterController.Move( move );
		}
		else{
			m_Transform.position += move;
			// Without a controller there are no collision flags, so isGround stays false and
			// SpeedY keeps growing while not flying.
			m_CollisionFlags = CollisionFlags.None;
		}

		// Only a downward speed is reset on landing, so an upward speed set through SpeedY is
		// kept.
		if( !m_Flying && isGround && m_SpeedY < 0.0f ){
			m_SpeedY = 0.0f;
		}

		m_MoveVec	= Vector3.zero;
		m_MoveVecY	= 0.0f;
	}

	/// <summary>
	/// ターゲットへ向かって進む. 距離と角度が攻撃開始範囲に入ったら true.
	/// </summary>
	/// <param name="_target">ターゲット.</param>
	/// <param name="_rotTarget_pos">向く位置.</param>
	/// <param name="_moveSpeed">移動速度.</param>
	/// <param name="_rotSpeed">回転速度(度/秒).</param>
	/// <param name="_st_atk_dist">攻撃開始距離.</param>
	/// <param name="_st_atk_rot">攻撃開始角度.</param>
	public bool MoveToTarget( Transform _target, Vector3 _rotTarget_pos, float _moveSpeed, float _rotSpeed, float _st_atk_dist, float _st_atk_rot )
	{
		// A missing target counts as arrival.
		if( _target == null ){
			return true;
		}

		Vector3 target_pos = _target.position;
		Vector3 moveVec = m_Transform.forward * _moveSpeed;

		Quaternion rotate = MathUtil.GetTargetCircleRotate( m_Transform.position, _rotTarget_pos );
		float dist = MathUtil.GetCircleDistance( m_Transform.position, target_pos );
		if( dist < _st_atk_dist )
		{
			// Inside the distance, arrival also needs the facing error within half the angle.
			// Otherwise the turn speed is doubled, capped at 360 deg/s but never below the given
			// speed, so 90 becomes 180 and 200 becomes 360.
			if( Mathf.Abs( MathUtil.GetTowardsAngleXZ( m_Transform, target_pos ) ) <= _st_atk_rot * 0.5f )
			{
				return true;
			}

			// 向きを合わせるため, すばやく回す.
			_rotSpeed = Mathf.Clamp( _rotSpeed * 2.0f, _rotSpeed, 360.0f );

			// 近ければ移動しない.
			if( target_pos == _rotTarget_pos && dist < 50.0f )
			{
				// Forward movement stops only when the facing point is the target itself and it is
				// under 50 units away; otherwise the boss keeps moving forward while it turns.
				moveVec = Vector3.zero;
			}
		}
		m_MoveVec	= moveVec;
		m_Rotate	= Quaternion.RotateTowards( m_Transform.rotation, rotate, _rotSpeed * Time.deltaTime );

		return false;
	}
}
