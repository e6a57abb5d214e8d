/*
 * Reload action. It waits for the weapon's reloadTime, refills and ends. It stops early without
 * refilling if the active weapon changes or a down interrupts it.
 */
using UnityEngine;

/// <summary>
/// リロード
/// リロード時間が経つとマガジンを満たす。歩きながらリロードできる武器は上半身だけのモーションになる
/// </summary>
public sealed class PlayerActionReload : PlayerAction
{
	private PlayerWeapon		m_weapon;
	private PlayerWeaponSingle	m_single;
	private float				m_reloadTime;
	private float				m_timer;

	public PlayerActionReload( PlayerControl _player, PlayerWeapon _weapon, PlayerWeaponSingle _single )
		: base( _player, Type.RELOAD )
	{
		m_weapon		= _weapon;
		m_single		= _single;
		m_reloadTime	= _single.reloadTime;

		// Weapons that reload while walking use only the upper-body clip and keep movement and
		// auto-rotation. Other weapons play the full-body clip and stop the player.
		if( _single.canReloadWalk )
		{
			animationUpper		= PlayerAnimationControl.AnimationUpper.Reload;
			moveEnable			= true;
			autoRotateEnable	= true;
		}
		else
		{
			animationAllBody	= PlayerAnimationControl.AnimationType.Reload;
			speedOverRide		= true;
			speed				= Vector3.zero;
		}
	}

	public override void Update()
	{
		// 武器が持ち替えられたらリロードをやめる
		if( player.weaponManager.activeWeapon != m_weapon )
		{
			// The action ends without calling Reload, so the magazine stays as it was.
			SetEnd();
			return;
		}

		m_timer += player.deltaTime;

		if( m_timer >= m_reloadTime )
		{
			m_single.Reload();
			SetEnd();
		}
	}

	public override bool Start()
	{
		return true;
	}

	public override void DownBreak()
	{
		SetEnd();
	}
}
