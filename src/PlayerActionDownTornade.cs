/*
 * Tornado variant of a down. The player rises for TORNADE_TIME at TORNADE_SPEED while spinning,
 * then falls for the same time, drifting sideways throughout. After the fall it releases the
 * Y-speed and rotation overrides and enters the base class's Down state.
 */
using UnityEngine;

/// <summary>
/// 竜巻に巻き上げられてダウンする
/// 回転しながら上がって落ち、その後は通常のダウンと同じく倒れて起き上がる
/// </summary>
public sealed class PlayerActionDownTornade : PlayerActionDownBase
{
	private const float TORNADE_TIME			= 1f;		//!< 上がる時間（落ちる時間も同じ）
	private const float TORNADE_SPEED			= 300f;		//!< 上下の速さ
	private const float TORNADE_ROTATE_SPEED	= 720f;		//!< 回転の速さ（度/秒）

	private bool	m_isFall;
	private Vector3	m_blowVector;

	public PlayerActionDownTornade( PlayerControl _player, Vector3 _hitVector )
		: base( _player, Type.DOWN_TORNADE )
	{
		_hitVector.y = 0f;
		m_blowVector	= _hitVector.normalized * _player.blowDownSpeedDefault;

		animationAllBody		= PlayerAnimationControl.AnimationType.DownTornade;
		speedOverRideY			= true;
		speed					= m_blowVector + Vector3.up * TORNADE_SPEED;
		overRideDirection		= _player.attachTransform.forward;
	}

	protected override void UpdateBlow()
	{
		// 巻き上げられて回る
		overRideDirection = Quaternion.AngleAxis( TORNADE_ROTATE_SPEED * player.deltaTime, Vector3.up ) * overRideDirection;

		if( m_timer >= TORNADE_TIME )
		{
			// The shared timer restarts so that the fall is timed on its own. StartDown resets it
			// again.
			m_timer = 0f;

			if( !m_isFall )
			{
				m_isFall	= true;
				speed		= m_blowVector - Vector3.up * TORNADE_SPEED;
			}
			else
			{
				// Both overrides are released before StartDown so that normal vertical speed and
				// rotation apply while lying down.
				speedOverRideY			= false;
				enableRotationOverRide	= false;
				StartDown();
			}
		}
	}
}
