/*
 * Treats m_move as a velocity in units per second, optionally bends it toward the target with its
 * own ShotHoming, and keeps the transform facing along it.
 */
using UnityEngine;

public sealed class ShotBulletMoveRifle : ShotBulletMoveBase
{
	private ShotHoming m_homing;
	private WeaponParam m_param;
	private Vector3 m_move;
	private Transform m_transform;

	public ShotBulletMoveRifle(ShotBullet _bullet, WeaponParam _param) : base(_bullet)
	{
		m_param = _param;
		m_homing = new ShotHoming(_param);
		m_move = _bullet.move;
		m_transform = _bullet.transform;

		// ひとまず初期に１回回転する
		UpdateRotation(m_move);
	}

	private void UpdateRotation(Vector3 _direction)
	{
		m_transform.rotation = Quaternion.FromToRotation(Vector3.forward, _direction);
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

			// The homing rotation only turns the vector, so the speed stays the same.
			m_move = result.rotation * m_move;
			UpdateRotation(m_move);
		}

		Vector3 temp = (m_move * Time.deltaTime);
		m_transform.position += temp;
	}

    /// <summary>
    /// 当たった位置に移動させる。
    /// 溜め撃ちレーザーでの使用。
    /// </summary>
    public override void OnAnyHit(ShotHitBase.HitResult _hitResult)
    {
        if (bullet.weaponParam.weaponType == WeaponParam.WeaponType.CHARGE_LASER)
        {
            // Going through bullet.position notifies the hit tester. The charge laser then stays
            // at the hit point because it is not destroyed on hit.
            bullet.position = _hitResult.hitPoint;
        }
    }
}
