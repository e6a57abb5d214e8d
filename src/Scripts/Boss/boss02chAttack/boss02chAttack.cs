/*
 * Drives the child unit's two bullet attacks. Start takes the control's attack data, loads weapon
 * and skill parameter 102, and prepares both weapons at the mouth node. AttackInit looks up the
 * target's lock object and reloads the chosen weapon from the group parameters, and AttackProc
 * fires it through Bullet. NoAttackProc holds both weapons' fire, and AttackReset drops the lock
 * object.
 */
using UnityEngine;

public class boss02chAttack : BossAttackBase
{
	public enum AttackType{
		INVALID = 0,
		BULLET1,
		BULLET2,
		MAX
	}
	
	public enum WeaponGroupNo{
		INVALID = -1,
		BULLET1,
		BULLET2
	}
	//--------------------------------------
	public boss02chControl m_control;
	public PlayerWeapon m_Bullet1Weapon;
	public PlayerWeapon m_Bullet2Weapon;

	private GameObject m_blt_node = null;
	//--------------------------------------
	void Start()
	{
		if (m_control != null) {
			AttackData = m_control.AttackData;
			AttackData.BossWepParam = BossWepParamCollection.instance.GetSimpleParam(102);
			AttackData.BossSkillParam = BossWepParamCollection.instance.GetSimpleBossSkillParam(102);
		}
		
		// m_control is used here outside the null check above, so it must be assigned.
		CollectNode tNodecol = m_control.BossModelNodeCollect;
		if (tNodecol != null) {
			m_blt_node = tNodecol.GetNode("nc_b_mouth02");
		}

		InitPlayerWeapon(m_Bullet1Weapon,(int)WeaponGroupNo.BULLET1,m_blt_node);
		InitPlayerWeapon(m_Bullet2Weapon,(int)WeaponGroupNo.BULLET2,m_blt_node);
		
		AttackEnd();
	}
	//--------------------------------------
	// 攻撃処理
	protected override bool AttackProc(AttackTimer _attack_info)
	{
		bool tCheck = false;

		switch ((AttackType)_attack_info.AttackNo) {
			
		case AttackType.BULLET1:
			tCheck = true;
			Bullet(_attack_info,m_Bullet1Weapon,(int)WeaponGroupNo.BULLET1);
			break;
		case AttackType.BULLET2:
			tCheck = true;
			Bullet(_attack_info,m_Bullet2Weapon,(int)WeaponGroupNo.BULLET2);
			break;
		}
		
		// True only for BULLET1 and BULLET2; any other attack number fires nothing.
		return(tCheck);
	}

	protected override void NoAttackProc()
	{
		if (m_Bullet1Weapon != null) {
			m_Bullet1Weapon.BossNoFire(WeaponData.ActionType.ACT1);
		}
		if (m_Bullet2Weapon != null) {
			m_Bullet2Weapon.BossNoFire(WeaponData.ActionType.ACT1);
		}
	}

	//--------------------------------------
	// 攻撃開始処理
	protected override void AttackInit(AttackTimer _attack_info)
	{
		// ターゲットのロックオン座標を取得
		GetLockObject (m_control.Target);
		
		// 通常攻撃
		if (_attack_info.AttackNo == (int)AttackType.BULLET1) {
			//弾の情報を元に武器情報をセットする
			WeaponParam	tparam = GetGroupWeaponParam(_attack_info.WeaponGroupNo, (int)WeaponGroupNo.BULLET1, 0);
			InitPlayerWeapon (m_Bullet1Weapon, tparam, m_blt_node);

		} 
		else if(_attack_info.AttackNo == (int)AttackType.BULLET2){
			// BULLET2 reads entry 1 of the BULLET1 group instead of a group of its own, the same
			// index Bullet uses for its skill parameter.
			WeaponParam	tparam = GetGroupWeaponParam(_attack_info.WeaponGroupNo, (int)WeaponGroupNo.BULLET1, 1);
			InitPlayerWeapon (m_Bullet2Weapon, tparam, m_blt_node);
		}
	}

	protected override void AttackReset()
	{
		LockObject = null;
	}

	private void Bullet(AttackTimer _attack_info,PlayerWeapon _weapon,int _no)
	{
		BossWeponSkillParam _skilparam = GetGroupSkillWeaponParam(_attack_info.WeaponGroupNo, (int)WeaponGroupNo.BULLET1, _no);

		// アイドル時間
		if (m_control != null) {
			// The idle time is set even when no lock object exists and nothing is fired.
			SetIdleTime(m_control.gameObject,_skilparam);
		}

		if (_weapon != null) {
			if (LockObject != null) {
				// 弾を発射
				_weapon.BossFire(WeaponData.ActionType.ACT1,LockObject,Vector3.zero);
			}			
		}
	}

}
