using UnityEngine;

/// <summary>
/// 吹き飛ばされてダウンする
/// 被弾方向に飛ばされ、倒れている間はスティックを入れ直すたびに起き上がりが早くなる（最大 maxDownTime）
/// </summary>
public sealed class PlayerActionDown : PlayerAction
{
	private enum State
	{
		Blow,
		Down,
		WakeUp,
	}

	private const float DOWN_RECOVER_TIME	= 0.5f;	//!< スティック入力1回で短くなるダウン時間
	private const float WAKE_UP_NO_HIT_TIME	= 1f;	//!< 起き上がり後の無敵時間

	private State	m_state;
	private float	m_timer;
	private Vector3	m_blowDirection;
	private float	m_blowSpeed;
	private float	m_blowTime;
	private float	m_downTimer;
	private float	m_wakeUpTime;
	private Vector2	m_lastMoveVec;

	public PlayerActionDown( PlayerControl _player, Vector3 _hitVector )
		: base( _player, Type.DOWN )
	{
		_hitVector.y = 0f;
		if( _hitVector == Vector3.zero )
		{
			_hitVector = -_player.direction;
			_hitVector.y = 0f;
		}
		m_blowDirection = _hitVector.normalized;
		m_blowSpeed		= _player.blowDownSpeedDefault;
		m_downTimer		= _player.maxDownTime;

		animationAllBody		= PlayerAnimationControl.AnimationType.Down;
		isDown					= true;
		speedOverRide			= true;
		speed					= m_blowDirection * m_blowSpeed;
		needLockExit			= true;
		enableSuperArmor		= true;

		// 飛ばされてくる方を向く
		enableRotationOverRide	= true;
		overRideDirection		= -m_blowDirection;

		m_blowTime		= _player.animationControl.GetMotionAllBodyTime( PlayerAnimationControl.AnimationType.Down );
		m_wakeUpTime	= _player.animationControl.GetMotionAllBodyTime( PlayerAnimationControl.AnimationType.WakeUp );
	}

	public override void Update()
	{
		m_timer += player.deltaTime;

		switch( m_state )
		{
		case State.Blow:
			m_blowSpeed	= Mathf.Max( m_blowSpeed - player.downMoveBreakSpeed * player.deltaTime, 0f );
			speed		= m_blowDirection * m_blowSpeed;

			if( m_timer >= m_blowTime )
			{
				m_state				= State.Down;
				m_timer				= 0f;
				speed				= Vector3.zero;
				animationAllBody	= PlayerAnimationControl.AnimationType.DownLoop;

				SoundManager.instance.Play3D( SoundID.SE_BATTLE_PLAYER_DOWN2, player.attachTransform.position );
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
