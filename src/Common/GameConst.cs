///=========================================
/// ゲーム共通の定数
///=========================================
public sealed class GameConst
{

#region EnumDefine

    public enum Achievement
    {
        NUM_BOSS_TYPES = 4,
        NUM_BOSS_RANK = 6,
        NUM_TOTAL = NUM_BOSS_TYPES * NUM_BOSS_RANK,
    };

    /// <summary>
    /// ボスの種別
    /// </summary>
    public enum BossType
    {
        INVALID = 0, // 無効

        GORILLA = 1, /**< ゴリラ    */
        WORM, /**< ワーム    */
        TIGER, /**< 虎        */
        IGUANA, /**< イグアナ  */
        DINOSAUR, /**< 恐竜      */
        HUMAN, /**< 人間      */
        EAGLE, /**< 鷲        */
        BEE, /**< ハチ      */
        TOWER, /**< タワー    */
        INSECT, /**< 昆虫      */

        MAX,
        MIN = GORILLA,
    }

    /// <summary>
    /// マップの種別
    /// </summary>
    public enum MapType
    {
        INVALID = 0, // 無効

        DOME = 1, /**< ドーム         */
		SAVANNA, /**< サバンナ       */
		MOUNTAIN, /**< 山             */
		CAVE, /**< 洞窟           */
		DESERT, /**< 砂漠           */
		CREATURE_TECHNOLOGY, /**< クリチュテク館 */
    }

    /// <summary>
    /// 称号の登録されている数
    /// </summary>
    public enum MissionRank
    {
        INVALID = 0, // 無効

        RANK_BEGIN = 1,
        RANK_END = 6,

        RANK_MAX = 7
    }

    /// <summary>
    /// プレイヤーのデータ保存スロット数
    /// </summary>
    public const int PLAYER_SAVE_CHARACTER_MAX = 4;

    /// <summary>
    /// メーターとゲーム内の比較倍率
    /// </summary>
    public const float METER_TO_GAME = 10;

    /// <summary>
    /// プレイヤーのパレットの数
    /// </summary>
    public const int PLAYER_MAX = 4;

	/// <summary>
	/// プレイヤーのブーストプログラムの数
	/// </summary>
	public const int PLAYER_BOOST_PROGRAM_MAX = 6;

	/// <summary>
	/// プレイヤーが持てる武器の最大数
	/// </summary>
	public const int PLAYER_WEAPON_MAX = 4;
	
	/// <summary>
	/// プレイヤーのパレットに入る数
	/// </summary>
	public const int PLAYER_PALETTE_CONSUMABLES_AND_EQUIP_COUNT = 3;
	

	public const int PLAYER_PALETTE_FREE_CONSUMABLES_ONLY_COUNT = 3;
	public const int PLAYER_PALETTE_CHARGE_CONSUMABLES_ONLY_COUNT = 12;
	public const int PLAYER_PALETTE_ALL_CONSUMABLES_ONLY_COUNT = 15;
	
	public const int PLAYER_PALETTE_COUNT = 6;

	/// <summary>
	/// アイテムボックスの１ページに表示できる個数
	/// </summary>
	public const int ITEMBOX_COUNT_IN_PAGE = 24;

	/// <summary>
	/// 武器作成時の素材の最大数
	/// </summary>
	public const int WEAPON_CREATE_MATERIAL_MAX = 4;

	/// <summary>
	/// タグ定義
	/// </summary>
    public const string TAG_UNTAGGED			= "Untagged";

    public const string TAG_NPC					= "npc";
    public const string TAG_ITEM				= "item";

	public const string TAG_PLAYER_HIT			= "PlayerHit";

	public const string TAG_BOSS_BEAM			= "BossBeam";

	public const string TAG_WORMCH_EFF			= "WormChEffect";
	
	public const string TAG_BULLET_COLLIDER		= "BulletCollider";

	public const string TAG_FLASHBOMB_EFF		= "FlashBombEffect";

	/// <summary>
	/// 特徴的なフェーズ数
	/// </summary>
	public const int PHASE_MIN					= 1;
	public const int PHASE_MAX					= 3;
	public const int PHASE_COUNT				= 3;

	/// <summary>
	/// プレイヤーが編集できるパラメータ的なものの最大値
	///  (PlayerAvatarParamやストレス緩和みたいなやつ)
	/// </summary>
	public const int PLAYER_PARAM_MAX = 999;
	
#endregion



#region Enum

	// NetGameLobby、GameLobbyMenuとかでの RPC で渡すモノなので変更するのはお勧めしない

	/// <summary>
	/// プレイヤーアバターの種類
	/// </summary>
	public enum PlayerAvatar{
		Head			= 0,	// 頭のカスタム情報

		Face			= 1,	// 顔のカスタム情報

		Body			= 2,	// 体のカスタム情報

		Leg				= 3,	// 脚のカスタム情報

		
		Max				= 4,	// 要素数
	};


	/// <summary>
	/// プレイヤーパラメータの種類
	/// </summary>
	public enum PlayerParamKind{
		MaxHP			= 0,	// 最大体力

		Heal			= 1,	// 生命力

		OverBoost		= 2,	// オーバーブースト

		Agility			= 3,	// 俊敏性




		Max,	// 個数


		Invalid,// 無効
	};
#endregion




#region Utility

    /// <summary>
    /// マップの種別から文字列を作成する
    /// </summary>
    /// <param name="_type">マップの種別</param>
    /// <returns>文字列</returns>
    public static string GetMapString(GameConst.MapType _type)
    {
        switch (_type)
        {
            case GameConst.MapType.DOME:
                return TextResourceManager.instance.GetString(TextResourceManager.TextGroup.MENU, 182);
            case GameConst.MapType.SAVANNA:
                return TextResourceManager.instance.GetString(TextResourceManager.TextGroup.MENU, 183);
            case GameConst.MapType.MOUNTAIN:
                return TextResourceManager.instance.GetString(TextResourceManager.TextGroup.MENU, 184);
            case GameConst.MapType.CAVE:
                return TextResourceManager.instance.GetString(TextResourceManager.TextGroup.MENU, 185);
            case GameConst.MapType.DESERT:
                return TextResourceManager.instance.GetString(TextResourceManager.TextGroup.MENU, 186);
            case GameConst.MapType.CREATURE_TECHNOLOGY:
                return TextResourceManager.instance.GetString(TextResourceManager.TextGroup.MENU, 187);

            default:
                DebugUtil.LogWarning("未知のマップ種類：" + _type);
                return TextResourceManager.instance.GetString(TextResourceManager.TextGroup.MENU, 182);
        }
    }

#endregion
}
