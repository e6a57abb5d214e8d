/*
 * Flies at constant bulletSpeed along the transform's forward. It turns the transform toward the
 * target by at most homingAngle degrees per second until a total turning budget of homingMaxTotal
 * is spent.
 */
using UnityEngine;

/// <summary>
/// ミサイルの移動ルール。
/// 直進しながらの方向転換です。
/// </summary>
public sealed class ShotBulletMoveMissile : ShotBulletMoveBase
{
    private WeaponParam m_param;
    private Transform m_transform;
    private float m_speed;
    private float m_angleLife;
    private Vector3 m_hitgap = Vector3.zero;

    public ShotBulletMoveMissile(ShotBullet _bullet, WeaponParam _param)
        : base(_bullet)
    {
        m_param = _param;
        m_transform = _bullet.transform;
        m_angleLife = m_param.homingMaxTotal;
        m_speed = m_param.bulletSpeed;
        // Each missile aims at a random horizontal offset around the target, no farther than
        // m_hitCircleSize, so missiles spread around it.
        m_hitgap = Random.insideUnitSphere * _param.m_hitCircleSize;
        m_hitgap.y = 0;
    }

    public override void UpdateMove()
    {
        // 目標向きへ徐々に回転
        if (bullet.target != null && m_angleLife > 0.0f)
        {
            Vector3 targetPos = bullet.target.transform.position + m_hitgap;
            Vector3 direction = targetPos - m_transform.position;
            Quaternion targetAngle = Quaternion.LookRotation(direction);

            float angle = (m_param.homingAngle * Time.deltaTime);
            float value = angle;
            // The full step is charged to the budget even when less turning was needed. Example:
            // homingAngle 180 and a 0.02 s frame give 3.6 degrees; with 2 degrees left, only 2 are
            // turned and the budget reaches zero.
            value = Mathf.Min(value, m_angleLife);
            m_angleLife -= value;

            Quaternion temp = Quaternion.RotateTowards(m_transform.rotation, targetAngle, value);
            m_transform.rotation = temp;
        }

        // 向いている方向へと等速移動
        Vector3 move = (m_transform.forward * m_speed) * Time.deltaTime;
        m_transform.Translate(move, Space.World);
    }
}
