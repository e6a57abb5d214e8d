using UnityEngine;

/// <summary>
/// 竜巻に巻き上げられてダウンする
/// 回転しながら上がって落ち、その後は通常のダウンと同じく倒れて起き上がる
/// </summary>
public sealed class PlayerActionDownTornade : PlayerAction
{
	private enum State
	{
		Rise,
		Fall,
		Down,
		WakeUp,
	}

	private const float TORNADE_TIME			= 1f;		//!< 上がる時間（落ちる時間も同じ）
	private const float TORNADE_SPEED			= 300f;		//!< 上下の速さ
	private const float TORNADE_ROTATE_SPEED	= 720f;		//!< 回転の速さ（度/秒）
	private const float DOWN_RECOVER_TIME		= 0.5f;		//!< スティック入力1回で短くなるダウン時間
	private const float WAKE_UP_NO_HIT_TIME		= 1f;		//!< 起き上がり後の無敵時間

	private State	m_state;
	private float	m_timer;
	private Vector3	m_blowVector;
	private float	m_downTimer;
	private float	m_wakeUpTime;
	private Vector2	m_lastMoveVec;

	public PlayerActionDownTornade( PlayerControl _player, Vector3 _hitVector )
		: base( _player, Type.DOWN_TORNADE )
	{
		_hitVector.y = 0f;
		m_blowVector	= _hitVector.normalized * _player.blowDownSpeedDefault;
		m_downTimer		= _player.maxDownTime;

		animationAllBody		= PlayerAnimationControl.AnimationType.DownTornade;
		isDown					= true;
		speedOverRide			= true;
		speedOverRideY			= true;
		speed					= m_blowVector + Vector3.up * TORNADE_SPEED;
		needLockExit			= true;
		enableSuperArmor		= true;
		enableRotationOverRide	= true;
		overRideDirection		= _player.attachTransform.forward;

		m_wakeUpTime = _player.animationControl.GetMotionAllBodyTime( PlayerAnimationControl.AnimationType.WakeUp );
	}

	public override void Update()
	{
		m_timer += player.deltaTime;

		switch( m_state )
		{
		case State.Rise:
		case State.Fall:
			// 巻き上げられて回る
			overRideDirection = Quaternion.AngleAxis( TORNADE_ROTATE_SPEED * player.deltaTime, Vector3.up ) * overRideDirection;

			if( m_timer >= TORNADE_TIME )
			{
				m_timer = 0f;

				if( m_state == State.Rise )
				{
					m_state	= State.Fall;
					speed	= m_blowVector - Vector3.up * TORNADE_SPEED;
				}
				else
				{
					m_state					= State.Down;
					speed					= Vector3.zero;
					speedOverRideY			= false;
					enableRotationOverRide	= false;
					animationAllBody		= PlayerAnimationControl.AnimationType.DownLoop;

					SoundManager.instance.Play3D( SoundID.SE_BATTLE_PLAYER_DOWN2, player.attachTransform.position );
				}
			}
			break;

		case State.Down:
			UpdateDown();
			break;

		case State.WakeUp:
			if( m_timer >= m_wakeUpTime )
			{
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
		if( moveVec != Vector2.zero && moveVec != m_lastMoveVec )
		{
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
