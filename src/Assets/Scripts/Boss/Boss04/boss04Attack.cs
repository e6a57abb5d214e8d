/*
 * Maps boss004 attack numbers to concrete actions. Roll and tail stamp switch on the body or tail
 * hit volume using group weapon parameters. Breath and the two stick beams fire a player weapon on
 * every processing pass. The shelter break spawns a falling-stone prefab. Start attaches the hit
 * volumes, gives each weapon its default parameter row, then ends any running attack; after that,
 * AttackInit refreshes the lock target and weapon parameters each time an attack starts, before
 * AttackProc runs.
 */
using UnityEngine;

/// <summary>
/// ボス004(イグアナ)の攻撃. 転がり・尻尾・ブレス・スティックビーム(左右のレーザー)・落石.
/// </summary>
public class boss04Attack : BossHitAttackBase
{
	/// <summary>攻撃番号(AttackStart に渡す).</summary>
	public enum AttackType
	{
		/// <summary>
		/// Roll is pinned to 1, so the members after it continue from 2 (TailStamp) up to 6
		/// (StarSaberRight).
		/// </summary>
		lizardmanRockBlt	= 0,	// 落石の弾(boss04Stone が単体パラメータの 0 番として引く)
		Roll				= 1,	// 転がり(転がりタスクが 1 番で始める)
		TailStamp,					// 尻尾踏みつけ
		BreakShelter,				// 天井を崩して落石
		Breath,						// ブレス
		StarSaberLeft,				// スティックビーム 左
		StarSaberRight,				// スティックビーム 右
	}

	/// <summary>武器パラメータの並び(BossWepParamListCollection のイグアナ行).</summary>
	private enum ParamIndex
	{
		/// <summary>
		/// Positions in the parameter row, starting at 0; this order differs from AttackType, so
		/// each call converts explicitly.
		/// </summary>
		TailStamp = 0, Breath, StickBeamL, StickBeamR, Roll, Stone,
	}

	public boss04Control			m_control		= null;
	public PlayerWeapon				m_BreathWeapon	= null;
	public PlayerWeapon				m_LaserLWeapon	= null;
	public PlayerWeapon				m_LaserRWeapon	= null;

	void Start()
	{
		if( m_control != null )
		{
			// The hit volumes are attached only when a control is assigned; the weapons below are
			// initialized either way.
			InitAttack( m_control.AttackData, m_control.BossModelNodeCollect, "nb_lowbody03", "nb_tail" );
		}
		InitPlayerWeapon( m_BreathWeapon, (int)ParamIndex.Breath );
		InitPlayerWeapon( m_LaserLWeapon, (int)ParamIndex.StickBeamL );
		InitPlayerWeapon( m_LaserRWeapon, (int)ParamIndex.StickBeamR );
		AttackEnd();
	}

	protected override void AttackInit( AttackTimer _attack_info )
	{
		// The lock target is taken from the control's current target at every attack start,
		// whatever the attack number.
		GetLockObject( m_control.Target );
		switch( _attack_info.AttackNo )
		{
		case (int)AttackType.Breath:
			// Only the three weapon attacks swap in group-specific weapon parameters here;
			// collider attacks read theirs in AttackProc.
			InitPlayerWeapon( m_BreathWeapon, GetGroupWeaponParam( _attack_info.WeaponGroupNo, 0, (int)ParamIndex.Breath ), null );
			break;
		case (int)AttackType.StarSaberLeft:
			// The left beam also sets the boss's post-skill wait from the group skill parameter.
			SetIdleTime( m_control.gameObject, GetGroupSkillWeaponParam( _attack_info.WeaponGroupNo, 0, (int)ParamIndex.StickBeamL ) );
			InitPlayerWeapon( m_LaserLWeapon, GetGroupWeaponParam( _attack_info.WeaponGroupNo, 0, (int)ParamIndex.StickBeamL ), null );
			break;
		case (int)AttackType.StarSaberRight:
			InitPlayerWeapon( m_LaserRWeapon, GetGroupWeaponParam( _attack_info.WeaponGroupNo, 1, (int)ParamIndex.StickBeamR ), null );
			break;
		}
	}

	/// <summary>攻撃処理. 武器は攻撃終了まで撃ち続ける(発射の間隔・弾数は武器が決める).</summary>
	protected override bool AttackProc( AttackTimer _attack_info )
	{
		// Weapon attacks return false and keep firing on each pass; every other number, including
		// unlisted ones, falls through to return true.
		int wgrp = _attack_info.WeaponGroupNo;
		switch( _attack_info.AttackNo )
		{
		case (int)AttackType.Roll:
			// Collider 0 is the body volume attached in Start.
			m_attackColider.ActiveAttackColider( 0, GetGroupWeaponParam( wgrp, 0, (int)ParamIndex.Roll ) );
			break;
		case (int)AttackType.TailStamp:
			SetIdleTime( m_control.gameObject, GetGroupSkillWeaponParam( wgrp, 0, (int)ParamIndex.TailStamp ) );
			m_attackColider.ActiveAttackColider( 1, GetGroupWeaponParam( wgrp, 0, (int)ParamIndex.TailStamp ) );
			break;
		case (int)AttackType.BreakShelter:
			// The stone uses the plain parameter row, not a weapon group entry.
			BreakShelter( GetParam( (int)ParamIndex.Stone ) );
			break;
		case (int)AttackType.Breath:
			Fire( m_BreathWeapon );
			return false;
		case (int)AttackType.StarSaberLeft:
			Fire( m_LaserLWeapon );
			return false;
		case (int)AttackType.StarSaberRight:
			Fire( m_LaserRWeapon );
			return false;
		}
		return true;
	}

	// 天井を崩して落石を降らせる
	private void BreakShelter( WeaponParam _param )
	{
		// A missing parameter or prefab silently skips the spawn.
		if( _param == null || _param.bulletPrefab == null )
		{
			return;
		}
		// The stone spawns at the world origin with no rotation and is initialized with the
		// shelter-break attack number; a prefab without boss04Stone is left as spawned.
		GameObject obj = Instantiate( _param.bulletPrefab, Vector3.zero, Quaternion.identity ) as GameObject;
		boss04Stone stone = ( obj != null ) ? obj.GetComponent<boss04Stone>() : null;
		if( stone != null )
		{
			stone.Init( _param, (int)AttackType.BreakShelter );
		}
	}
}
