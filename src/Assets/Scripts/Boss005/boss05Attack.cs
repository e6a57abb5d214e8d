/*
 * Runs the dinosaur boss's attacks. Start binds the boss's attack data and the five PlayerWeapon
 * objects to their rows in the weapon parameter table, then calls AttackEnd. When an attack
 * begins, AttackInit locks on to the control's target and, for the lasers and the flame, reloads
 * the weapon with the parameter of the attack's weapon group. AttackProc returns false to keep the
 * weapon-fired attacks running and true for the one-shot ones. Mortar shells are spawned as
 * separate objects, and the charge and tail turn switch on hit colliders 0 and 1.
 */
using UnityEngine;

/// <summary>
/// ボス005(恐竜)の攻撃. 突進・レーザー(左右)・火炎・迫撃砲・プラズマ・サーチミサイル.
/// </summary>
public class boss05Attack : BossHitAttackBase
{
	/// <summary>攻撃番号(AttackStart に渡す).</summary>
	public enum WEAPON_NAME_INDEX
	{
		INVALID = 0,
		BEAM_MAIN,				// レーザー
		BEAM_CHARGE,			// ラストアタックのチャージビーム
		BEAM_EFFECT,			// ビームの画面揺れ
		FLAME_MAIN,				// 火炎
		CANNON_BOMB,			// 迫撃砲(爆弾)
		CANNON_DENSE_BOMB,		// 迫撃砲(密集爆弾)
		CHARGE_MAIN,			// 突進
		TURN_EFFECT,			// 旋回の尻尾
		PLASMA_NORMAL,			// プラズマ
		SEARCH_MAIN_B,			// サーチミサイル
		SEARCH_MAIN_MD,			// サーチミサイル(2発目)
	}

	/// <summary>武器パラメータの並び(BossWepParamListCollection の恐竜行).</summary>
	private enum ParamIndex
	{
		/// <summary>
		/// Values are indexes into the boss's weapon parameter rows. CannonDenseBomb must stay
		/// right after CannonBomb, because Mortar's slot argument is idx minus CannonBomb: 0 for
		/// the bomb and 1 for the dense bomb.
		/// </summary>
		Laser = 0, Flame, CannonBomb, CannonDenseBomb, Charge, Plasma, SearchMissile, BeamCharge,
	}

	public boss05Control			m_control		= null;
	public PlayerWeapon				m_LaserWeaponL	= null;
	public PlayerWeapon				m_LaserWeaponR	= null;
	public PlayerWeapon				m_FlameWeapon	= null;
	public PlayerWeapon				m_PlasmaWeapon	= null;
	public PlayerWeapon				m_MissileWeapon	= null;

	void Start()
	{
		if( m_control != null )
		{
			// Attack data and model nodes come only from the control. Without a control,
			// InitAttack is skipped while the weapons below still get their default rows.
			InitAttack( m_control.AttackData, m_control.BossModelNodeCollect, "nc_b_kosi", "nc_b_sippo3" );
		}
		InitPlayerWeapon( m_LaserWeaponL, (int)ParamIndex.Laser );
		InitPlayerWeapon( m_LaserWeaponR, (int)ParamIndex.Laser );
		InitPlayerWeapon( m_FlameWeapon, (int)ParamIndex.Flame );
		InitPlayerWeapon( m_PlasmaWeapon, (int)ParamIndex.Plasma );
		InitPlayerWeapon( m_MissileWeapon, (int)ParamIndex.SearchMissile );
		// Called after setup so that the attack begins in its ended state.
		AttackEnd();
	}

	protected override void AttackInit( AttackTimer _attack_info )
	{
		GetLockObject( m_control.Target );
		int wgrp = _attack_info.WeaponGroupNo;
		switch( _attack_info.AttackNo )
		{
		case (int)WEAPON_NAME_INDEX.BEAM_MAIN:
		case (int)WEAPON_NAME_INDEX.BEAM_CHARGE:
			// BEAM_MAIN uses the Laser row and BEAM_CHARGE the BeamCharge row. Both lasers get the
			// same parameter from weapon slot 0 of the group, and the boss's idle time is taken
			// from that row's skill parameter.
			int idx = ( _attack_info.AttackNo == (int)WEAPON_NAME_INDEX.BEAM_MAIN ) ? (int)ParamIndex.Laser : (int)ParamIndex.BeamCharge;
			InitPlayerWeapon( m_LaserWeaponL, GetGroupWeaponParam( wgrp, 0, idx ), null );
			InitPlayerWeapon( m_LaserWeaponR, GetGroupWeaponParam( wgrp, 0, idx ), null );
			SetIdleTime( m_control.gameObject, GetGroupSkillWeaponParam( wgrp, 0, idx ) );
			break;
		case (int)WEAPON_NAME_INDEX.FLAME_MAIN:
			InitPlayerWeapon( m_FlameWeapon, GetGroupWeaponParam( wgrp, 0, (int)ParamIndex.Flame ), null );
			break;
		}
	}

	/// <summary>攻撃処理. 武器は攻撃終了まで撃ち続ける(発射の間隔・弾数は武器が決める).</summary>
	protected override bool AttackProc( AttackTimer _attack_info )
	{
		int wgrp = _attack_info.WeaponGroupNo;
		switch( _attack_info.AttackNo )
		{
		case (int)WEAPON_NAME_INDEX.BEAM_MAIN:
		case (int)WEAPON_NAME_INDEX.BEAM_CHARGE:
			Fire( m_LaserWeaponL );
			Fire( m_LaserWeaponR );
			return false;
		case (int)WEAPON_NAME_INDEX.BEAM_EFFECT:
			BossUtil.CameraShake( 1.0f );
			break;
		case (int)WEAPON_NAME_INDEX.FLAME_MAIN:
			Fire( m_FlameWeapon );
			return false;
		case (int)WEAPON_NAME_INDEX.CANNON_BOMB:
		case (int)WEAPON_NAME_INDEX.CANNON_DENSE_BOMB:
			// For CANNON_BOMB idx is 2 and the slot is 0. For CANNON_DENSE_BOMB idx is 3 and the
			// slot is 1, so the dense bomb reads the group's second weapon slot.
			int idx = ( _attack_info.AttackNo == (int)WEAPON_NAME_INDEX.CANNON_BOMB ) ? (int)ParamIndex.CannonBomb : (int)ParamIndex.CannonDenseBomb;
			SetIdleTime( m_control.gameObject, GetGroupSkillWeaponParam( wgrp, 0, idx ) );
			Mortar( GetGroupWeaponParam( wgrp, idx - (int)ParamIndex.CannonBomb, idx ), _attack_info.AttackNo );
			break;
		case (int)WEAPON_NAME_INDEX.CHARGE_MAIN:
			// Collider 0 is armed for the charge. Collider 1 (TURN_EFFECT) uses the same Charge
			// row, so both hits share one parameter.
			m_attackColider.ActiveAttackColider( 0, GetGroupWeaponParam( wgrp, 0, (int)ParamIndex.Charge ) );
			break;
		case (int)WEAPON_NAME_INDEX.TURN_EFFECT:
			m_attackColider.ActiveAttackColider( 1, GetGroupWeaponParam( wgrp, 0, (int)ParamIndex.Charge ) );
			break;
		case (int)WEAPON_NAME_INDEX.PLASMA_NORMAL:
			Fire( m_PlasmaWeapon );
			return false;
		case (int)WEAPON_NAME_INDEX.SEARCH_MAIN_B:
		case (int)WEAPON_NAME_INDEX.SEARCH_MAIN_MD:
			Fire( m_MissileWeapon );
			return false;
		}
		// Camera shake, mortar and colliders act once, so these cases report the attack as
		// finished right away.
		return true;
	}

	// 迫撃砲をターゲットの上に出す(爆弾は迫撃砲が降らせる)
	private void Mortar( WeaponParam _param, int _attack_no )
	{
		if( _param == null || _param.bulletPrefab == null )
		{
			return;
		}
		// Spawned at the origin. Positioning is left to boss05Mortar.Init, which receives the
		// target and attack number; no reference is kept here afterwards.
		GameObject obj = Instantiate( _param.bulletPrefab, Vector3.zero, Quaternion.identity ) as GameObject;
		boss05Mortar mortar = ( obj != null ) ? obj.GetComponent<boss05Mortar>() : null;
		if( mortar != null )
		{
			mortar.Init( _param, m_control.Target, _attack_no );
		}
	}
}
