/*
 * Base for boss hit volumes. Trigger enter causes a hit when Hit is set, trigger stay when StayHit
 * is set, and any exit calls NoHitProc. A hit needs both Transform and weaponParam. It builds hit
 * info at the closest point on the other collider's bounds, applies camera shake, sound and damage
 * only to colliders tagged PlayerHit, and then calls HitProc for any collider. Subclasses set the
 * flags and react through the hooks.
 */
using UnityEngine;

public class BossColliderHit : MonoBehaviour {
	private Transform m_Transform;
	private WeaponParam m_param = null;

	/// <summary>
	/// Enables single hits on trigger enter.
	/// </summary>
	private bool m_trigger_hit = false;
	/// <summary>
	/// Enables repeated hits on every physics step while overlapping.
	/// </summary>
	private bool m_stay_hit = false;
	private float m_totalDist = 0.0f;

	protected Transform Transform { get { return m_Transform; } set { m_Transform = value; } }
	protected WeaponParam weaponParam { get { return m_param; } set { m_param = value; } }
	protected bool Hit { get { return m_trigger_hit; } set { m_trigger_hit = value; } }
	protected bool StayHit { get { return m_stay_hit; } set { m_stay_hit = value; } }
	protected float TotalDistance { get { return m_totalDist; } set { m_totalDist = value; } }

	void OnTriggerEnter(Collider other) {
		if(m_trigger_hit) {
			OnHit(other);
		}
	}
	void OnTriggerStay(Collider other) {
		if(m_stay_hit) {
			OnHit(other);
		}
	}
	void OnTriggerExit(Collider other) {
		// Runs without checking the flags, so subclasses hear about exits even while inactive.
		NoHitProc();
	}

	private void OnHit(Collider other) {
		if(m_Transform != null && m_param != null) {
			// Used both as the reported hit point and as the position of the hit sound.
			var impactPoint = other.ClosestPointOnBounds(m_Transform.position);

			AttackInfo attackInfo = new AttackInfo(null, m_param.effectPrefab, m_param);
			ShotHitInfo hitinfo = new ShotHitInfo(attackInfo, impactPoint, TotalDistance, false);
			//! ボス攻撃情報を作る
			BossAttackInfo bossAttackInfo = new BossAttackInfo(hitinfo);

			// Other colliders skip damage and effects but still reach HitProc below.
			if(other.tag == "PlayerHit") {
				if(m_param.isCameraShake) {
					BossUtil.CameraShake(m_param.CameraShakeTime);
				}

				if(m_param.EnablePlayHitSE) {
					SoundManager.instance.Play3D((SoundID)m_param.hitSoundSE, impactPoint);
				}

				//直接ダメージを通します。
				other.SendMessage("Damage", bossAttackInfo
				, SendMessageOptions.DontRequireReceiver);
			}
			HitProc(hitinfo, other);
		} else {
			if(m_Transform == null) {
				DebugUtil.LogWarningZalvolio("No Param (Transform)");
			}
			if(m_param == null) {
				DebugUtil.LogWarningZalvolio("No Param (weaponParam)");
			}
		}
	}
	//! compound colliderからのヒット時に呼ばれる関数
	protected void CompoundHit(Collider other) {
		// Lets compound colliders cause a hit without going through the Hit or StayHit flags.
		OnHit(other);
	}
	/// <summary> 当たった場合呼び出される関数 </summary>
	protected virtual void HitProc(ShotHitInfo _hit_info, Collider _other) { }
	/// <summary> 何も当たっていない場合呼び出される関数 </summary>
	protected virtual void NoHitProc() { }
}
