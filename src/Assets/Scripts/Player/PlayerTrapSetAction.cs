/*
 * Drives a three-stage trap-placing action. The constructor rescales the start, loop and end
 * motions so that together they last the player's trapSetTime. Update steps from Start to Loop to
 * End by timer, places the trap when the Loop stage finishes, and ends the action when End
 * finishes. Only the local player instantiates the trap and sends it over GameComm. Start refuses
 * the action unless the player is grounded, and DownBreak ends it at once.
 */
using UnityEngine;

/// <summary>
/// トラップ設置
/// </summary>
public sealed class PlayerTrapSet : PlayerAction
{
	/// <summary>
	/// ステート
	/// </summary>
	private enum State
	{
		Start,
		Loop,
		End,
	}

	/// <summary>
	/// Seconds spent in the current stage; reset to 0 at each stage change.
	/// </summary>
	private float					m_timer;
	private bool					m_trapEnd;
	private PlayerWeapon			m_playerWeapon;
	private PlayerControl			m_player;

	private float					m_totalTime;
	private float					m_loopMotionTime;
	private float					m_startMotionTime;
	private float					m_endMotionTime;
	private State					m_state;

	public PlayerTrapSet( PlayerControl _player, PlayerWeapon _owner, WeaponParam _param, WeaponData.ActionType _actionType )
		: base( _player , Type.TRAP_SET )
	{
		m_player = _player;

		m_playerWeapon = _owner;

		animationAllBody = PlayerAnimationControl.AnimationType.TrapSetStart;

		m_actionType = _actionType;

		speedOverRide = true;

		speed = Vector3.zero;

		m_totalTime = _player.trapSetTime;

		// モーションの長さを取得
		float	startTime	= _player.animationControl.GetMotionAllBodyTime( PlayerAnimationControl.AnimationType.TrapSetStart );
		float	loopTime	= _player.animationControl.GetMotionAllBodyTime( PlayerAnimationControl.AnimationType.TrapSetLoop );
		float	endTime		= _player.animationControl.GetMotionAllBodyTime( PlayerAnimationControl.AnimationType.TrapSetEnd );

		float	motionTotalTime	= startTime + loopTime + endTime;

		// 残り時間をトルため、モーションの再生スピードを変更
		float	motionSpeed		= motionTotalTime / m_totalTime;

		DebugUtil.LogIxravio( "TrapSetTime = " + m_totalTime + " motionSpeed = " + motionSpeed );

		// If every motion length is 0 the speed is 0, the stage times stay 0, and each stage
		// advances on its first Update.
		if( motionSpeed != 0.0f )
		{
			m_startMotionTime	= startTime / motionSpeed;
			m_loopMotionTime	= loopTime / motionSpeed;
			m_endMotionTime		= endTime / motionSpeed;
		}

		// モーションを実際に変更
		_player.animationControl.SetAnimationAllBodySpeed( PlayerAnimationControl.AnimationType.TrapSetStart, motionSpeed );
		_player.animationControl.SetAnimationAllBodySpeed( PlayerAnimationControl.AnimationType.TrapSetLoop, motionSpeed );
		_player.animationControl.SetAnimationAllBodySpeed( PlayerAnimationControl.AnimationType.TrapSetEnd, motionSpeed );
	}

	public override void Update()
	{
		// m_state starts at Start, the enum's default value, so the first stage needs no explicit
		// set.
		m_timer += player.deltaTime;

		switch( m_state )
		{
			case State.Start:
				if( m_timer >= m_startMotionTime )
				{
					m_timer = 0.0f;
					m_state = State.Loop;
					animationAllBody = PlayerAnimationControl.AnimationType.TrapSetLoop;
				}
				break;

			case State.Loop:
				if( m_timer >= m_loopMotionTime )
				{
					m_timer = 0.0f;
					m_state = State.End;
					animationAllBody = PlayerAnimationControl.AnimationType.TrapSetEnd;

					// トラップを設置
					Vector3	trapSetPos = player.attachTransform.position;

					// Only the local player creates and sends the trap; every player still calls
					// OnTrapSetSuccess below.
					if( m_player.isLocalPlayer )
					{
						// The trap is built from the weapon's ACT1 parameters, whatever
						// m_actionType is.
						CreateTrap( m_player, trapSetPos, m_playerWeapon, m_playerWeapon.GetWeaponParam( WeaponData.ActionType.ACT1 ), m_player.trapIdentity );

						if( GameComm.instance != null )
						{
							int	weaponIndex	= m_player.weaponManager.activeWeaponIndex;
							GameComm.instance.TrapSetSend( trapSetPos, m_player.trapIdentity, (short)weaponIndex );
						}
					}

					m_playerWeapon.OnTrapSetSuccess( m_actionType );
				}
				break;

			case State.End:
				if( m_timer >= m_endMotionTime )
				{
					SetEnd();
				}
				break;
		}
	}

	WeaponData.ActionType	m_actionType;

	/// <summary>
	/// トラップアクションを作成(外部から利用)
	/// </summary>
	public static Trap CreateTrap( PlayerControl _owner, Vector3 _position, PlayerWeapon _weapon, WeaponParam _weaponParam, int _identity )
	{
		GameObject	newObject	= (GameObject)GameObject.Instantiate( _weaponParam.bulletPrefab, _position, Quaternion.identity );
		Trap		trap			= newObject.GetComponent<Trap>();

		// Without a Trap component the method returns before Init and before OnTrapCreate.
		if( trap == null )
		{
			return null;
		}

		switch( _weaponParam.damageType )
		{
		case WeaponParam.DamageType.TRAP_BOMB:	trap.Init( _owner, _weapon, _weaponParam, Trap.EffectType.Bomb );	break;
		case WeaponParam.DamageType.TRAP_BIND:	trap.Init( _owner, _weapon, _weaponParam, Trap.EffectType.Bind );	break;
		// Damage types other than the two trap kinds are initialised as Bind.
		default:								trap.Init( _owner, _weapon, _weaponParam, Trap.EffectType.Bind );	break;
		}


		// 武器リロード
		_owner.OnTrapCreate();
		return trap;
	}

	public override bool Start()
	{
		// 地上にいないと使用不可
		if( player.isGround == false )
		{ return false; }

		return true;
	}

	public override void DownBreak()
	{
		// Ending here before the Loop stage finishes means no trap is placed.
		SetEnd();
	}
}
