/*
 * Two-stage action. It stays in Dead until hitPoint rises above zero, then plays WakeUp for its
 * clip length. After that it grants REVIVE_NO_HIT_TIME seconds of invulnerability, ends itself and
 * calls OnDeadEnd.
 */
using UnityEngine;

/// <summary>
/// 撃破されて倒れている
/// 蘇生されてライフが戻ったら起き上がり、死亡演出の終了をプレイヤーに知らせる
/// </summary>
public sealed class PlayerActionDead : PlayerAction
{
	private enum State
	{
		Dead,
		WakeUp,
	}

	private const float REVIVE_NO_HIT_TIME = 2f;	//!< 起き上がり後の無敵時間

	private State	m_state;
	private float	m_timer;
	private float	m_wakeUpTime;

	public PlayerActionDead( PlayerControl _player )
		: base( _player, Type.DEAD )
	{
		animationAllBody	= PlayerAnimationControl.AnimationType.Dead;
		isDown				= true;
		speedOverRide		= true;
		speed				= Vector3.zero;
		needLockExit		= true;
		enableSuperArmor	= true;

		// The WakeUp length is read here, using the weapon active at construction. If the clip is
		// missing, the length is 0 and the wake-up finishes on its first update.
		m_wakeUpTime = _player.animationControl.GetMotionAllBodyTime( PlayerAnimationControl.AnimationType.WakeUp );
	}

	public override void Update()
	{
		switch( m_state )
		{
		case State.Dead:
			// Revival is detected only through hit points. The Dead state has no timer.
			if( player.hitPoint > 0f )
			{
				m_state				= State.WakeUp;
				m_timer				= 0f;
				animationAllBody	= PlayerAnimationControl.AnimationType.WakeUp;
			}
			break;

		case State.WakeUp:
			m_timer += player.deltaTime;

			if( m_timer >= m_wakeUpTime )
			{
				// Invulnerability is granted before the action ends, and OnDeadEnd is called only
				// after SetEnd.
				player.StartNoHitTime( REVIVE_NO_HIT_TIME );
				SetEnd();
				player.OnDeadEnd();
			}
			break;
		}
	}

	public override bool Start()
	{
		return true;
	}

	public override void DownBreak()
	{
		// 倒れている間は中断しない
	}
}
