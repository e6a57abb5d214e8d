/*
 * Grows a beam by placing the projectile at a fixed start point plus a fixed direction times a
 * length that increases by bulletSpeed units per second.
 */
using UnityEngine;

/// <summary>
/// ビームの移動ルールだが、実際に動くわけではなく長さを連続的に伸張する。
/// </summary>
public sealed class ShotBulletMoveBeam : ShotBulletMoveBase
{
	private WeaponParam m_param;
	private Vector3 m_move;
	private Transform m_transform;
    private float m_length;
    private Vector3 m_startPos;

	public ShotBulletMoveBeam(ShotBullet _bullet, WeaponParam _param) : base(_bullet)
	{
		m_param = _param;
		m_transform = _bullet.transform;
		m_move = _bullet.move.normalized;
        m_length = 0f;
        m_startPos = _bullet.transform.position;
	}

    public Vector3 StartPos
    {
        set { m_startPos = value; }
    }

    public Vector3 Direction
    {
        get { return m_move; }
        set { m_move = value; }
    }

    public override void UpdateMove()
    {
        // Beamの横移動については全部Transformでやってるので、相対位置は考慮しません。
        m_length = Vector3.Distance(m_startPos, m_transform.position);
		// The length is re-read from the current position, so after ShotHitBeam pulls the tip back
		// to a hit point the beam regrows from there. Example: start at the origin, direction +Z,
		// speed 50, frame 0.02 s, tip at z=6 gives length 7 and a new z of 7.
		m_length += m_param.bulletSpeed * Time.deltaTime;
        m_transform.position = m_startPos + (m_move * m_length);
    }
}
