/*
 * Wraps a ShotHitInfo so damage receivers can read the hit position, damage and effect prefab,
 * each read from the wrapped info when accessed.
 */
using UnityEngine;
/// <summary> ボス攻撃情報格納用クラス </summary>
public class BossAttackInfo {
	private ShotHitInfo m_shotInfo;
	public BossAttackInfo(ShotHitInfo _shotInfo) {
		m_shotInfo = _shotInfo;
	}
	//! ShotHitInfoを取得
	public ShotHitInfo shotInfo {
		get { return m_shotInfo; }
	}
	//! 攻撃した場所
	public Vector3 HitPos { get { return m_shotInfo.hitPoint; } }
	//! ボス攻撃のダメージ
	public float Damage { get { return m_shotInfo.attackPower; } }
	//! 与えるエフェクト
	public GameObject EffectPrefab { get { return m_shotInfo.attackInfo.effectPrefab; } }
}
