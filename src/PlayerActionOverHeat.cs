/*
 * Keeps the player still in the OverHeat loop until overBoost reports that overheat has cleared,
 * or until DownBreak is called.
 */
using UnityEngine;

/// <summary>
/// オーバーヒート中は動けない
/// </summary>
public sealed class PlayerActionOverHeat : PlayerAction
{
	public PlayerActionOverHeat( PlayerControl _player )
		: base( _player, Type.OVER_HEAT )
	{
		animationAllBody	= PlayerAnimationControl.AnimationType.OverHeat;
		speedOverRide		= true;
		speed				= Vector3.zero;
		needLockExit		= true;
	}

	public override void Update()
	{
		if( !player.overBoost.overHeat )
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
