/*
 * Player action for one sniper-rifle shot, run by a three-state timer machine. Standby waits out
 * the aim-start motion, fires one bullet and moves to Fire. Fire waits the attack-loop motion and
 * moves to FireAfter. FireAfter waits the end motion and ends the action. Start refuses to begin
 * off the ground, and DownBreak ends the action at once.
 */
using UnityEngine;

/// <summary>
/// スナイパーライフルの射撃
/// 立ち止まって構え、構え終わった時にロック対象へ一発撃つ
/// </summary>
public sealed class PlayerActionSniperRifle : PlayerAction
{
	private enum State
	{
		/// <summary>
		/// The default value, so a new action begins here with its timer at 0.
		/// </summary>
		Standby,
		Fire,
		FireAfter,
	}

	private PlayerWeaponSingle	m_weaponSingle;
	private CameraLockObject	m_target;
	private State				m_state;
	private float				m_timer;
	private float				m_motionTimeAttackStart;
	private float				m_motionTimeAttackLoop;
	private float				m_motionTimeAttackEnd;

	public PlayerActionSniperRifle( PlayerControl _player, PlayerWeaponSingle _single, CameraLockObject _target )
		: base( _player, Type.SNIPER_RIFLE )
	{
		m_weaponSingle	= _single;
		m_target		= _target;

		needLock			= true;
		autoRotateEnable	= true;
		needHoldLock		= true;
		speedOverRide		= true;
		speed				= Vector3.zero;

		animationAllBody	= PlayerAnimationControl.AnimationType.AttackStart;

		// Motion lengths are read once at construction and serve as the length of each phase in
		// Update.
		m_motionTimeAttackStart	= _player.animationControl.GetMotionAllBodyTime( PlayerAnimationControl.AnimationType.AttackStart );
		m_motionTimeAttackLoop	= _player.animationControl.GetMotionAllBodyTime( PlayerAnimationControl.AnimationType.Attack );
		m_motionTimeAttackEnd	= _player.animationControl.GetMotionAllBodyTime( PlayerAnimationControl.AnimationType.AttackEnd );
	}

	public override void Update()
	{
		m_timer += player.deltaTime;

		if( player.cameraLock.lockObject != null )
		{
			// Follows the current lock every frame. If the lock is lost, the last target is kept
			// and used for the shot.
			m_target = player.cameraLock.lockObject;
		}

		switch( m_state )
		{
		case State.Standby:
			// a flick to the special or charge attack breaks off the aim before the shot
			if( player.controlInfo.attackTrig2 || player.controlInfo.attackTrig3 )
			{
				// Checked only in Standby; once the shot has fired, these inputs no longer end the
				// action.
				SetEnd();
				return;
			}

			if( m_timer < m_motionTimeAttackStart )
			{
				return;
			}

			// The timer resets at each phase change so each phase measures its own motion length;
			// any overshoot is dropped.
			m_timer	= 0;
			m_state	= State.Fire;

			// The only fire call, so each action fires exactly one bullet, from the weapon's fire
			// point along the player's facing.
			m_weaponSingle.FireBullet( m_weaponSingle.playerWeapon.firePoint.position, player.attachTransform.forward, m_target );

			animationAllBody = PlayerAnimationControl.AnimationType.Attack;
			break;

		case State.Fire:
			if( m_timer >= m_motionTimeAttackLoop )
			{
				m_timer				= 0;
				m_state				= State.FireAfter;
				animationAllBody	= PlayerAnimationControl.AnimationType.AttackEnd;
			}
			break;

		case State.FireAfter:
			if( m_timer >= m_motionTimeAttackEnd )
			{
				SetEnd();
			}
			break;
		}
	}

	public override bool Start()
	{
		if( !player.isGround )
		{
			// Returning false keeps the action from starting while the player is not on the
			// ground.
			return false;
		}

		return true;
	}

	public override void DownBreak()
	{
		SetEnd();
	}
}
