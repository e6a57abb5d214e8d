/*
 * Item use action. It holds the player still, plays ItemUse, and at half the clip's length
 * consumes the palette entry and runs its effect, but only for the local player. The action ends
 * at the full clip length. Start refuses while airborne and, for the local player, when the item
 * cannot be used.
 */
using UnityEngine;

/// <summary>
/// アイテム使用
/// モーションの途中でアイテムを消費して効果を出す。
/// 通信プレイヤーはモーションだけ（効果は使った本人の側で出て、ライフなどが通信で届く）
/// </summary>
public sealed class PlayerActionItemUse : PlayerAction
{
	/// <summary>
	/// For example, with a 2 s clip, the item is used at 1 s.
	/// </summary>
	private const float USE_TIMING_RATE = 0.5f;	//!< モーションのどこで使うか

	private PlayerItemPaletteSingle	m_single;
	private ItemParam				m_param;
	private float					m_motionTime;
	private float					m_timer;
	private bool					m_used;

	public PlayerActionItemUse( PlayerControl _player, PlayerItemPaletteSingle _single )
		: base( _player, Type.ITEM_USE )
	{
		m_single	= _single;
		m_param		= _single.param;

		animationAllBody	= PlayerAnimationControl.AnimationType.ItemUse;
		speedOverRide		= true;
		speed				= Vector3.zero;

		m_motionTime = _player.animationControl.GetMotionAllBodyTime( PlayerAnimationControl.AnimationType.ItemUse );
	}

	public override void Update()
	{
		m_timer += player.deltaTime;

		// m_used makes the item fire only once, even though the timer keeps passing the threshold.
		if( !m_used && m_timer >= m_motionTime * USE_TIMING_RATE )
		{
			m_used = true;

			if( player.isLocalPlayer )
			{
				m_single.Use();
				player.playerItem.Run( m_param, player.commNo );
			}
		}

		if( m_timer >= m_motionTime )
		{
			SetEnd();
		}
	}

	public override bool Start()
	{
		if( !player.isGround )
		{
			return false;
		}

		// Only the local player's palette is checked. Other players start whenever they are on the
		// ground.
		if( player.isLocalPlayer && !m_single.canUse )
		{
			return false;
		}

		return true;
	}

	public override void DownBreak()
	{
		SetEnd();
	}
}
