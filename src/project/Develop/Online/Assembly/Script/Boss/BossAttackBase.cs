/*
 * Runs a boss's queued, timed attacks and passes each step to virtual hooks that subclasses
 * override. AttackStart sets the started flag, queues an AttackTimer and calls AttackInit. While
 * started, each Update advances every timer, calls AttackProc when a timer's Update reports true,
 * and drops the timers whose AttackProc returned true. Before any start, or after AttackEnd,
 * NoAttackProc runs instead. AttackEnd empties the queue and calls AttackReset. Weapon and skill
 * lookups go through the assigned BossAttackData, and helpers manage the warning-area object,
 * lock-on targets, weapon setup and unlocked aim.
 */
using UnityEngine;
using System.Collections.Generic;
/// <summary> ボス攻撃構築用スクリプト。 </summary>
public class BossAttackBase : MonoBehaviour{
	// ===== Inspectoreで設定するパラメータ =====
	//! 攻撃に必要なパラメータ. Inspector から変更する
	public BossAttackData m_attackData = null;
	//! プレイヤーのロックオン状態設定
	public PlayerLockOn m_lockOnSystem = null;
	//! ロックオンオーナー
	public LockOnOwner m_lockOnOwner = null;

	//! 危険範囲オブジェクト
	public GameObject m_DangerObjPrefab = null;
	// ------------------------------------
	// ===== ここから下は編集禁止になります =====
	private bool m_start = false;
	/// <summary>
	/// Current lock-on target, set through LockObject, GetLockObject or ChangeRotateTarget.
	/// </summary>
	private CameraLockObject m_targetLockObj = null;
	/// <summary>
	/// The spawned warning-area instance; there is at most one, created on demand.
	/// </summary>
	private DangerObject m_DangerObj = null;
	
	/// <summary>
	/// Pending attacks. isAttackEnd becomes true once this empties after a start, but m_start stays
	/// true until AttackEnd.
	/// </summary>
	private List<AttackTimer> m_TimeList = new List<AttackTimer>();
	// ==========================================
	/// <summary> 攻撃開始確認用 </summary>
	public bool isAttack { get{ return m_start; } }
	/// <summary> 攻撃終了確認用 </summary>
	public bool isAttackEnd { get { return (isAttack && (m_TimeList.Count == 0)); } }

	//! ロックオン対象のオブジェクトを取得
	public CameraLockObject LockObject {
		get{ return m_targetLockObj; }
		set{ m_targetLockObj = value; }
	}
	//! ロックオンシステム
	protected PlayerLockOn LockOnSystem { get { return m_lockOnSystem; } }
	//! ロックオンオーナー
	protected LockOnOwner LockOwner { get { return m_lockOnOwner; } }
	//! 攻撃時のパラメータ
	protected BossAttackData AttackData { get { return m_attackData; } set{ m_attackData = value; } }
	// Update is called once per frame
	void Update() {
		if(m_start) {
			// Finished timers are collected here and removed after the loop, because removing from
			// m_TimeList inside its foreach would throw.
			List<AttackTimer> di = new List<AttackTimer>();
			//! List for each.
			foreach(AttackTimer attackInfo in m_TimeList) {
				//! Timerの更新・処理を呼んでくれる形
				if(attackInfo.Update()) {
					// True from AttackProc means this attack is done and its timer is dropped;
					// false keeps it for later frames.
					bool del = AttackProc(attackInfo);
					if(del) {
						di.Add(attackInfo);
					}
				}
			}
			foreach(AttackTimer d in di) {
				m_TimeList.Remove(d);
			}
		} else {
			//! 何もない時の呼び出し
			NoAttackProc();
		}
	}
	// ===== Weapon Paramter =====
	/// <summary> Boss用のパラメータを取得する </summary>
	public WeaponParam GetParam(int _idx) { return AttackData.GetWeaponParam(_idx);}
	/// <summary> Boss用スキルのパラメータを取得する </summary>
	public BossWeponSkillParam GetBossSkillParam(int _idx) { return AttackData.GetBossSkillParam(_idx); }
	/// <summary> Boss用の武器グループを取得する </summary>
	public WeaponParam[] GetGroupWeaponParam(int _wep_grp) { return AttackData.GetGroupWeaponParam(_wep_grp); }
	/// <summary> Boss用の武器グループを取得する </summary>
	public WeaponParam GetGroupWeaponParam(int _wep_grp, int _idx, int _default_idx = -1) {
		// The fallback is looked up first; the default index of -1 is out of range, so the
		// fallback is null unless a valid default is given.
		WeaponParam param = GetParam(_default_idx);
		WeaponParam[] param_ary = AttackData.GetGroupWeaponParam(_wep_grp);
		// An index at or past the group's size keeps the fallback; for example, a group of 2 asked
		// for index 2 returns the default parameter.
		if(param_ary != null && param_ary.Length > _idx) {
			param = param_ary[_idx];
		}
		return param;
	}

	/// <summary> Boss用の武器スキルグループを取得する </summary>
	public BossWeponSkillParam[] GetGroupSkillWeaponParam(int _wep_grp) { return AttackData.GetGroupSkillWeaponParam(_wep_grp); }
	/// <summary> Boss用の武器スキルグループを取得する </summary>
	public BossWeponSkillParam GetGroupSkillWeaponParam(int _wep_grp, int _idx, int _default_idx = -1) {
		BossWeponSkillParam param = GetBossSkillParam(_default_idx);
		BossWeponSkillParam[] param_ary = AttackData.GetGroupSkillWeaponParam(_wep_grp);
		if(param_ary != null && param_ary.Length > _idx) {
			param = param_ary[_idx];
		}
		return param;
	}
	// ===========================
	// ===== Attack Controll=====
	/// <summary> 攻撃開始 </summary>
	public void AttackStart(int _attack_no, float _delay_time, int _weapon_group = -1) {
		// The flag is set before queuing, so isAttack is already true when AttackInit runs.
		m_start = true;

		AttackTimer data = new AttackTimer(_delay_time, _attack_no, _weapon_group);
		m_TimeList.Add(data);
		// AttackInit sees the timer only after it is in the list, so the timer counts toward
		// isAttackEnd.
		AttackInit(data);
	}
	/// <summary> 攻撃開始 </summary>
	public void AttackStart(int _attack_no) {
		AttackStart(_attack_no, 0.0f, -1);
	}
	/// <summary> 攻撃開始 </summary>
	public void AttackStart(int _attack_no, int _weapon_group) {
		AttackStart(_attack_no, 0.0f, _weapon_group);
	}
	/// <summary> 攻撃終了 </summary>
	public void AttackEnd() {
		// Ends every queued attack at once, not just one, and then lets the subclass clean up.
		m_start = false;
		m_TimeList.Clear();
		AttackReset();
	}
	// ===========================
	// ===== 警告範囲生成関連 =====
	/// <summary> 警告範囲を表示させる </summary>
	public void CreateDangerObject() {
		SetEnabledDangerObject(true);
	}
	/// <summary> 警告範囲の削除を行う </summary>
	public void DeleteDangerObject() {
		SetEnabledDangerObject(false);
	}
	/// <summary>
	/// Enabling spawns the prefab under this transform only when no instance exists; repeated
	/// enables do not stack instances.
	/// </summary>
	protected void SetEnabledDangerObject(bool _b) {
		if(_b) {
			if(m_DangerObj == null && m_DangerObjPrefab != null) {
				GameObject obj = PrefabCreate.Create(m_DangerObjPrefab, Vector3.zero, Quaternion.identity, true, transform);
				if(obj == null) {
					return;
				}
				m_DangerObj = obj.GetComponent<DangerObject>();
				if(m_DangerObj == null) {
					// A spawned object without a DangerObject component is removed again, so
					// m_DangerObj stays null.
					GameObject.Destroy(obj);
					return;
				}
			}
		}
		else {
			if(m_DangerObj != null) {
				GameObject.Destroy(m_DangerObj.gameObject);
			}
		}
	}
	/// <summary>
	/// ロックオンオブジェクトの取得プロセス
	/// </summary>
	protected void GetLockObject(Transform _target) {
		if(_target != null) {
			// The search includes the target object itself; if nothing matches, the current lock
			// object becomes null.
			m_targetLockObj = _target.gameObject.GetComponentInChildren<CameraLockObject>();
		}
	}
	//! ボス攻撃時の硬直時間の入力
	protected void SetIdleTime(GameObject _obj, BossWeponSkillParam _skill_param) {
		if(_obj != null && _skill_param != null) {
			// DontRequireReceiver keeps this silent when the object has no SetIdleTime handler.
			_obj.SendMessage("SetIdleTime", _skill_param, SendMessageOptions.DontRequireReceiver);
		}
	}
	/// <summary> プレイヤーの武装を操作プロセス </summary>
	protected void InitPlayerWeapon(PlayerWeapon _plw, int _param_idx, GameObject _owner = null) {
		// An out-of-range index resolves to a null parameter, which is still passed on to
		// InitParam.
		InitPlayerWeapon(_plw, GetParam(_param_idx), _owner);
	}
	/// <summary> プレイヤーの武装を操作プロセス </summary>
	protected void InitPlayerWeapon(PlayerWeapon _plw, WeaponParam _param, GameObject _owner) {
		// Nothing is set up without attack data, even when a parameter is passed in directly.
		if(m_attackData != null) {
			if(m_lockOnSystem != null) {
				m_lockOnSystem.InitOwner(m_lockOnOwner);
			}
			if(_plw != null) {
				_plw.Init(m_lockOnSystem, null);
				_plw.InitParam(_param);

				BossUtil.SetNodeOwner(_plw, _owner);
			}
		}
	}

	/// <summary>
	/// Moves _comm_no to the next slot in 0..3 and locks onto the player whose commNo is 255 minus
	/// that slot, trying at most 4 slots. For example, 3 becomes 0 and looks for commNo 255. If no
	/// player matches, the lock object is unchanged and _comm_no has gone around back to its
	/// starting slot.
	/// </summary>
	protected void ChangeRotateTarget(ref int _comm_no) {
		bool look_again = true;
		int tries = 0;
		do {
			//! -1~2で000,001,010,011
			_comm_no = (_comm_no + 1 + 4) % 4;
			//! Collectionから取ってきたほうが確実
			foreach(PlayerControl p in StageStatic.instance.playerCollection) {
				// The loop keeps going after a match, so if several players match, the last one
				// wins.
				if(p != null && p.commNo == (255 - _comm_no)) {
					LockObject = p.GetComponentInChildren<CameraLockObject>();
					look_again = false;
				}
			}
		} while(look_again && ++tries < 4);
	}
	/// <summary>
	/// No Camera, No Lockの狙う先の計算を行ってくれる関数
	/// </summary>
	protected Vector3 NoLockCalcDir(Vector3 _base_dir, PlayerWeapon _plw, WeaponData.ActionType _act_type) {
		// Aims at a point 100 units along _base_dir, moved by a random offset up to hitCircleSize
		// long. For example, a size of 5 spreads shots up to about 2.9 degrees. The result is a
		// unit vector from the fire point.
		WeaponParam param = _plw.GetWeaponParam(_act_type);
		var m_aimedPoint = _plw.firePoint.position + _base_dir * 100f;
		m_aimedPoint += Random.onUnitSphere * param.hitCircleSize;
		return (m_aimedPoint - _plw.firePoint.transform.position).normalized;
	}

	/// <summary>
	/// 攻撃を行っている間の呼び出し関数。
	/// 更新が終わるときは TRUEを返す
	/// </summary>
	protected virtual bool AttackProc(AttackTimer _attack_info) {
		// The base behaviour finishes each attack on its first timer tick.
		return true; 
	}
	/// <summary> ボスが攻撃を行っていない場合の呼び出し関数 </summary>
	protected virtual void NoAttackProc() { }

	/// <summary>
	/// Runs once per AttackStart, right after the timer is queued.
	/// </summary>
	protected virtual void AttackInit(AttackTimer _attack_info) { }
	/*! 攻撃後の後処理を行う */
	protected virtual void AttackReset() { }
}
