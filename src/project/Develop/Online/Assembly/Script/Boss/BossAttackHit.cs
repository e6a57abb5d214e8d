/*
 * Provides timed boss hit volumes built on BossColliderHit. Activate enables the object with a
 * weapon parameter, builds the compound collider chain once and starts a countdown from lifeTime.
 * Update spreads the chain along the path between last frame's and this frame's position, and
 * deactivates when time runs out. Each chain member forwards trigger enter and exit to its parent,
 * which counts overlaps per collider so a target touched by several members is hit only once. Hit
 * results are copied to a ShotBullet on the parent when one was found. BossAttackHitCollection
 * addresses several volumes by number.
 */
using UnityEngine;
/// <summary> ボス攻撃判定用のクラス </summary>
public class BossAttackHit : BossColliderHit {
	// ===== Inspectoreで設定するパラメータ =====
	//! コライダーのbaseとなるオブジェクト
	public BossAttackHitCompound m_compoundColliderBase = null;
	//! コライダー分割数
	public int m_compound_cnt = 1;
	// ===== ここから下は編集禁止になります =====
	private float m_time = 0.0f;
	/// <summary>
	/// True between Activate and Deactivate; the countdown only runs while this is set.
	/// </summary>
	private bool m_active = false;
	/// <summary>
	/// Set only by SetWeaponParam; while null, hits are not reported to any bullet.
	/// </summary>
	private ShotBullet m_Bullet = null;	//発射元(あれば)

	/// <summary>
	/// Element 0 is the base object itself; the rest are clones.
	/// </summary>
	GameObject[] m_compoundColliders = null;
	/// <summary>
	/// Ensures the chain is built only once, whether Start or Activate reaches it first.
	/// </summary>
	bool m_compoundInit = false;
	/// <summary>
	/// Cleared at the start of every Update, so isHit only reports hits since the last frame.
	/// </summary>
	bool m_isHit = false;

	// ==========================================
	private class CompoundHitInfo {
		private Collider m_collider;
		private int m_hitcnt;
		public CompoundHitInfo(Collider _collider) {
			m_collider = _collider;
		}
		//! 当たった相手
		public Collider Collider { get { return m_collider; } set { m_collider = value; } }
		//! 当たったcompoundcollider個数
		public int HitCnt { get { return m_hitcnt; } set { m_hitcnt = value; } }
	}

	/// <summary>
	/// One entry per touched collider, holding how many chain members overlap it; cleared by
	/// Deactivate.
	/// </summary>
	private FlexArray<CompoundHitInfo> m_compoundHit = new FlexArray<CompoundHitInfo>();

	public bool isActive { get { return m_active; } }
	public bool isHit { get { return m_isHit; } }

	/** 多くの当たり判定を出すために */
	Vector3 m_BeforePos = Vector3.zero;
	// Use this for initialization
	void Start () {
		//ここでTransformは入れておく
		//InitCompoundCollider()も初期化しておく
		Transform = transform;
		// The base needs Transform set, or OnHit only logs a warning.
		InitCompoundCollider();

		m_BeforePos = transform.position;
	}
	void Update() {
		//! 当たり判定の初期化
		m_isHit = false;
		if(m_active) {
			SetCompoundObjPos();
			// Counts down with frame time; for example, a lifeTime of 0.5 lasts about 30 frames at
			// 60 fps.
			m_time -= Time.deltaTime;
			if(m_time <= 0.0f) {
				Deactivate();
			}
		}
	}
	protected override void HitProc(ShotHitInfo _hit_info, Collider _other) {
		// Only the bullet's hit flag and result are set here; damage is sent by the base OnHit.
		m_isHit = true;
		//発射元があればHit情報
		if(m_Bullet != null) {
			ShotHitBase.HitResult result = new ShotHitBase.HitResult();
			result.hitPoint = _hit_info.hitPoint;
			result.distance = TotalDistance;
			result.hitObject = _other.gameObject;

			m_Bullet.ColliderHit = true;
			m_Bullet.ColliderHitResult = result;
		}

	}
	protected override void NoHitProc() {
		// The base calls this on any trigger exit, so the bullet's hit flag clears when any
		// collider leaves.
		m_isHit = false;
		if(m_Bullet != null) {
			m_Bullet.ColliderHit = false;
		}
	}
	/// <summary>
	/// 起動プロセス
	/// </summary>
	public void Activate(WeaponParam _param) {
		if(_param == null) {
			// A null parameter switches the volume off instead of activating it without data.
			Deactivate();
			return;
		}
		Hit = true;
		weaponParam = _param;
		gameObject.active = true;

		// Called again in case Activate runs before Start; the guard stops it from building twice.
		InitCompoundCollider();
		SetCompoundActive(true);
		// Resets the previous position so the first frame does not stretch the chain back to a
		// stale spot.
		m_BeforePos = transform.position;
		m_active = true;
		m_time = _param.lifeTime;
		m_isHit = false;
	}
	/// <summary>
	/// 消滅プロセス
	/// </summary>
	public void Deactivate() {
		Hit = false;
		weaponParam = null;
		gameObject.active = false;
		InitCompoundCollider();
		SetCompoundActive(false);


		if(m_compoundHit != null) {
			// Dropping the overlap counts stops stale entries from blocking hits on the next
			// activation.
			m_compoundHit.EraseAll();
		}
		m_active = false;
		m_time = 0.0f;
		m_isHit = false;
	}
	/// <summary>
	/// Only the first overlapping chain member causes a hit. For example, if members 0 and 2 both
	/// enter target A, the count reaches 2 but CompoundHit runs once.
	/// </summary>
	public void CompoundTriggerEnter(Collider other) {
	
		//ここで当たった回数を調べる
		//=========
		if(m_compoundHit == null) {
			return;
		}
		CompoundHitInfo hit_info = null;
		foreach(var hit in m_compoundHit) {
			if(hit != null && hit.Collider == other) {
				hit_info = hit;
				break;
			}
		}
		if(hit_info == null) {
			CompoundHitInfo new_hit_info = new CompoundHitInfo(other);
			m_compoundHit.PushBack(new_hit_info);
			hit_info = new_hit_info;
		}
		hit_info.HitCnt = hit_info.HitCnt + 1;
		if(hit_info.HitCnt > 1) {
			return;
		}
		CompoundHit(other);
		//=========
	}
	public void CompoundTriggerExit(Collider other) {
		if(m_compoundHit == null) {
			return;
		}
		if(other == null) {
			return;
		}
		CompoundHitInfo hit_info = null;
		foreach(var hit in m_compoundHit) {
			if(hit != null && hit.Collider == other) {
				hit_info = hit;
				break;
			}
		}
		if(hit_info != null) {
			// Only the count changes. An entry that reaches zero stays in the list, so the next
			// entry counts from 1 again and hits again.
			hit_info.HitCnt = hit_info.HitCnt - 1;
			if(hit_info.HitCnt >= 1) {
				return;
			}
		} else {
			return;
		}

	}
	/// <summary>
	/// Activates first, then looks for a ShotBullet on the parent object so hits can be reported
	/// back to it.
	/// </summary>
	private void SetWeaponParam(WeaponParam _param) {
		Activate(_param);
		if(transform.parent != null) {
			m_Bullet = transform.parent.gameObject.GetComponent<ShotBullet>();
		}
	}

	/// <summary>
	/// Needs a base collider; a count of zero or less is raised to 1. Clones are named after the
	/// base with suffixes 2, 3 and so on; for example, "Col" with a count of 3 gives Col, Col2,
	/// Col3.
	/// </summary>
	private void InitCompoundCollider() {
		if(!m_compoundInit && m_compoundColliderBase != null) {
			m_compoundInit = true;
			if(m_compound_cnt <= 0) {
				m_compound_cnt = 1;
			}
			m_compoundColliderBase.ParentAttackHit = this;
			string orig_name = m_compoundColliderBase.name;
			m_compoundColliders = new GameObject[m_compound_cnt];
			m_compoundColliders[0] = m_compoundColliderBase.gameObject;
			for(int i = 1; i < m_compound_cnt; i++) {
				m_compoundColliders[i] = PrefabCreate.Create(m_compoundColliderBase.gameObject, Vector3.zero, Quaternion.identity, true, transform);
				m_compoundColliders[i].name = orig_name + (i + 1);
				m_compoundColliders[i].GetComponent<BossAttackHitCompound>().ParentAttackHit = this;
			}
		}
	}

	private void SetCompoundActive(bool _b) {
		if(m_compoundColliders != null) {
			foreach(var o in m_compoundColliders) {
				if(o != null) {
					o.active = _b;
				}
			}
		}
	}

	private void SetCompoundObjPos() {
		if(m_compoundColliders != null) {
			for(int i = 0; i < m_compoundColliders.Length; i++) {
				if(m_compoundColliders[i] != null) {
					//今の座標から以前の座標まで間(i / m_compoundColliders.Length)× 補間
					float work_rate = (float)i / (float)m_compoundColliders.Length;
					Vector3 work_pos = Vector3.Lerp(transform.position, m_BeforePos, work_rate);
					m_compoundColliders[i].transform.position = work_pos;
				}
			}
			// Stored after placement, so next frame's interpolation spans exactly one frame of
			// motion.
			m_BeforePos = transform.position;
		}
	}
}

/// <summary>
/// ボス攻撃判定をまとめて扱うクラス
/// </summary>
[System.Serializable]
public sealed class BossAttackHitCollection {
	public enum HandLR { LEFT, RIGHT }
	public BossAttackHit[] m_Colider;

	/// <summary>
	/// Out-of-range indices return null instead of throwing.
	/// </summary>
	public BossAttackHit this[int _i] {
		get { return (_i >= 0 && _i < Length) ? m_Colider[_i] : null; }
	}
	public int Length { get { return m_Colider.Length; } }

	//! 指定番号の攻撃判定を起動する
	public void ActiveAttackColider(int _colider_no, WeaponParam _param) {
		BossAttackHit hit = GetAttackColider(_colider_no);
		if(hit != null && !hit.isActive) {
			if(_param == null) {
				DebugUtil.LogWarningQualenix("### NULL WeaponParam=" + _colider_no);
			}
			hit.Activate(_param);
		}
	}
	//! すべての攻撃判定を消す
	public void AllDeactivate() {
		foreach(BossAttackHit hit in m_Colider) {
			if(hit != null) {
				hit.Deactivate();
			}
		}
	}
	private BossAttackHit GetAttackColider(int _colider_no) {
		BossAttackHit hit = null;
		if(m_Colider != null && _colider_no >= 0 && m_Colider.Length > _colider_no && m_Colider[_colider_no] != null) {
			hit = m_Colider[_colider_no];
		}
		return hit;
	}
}

/// <summary>
/// compoundColliderの１つについているクラス
/// </summary>
public class BossAttackHitCompound : MonoBehaviour {
	/// <summary>
	/// Set by the parent when the chain is built; until then, triggers are ignored.
	/// </summary>
	private BossAttackHit m_parentHit;
	public BossAttackHit ParentAttackHit {
		set { m_parentHit = value; }
	}
	void OnTriggerEnter(Collider other) {
		if(m_parentHit != null) {
			m_parentHit.CompoundTriggerEnter(other);
		}
	}
	void OnTriggerExit(Collider other) {
		if(m_parentHit != null) {
			m_parentHit.CompoundTriggerExit(other);
		}
	}
}

/// <summary> ボス攻撃判定イメージ用 </summary>
public class BossAttackHitDisp : MonoBehaviour {
	// Use this for initialization
	void Start() {
	} 
	// Update is called once per frame
	void Update() {
	}
}
