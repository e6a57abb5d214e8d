/*
 * Stretches a capsule trigger between a laser's start position and its transform each frame, so
 * the beam can hit anything along its length. Hits and exits set or clear ForceHit on the bullet's
 * beam hit process, and once that process reports a line hit, continuous hits stop. The object is
 * detached from its parent at Start and destroys itself once the parent is gone.
 */
using UnityEngine;

/// <summary> ボス用のbeam判定 </summary>
public class BossBeamCylinderHit : BossColliderHit {
	//! 発射元の弾丸
	public ShotBullet m_Bullet = null;
	//! 線を出している判定
	public LaserRender m_LaserRender = null;
	//! 当たり判定その物
	public CapsuleCollider m_Collider = null;

	private ShotHitBeam m_HitBeam = null;

	private Transform m_parent = null;
	// Use this for initialization
	void Start () {
		Transform = transform;
		StayHit = true;
		
		if(m_Bullet != null) {
			m_HitBeam = m_Bullet.HitProcess as ShotHitBeam;
		}
		if(m_Collider != null) {
			// Lays the capsule along its local Z axis, which matches the forward direction given
			// by LookRotation.
			m_Collider.direction = 2;
		}
		m_parent = Transform.parent;
		// Detaching lets the capsule be placed freely in world space; the parent is remembered to
		// tell when the beam is gone.
		Transform.parent = null;
	}
	// Update is called once per frame
	void Update () {
		if(m_HitBeam != null) {
			//任意の場所で当たった
			if(m_HitBeam.LineHit) {
				//もう出さない
				StayHit = false;
				//そこで止まる
				m_HitBeam.ForceHit = false;
			} else {
				StayHit = true;
			}
		}


		if(m_LaserRender != null && m_Collider != null) {
			// Midpoint and span of the laser; for example, a start of (0,0,0) and an end of
			// (0,0,10) give a position of (0,0,5) and a height of 10.
			Vector3 pos = (m_LaserRender.StartPos + m_LaserRender.transform.position) / 2;
			Vector3 dist = m_LaserRender.StartPos - m_LaserRender.transform.position;

			// LookRotation cannot use a zero vector, so a zero-length beam keeps its last
			// placement.
			if(dist != Vector3.zero) {
				Quaternion rot = Quaternion.LookRotation(dist);

				float height = Vector3.Distance(m_LaserRender.StartPos, m_LaserRender.transform.position);

				Transform.position = pos;
				Transform.rotation = rot;
				m_Collider.height = height;
			}
		}

		if(m_parent == null) {
			GameObject.Destroy(gameObject);
		}
	}
	protected override void HitProc(ShotHitInfo _hit_info, Collider _other) {
		if(m_HitBeam != null) {
			m_HitBeam.ForceHit = true;
		}
	}
	protected override void NoHitProc() {
		if(m_HitBeam != null) {
			m_HitBeam.ForceHit = false;
		}
	}
	private void SetWeaponParam(WeaponParam _param) {
		weaponParam = _param;
	}
}//class
