/*
 * Uses the same velocity-and-homing flight as the rifle mover, with each cutter owning its own
 * turning budget, and adds no hit handling.
 */
using UnityEngine;

public sealed class ShotBulletMoveWindCutter : ShotBulletMoveBase
{
	private ShotHoming m_homing;
	private WeaponParam m_param;
	private Vector3 m_move;
	private Transform m_transform;

	public ShotBulletMoveWindCutter(ShotBullet _bullet, WeaponParam _param) : base(_bullet)
	{
		m_param = _param;
		m_homing = new ShotHoming(_param);
		m_move = _bullet.move;
		m_transform = _bullet.transform;
		
		Vector3 localPos = m_transform.position + m_move;
		// The initial facing looks one velocity step ahead with LookAt; after homing, the facing
		// is set with FromToRotation instead.
		m_transform.LookAt(localPos);
	}
	
	public override void UpdateMove()
	{
		if (bullet.target != null && m_homing != null)
		{
			var info = new ShotHoming.HomingInfo(
					m_transform.position,
					bullet.target.transform.position,
					m_move,
					m_param);
			var result = m_homing.UpdateHoming(info);

			m_move = result.rotation * m_move;
			m_transform.rotation = Quaternion.FromToRotation(Vector3.forward, m_move);
		}

		Vector3 temp = (m_move * Time.deltaTime);
		m_transform.position += temp;
	}
}
