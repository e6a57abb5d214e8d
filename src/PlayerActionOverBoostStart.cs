/*
 * OverBoost start action. Start succeeds only during the wake-up window, and only then does it
 * start the boost, attach the effect and play the sound. Update holds the player still for the
 * clip length and then ends.
 */
using UnityEngine;

/// <summary>
/// オーバーブースト発動
/// </summary>
public sealed class PlayerActionOverBoostStart : PlayerAction
{
	private float m_motionTime;
	private float m_timer;

	public PlayerActionOverBoostStart( PlayerControl _player )
		: base( _player, Type.OVER_BOOST_START )
	{
		animationAllBody	= PlayerAnimationControl.AnimationType.OverBoostStart;
		speedOverRide		= true;
		speed				= Vector3.zero;
		needLockExit		= true;
		enableSuperArmor	= true;

		m_motionTime = _player.animationControl.GetMotionAllBodyTime( PlayerAnimationControl.AnimationType.OverBoostStart );
	}

	public override void Update()
	{
		m_timer += player.deltaTime;

		if( m_timer >= m_motionTime )
		{
			SetEnd();
		}
	}

	public override bool Start()
	{
		if( !player.overBoost.isWakeupTime )
		{
			// Refusing here returns before any side effect happens.
			return false;
		}

		player.overBoost.StartOverBoost();

		if( player.overBoostStartEffectPrefab != null )
		{
			GameObject effect = Object.Instantiate( player.overBoostStartEffectPrefab ) as GameObject;
			AttachObject.SetParent( effect.transform, player.attachTransform );
		}

		// The start sound plays only for the local player.
		if( player.isLocalPlayer )
		{
			SoundManager.instance.Play( SoundID.SE_BATTLE_OVER_BOOST_START );
		}

		return true;
	}

	public override void DownBreak()
	{
		SetEnd();
	}
}
