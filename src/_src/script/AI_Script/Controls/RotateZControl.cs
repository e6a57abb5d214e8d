/*
 * Banks an object around Z based on how fast its Y heading changes, with Update called once per
 * frame. One constructor writes the bank into BossMoveControl.Rotate; the other writes it straight
 * onto a second transform. Each frame the yaw change since the previous call is clamped and either
 * tilts the bank within ±MaxRotZ or lets the bank ease toward zero. isHorizon forces easing to
 * level, and Enable set to false freezes the angle but still applies it.
 */
using UnityEngine;

//***********************************
//
// Z軸回転制御
//
//***********************************
public sealed class RotateZControl
{
	private Transform m_Transform;

	private BossMoveControl m_MoveControl;
	private Transform m_ChangeTransform;

	/// <summary>
	/// Starts at 0, so the first Update measures the heading against 0 degrees.
	/// </summary>
	private float m_beforeRotY;
	private float m_RotZAngle;

	private float m_BorderAngle = 0.0f;

	private bool m_isHorizon = false;
	private bool m_enable = true;		// 回転

	private float m_MaxRotZ = 40.0f;
	private float m_RotAddAngleZ = 2.0f;


	public RotateZControl( Transform _transform, BossMoveControl _MoveControl )
	{
		m_Transform = _transform;
		m_MoveControl = _MoveControl;
	}

	public RotateZControl( Transform _src_transform, Transform _dst_transform )
	{
		m_Transform = _src_transform;
		m_ChangeTransform = _dst_transform;
	}

	public bool Enable
	{
		get { return m_enable; }
		set { m_enable = value; }
	}
	
	public bool isHorizon
	{
		get { return m_isHorizon; }
		set { m_isHorizon = value; }
	}

	public float MaxRotZ
	{
		get { return m_MaxRotZ; }
		set { m_MaxRotZ = value; }
	}

	public float AddAngleZ
	{
		get { return m_RotAddAngleZ; }
		set { m_RotAddAngleZ = value; }
	}

	public float BorderAngle
	{
		get { return m_BorderAngle; }
		set { m_BorderAngle = value; }
	}

	public void Update( bool _rev_move )
	{
		if( m_enable )
		{
			if( !m_isHorizon )
			{
				// 回転
				float rot_y = Mathf.MoveTowardsAngle( m_beforeRotY, m_Transform.eulerAngles.y, 360.0f * Time.deltaTime ) - m_beforeRotY;
				if( _rev_move )
				{
					rot_y *= -1.0f;
				}
				rot_y = Mathf.Clamp( rot_y, -m_RotAddAngleZ, m_RotAddAngleZ );
				
				// 境界線
				if( Mathf.Abs(rot_y) > m_BorderAngle )
				{
					// Banks against the turn direction. At 2 degrees per frame, the default
					// MaxRotZ of 40 is reached in 20 frames.
					m_RotZAngle = Mathf.Clamp( m_RotZAngle - rot_y, -m_MaxRotZ, m_MaxRotZ );
				}
				else
				{
					// Turns at or below BorderAngle count as straight. Easing at MaxRotZ degrees
					// per second takes a full 40-degree bank back to 0 in one second.
					m_RotZAngle = Mathf.MoveTowardsAngle( m_RotZAngle, 0.0f, m_MaxRotZ * Time.deltaTime );
				}
			}
			else
			{
				m_RotZAngle = Mathf.MoveTowardsAngle( m_RotZAngle, 0.0f, m_MaxRotZ * Time.deltaTime );
			}
		}

		// セット
		if( m_MoveControl != null )
		{
			Quaternion rot = m_MoveControl.Rotate;
			rot.eulerAngles = new Vector3( rot.eulerAngles.x, rot.eulerAngles.y, m_RotZAngle );
			m_MoveControl.Rotate = rot;
		}
		else
		{
			Quaternion rot = m_ChangeTransform.transform.rotation;
			rot.eulerAngles = new Vector3( rot.eulerAngles.x, rot.eulerAngles.y, m_RotZAngle );
			m_ChangeTransform.transform.rotation = rot;
		}

		// Read after the bank is written, so the next call measures one frame of heading change.
		m_beforeRotY = m_Transform.eulerAngles.y;
	}
}
