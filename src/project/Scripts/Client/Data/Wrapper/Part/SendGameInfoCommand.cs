/*
 * Command codes 0 to 3 with SGICMD_MAX as upper bound, sharing the enum with two negative
 * player-HP markers.
 */
using System;

/// <summary>送信ゲーム情報コマンド種別.</summary>
[Serializable]
internal enum SendGameInfoCommand {
	SGICMD_INVALID				= 0,			/* 無効定義.*/
	SGICMD_BOSS_CLIENT_INFO		= 1,			/* クライアント情報（実際イベント.*/
	SGICMD_PLAYER_ATTACK_RESEND	= 2,			/* プレイヤー攻撃(再送）：包装：Player.*/
	SGICMD_OTHER_INFO			= 3,			/* デバッグ情報.*/
	SGICMD_MAX					= 4,
	PLAYER_HP_INVALID			= -2,
	PLAYER_HP_DEAD				= -1,

}
