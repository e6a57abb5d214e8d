/*
 * Holds the game's sound tables, one static array of SoundSEInfo per sound group, and maps sound
 * IDs onto those groups. Each entry pairs a string key with a SoundID and a flag. Several keys
 * appear more than once with different IDs, so a key alone does not identify an entry.
 * GetSoundGroupID finds a SoundID's group from fixed integer ranges, and Get returns that group's
 * table. A caller holding only a SoundID can chain the two to reach the array meant to contain it.
 * An ID outside every range yields SoundGroupID.MAX, which Get answers with null.
 */
using UnityEngine;


/// <summary>
/// サウンド.
/// </summary>
public class SoundDefine
{
	// BGM.
	static private readonly SoundSEInfo[]	bgm = {
		// 汎用.
		new SoundSEInfo( "bgm_title", 						SoundID.BGM_MENU_TITLE, false ),			// タイトル.

		// MENU.
		new SoundSEInfo( "bgm_lobby", 						SoundID.BGM_MENU_LOBBY, true ),				// ロビー.
		new SoundSEInfo( "bgm_result_success", 				SoundID.BGM_MENU_RESULT_SUCCESS, true ),	// リザルト成功.

		// バトル.
		new SoundSEInfo( "bgm_battle_amazon", 				SoundID.BGM_BATTLE_AMAZON, true ),			// 00000 アマゾン.
		new SoundSEInfo( "bgm_battle_valley", 				SoundID.BGM_BATTLE_VALLEY, true ),			// 00001 コザパス渓谷.
		new SoundSEInfo( "bgm_battle_amazon2", 				SoundID.BGM_BATTLE_AMAZON2, true ),			// 00100 アマゾンBOSS.
		new SoundSEInfo( "bgm_battle_valley2", 				SoundID.BGM_BATTLE_VALLEY2, true ),			// 00101 コザパス渓谷BOSS.
		new SoundSEInfo( "bgm_battle_desert", 				SoundID.BGM_BATTLE_DESERT, true ),			// 00110 サハラ砂漠.
		new SoundSEInfo( "bgm_battle_mountain", 			SoundID.BGM_BATTLE_MOUNTAIN, true ),		// 00400 ヴォークリク山脈.

		// エディター.
		new SoundSEInfo( "bgm_player_room", 				SoundID.BGM_MY_ROOM, true ),				// 自室.
		new SoundSEInfo( "bgm_shop", 						SoundID.BGM_SHOP, true ),					// ショップ.
	};

	// SE.
	static private readonly SoundSEInfo[] system = {
		// システム.
		new SoundSEInfo( "sys_decide", 						SoundID.SE_SYSTEM_DECIDE, false ),					// 決定
		new SoundSEInfo( "sys_decide", 						SoundID.SE_SYSTEM_DECIDE2, false ),					// 決定
		new SoundSEInfo( "sys_decide", 						SoundID.SE_SYSTEM_DECIDE3, false ),					// 決定
		new SoundSEInfo( "sys_cancel", 						SoundID.SE_SYSTEM_CANCEL, false ),					// キャンセル
		new SoundSEInfo( "sys_cancel", 						SoundID.SE_SYSTEM_CANCEL2, false ),					// キャンセル
		new SoundSEInfo( "sys_cancel", 						SoundID.SE_SYSTEM_CANCEL3, false ),					// キャンセル
		new SoundSEInfo( "sys_attention", 					SoundID.SE_SYSTEM_ATTENTION, false ),				// アテンション
	};
	// システム(バンドル).
	static private readonly SoundSEInfo[] systemBundle = {
		new SoundSEInfo( "system/SE_SYS_FRIEND", 				SoundID.SE_SYSTEM_FRIEND, true ),					// 仲間
		new SoundSEInfo( "system/SE_SYS_PARAMETER_UP", 			SoundID.SE_SYSTEM_PARAMETER_UP, true ),				// 能力値上昇
		new SoundSEInfo( "system/SE_SYS_REINFORCE_SUCCESS_", 	SoundID.SE_SYSTEM_REINFORCE_SUCCESS, true ),		// 強化/改造成功
		new SoundSEInfo( "system/SE_SYS_REINFORCE_MISS", 		SoundID.SE_SYSTEM_REINFORCE_MISS, true ),			// 強化/改造失敗
		new SoundSEInfo( "system/SE_SYS_MISSION_SUCCESS", 		SoundID.SE_SYSTEM_MISSION_SUCCESS, true ),			// クエスト達成
		new SoundSEInfo( "system/SE_SYS_MISSION_MISS", 			SoundID.SE_SYSTEM_MISSION_MISS, true ),				// クエスト未達成
		new SoundSEInfo( "system/SE_SYS_ITEM_DROP", 			SoundID.SE_SYSTEM_ITEM_DROP, true ),				// アイテムドロップ
	};
		// バトル(バンドル).
	static private readonly SoundSEInfo[] battle = {
		// バトル.
		new SoundSEInfo( "btl_pre_lock", 						SoundID.SE_BATTLE_PRE_LOCK, true ),					// 00019 プレロック
		new SoundSEInfo( "btl_lock", 							SoundID.SE_BATTLE_LOCK, true ),						// 00020 ロック
		new SoundSEInfo( "btl_weapon_select", 					SoundID.SE_BATTLE_WEAPON_SELECT, true ),			// 00021 武器選択
		new SoundSEInfo( "btl_attack_warning", 					SoundID.SE_BATTLE_ATTACK_WARNING, true ),			// 00022 攻撃警告
		new SoundSEInfo( "btl_item_element_get", 				SoundID.SE_BATTLE_ITEM_ELEMENT_GET, true ),			// 00024 属性弾取得
		new SoundSEInfo( "btl_player_over_boost_start", 		SoundID.SE_BATTLE_OVER_BOOST_START, true ),			// 00033 キャラクターオーバーブースト始動
		new SoundSEInfo( "btl_player_step", 					SoundID.SE_BATTLE_PLAYER_STEP, true ),				// 足音
		new SoundSEInfo( "btl_machinegun_l", 					SoundID.SE_BATTLE_MACHINEGUN_L, true ),				// 00221 機構銃発射音
		new SoundSEInfo( "btl_machinegun_w", 					SoundID.SE_BATTLE_MACHINEGUN_W, true ),				// 00222 機構銃撃音
		new SoundSEInfo( "btl_rifle_l", 						SoundID.SE_BATTLE_RIFLE_L, true ),					// 00223 光学銃発射音
		new SoundSEInfo( "btl_rifle_w", 						SoundID.SE_BATTLE_RIFLE_W, true ),					// 00224 光学銃撃音
		new SoundSEInfo( "btl_launcher_l", 						SoundID.SE_BATTLE_LAUNCHER_L, true ),				// 00225 グレネードランチャー発射音
		new SoundSEInfo( "btl_launcher_w", 						SoundID.SE_BATTLE_LAUNCHER_W, true ),				// 00226 グレネードランチャー撃音
		new SoundSEInfo( "btl_missile_l", 						SoundID.SE_BATTLE_MISSILE_L, true ),				// 00227 ミサイル発射音
		new SoundSEInfo( "btl_missile_w", 						SoundID.SE_BATTLE_MISSILE_W, true ),				// 00228 ミサイル撃音
		new SoundSEInfo( "btl_hit_bullet1_n", 					SoundID.SE_BATTLE_HIT_BULLET1_N, true ),			// 00229 敵武器ヒット（銃撃無効の時の銃撃）
		new SoundSEInfo( "btl_hit_bullet1_c", 					SoundID.SE_BATTLE_HIT_BULLET1_C, true ),			// 00230 敵武器ヒット（銃撃カット）
		new SoundSEInfo( "btl_hit_attack1_n", 					SoundID.SE_BATTLE_HIT_ATTACK1_N, true ),			// 00232 敵武器ヒット（近接叩き無効の時の叩き）
		new SoundSEInfo( "btl_hit_bullet2_n", 					SoundID.SE_BATTLE_HIT_BULLET2_N, true ),			// 00236 敵武器ヒット（銃撃大ダメージ）
		new SoundSEInfo( "btl_player_down1", 					SoundID.SE_BATTLE_PLAYER_DOWN1, true ),				// 00239 撃墜シーケンス開始（行動不能シーケンス開始）
		new SoundSEInfo( "btl_player_down2", 					SoundID.SE_BATTLE_PLAYER_DOWN2, true ),				// 00242 撃墜シーケンス終了（行動不能シーケンス終了）
		new SoundSEInfo( "btl_trap_set", 						SoundID.SE_BATTLE_TRAP_SET, true ),					// 00256 地雷設置
		new SoundSEInfo( "btl_trap_go", 						SoundID.SE_BATTLE_TRAP_GO, true ),					// 00257 地雷起動
		new SoundSEInfo( "btl_weapon_hit_bullet2_ca2", 			SoundID.SE_BATTLE_HIT_BULLET2_C, true ),			// 00261 武器ヒット・銃撃Ｃ２
		new SoundSEInfo( "btl_weapon_hit_attack2_n2", 			SoundID.SE_BATTLE_HIT_ATTACK2_N, true ),			// 00262 武器ヒット・近接Ｎ２
	};
	// ボス（共通）.
	static private readonly SoundSEInfo[] boss000 = {
		// ボス（共通）.
		new SoundSEInfo( "bscmn/bscmn_swish", 					SoundID.SE_BS000_SWISH1, true ),					// 00091 ブレードスラッシュ１
		new SoundSEInfo( "bscmn/bscmn_swish", 					SoundID.SE_BS000_SWISH2, true ),					// 00092 ブレードスラッシュ２
		new SoundSEInfo( "bscmn/bscmn_down_l", 					SoundID.SE_BS000_DOWN_L, true ),					// 00093 体力枯渇（小）
		new SoundSEInfo( "bscmn/bscmn_down_w", 					SoundID.SE_BS000_DOWN_W, true ),					// 00094 体力枯渇（大）
		new SoundSEInfo( "bscmn/bscmn_finish", 					SoundID.SE_BS000_FINISH1, true ),					// 00095 フィニッシュスマッシュ１
		new SoundSEInfo( "bscmn/bscmn_finish", 					SoundID.SE_BS000_FINISH2, true ),					// 00096 フィニッシュスマッシュ２
		new SoundSEInfo( "bscmn/bscmn_finish", 					SoundID.SE_BS000_FINISH3, true ),					// 00097 フィニッシュスマッシュ３
		new SoundSEInfo( "bscmn/bscmn_finish", 					SoundID.SE_BS000_FINISH4, true ),					// 00098 フィニッシュスマッシュ４
		new SoundSEInfo( "bscmn/bscmn_finish", 					SoundID.SE_BS000_FINISH5, true ),					// 00099 フィニッシュスマッシュ５
		new SoundSEInfo( "btl_machinegun_l", 					SoundID.SE_BS000_MACHINEGUN_L, true ),				// 00101 機構銃発射音
		new SoundSEInfo( "btl_machinegun_w", 					SoundID.SE_BS000_MACHINEGUN_W, true ),				// 00102 機構銃撃音
		new SoundSEInfo( "btl_launcher_l", 						SoundID.SE_BS000_LAUNCHER_L, true ),				// 00103 ランチャー発射音
		new SoundSEInfo( "btl_launcher_w", 						SoundID.SE_BS000_LAUNCHER_W, true ),				// 00104 ランチャー撃音
		new SoundSEInfo( "btl_missile_l", 						SoundID.SE_BS000_MISSILE_L, true ),					// 00105 ミサイル発射音
		new SoundSEInfo( "btl_missile_w", 						SoundID.SE_BS000_MISSILE_W, true ),					// 00106 ミサイル撃音
		new SoundSEInfo( "btl_rifle_l", 						SoundID.SE_BATTLE_RIFLE_L, true ),					// 00107 光学銃発射音
		new SoundSEInfo( "btl_rifle_w", 						SoundID.SE_BATTLE_RIFLE_W, true ),					// 00108 光学銃撃音
		new SoundSEInfo( "bs002/bs002_blaster", 				SoundID.SE_BS000_BLASTER, true ),					// 00109 ブラスターガン
		new SoundSEInfo( "bs002/bs002_poison", 					SoundID.SE_BS000_POISON, true ),					// 00110 毒霧
		new SoundSEInfo( "bs003/bs003_e_shot", 					SoundID.SE_BS000_E_SHOT, true ),					// 00111 集束レーザー発射
		new SoundSEInfo( "btl_hit_bullet1_n", 					SoundID.SE_BS000_HIT_BULLET1_C, true ),				// 00112 ヒット銃撃（軽）
		new SoundSEInfo( "btl_hit_bullet1_c", 					SoundID.SE_BS000_HIT_BULLET1_N, true ),				// 00113 ヒット銃撃（カットする銃撃）
		new SoundSEInfo( "bscmn/bscmn_hit_expL", 				SoundID.SE_BS000_HIT_EXPLOSION_L, true ),			// 00114 ヒット爆発・小
		new SoundSEInfo( "bscmn/bscmn_hit_expW", 				SoundID.SE_BS000_HIT_EXPLOSION_W, true ),			// 00115 ヒット爆発・大
		new SoundSEInfo( "btl_hit_bullet2_n", 					SoundID.SE_BS000_HIT_BULLET2_N, true ),				// 00118 ヒット銃撃（在庫なし時の銃撃）
	};

	// ボス1.
	static private readonly SoundSEInfo[] boss001 = {
		new SoundSEInfo( "bs001/bs001_roar1_a", 				SoundID.SE_BS001_ROAR1_A, true ),					// 00119 叫び１ａ
		new SoundSEInfo( "bs001/bs001_roar1_b", 				SoundID.SE_BS001_ROAR1_B, true ),					// 00120 叫び１ｂ
		new SoundSEInfo( "bs001/bs001_roar2", 					SoundID.SE_BS001_ROAR2, true ),						// 00121 叫び２
		new SoundSEInfo( "bs001/bs001_press", 					SoundID.SE_BS001_PRESS, true ),						// 00124 プレス
		new SoundSEInfo( "bs001/bs001_shipian_hit", 			SoundID.SE_BS001_SHIPIAN_HIT, true ),				// 00125 コザパス銃撃上下
		new SoundSEInfo( "bs001/bs001_rp_shot", 				SoundID.SE_BS001_RP_SHOT, true ),					// 00126 挿攻擊:回転鑽頭射撃
		new SoundSEInfo( "bs001/bs001_rp_recovery", 			SoundID.SE_BS001_RP_RECOVERY, true ),				// 00127 挿攻擊／回転電鑽再回復
		new SoundSEInfo( "bs001/bs001_lift_up_down", 			SoundID.SE_BS001_LIFT_UP_DOWN_1, true ),			// 00128 挿攻擊／一個砂輪上昇／下降
		new SoundSEInfo( "bs001/bs001_lift_up_down", 			SoundID.SE_BS001_LIFT_UP_DOWN_2, true ),			// 00129 挿攻撃／二個砂輪上昇／下降
		new SoundSEInfo( "bs001/bs001_lift_up_down", 			SoundID.SE_BS001_LIFT_UP_DOWN_3, true ),			// 00130 挿攻撃／3つ砂輪上昇／下降
		new SoundSEInfo( "bs001/bs001_lift_up_down", 			SoundID.SE_BS001_LIFT_UP_DOWN_4, true ),			// 00131 挿攻撃／. 4 砥石車を上昇/下降
		new SoundSEInfo( "bs001/bs001_lift_up_down", 			SoundID.SE_BS001_LIFT_UP_DOWN_5, true ),			// 00132 挿攻撃／. 5砥石輪上昇/下降
		new SoundSEInfo( "bs001/bs001_lift_up_down", 			SoundID.SE_BS001_LIFT_UP_DOWN_6, true ),			// 00133 挿攻撃／. 6砥石輪上昇/下降
		new SoundSEInfo( "bs001/bs001_lift_up_down", 			SoundID.SE_BS001_LIFT_UP_DOWN_7, true ),			// 00134 挿攻撃／. 七砥石輪上昇/下降
		new SoundSEInfo( "bs001/bs001_lift_up_down", 			SoundID.SE_BS001_LIFT_UP_DOWN_8, true ),			// 00135 挿攻撃／. 8砥石輪上昇/下降
	};
	// ボス2.
	static private readonly SoundSEInfo[] boss002 = {
		new SoundSEInfo( "bs002/bs002_tunnel", 					SoundID.SE_BS002_TUNNEL, true ),					// 00137 土のトンネル
		new SoundSEInfo( "bs002/bs002_tunnel_s", 				SoundID.SE_BS002_TUNNEL_S, true ),					// 00138 土トンネル速い
		new SoundSEInfo( "bs002/bs002_dash", 					SoundID.SE_BS002_DASH, true ),						// 00139 ダッシュ
		new SoundSEInfo( "bs002/bs002_rising", 					SoundID.SE_BS002_RISING, true ),					// 00140 ライジング
		new SoundSEInfo( "bs002/bs002_rising_s", 				SoundID.SE_BS002_RISING_S, true ),					// 00141 ライジングタック
		new SoundSEInfo( "bs002/bs002_bark", 					SoundID.SE_BS002_BARK, true ),						// 00142 吠え
		new SoundSEInfo( "bs002/bs002_bark_s", 					SoundID.SE_BS002_BARK_S, true ),					// 00143 タック吼える
	};
	// ボス3.
	static private readonly SoundSEInfo[] boss003 = {
		new SoundSEInfo( "bs003/bs003_bark", 					SoundID.SE_BS003_BARK, true ),						// 00148 スキルコマンド（吠え）
		new SoundSEInfo( "bs003/bs003_e_shot", 					SoundID.SE_BS003_E_SHOT, true ),					// 00149 集束レーザー発射
		new SoundSEInfo( "bs003/bs003_e_exp_a", 				SoundID.SE_BS003_E_EXPLOSION_A, true ),				// 00150 爆発Ａ
		new SoundSEInfo( "bs003/bs003_e_exp_b", 				SoundID.SE_BS003_E_EXPLOSION_B, true ),				// 00151 爆発Ｂ
		new SoundSEInfo( "bs003/bs003_lightning", 				SoundID.SE_BS003_LIGHTNING, true ),					// 00152 稲妻
		new SoundSEInfo( "bs003/bs003_bush", 					SoundID.SE_BS003_BUSH, true ),						// 00153 草ガサ
	};
	// ボス5.
	static private readonly SoundSEInfo[] boss005 = {
		new SoundSEInfo( "bs005/bs005_roar", 					SoundID.SE_BS005_ROAR, true ),						// 00160 激しい咆哮
		new SoundSEInfo( "bs005/bs005_scream", 					SoundID.SE_BS005_SCREAM, true ),					// 00161 哮
		new SoundSEInfo( "bs005/bs005_footsteps", 				SoundID.SE_BS005_FOOTSTEPS_1, true ),				// 00162 足音１
		new SoundSEInfo( "bs005/bs005_footsteps", 				SoundID.SE_BS005_FOOTSTEPS_2, true ),				// 00163 足音２
		new SoundSEInfo( "bs005/bs005_radiation", 				SoundID.SE_BS005_RADIATION, true ),					// 00164 放射能
		new SoundSEInfo( "bs005/bs005_laser_chg", 				SoundID.SE_BS005_LASER_CHARGE, true ),				// 00165 レーザー充電
		new SoundSEInfo( "bs005/bs005_laser", 					SoundID.SE_BS005_LASER, true ),						// 00166 レーザー
		new SoundSEInfo( "bs005/bs005_discharge", 				SoundID.SE_BS005_DISCHARGE_1, true ),				// 00167 銃撃1
		new SoundSEInfo( "bs005/bs005_discharge", 				SoundID.SE_BS005_DISCHARGE_2, true ),				// 00168 銃撃2
		new SoundSEInfo( "bs005/bs005_discharge", 				SoundID.SE_BS005_DISCHARGE_3, true ),				// 00169 銃撃3
		new SoundSEInfo( "bs005/bs005_discharge", 				SoundID.SE_BS005_DISCHARGE_4, true ),				// 00170 銃撃4
		new SoundSEInfo( "bs005/bs005_mtr_shot", 				SoundID.SE_BS005_MORTAR_SHOT, true ),				// 00171 迫撃砲
	};
	// ボス7.
	static private readonly SoundSEInfo[] boss007 = {
		new SoundSEInfo( "bs007/bs007_flap", 					SoundID.SE_BS007_FLAP, true ),						// 00173 羽ばたき
		new SoundSEInfo( "bs007/bs007_roar", 					SoundID.SE_BS007_ROAR, true ),						// 00174 咆哮
		new SoundSEInfo( "bs007/bs007_glide", 					SoundID.SE_BS007_GLIDE, true ),						// 00175 滑空
		new SoundSEInfo( "bs007/bs007_tornado_st", 				SoundID.SE_BS007_TORNADO_ST, true ),				// 00176 竜巻_1F
		new SoundSEInfo( "bs007/bs007_tornado_lp", 				SoundID.SE_BS007_TORNADO_LP, true ),				// 00177 竜巻_ランダム
		new SoundSEInfo( "bs007/bs007_tornado_ed", 				SoundID.SE_BS007_TORNADO_ED, true ),				// 00178 竜巻_終了
		new SoundSEInfo( "bs007/bs007_blast", 					SoundID.SE_BS007_BLAST, true ),						// 00179 突風_戦闘開始
		new SoundSEInfo( "bs007/bs007_cirlulator", 				SoundID.SE_BS007_CIRLULATOR, true ),				// 00180 迴流
		new SoundSEInfo( "bs007/bs007_flame_st", 				SoundID.SE_BS007_FLAME_ST, true ),					// 00181 火焔球_開始
		new SoundSEInfo( "bs007/bs007_flame_lp", 				SoundID.SE_BS007_FLAME_LP, true ),					// 00182 火焔球_ループ
		new SoundSEInfo( "bs007/bs007_storm", 					SoundID.SE_BS007_STORM, true ),						// 00183 雷嵐
		new SoundSEInfo( "bs007/bs007_rock_fall", 				SoundID.SE_BS007_ROCK_FALL, true ),					// 00184 岩石_落下
	};

	// ボス8.
	static private readonly SoundSEInfo[] boss008 = {
		new SoundSEInfo( "bs008/bs008_wing2", 					SoundID.SE_BS008_WING2, true ),						// 00187 羽オタク
		new SoundSEInfo( "bs008/bs008_aculeus", 				SoundID.SE_BS008_ACULEUS, true ),					// 00188 針
		new SoundSEInfo( "bs008/bs008_generator_put", 			SoundID.SE_BS008_GENERATOR_SET, true ),				// 00189 発電機設置
		new SoundSEInfo( "bs008/bs008_generator_get", 			SoundID.SE_BS008_GENERATOR_GET, true ),				// 00190 発電機解除
		new SoundSEInfo( "bs008/bs008_flashbomb", 				SoundID.SE_BS008_FLASH_BOMB_EXP, true ),			// 00191 閃光爆発
		new SoundSEInfo( "bs008/bs008_flashbomb_nohit", 		SoundID.SE_BS008_FLASH_BOMB_NOHIT, true ),			// 00192 閃光爆発空振り
	};





	/// <summary>
	/// グループでのサウンド情報取得.
	/// </summary>
	public static SoundSEInfo[] Get( SoundGroupID _group )
	{
		// Each listed group returns its own static array directly. The caller gets the same array
		// instance on every call, not a copy. readonly only stops the field from being reassigned,
		// so if a caller overwrites an element, every later caller of Get sees that change.
		switch( _group ){
		// BGM is the first case here, although GetSoundGroupID gives BGM the highest ID range,
		// 198–210. The order of cases has no effect on which array is returned.
		case SoundGroupID.BGM:
			return bgm;
		case SoundGroupID.SYSTEM:
			return system;
		case SoundGroupID.SYSTEM_BUNDLE:
			return systemBundle;
		case SoundGroupID.BATTLE:
			return battle;
		case SoundGroupID.BOSS000:
			return boss000;
		case SoundGroupID.BOSS001:
			return boss001;
		case SoundGroupID.BOSS002:
			return boss002;
		case SoundGroupID.BOSS003:
			return boss003;
		case SoundGroupID.BOSS005:
			return boss005;
		case SoundGroupID.BOSS007:
			return boss007;
		case SoundGroupID.BOSS008:
			return boss008;
		// Any group without a case lands here, including SoundGroupID.MAX, which GetSoundGroupID
		// returns for an unmapped ID. Callers must test for null before they index or iterate the
		// result.
		default:
			return null;
		}
	}

	/// <summary>
	/// レンジ内チェック.
	/// </summary>
	static private bool CheckArea(int _value, int _min, int _max)
	{
		// Both bounds are inclusive. With _min 1 and _max 9, the values 1 and 9 pass, while 0 and
		// 10 fail at the first and second test.
		if( _value < _min ) return false;
		if( _value > _max ) return false;
		// Reached only when both tests pass. If _min were greater than _max, no value could
		// satisfy both tests, so the call would always return false. The method has no side
		// effects and never clamps the value.
		return true;
	}

	/// <summary>
	/// The group comes from the enum's integer value alone; the arrays are never searched. Giving a
	/// SoundID a new number therefore moves it into whichever group owns that number below,
	/// whichever table its entry is declared in.
	/// </summary>
	public static SoundGroupID GetSoundGroupID(SoundID _soundID)
	{
		// The cast exposes the raw enum value, and every int is accepted. Values under 1 or over
		// 210 fail all eleven tests and reach the final return.
		int ID = (int)_soundID;
		// The ranges run 1–9, 10–18, 19–91, 92–118, 119–136, 137–147, 148–158, 159–172, 173–186,
		// 187–197 and 198–210. They have no gaps or overlaps, so each value from 1 to 210 matches
		// exactly one test. The order of the tests therefore never changes the result; it only
		// decides how many checks run first.
		if( CheckArea(ID, 1, 9) )
		{
			return SoundGroupID.SYSTEM;
		}

		// SYSTEM_BUNDLE begins at 10, right after SYSTEM ends at 9. So 9 maps to SYSTEM and 10 to
		// SYSTEM_BUNDLE.
		if( CheckArea(ID, 10, 18) )
		{
			return SoundGroupID.SYSTEM_BUNDLE;
		}

		// BATTLE has the widest range, 73 values from 19 to 91 inclusive. For example, 19 and 91
		// both map to BATTLE, and 92 falls through to the next test.
		if( CheckArea(ID, 19, 91) )
		{
			return SoundGroupID.BATTLE;
		}
		// BOSS000 covers 92–118, between the last BATTLE value 91 and the first BOSS001 value 119.
		// It is the only boss range that directly follows a non-boss range.
		if( CheckArea(ID, 92, 118) )
		{
			return SoundGroupID.BOSS000;
		}
		// Worked example: ID 120 is above 9, 18, 91 and 118, so it fails the four earlier tests.
		// It falls inside 119–136, so the method returns BOSS001.
		if( CheckArea(ID, 119, 136) )
		{
			return SoundGroupID.BOSS001;
		}
		// Each boss range starts one past the previous range's upper bound. Here 136 stays with
		// BOSS001 and 137 is the first BOSS002 value.
		if( CheckArea(ID, 137, 147) )
		{
			return SoundGroupID.BOSS002;
		}
		if( CheckArea(ID, 148, 158) )
		{
			return SoundGroupID.BOSS003;
		}
		// No other group's range sits between BOSS003's upper bound of 158 and this range, so the
		// value 159 goes straight to BOSS005.
		if( CheckArea(ID, 159, 172) )
		{
			return SoundGroupID.BOSS005;
		}
		// BOSS007 owns 173–186. Value 172 is the last one for BOSS005 and 187 the first for
		// BOSS008.
		if( CheckArea(ID, 173, 186) )
		{
			return SoundGroupID.BOSS007;
		}
		if( CheckArea(ID, 187, 197) )
		{
			return SoundGroupID.BOSS008;
		}
		// BGM takes the highest range, although the bgm table is declared first in the class. The
		// numbering decides the group; declaration order and the order of cases in Get do not.
		if( CheckArea(ID, 198, 210) )
		{
			return SoundGroupID.BGM;
		}
		// Reached for 0, for negative values and for anything above 210. MAX has no case in Get,
		// so passing this result on to Get returns null rather than a table.
		return SoundGroupID.MAX;
	}
}
