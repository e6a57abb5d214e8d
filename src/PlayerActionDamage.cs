/*
 * Flinch action. It picks the short or normal damage animation and the matching stop time from the
 * reaction, holds the player still, and ends once that time has passed or when DownBreak is
 * called.
 */
using UnityEngine;

/// <summary>
/// 被弾してのけ反る
/// </summary>
public sealed class PlayerActionDamage : PlayerAction
{
	private float m_stopTime;
	private float m_timer;

	public PlayerActionDamage( PlayerControl _player, WeaponParam.PlayerReaction _reaction )
		: base( _player, Type.DAMAGE )
	{
		switch( _reaction )
		{
		case WeaponParam.PlayerReaction.Short:
			animationAllBody	= PlayerAnimationControl.AnimationType.DamageShort;
			m_stopTime			= _player.damageShortStopTime;
			break;
		default:
			animationAllBody	= PlayerAnimationControl.AnimationType.Damage;
			m_stopTime			= _player.damageStopTime;
			break;
		}

		// The speed override set to zero keeps the player from moving during the flinch.
		speedOverRide	= true;
		speed			= Vector3.zero;
	}

	public override void Update()
	{
		m_timer += player.deltaTime;

		if( m_timer >= m_stopTime )
		{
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
