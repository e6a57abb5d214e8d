/*
 * Fires the flash bomb weapons for the boss attack timer. Start loads boss parameter set 110 and
 * binds the single bomb weapon to the first parameter entry and all three wide weapons to the
 * second. AttackProc then maps each attack number to one of these weapons and fires it forward
 * from that weapon's fire point.
 */
using UnityEngine;

public class boss08FlashBombAttack : BossAttackBase
{
	public enum AttackParamIndex
	{
		BeeBomb = 0,
		BeeBomb02,
	};
	
	public enum AttackType
	{
		INVALID = 0,
		BOMB,
		WIDE_BOMB1,
		WIDE_BOMB2,
		WIDE_BOMB3,
		MAX
	}
	
	public PlayerWeapon m_bombFireWeapon;
	public PlayerWeapon m_bombFireWideWeapon1;
	public PlayerWeapon m_bombFireWideWeapon2;
	public PlayerWeapon m_bombFireWideWeapon3;
	
	// Use this for initialization
	private void Start()
	{
		if(AttackData != null) {
			AttackData.BossWepParam = BossWepParamCollection.instance.GetSimpleParam(110);
			AttackData.BossSkillParam = BossWepParamCollection.instance.GetSimpleBossSkillParam(110);
			
			InitPlayerWeapon(m_bombFireWeapon, (int)AttackParamIndex.BeeBomb);
			InitPlayerWeapon(m_bombFireWideWeapon1, (int)AttackParamIndex.BeeBomb02);
			InitPlayerWeapon(m_bombFireWideWeapon2, (int)AttackParamIndex.BeeBomb02);
			InitPlayerWeapon(m_bombFireWideWeapon3, (int)AttackParamIndex.BeeBomb02);
		}
	}

	/// <summary>
	/// Returns true only when AttackData exists and the attack number is not BOMB through
	/// WIDE_BOMB3; a known number fires its weapon and returns false.
	/// </summary>
	protected override bool AttackProc(AttackTimer _attack_info)
	{
		bool is_end = false;
		int atkType = _attack_info.AttackNo;
		if(AttackData != null) {
			switch(atkType)	{
			case (int)AttackType.BOMB: BombFire(m_bombFireWeapon); break;
			case (int)AttackType.WIDE_BOMB1: BombFire(m_bombFireWideWeapon1); break;
			case (int)AttackType.WIDE_BOMB2: BombFire(m_bombFireWideWeapon2); break;
			case (int)AttackType.WIDE_BOMB3: BombFire(m_bombFireWideWeapon3); break;
			default:
				is_end = true;
				break;
			}
		}
		
		return is_end;
	}
	
	protected override void AttackInit(AttackTimer _attack_info)
	{
		LockObject = null;
	}
	
	protected override void AttackReset()
	{
		LockObject = null;
	}

	private void BombFire(PlayerWeapon _plw)
	{
		if(_plw != null) {
			// Fires along the fire point's facing, with no target object.
			Vector3 dir = _plw.firePoint.transform.forward;
			_plw.BossFire(WeaponData.ActionType.ACT1, null, dir);
		}
	}
}
