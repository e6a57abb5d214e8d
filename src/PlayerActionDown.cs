/*
 * Knockback variant of PlayerActionDownBase. The constructor fixes a flat blow direction and
 * speed. UpdateBlow slows the slide each frame and moves to the lying state once the Down clip's
 * length has passed.
 */
using UnityEngine;

/// <summary>
/// 吹き飛ばされてダウンする
/// 被弾方向に飛ばされ、倒れている間はスティックを入れ直すたびに起き上がりが早くなる（最大 maxDownTime）
/// </summary>
public sealed class PlayerActionDown : PlayerActionDownBase
{
	private Vector3	m_blowDirection;
	private float	m_blowSpeed;
	private float	m_blowTime;

	public PlayerActionDown( PlayerControl _player, Vector3 _hitVector )
		: base( _player, Type.DOWN )
	{
		_hitVector.y = 0f;
		// A hit with no horizontal part, such as one from straight above, pushes the player
		// backward from the way they face.
		if( _hitVector == Vector3.zero )
		{
			_hitVector = -_player.direction;
			_hitVector.y = 0f;
		}
		m_blowDirection = _hitVector.normalized;
		m_blowSpeed		= _player.blowDownSpeedDefault;

		animationAllBody		= PlayerAnimationControl.AnimationType.Down;
		speed					= m_blowDirection * m_blowSpeed;

		// 飛ばされてくる方を向く
		overRideDirection		= -m_blowDirection;

		m_blowTime		= _player.animationControl.GetMotionAllBodyTime( PlayerAnimationControl.AnimationType.Down );
	}

	protected override void UpdateBlow()
	{
		// The slide slows linearly and never goes below 0. For example, at a speed of 10 with a
		// brake of 20 per second and a delta of 0.1, the next speed is 8.
		m_blowSpeed	= Mathf.Max( m_blowSpeed - player.downMoveBreakSpeed * player.deltaTime, 0f );
		speed		= m_blowDirection * m_blowSpeed;

		if( m_timer >= m_blowTime )
		{
			StartDown();
		}
	}
}
