/*
 * Casts one ray per frame from the beam's start to its current tip against the bullet's hit mask,
 * reports a hit to the struck object and pulls the tip back to the hit point. It also drives an
 * optional LaserRender child's Hit flag and tracks whether the beam touches a player or an enemy.
 * UpdateHit returns false in every branch, so ShotBullet never takes its ray-hit path for beams.
 */
using UnityEngine;

/// <summary>
/// レイ判定
/// </summary>
public class ShotHitBeam : ShotHitBase
{
	private const int HIT_MASK_TARGET_PLAYER = (1 << 15);	//!< ターゲットにできるプレイヤー
	private const int HIT_MASK_TARGET_ENEMY = (1 << 16);	//!< ターゲットにできるエネミー

	private Vector3 m_firstPos;
	private LaserRender m_LaserRender;
	private bool m_forceHit = false;
	private bool m_lineHit = false;

	public ShotHitBeam(ShotBullet _bullet)
		: base(_bullet)
	{
		// Fixed at construction; every ray starts here.
		m_firstPos = _bullet.position;
		m_LaserRender = _bullet.gameObject.GetComponentInChildren<LaserRender>();
	}

	public bool ForceHit
	{
		set { m_forceHit = value; }
	}

	public bool LineHit
	{
		get { return m_lineHit; }
	}

	public override bool UpdateHit(out HitResult _hitResult)
	{
		_hitResult = new HitResult();

		// レイの発射始点（初期位置）から現在位置までレイを飛ばす
		// 地形・エネミーに当たる
		Vector3 nowPos = this.bullet.position;
		Vector3 direction = nowPos - m_firstPos;
		Vector3 nrmDirection = direction.normalized;

		Vector3 ray_position = m_firstPos;
		float moveDistance = direction.magnitude;
		
		float distance = moveDistance;
		
		RaycastHit hitInfo = new RaycastHit();

		bool isHit = Physics.Raycast(ray_position, nrmDirection, out hitInfo, distance, this.bullet.hitMask);

		if (isHit)
		{
			_hitResult.hitPoint = hitInfo.point;
			_hitResult.distance = hitInfo.distance;
			_hitResult.hitObject = hitInfo.collider.gameObject;

			float hitDistance = hitInfo.distance;

			GameObject hitObject = hitInfo.collider.gameObject;

			if( hitObject != null )
			{
				// The distance passed on is measured from the start point, whereas ShotHitLine
				// adds the distance already travelled.
				ShotHitInfo shotHit = new ShotHitInfo(this.bullet.attackInfo, hitInfo.point, hitDistance, this.bullet.forceCritical );
				
				// 相手に当たった事を伝える
				hitObject.SendMessage("OnAttackHit", shotHit, SendMessageOptions.DontRequireReceiver);
				// Writes the transform directly, skipping ShotBullet's position setter.
				// ShotBulletMoveBeam then regrows from this point, so the hit repeats every frame
				// while something blocks the beam.
				this.bullet.transform.position = hitInfo.point;
				
				if (m_LaserRender != null)
				{
					m_LaserRender.Hit = true;
				}

				int layer = 1 << hitObject.layer;
				// This is an exact bit match, so only objects on layer 15 or 16 set m_lineHit;
				// terrain hits leave it unchanged.
				if(layer == HIT_MASK_TARGET_PLAYER ||
					layer == HIT_MASK_TARGET_ENEMY )
				{
					m_lineHit = true;
				}
			}
		}
		else if (m_forceHit)
		{
			// ForceHit keeps the laser shown as hitting when the ray misses, without changing
			// m_lineHit.
			if (m_LaserRender != null)
			{
				m_LaserRender.Hit = true;
			}
		}
		else
		{
			if (m_LaserRender != null)
			{
				m_LaserRender.Hit = false;
			}
			m_lineHit = false;
		}
		return false;
	}
}
