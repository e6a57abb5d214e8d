/*
 * Raycasts the segment a projectile swept this frame against the bullet's hit mask, tells the
 * first object hit through OnAttackHit, and returns true so ShotBullet runs its hit handling.
 * Charge lasers instead cast from the fire point to the current position every frame. An optional
 * impact effect is created hidden, moved to and shown at each hit point, hidden on misses and
 * destroyed in Release. Flames that hit terrain stop moving.
 */
using UnityEngine;

/// <summary>
/// レイ判定
/// </summary>
public class ShotHitLine : ShotHitBase
{
	private const int HIT_MASK_MAP = (1 << 14);			//!< 地形

	private Vector3 m_positionOld;
	private bool m_firstFrame;
	
	// チャージレーザー用
    private GameObject m_chargeLaserEffect;
    private Transform m_chargeLaserEffectTransform;
    private Renderer[] m_chargeLaserRenderer;
	
	public ShotHitLine(ShotBullet _bullet)
		: base(_bullet)
	{
		m_positionOld = _bullet.position;
		// The first test casts only from the spawn position; later tests also reach back half a
		// step.
		m_firstFrame = true;
		
		if( bullet.weaponParam.effectPrefabChargeLaser != null )
		{
        	m_chargeLaserEffect = Object.Instantiate(_bullet.weaponParam.effectPrefabChargeLaser) as GameObject;
        	m_chargeLaserEffectTransform = m_chargeLaserEffect.transform;
        	m_chargeLaserRenderer = m_chargeLaserEffect.GetComponentsInChildren<Renderer>();
        	foreach (Renderer r in m_chargeLaserRenderer)
        	{
            	r.enabled = false;
        	}
		}
	}
    
    public override void Release()
    {
    	if( m_chargeLaserEffect != null )
    	{
    		Object.Destroy( m_chargeLaserEffect );
    		m_chargeLaserEffect = null;
    	}
    }

	public override bool UpdateHit(out HitResult _hitResult)
	{
		_hitResult = new HitResult();

		Vector3 nowPos = this.bullet.position;	// 現在位置
		Vector3 oldPos = m_positionOld;		// 過去位置
		Vector3 moveVector = nowPos - m_positionOld;	// 過去から現在への移動ベクトル
		Vector3 nrmDirection = moveVector.normalized;	// 移動方向ベクトルの正規化
		
		float moveDistance = moveVector.magnitude;	// 移動方向ベクトルの距離
		float distance = moveDistance;				// レイ判定を開始する距離

        float halfDistance = moveDistance * 0.5f;   // 移動方向ベクトルの距離の半分

        if (bullet.weaponParam.weaponType == WeaponParam.WeaponType.CHARGE_LASER)
        {
            // チャージ撃ちは発射地点から現在位置へレイを飛ばす
            oldPos = bullet.fireStartPosition;
            moveVector = nowPos - oldPos;
            nrmDirection = moveVector.normalized;
			// Charge-laser rays span the whole length from the fire point to the tip, so hits are
			// found anywhere along the laser.
			distance = moveVector.magnitude;
        }
        else if (!m_firstFrame)
        {
            // 1フレーム前の位置を引き戻す、かつ次の移動先もレイにする
            // 毎フレームの移動量が大きくなると、弾が壁をすり抜けやすくなるので、
            // 判定回数を増やしました。

            oldPos = oldPos - nrmDirection * halfDistance;
            // Example: with the old position at z=0 and the new one at z=10, the ray starts at
            // z=-5 and runs 15 units to z=10, covering the second half of the previous step again.
            distance = distance + halfDistance;
        }

		m_firstFrame = false;

		RaycastHit hitInfo = new RaycastHit();

		bool isHit = Physics.Raycast(oldPos, nrmDirection, out hitInfo, distance, this.bullet.hitMask);

		bool isReturn = false;

		if (isHit)
		{
			isReturn = true;

			_hitResult.hitPoint = hitInfo.point;
			_hitResult.distance = hitInfo.distance;
			_hitResult.hitObject = hitInfo.collider.gameObject;

            // totalMoveDistance still holds the distance up to the previous frame, since
            // ShotBullet adds this frame's step only after a miss.
            float hitDistance = this.bullet.totalMoveDistance + hitInfo.distance;
			GameObject hitObject = hitInfo.collider.gameObject;

			if (hitObject != null)
			{
				ShotHitInfo shotHit = new ShotHitInfo(this.bullet.attackInfo, hitInfo.point, hitDistance, this.bullet.forceCritical );
				
				// 直線状の攻撃の場合は進むベクトルを加算
				shotHit.damageMoveVector = moveVector;
				
				// 相手に当たった事を伝える
				hitObject.SendMessage("OnAttackHit", shotHit, SendMessageOptions.DontRequireReceiver);
				
				// if文抜くとバグるので注意
				if( this.bullet.weaponParam.hitEffectType != (int)WeaponParam.HitEffect.INVALID )
				{
					shotHit.GenerateGeneralHitEffect();
				}
				
				// 火炎は地形に当たったら以降移動処理を無効化して
				// 当たった位置にとどまり続ける。
				if( bullet.weaponParam.weaponType == WeaponParam.WeaponType.DINO_FLAME )
				{
					int layer = 1 << hitObject.layer;
					// Exact terrain-layer match; with MoveUpdate false the flame stays where it
					// landed, and ShotBullet does not destroy flames on hit.
					if( layer == HIT_MASK_MAP )
					{
						bullet.MoveUpdate = false;
					}
				}
			}

			if( m_chargeLaserEffect != null && m_chargeLaserRenderer != null )
			{
				// The effect has no parent, so it is placed in world space at the hit point.
				m_chargeLaserEffectTransform.position = _hitResult.hitPoint;
				foreach (Renderer r in m_chargeLaserRenderer)
				{
		            r.enabled = true;
		        }
			}
		}
		else
		{
		    // 溜め撃ちレーザーの着弾点エフェクト削除
			if( m_chargeLaserRenderer != null )
			{
				foreach (Renderer r in m_chargeLaserRenderer)
				{
		            r.enabled = false;
		        }
	        }
		}
		// Saved on every call, hit or miss, as the start of the next frame's ray.
		m_positionOld = nowPos;
		return isReturn;
	}

	/// <summary>
	/// No reaction to position changes; the next ray starts from the stored previous position.
	/// </summary>
	public override void OnPositionChange(Vector3 _newPosition)
	{
		
	}
}
