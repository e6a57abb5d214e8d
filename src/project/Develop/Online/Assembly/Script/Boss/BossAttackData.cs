/*
 * Holds a boss's weapon parameters and skill parameters, loaded in Awake from
 * BossWepParamCollection for the current boss ID and rank unless m_autoLoad is off, in which case
 * they must be set through the accessors. Index lookups return null out of range. Group lookups
 * collect the skill entries of one weapon group in array order and use each entry's ParamArrayNo
 * as an index into the weapon or skill array.
 */
using UnityEngine;

public class BossAttackData : MonoBehaviour {
	private WeaponParam[] a_wep_params = null;
	private BossWeponSkillParam[] a_boss_wep_params = null;

	public bool m_autoLoad = true;
	// ===========================================
	// アクセサ
	public WeaponParam[] BossWepParam { get { return a_wep_params; } set { a_wep_params = value; } }
	public BossWeponSkillParam[] BossSkillParam { get { return a_boss_wep_params; } set { a_boss_wep_params = value; } }
	// ===========================================
	// Use this for initialization
	void Awake () {
		// With autoload off, both arrays stay null until assigned, and every lookup returns null.
		if(m_autoLoad) {
			a_wep_params = BossWepParamCollection.instance.SkillWepDataList((int)BossWepParamCollection.BossID, BossWepParamCollection.BossRank);
			a_boss_wep_params = BossWepParamCollection.instance.SkillWepBossDataList((int)BossWepParamCollection.BossID, BossWepParamCollection.BossRank);
		}
	}

	public WeaponParam GetWeaponParam(int _idx) { return (a_wep_params != null && 0 <= _idx && _idx < a_wep_params.Length) ? a_wep_params[_idx] : null;
	}

	public BossWeponSkillParam GetBossSkillParam(int _idx) {
		return (a_boss_wep_params != null && 0 <= _idx && _idx < a_boss_wep_params.Length) ? a_boss_wep_params[_idx] : null;
	}

	/// <summary>
	/// Returns the first weapon parameter whose uniqueNo matches, or null when none does.
	/// </summary>
	public WeaponParam GetWeaponParamToUnique(int _uniqueNo) {
		WeaponParam result = null;
		foreach(WeaponParam p in a_wep_params) {
			if(p.uniqueNo == _uniqueNo) {
				result = p;
				break;
			}
		}
		return result;
	}

	/// <summary>
	/// Returns null for a negative group, for missing skill data, or when no entry belongs to the
	/// group. An entry whose ParamArrayNo is out of range becomes a null element rather than being
	/// skipped.
	/// </summary>
	public WeaponParam[] GetGroupWeaponParam(int _wep_grp) {
		WeaponParam[] param_ary = null;
		if(a_boss_wep_params != null && _wep_grp >= 0) {
			FlexArray<BossWeponSkillParam> swp = new FlexArray<BossWeponSkillParam>();
			foreach(BossWeponSkillParam swp1 in a_boss_wep_params) {
				if(swp1.WeaponGroupNo == _wep_grp) {
					swp.PushBack(swp1);
				}
			}
			if(swp.length > 0) {
				param_ary = new WeaponParam[swp.length];
				for(int i = 0; i < swp.length; i++) {
					param_ary[i] = GetWeaponParam(swp[i].ParamArrayNo);
				}
			}
		}
		return param_ary;
	}

	/// <summary>
	/// The matched entries are not returned themselves; each ParamArrayNo is looked up again in the
	/// skill array, so the result can point to other entries or hold nulls.
	/// </summary>
	public BossWeponSkillParam[] GetGroupSkillWeaponParam(int _wep_grp) {
		BossWeponSkillParam[] param_ary = null;
		if(a_boss_wep_params != null && _wep_grp >= 0) {
			FlexArray<BossWeponSkillParam> swp = new FlexArray<BossWeponSkillParam>();
			foreach(BossWeponSkillParam swp1 in a_boss_wep_params) {
				if(swp1.WeaponGroupNo == _wep_grp) {
					swp.PushBack(swp1);
				}
			}
			if(swp.length > 0) {
				param_ary = new BossWeponSkillParam[swp.length];
				for(int i = 0; i < swp.length; i++) {
					param_ary[i] = GetBossSkillParam(swp[i].ParamArrayNo);
				}
			}
		}
		return param_ary;
	}
}//class
