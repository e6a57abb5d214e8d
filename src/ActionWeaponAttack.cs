/*
 * Fires one shot with a weapon. The constructor records the weapon, picks an upper-body attack
 * animation for weapons that allow walking or a full-body one otherwise, and caches the three
 * attack motion lengths. Update moves from Standby to Fire to FireAfter. Standby waits out the
 * start motion (full-body weapons only) and fires once. Fire waits out the loop motion. FireAfter
 * follows the attack trigger until the end motion has elapsed, then ends the action. Start refuses
 * to begin in the air.
 */
using UnityEngine;

public sealed class PlayerActionWeaponAttack : PlayerAction
{
	/** 射撃モーション */
	private enum State
	{
		Standby,
		Fire,
		FireAfter,
	}

	private const float FIRE_MOTION_TIME = 0.1f;

	private PlayerWeaponSingle	m_weaponSingle;
	private State				m_state;
	private float				m_motionTimeAttackStart;//!< 攻撃モーションのスタートタイム
	private float				m_motionTimeAttackLoop;//!< 攻撃モーションのループタイム	
	private float				m_motionTimeAttackEnd;//!< 攻撃モーションの終了タイム
	private float				m_timer;//!< タイマー
	private CameraLockObject	m_target;

	public PlayerActionWeaponAttack( PlayerControl _player, PlayerWeaponSingle _single, CameraLockObject _target )
		: base( _player, Type.WEAPON_ATTACK ){
		m_weaponSingle = _single;
		m_target = _target;

		needLock = true;
		autoRotateEnable = true;

		needHoldLock = true;

		if( _single.canAttackWalk ) {
			animationUpper = PlayerAnimationControl.AnimationUpper.Attack;
			moveEnable = true;
		} else {
			moveEnable = false;

			// When an attack motion is already playing, the loop animation continues instead of
			// replaying the start animation.
			switch( _player.animationControl.animationType ) {
				case PlayerAnimationControl.AnimationType.AttackStart:
				case PlayerAnimationControl.AnimationType.Attack:
				case PlayerAnimationControl.AnimationType.AttackEnd:
					animationAllBody = PlayerAnimationControl.AnimationType.Attack;
					break;
				default:
					animationAllBody = PlayerAnimationControl.AnimationType.AttackStart;
					break;
			}
		}

		m_motionTimeAttackStart = _player.animationControl.GetMotionAllBodyTime( PlayerAnimationControl.AnimationType.AttackStart );
		m_motionTimeAttackLoop = _player.animationControl.GetMotionAllBodyTime( PlayerAnimationControl.AnimationType.Attack );
		m_motionTimeAttackEnd = _player.animationControl.GetMotionAllBodyTime( PlayerAnimationControl.AnimationType.AttackEnd );
		DebugUtil.LogIxravio( "PlayerActionWeaponAttack Start m_motionTimeAttackStart = " + m_motionTimeAttackStart.ToString("F2") + " canReloadWalk = " + _single.canReloadWalk );
	}


	/// <summary>
	/// 更新処理
	/// </summary>
	public override void Update()
	{
		m_timer += player.deltaTime;

		// The target is reread from the camera lock every frame, replacing the one passed to the
		// constructor.
		m_target = player.cameraLock.lockObject;
		
		switch( m_state ) {
			case State.Standby:
				// Walking weapons fire on the first Update; full-body weapons wait until the start
				// motion has played.
				if( !m_weaponSingle.canAttackWalk && m_timer < m_motionTimeAttackStart ) {
					return;
				}

				if( player.cameraLock.isTempLock ) {
				}

				// Resetting the timer makes Fire measure the loop motion from the shot.
				m_timer = 0;
				m_state = State.Fire;

				//発射処理
				if( m_target != null ) {
					m_weaponSingle.FireBullet( m_weaponSingle.playerWeapon.firePoint.position, player.attachTransform.forward, m_target );
				} else {
					m_weaponSingle.FireBullet( m_weaponSingle.playerWeapon.firePoint.position, player.attachTransform.forward, null );
				}


				if( m_weaponSingle.canAttackWalk ) {
					animationUpper = PlayerAnimationControl.AnimationUpper.Attack;
				} else {
					animationAllBody = PlayerAnimationControl.AnimationType.Attack;
				}
				break;

			case State.Fire:
				
				if( m_timer >= m_motionTimeAttackLoop ) {
					m_timer = 0;
					m_state = State.FireAfter;
				}
				break;

			case State.FireAfter:
				
				// enableAttackAct1 mirrors the trigger on every FireAfter frame.
				if( player.controlInfo.attackTrig ) {
					enableAttackAct1 = true;
				} else {
					enableAttackAct1 = false;
				}

				if( m_timer >= m_motionTimeAttackEnd ) {
					SetEnd();
				}
				break;

			default:
				break;
		}
	}

	/// <summary>
	/// The action starts only while the player is on the ground.
	/// </summary>
	public override bool Start() {
		if( !player.isGround ) {
			return false;
		}

		return true;
	}

	public override void DownBreak() {
		SetEnd();
	}
}
