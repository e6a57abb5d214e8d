/*
 * Two kinds of constants: the *_NO and FRONT_SPRITE_LAYER values are layer indices for
 * GameObject.layer, and the others are bitmasks (1 << index) for layerMask arguments such as those
 * of Physics.Raycast. Masks combine with |, so HIT_MASK_MAP | HIT_MASK_WALL gives 16384 + 16777216
 * = 16793600.
 */
using UnityEngine;

public sealed class UnityLayer
{
	public const int DRAW_SPRITE_NO	 			= 13;	// DrawLayer
	public const int DRAW_NGUI_NO 				= 25;	// DrawLayer
	public const int LAYER_NO_SHOT_AND_PLAYER	= 14;	// used raycast.
	public const int LAYER_NO_PLAYER_HIT        = 15;	// used raycast.
	public const int LAYER_NO_ENEMY_HIT         = 16;	// used raycast.
	public const int LAYER_NO_ITEM				= 18;	// used raycast.

	/// <summary>
	/// Same index as LAYER_NO_SHOT_AND_PLAYER, and HIT_MASK_MAP below is the mask for that layer.
	/// </summary>
	public const int FRONT_SPRITE_LAYER			= 14;

	// used raycast.	
	public const int PLAYER_DANGER_ALERT		= 1 << 12;
	/// <summary>
	/// Built from the index constant, so the mask and the index stay in step.
	/// </summary>
	public const int DRAW_SPRITE				= 1 << DRAW_SPRITE_NO;
	public const int DRAW_NGUI					= 1 << DRAW_NGUI_NO;
	public const int HIT_MASK_MAP				= 1 << 14;	// 16384
	public const int HIT_MASK_TARGET_PLAYER     = 1 << 15;	// 32768
	public const int HIT_MASK_TARGET_ENEMY      = 1 << 16;	// 65536
	public const int HIT_MASK_PLAYER_CHARACTER_CONTROLLER	= 1 << 17; // 131072
	public const int HIT_MASK_ITEM				= 1 << 18;	// 262144
	public const int HIT_MASK_PLAYER_REVIVE     = 1 << 19;	// 524288
	public const int HIT_MASK_LOCK_ON			= 1 << 20;	// 1048576
	public const int HIT_MASK_BOSS_ATTACK		= 1 << 21;	// 2097152 ボスが誤って足踏みでキャラの頭を突いてしまう対策
	public const int HIT_MASK_NPC				= 1 << 22;	// 4194304 
	public const int HIT_MASK_WALL				= 1 << 24;	// 16777216 マップの壁専用 
}
