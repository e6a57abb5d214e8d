/*
 * Shared state machine for down actions: Blow, then Down, then WakeUp, then end. Subclasses
 * implement Blow through UpdateBlow and call StartDown to enter Down. m_timer is shared with
 * subclasses and restarts at each state change. In Down, maxDownTime counts down, and stick flicks
 * shorten it. WakeUp plays its clip, grants WAKE_UP_NO_HIT_TIME of invulnerability, then ends.
 */
using UnityEngine;

/// <summary>
/// ダウン系アクションの共通部分
/// 飛ばされた後は倒れ、倒れている間はスティックを入れ直すたびに起き上がりが早くなる（最大 maxDownTime）
/// </summary>
public abstract class PlayerActionDownBase : PlayerAction
{
	private enum State
	{
		Blow,
		Down,
		WakeUp,
	}

	private const float DOWN_RECOVER_TIME	= 0.5f;	//!< スティック入力1回で短くなるダウン時間
	private const float WAKE_UP_NO_HIT_TIME	= 1f;	//!< 起き上がり後の無敵時間

	/// <summary>
	/// The default value Blow makes every down action begin with the subclass's blow phase.
	/// </summary>
	private State		m_state;
	/// <summary>
	/// The timer is protected because subclasses compare it against their own phase lengths and
	/// reset it.
	/// </summary>
	protected float		m_timer;
	private float		m_downTimer;
	private float		m_wakeUpTime;
	private Vector2		m_lastMoveVec;

	protected PlayerActionDownBase( PlayerControl _player, Type _type )
		: base( _player, _type )
	{
		m_downTimer		= _player.maxDownTime;
		m_wakeUpTime	= _player.animationControl.GetMotionAllBodyTime( PlayerAnimationControl.AnimationType.WakeUp );

		isDown					= true;
		speedOverRide			= true;
		needLockExit			= true;
		enableSuperArmor		= true;
		enableRotationOverRide	= true;
	}

	/// <summary>
	/// 飛ばされている間の動き. 着地したら StartDown() を呼ぶ
	/// </summary>
	protected abstract void UpdateBlow();

	/// <summary>
	/// 倒れた状態に入る
	/// </summary>
	protected void StartDown()
	{
		m_state				= State.Down;
		m_timer				= 0f;
		speed				= Vector3.zero;
		animationAllBody	= PlayerAnimationControl.AnimationType.DownLoop;

		SoundManager.instance.Play3D( SoundID.SE_BATTLE_PLAYER_DOWN2, player.attachTransform.position );
	}

	public override void Update()
	{
		m_timer += player.deltaTime;

		switch( m_state )
		{
		case State.Blow:
			UpdateBlow();
			break;

		case State.Down:
			UpdateDown();
			break;

		case State.WakeUp:
			if( m_timer >= m_wakeUpTime )
			{
				// Invulnerability starts before SetEnd, so it is already active when the next
				// action takes over.
				player.StartNoHitTime( WAKE_UP_NO_HIT_TIME );
				SetEnd();
			}
			break;
		}
	}

	private void UpdateDown()
	{
		m_downTimer -= player.deltaTime;

		// スティックを入れ直すと早く起き上がる
		Vector2 moveVec = player.controlInfo.moveVec;
		// A new input counts when the stick leaves neutral or reverses direction, which means a
		// negative dot product. Holding one direction counts only once, while right followed by
		// left counts twice.
		if( moveVec != Vector2.zero && ( m_lastMoveVec == Vector2.zero || Vector2.Dot( moveVec, m_lastMoveVec ) < 0f ) )
		{
			// Each counted flick removes 0.5 s on top of the normal frame time. For example, with
			// a maxDownTime of 3 and two flicks, the player lies down for about 2 s.
			m_downTimer -= DOWN_RECOVER_TIME;
		}
		m_lastMoveVec = moveVec;

		if( m_downTimer <= 0f )
		{
			m_state				= State.WakeUp;
			m_timer				= 0f;
			animationAllBody	= PlayerAnimationControl.AnimationType.WakeUp;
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
