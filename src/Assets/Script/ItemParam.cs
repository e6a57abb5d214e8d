/*
 * Holds the fixed parameters of every item and lets the rest of the game look them up. ItemParam
 * is a serializable record. Init copies its fields once from an ItemListParam row, and they are
 * then read through get-only properties. It also has static checks that sort ammo IDs into groups.
 * ItemParamCollection is a MonoBehaviour singleton: Awake allocates one empty ItemParam per ID
 * below ItemParam.ID.MAX, publishes itself as instance, and then fills the slots from
 * ItemListParamCollection. Every lookup scans the whole array linearly, and slots that no list row
 * filled keep the default ID INVALID and type AUTO_USE.
 */
using UnityEngine;
using System;

[System.Serializable]
public sealed class ItemParam
{
	/// <summary>
	/// Item identifiers. The integer value is both the index into ItemParamCollection.m_param and
	/// the key passed to the item name text lookup. Values are implicit, so inserting a member
	/// shifts the number of every later member, including MAX.
	/// </summary>
	public enum ID
	{
		INVALID,
		CONSUMABLES_HEAL_HP1,						// 回復弾（小回復）
		CONSUMABLES_HEAL_HP2,						// 回復弾（中回復）
		CONSUMABLES_HEAL_HP3,						// 回復弾（大回復）
		AUTO_RASE_DEAD_SELF1,						// 蘇生弾（自分を蘇生小）
		AUTO_RASE_DEAD_SELF2,						// 蘇生弾（自分を蘇生中）
		AUTO_RASE_DEAD_SELF3,						// 蘇生弾（自分を蘇生大）
		CONSUMABLES_AMMO_B_SUPER_RARE1,				// スーパーレア弾（種別B）
		CONSUMABLES_AMMO_B_SUPER_RARE2,				// ハイパースーパーレア弾（種別B）
		CONSUMABLES_AMMO_B_SUPER_RARE3,				// ウルトラスーパーレア弾（種別B）
		CONSUMABLES_AMMO_C_SUPER_RARE1,				// スーパーレア弾（種別C）
		CONSUMABLES_AMMO_C_SUPER_RARE2,				// ハイパースーパーレア弾（種別C）
		CONSUMABLES_AMMO_C_SUPER_RARE3,				// ウルトラスーパーレア弾（種別C）
		CONSUMABLES_AMMO_TRAP,						// トラップ弾
		
		ARMOR_HEAD_001,
		ARMOR_HEAD_002,
		ARMOR_BODY_001,
		ARMOR_BODY_002,
		ARMOR_LEG_001,
		ARMOR_LEG_002,
		ARMOR_FACE_001,
		ARMOR_FACE_002,
		ARMOR_BODY_100,
		ARMOR_LEG_100,
		ARMOR_BODY_101,
		ARMOR_LEG_101,
		ARMOR_BODY_102,
		ARMOR_LEG_102,
		ARMOR_BODY_103,
		ARMOR_LEG_103,
			
		MATERIAL_1,
		MATERIAL_2,
		MATERIAL_3,
		MATERIAL_4,
		MATERIAL_5,
		MATERIAL_6,
		MATERIAL_7,
		
		MATERIAL_8,
		MATERIAL_9,
		MATERIAL_10,
		MATERIAL_11,
		MATERIAL_12,
		MATERIAL_13,
		MATERIAL_14,
		MATERIAL_15,
		MATERIAL_16,
		
		MATERIAL_17,
		MATERIAL_18,
		MATERIAL_19,
		
		MATERIAL_20,
		MATERIAL_21,
		MATERIAL_22,
		MATERIAL_23,
		MATERIAL_24,
		MATERIAL_25,
		MATERIAL_26,
		MATERIAL_27,
		MATERIAL_28,
		MATERIAL_29,
		MATERIAL_30,
		MATERIAL_31,

		ARMOR_HEAD_003,
		ARMOR_HEAD_004,
		ARMOR_HEAD_005,
		ARMOR_HEAD_006,
		ARMOR_HEAD_007,
		ARMOR_HEAD_008,
		ARMOR_HEAD_009,
		ARMOR_HEAD_010,
		ARMOR_HEAD_011,
		ARMOR_HEAD_012,
		
		MATERIAL_SELL_IE1,
		MATERIAL_SELL_IE2,
		MATERIAL_SELL_IE3,
		
		/// <summary>
		/// MAX sets the array size: INVALID is 0, and counting the members above it makes MAX 74,
		/// so ItemParamCollection.ITEM_MAX is 74. Every member declared after MAX has a value of 74
		/// or more, so InitList logs and skips rows with those IDs, and GetParam for them falls
		/// back to slot 0.
		/// </summary>
		MAX,
		
		AUTO_RASE_DEAD_FRIEND1,						// 蘇生弾（他のやられているキャラを蘇生小）
		AUTO_RASE_DEAD_FRIEND2,						// 蘇生弾（他のやられているキャラを蘇生中）
		AUTO_RASE_DEAD_FRIEND3,						// 蘇生弾（他のやられているキャラを蘇生大）
		CONSUMABLES_ITEM_ELEMENT_AREA1,				// 属性エリア増大
		CONSUMABLES_ITEM_ELEMENT_AREA2,				// DLC
		CONSUMABLES_HEAL_START_QUICK1,				// 試合開始時に自分、友軍のHPを微回復する
		CONSUMABLES_HEAL_START_QUICK2,				// 全員
		CONSUMABLES_ATTACK_UP1,						// 攻撃力アップ1
		CONSUMABLES_ATTACK_UP2,						// 攻撃力アップ2
		CONSUMABLES_ATTACK_UP3,						// 攻撃力アップ3
		CONSUMABLES_DEFENCE_UP1,					// 防御アップ1
		CONSUMABLES_DEFENCE_UP2,					// 防御アップ2
		CONSUMABLES_DEFENCE_UP3,					// 防御アップ3
		CONSUMABLES_HEAL_MAX_UP1,					// 最大HPアップ1
		CONSUMABLES_HEAL_MAX_UP2,					// 最大HPアップ2
		CONSUMABLES_HEAL_MAX_UP3,					// 最大HPアップ3
		CONSUMABLES_HEAL_MAX_UP4,					// 最大HPアップ4
		CONSUMABLES_OVER_BOOST1,					// オーバーブーストアップ1
		CONSUMABLES_OVER_BOOST2,					// オーバーブーストアップ2
		CONSUMABLES_OVER_BOOST3,					// オーバーブーストアップ3
		CONSUMABLES_AMMO_B_ENTRY1,					// 通常弾（種別B）
		CONSUMABLES_AMMO_B_ENTRY2,					// ホーミング弾（種別B）
		CONSUMABLES_AMMO_B_ENTRY3,					// ワイド弾（種別B）
		CONSUMABLES_AMMO_B_MIDDLE1,					// レーザー（近接小）（種別B）
		CONSUMABLES_AMMO_B_MIDDLE2,					// レーザー（近接中）（種別B）
		CONSUMABLES_AMMO_B_MIDDLE3,					// レーザー（近接大）（種別B）
		CONSUMABLES_AMMO_B_HIGH_END1,				// シャッター弾（種別B）
		CONSUMABLES_AMMO_B_HIGH_END2,				// バウンド弾（種別B）
		CONSUMABLES_AMMO_B_HIGH_END3,				// 爆発弾（種別B）
		CONSUMABLES_AMMO_B_RARE1,					// ターゲット弾（種別B）
		CONSUMABLES_AMMO_B_RARE2,					// スラッシャー弾（種別B）
		CONSUMABLES_AMMO_B_RARE3,					// 貫通弾（種別B）
		CONSUMABLES_AMMO_C_ENTRY1,					// 通常弾（種別C）
		CONSUMABLES_AMMO_C_ENTRY2,					// ホーミング弾（種別C）
		CONSUMABLES_AMMO_C_ENTRY3,					// ワイド弾（種別C）
		CONSUMABLES_AMMO_C_MIDDLE1,					// レーザー（近接小）（種別C）
		CONSUMABLES_AMMO_C_MIDDLE2,					// レーザー（近接中）（種別C）
		CONSUMABLES_AMMO_C_MIDDLE3,					// レーザー（近接大）（種別C）
		CONSUMABLES_AMMO_C_HIGH_END1,				// シャッター弾（種別C）
		CONSUMABLES_AMMO_C_HIGH_END2,				// バウンド弾（種別C）
		CONSUMABLES_AMMO_C_HIGH_END3,				// 爆発弾（種別C）
		CONSUMABLES_AMMO_C_RARE1,					// ターゲット弾（種別C）
		CONSUMABLES_AMMO_C_RARE2,					// スラッシャー弾（種別C）
		CONSUMABLES_AMMO_C_RARE3,					// 貫通弾（種別C）
		EQUIP_BIND1,								// バインドパーツ（小）
		EQUIP_BIND2,								// バインドパーツ（大）
		EQUIP_MAX_LIFE_UP1,							// 最大HPアップ（小）
		EQUIP_MAX_LIFE_UP2,							// 最大HPアップ（中）
		EQUIP_MAX_LIFE_UP3,							// 最大HPアップ（大）
		EQUIP_HEAL_UP1,								// 自然回復アップ（小）
		EQUIP_HEAL_UP2,								// 自然回復アップ（中）
		EQUIP_HEAL_UP3,								// 自然回復アップ（大）
		EQUIP_RELOAD_UP1,							// アイテム回復時間短縮（小）
		EQUIP_RELOAD_UP2,							// アイテム回復時間短縮（中）
		EQUIP_RELOAD_UP3,							// アイテム回復時間短縮（大）
		EQUIP_CRITICAL_HIT_UP1,						// 会心の一撃率アップ（小）
		EQUIP_CRITICAL_HIT_UP2,						// 会心の一撃率アップ（中）
		EQUIP_CRITICAL_HIT_UP3,						// 会心の一撃率アップ（大）
		EQUIP_OVER_BOOST_UP1,						// OV解放量増加（小）
		EQUIP_OVER_BOOST_UP2,						// OV解放量増加（中）
		EQUIP_OVER_BOOST_UP3,						// OV解放量増加（大）
		ARMOR_RABBIT_HAT, WEAPON_FIST,				// 旧テスト用（ItemBoxの初期値）
	};
	
	/// <summary>
	/// Init casts the list data's integer type straight to this enum with no range check. AUTO_USE
	/// is 0, so an ItemParam that was never initialised reports AUTO_USE.
	/// </summary>
	public enum Type
	{
		AUTO_USE,				// 自動使用
		OLD_TYPE,				// 古い種類(コイン、OPバーなどの下位アイテム)
		CONSUMABLES,		// 消費アイテム
		EQUIP,					// 装備アイテム
		ARMOR,								//ア　ーマー
		MATERIAL,						//素材
	}
	
	
	public const int EFFECT_TYPE_NORMAL = 0;
	public const int EFFECT_TYPE_COVER = 1;
	
	public const int ICON_ATLAS_ITEM = 0;
	public const int ICON_ATLAS_MATERIAL = 1;	
	
	public const int ARMOR_SLOT_HEAD = 0;	//ヘッド
	public const int ARMOR_SLOT_BODY = 1;	//ボディ	
	public const int ARMOR_SLOT_LEG = 2;	//足
	public const int ARMOR_SLOT_FACE = 3;	//顔
	
	// メンバ変数
	
	public ID	m_id;
	public Type	m_type;
	
	public int m_subType1;
	
	public float m_effectValue1;
	public float m_effectValue2;
	
	public int m_iconAtlasType;
	public string	m_iconName;
	public int m_iconTextureIndex;
	
	public int	m_iconTextureLeft;
	public int	m_iconTextureTop;
	
	public int	 			m_effectType;
	public int	 			m_armorSlotKind;			//装着箇所
	public int 				m_armorResourceID;
	public int 				m_armorFaceResourceID;
	public int 				m_armorMaxHP;
	public int 				m_armorHeal;
	public int 				m_armorReload;
	public int				m_armorCritical;
	public int				m_armorOverBoost;
	public int				m_shopEnable;
	/// <summary>
	/// The list data holds the avt flags as integers, and Init stores them here as bools.
	/// </summary>
	public bool				m_avtIsCommon;
	public bool				m_avtNeedColor;
	public int				m_avtColorNo;
	public bool				m_avtNeedSkin;
	public int				m_avtSkinNo;
	public int				m_buyPrice;
	public int				m_sellPrice;
	
	// public メソッド
	
	public bool isAutoItemRaseDeadSelf{
		// Only the three self-revive IDs count; the AUTO_RASE_DEAD_FRIEND variants return false.
		get{
			switch(id){
			case ID.AUTO_RASE_DEAD_SELF1:
			case ID.AUTO_RASE_DEAD_SELF2:
			case ID.AUTO_RASE_DEAD_SELF3:
				return true;
			default:
				return false;
			}
		}
	}
	
	/// <summary>
	/// 起動時処理
	/// </summary>
	public void Init(ItemListParam _param, UIAtlas _iconAtlas)
	{
		// Copies one list row field by field with no validation. m_id ends up equal to the array
		// slot index, because InitList picks the slot by the same id.
		m_type				= (Type)_param.type;
		m_id				= (ID)_param.id;
		m_subType1			= _param.subType1;
		m_effectValue1		= _param.effectValue1;
		m_effectValue2		= _param.effectValue2;
		m_iconAtlasType		= _param.iconAtlasType;
		m_iconName			= _param.iconName;
		m_iconTextureIndex	= _param.iconIndex;
		m_iconTextureLeft	= _param.iconTextureLeft;
		m_iconTextureTop	= _param.iconTextureTop;
		m_effectType		= _param.effectType;
		
		m_armorSlotKind				= _param.armorType;
		m_armorResourceID			= _param.armorResourceID;
		m_armorFaceResourceID		= _param.armorFaceResourceID;
		m_armorMaxHP				= _param.armorMaxHP;
		m_armorHeal					= _param.armorHeal;
		m_armorReload				= _param.armorReload;
		m_armorCritical				= _param.armorCritical;
		m_armorOverBoost			= _param.armorOverBoost;
		m_buyPrice					= _param.price;
		m_sellPrice					= _param.sell;
		m_shopEnable				= _param.shopEnable;
		
		// Each avt flag is only ever set to true here, never cleared. On a fresh ItemParam, a zero
		// source value therefore leaves the default false.
		if(_param.avtIsCommon!=0){
			m_avtIsCommon				= true;
		}
		if(_param.avtNeedColor!=0){
			m_avtNeedColor				= true;
		}
		m_avtColorNo				= _param.avtColorNo;
		if(_param.avtNeedSkin!=0){
			m_avtNeedSkin				= true;
		}
		m_avtSkinNo					= _param.avtSkinNo;
	}
	
	/// <summary>
	/// アイテムを弾（種別B）かどうか
	/// </summary>
	public static bool IsWeaponAmmoB(ID _id)
	{
		// Covers all fifteen B-type ammo IDs: the three super-rare ones declared before MAX and
		// the twelve declared after it. The result depends only on the ID, not on loaded data.
		switch(_id){
		case ID.CONSUMABLES_AMMO_B_ENTRY1:
		case ID.CONSUMABLES_AMMO_B_ENTRY2:
		case ID.CONSUMABLES_AMMO_B_ENTRY3:
		case ID.CONSUMABLES_AMMO_B_MIDDLE1:
		case ID.CONSUMABLES_AMMO_B_MIDDLE2:
		case ID.CONSUMABLES_AMMO_B_MIDDLE3:
		case ID.CONSUMABLES_AMMO_B_HIGH_END1:
		case ID.CONSUMABLES_AMMO_B_HIGH_END2:
		case ID.CONSUMABLES_AMMO_B_HIGH_END3:
		case ID.CONSUMABLES_AMMO_B_RARE1:
		case ID.CONSUMABLES_AMMO_B_RARE2:
		case ID.CONSUMABLES_AMMO_B_RARE3:
		case ID.CONSUMABLES_AMMO_B_SUPER_RARE1:
		case ID.CONSUMABLES_AMMO_B_SUPER_RARE2:
		case ID.CONSUMABLES_AMMO_B_SUPER_RARE3:
			return true;
		default:
			return false;
		}
	}
	
	/// <summary>
	/// アイテムを弾（種別C）かどうか
	/// </summary>
	public static bool IsWeaponAmmoC(ID _id)
	{
		// Covers all fifteen C-type ammo IDs in the same split as IsWeaponAmmoB: three before MAX
		// and twelve after.
		switch(_id){
		case ID.CONSUMABLES_AMMO_C_ENTRY1:
		case ID.CONSUMABLES_AMMO_C_ENTRY2:
		case ID.CONSUMABLES_AMMO_C_ENTRY3:
		case ID.CONSUMABLES_AMMO_C_MIDDLE1:
		case ID.CONSUMABLES_AMMO_C_MIDDLE2:
		case ID.CONSUMABLES_AMMO_C_MIDDLE3:
		case ID.CONSUMABLES_AMMO_C_HIGH_END1:
		case ID.CONSUMABLES_AMMO_C_HIGH_END2:
		case ID.CONSUMABLES_AMMO_C_HIGH_END3:
		case ID.CONSUMABLES_AMMO_C_RARE1:
		case ID.CONSUMABLES_AMMO_C_RARE2:
		case ID.CONSUMABLES_AMMO_C_RARE3:
		case ID.CONSUMABLES_AMMO_C_SUPER_RARE1:
		case ID.CONSUMABLES_AMMO_C_SUPER_RARE2:
		case ID.CONSUMABLES_AMMO_C_SUPER_RARE3:
			return true;
		default:
			return false;
		}
	}
		
	/// <summary>
	/// アイテムを横取り弾かどうか
	/// トラップ弾は横取り弾の一種
	/// </summary>
	public static bool IsTrapAmmo(ID _id)
	{
		// Only CONSUMABLES_AMMO_TRAP qualifies. That ID is not in IsWeaponAmmoB or IsWeaponAmmoC
		// either, so trap ammo belongs to neither group.
		if (_id == ID.CONSUMABLES_AMMO_TRAP) {
			return true;
		}
		
		return false;
	}
	
	// パラメータ取得
	public ID id{ get { return m_id; } }
	public Type type { get { return m_type; } }
	public float effectValue1 { get { return m_effectValue1; } }
	public float effectValue2 { get { return m_effectValue2; } }
	public int subType1 { get { return m_subType1; } }
	public int effectType { get { return m_effectType; } }
	public int armorSlotKind { get { return m_armorSlotKind; } }
	public int armorResourceID { get { return m_armorResourceID; } }
	public int armorFaceResourceID { get { return m_armorFaceResourceID; } }
	public int armorMaxHP { get { return m_armorMaxHP; } }
	public int armorHeal { get { return m_armorHeal; } }
	public int armorReload { get { return m_armorReload; } }
	public int armorCritical { get { return m_armorCritical; } }
	public int armorOverBoost { get { return m_armorOverBoost; } }
	public bool avtIsCommon { get { return m_avtIsCommon; } }
	public bool avtNeedColor { get { return m_avtNeedColor; } }
	public int avtColorNo { get { return m_avtColorNo; } }
	public bool avtNeedSkin { get { return m_avtNeedSkin; } }
	public int avtSkinNo { get { return m_avtSkinNo; } }
	public int iconAtlasType { get { return m_iconAtlasType; } }
	public string iconName { get { return m_iconName; } }
	public int iconTextureIndex { get { return m_iconTextureIndex; } }
	public int iconTextureLeft { get { return m_iconTextureLeft; } }
	public int iconTextureTop { get { return m_iconTextureTop; } }
	public int buyPrice { get { return m_buyPrice; } }
	public int sellPrice { get { return m_sellPrice; } }
	public int shopEnable { get { return m_shopEnable; } }
	
	/// <summary>
	/// アイテムの名前を取得します
	/// </summary>
	public string itemName
	{
		get {
			// The name is fetched on every access from the ITEM_NAME text group, keyed by the
			// integer value of m_id. An uninitialised slot therefore requests key 0.
			return TextResourceManager.instance.GetString(
				TextResourceManager.TextGroup.ITEM_NAME,
				(int)m_id);
		}
	}
}



/// <summary>
/// アイテムパラメータコレクション
/// パラメータを一覧するためのクラス
/// </summary>
public sealed class ItemParamCollection : MonoBehaviour
{	
	// アイテムの数
	public const int ITEM_MAX = (int)ItemParam.ID.MAX;	
	
	// インスタンス
	private static ItemParamCollection s_instance;
	
	/// <summary>
	/// Holds one slot per ID below MAX, indexed by the ID's integer value. Awake creates it, so any
	/// serialized contents are replaced and the field is null before Awake runs.
	/// </summary>
	public ItemParam[]	m_param;
	
	public UIAtlas m_iconAtlas;
	
	
	/// <summary>
	/// 常時アクセス
	/// </summary>
	public static ItemParamCollection instance{
		get{
			// Returns null until some instance's Awake has run. If a second instance's Awake runs,
			// it replaces the value.
			return s_instance;
		}
	}
	
	/// <summary>
	/// 起動
	/// </summary>
	public void Awake()
	{
		// Every slot gets a default ItemParam first, so lookups never meet a null entry, even for
		// IDs missing from the list.
		m_param = new ItemParam[ITEM_MAX];
				
		for(int i=0; i<ITEM_MAX; ++i){
			m_param[i] = new ItemParam();
		}
		
		// The singleton is published before InitList runs, so it is already reachable while the
		// slots are being filled.
		s_instance = this;
		
		// ※ItemParamCollectionは
		//    ItemListParamCollectionの初期化が終わってあること
		InitList();
	}
	
	/// <summary>
	/// リスト初期化
	/// </summary>
	private void InitList()
	{
		// Rows are applied in list order. If two rows share an id, the later row's values are
		// written over the earlier ones in the same slot.
		for(int i = 0; i < ItemListParamCollection.GetCount(); i++)
		{
			var param = ItemListParamCollection.Get(i);
			
			int newID = param.id;
			// Example: a row with id 80 fails newID >= ITEM_MAX (74), so it is logged and skipped.
			// A negative id is rejected the same way, which keeps the array index in range.
			if (newID < 0 || newID >= ITEM_MAX) {
				DebugUtil.LogError("アイテムリストに無効なアイテムID:" + newID + "が含まれています");
				continue;
			}
			m_param[newID].Init(param, m_iconAtlas);
		}
	}
	
	/// <summary>
	/// データ検索、存在するかをチェック
	/// </summary>
	public bool FindID(ItemParam.ID _id)
	{
		// Linear scan of all slots. FindID(INVALID) is always true, because slot 0 holds INVALID
		// whether or not a row filled it. For any other ID, the result is true only if a list row
		// initialised that slot.
		foreach(ItemParam param in m_param){
			if(_id == param.id){
				return true;
			}
		}
		
		return false;
	}
	
	/// <summary>
	/// データ取得
	/// </summary>
	public ItemParam GetParam(ItemParam.ID _id)
	{
		// Returns the first slot whose id matches. A filled slot i has id i, so a loaded valid ID
		// returns its own slot. An unknown ID is logged and slot 0 is returned rather than null,
		// so callers always receive an object.
		foreach(ItemParam param in m_param){
			if(_id == param.id){
				return param;
			}
		}
		
		// 見つからなかった
		DebugUtil.LogError("Unknown Item ID => " + _id.ToString());
		return m_param[0];
	}

	/// <summary>
	/// 装着できるアバターかどうかチェック
	/// </summary>
	public bool CheckAvatarId(int _avatarParts, int _itemID)
	{
		// Matches any ARMOR item by its numeric ID. _avatarParts appears only in the log message,
		// so the slot kind is never compared. Unfilled slots have type AUTO_USE and are skipped.
		foreach(ItemParam param in m_param){
			if(param.type != ItemParam.Type.ARMOR){
				continue;
			}
			if(_itemID == (int)param.id){
				return true;
			}
		}
		
		// 見つからなかった
		DebugUtil.LogIxravio("avatarItemID " + _itemID  + " Not Found (Type= "+ _avatarParts + ")");
		return false;
	}

	/// <summary>
	/// データ取得 (アバターパーツ用)
	/// </summary>
	public ItemParam GetAvatarParam(int _avatarParts, int _avatarResourceID)
	{
		// Looks armor up by slot kind and resource ID rather than by item ID. If several armor
		// items share both values, only the one with the lowest ID is returned.
		foreach(ItemParam param in m_param){
			if(param.type != ItemParam.Type.ARMOR){
				continue;
			}
			if(param.armorSlotKind == _avatarParts
				&& param.armorResourceID == _avatarResourceID){
				return param;
			}
		}
		
		// 見つからなかった
		DebugUtil.LogError("Unknown AvatarParts parts => " + _avatarParts.ToString() + " _resourceID = " + _avatarResourceID);
		// Unlike GetParam, a miss returns null here, so callers must check the result before using
		// it.
		return null;
	}
}
