/*
 * ShotBullet calls UpdateMove each frame while movement is enabled and OnAnyHit after a ray hit;
 * the base only keeps the owning bullet.
 */
using UnityEngine;

public abstract class ShotBulletMoveBase
{
	private ShotBullet m_bullet;

	public abstract void UpdateMove();

	public ShotBulletMoveBase(ShotBullet _bullet)
	{
		m_bullet = _bullet;
	}

	public ShotBullet bullet
	{
		get { return m_bullet; }
	}

    /// <summary>
    /// いずれかのHit処理が完了したときに発生する処理を追加します。
    /// </summary>
    public virtual void OnAnyHit(ShotHitBase.HitResult _hitResult)
    {
    }
}
