/// <summary>
/// アイテムのマスターパラメータ（ItemListParamCollection の1行）
/// </summary>
public struct ItemListParam
{
	/// <summary>
	/// ItemListParam is a struct, so a row read from a collection is a copy, and changing its
	/// fields leaves the stored row unchanged.
	/// </summary>
	public int			id;					// アイテムID (ItemParam.ID)
	public int			type;				// 種類 (ItemParam.Type)
	public int			subType1;			// 副種別（弾の種別 1:B 2:C 3:トラップ）
	public int			effectType;			// 効果タイプ (ItemParam.EFFECT_TYPE_*)
	public float		effectValue1;		// 効果値1（回復量%、攻撃倍率など）
	public float		effectValue2;		// 効果値2
	public int			iconAtlasType;		// アイコンのアトラス (ItemParam.ICON_ATLAS_*)
	public string		iconName;			// アイコンのスプライト名
	public int			iconIndex;			// アイコンテクスチャの番号
	public int			iconTextureLeft;	// アイコンテクスチャの左位置
	public int			iconTextureTop;		// アイコンテクスチャの上位置
	public int			armorType;			// 防具の装着箇所 (ItemParam.ARMOR_SLOT_*、防具以外は-1)
	public int			armorResourceID;	// 防具のアバターリソース番号
	public int			armorFaceResourceID;// 顔のアバターリソース番号
	public int			armorMaxHP;			// 防具：最大HP
	public int			armorHeal;			// 防具：自然回復
	public int			armorReload;		// 防具：アイテム回復時間短縮
	public int			armorCritical;		// 防具：会心の一撃率
	public int			armorOverBoost;		// 防具：OV解放量
	public int			avtIsCommon;		// アバター：男女共通か (0/1)
	public int			avtNeedColor;		// アバター：色指定が必要か (0/1)
	public int			avtColorNo;			// アバター：色番号
	public int			avtNeedSkin;		// アバター：肌指定が必要か (0/1)
	public int			avtSkinNo;			// アバター：肌番号
	/// <summary>
	/// price and sell are separate columns; sell is not derived from price here.
	/// </summary>
	public int			price;				// 購入価格
	public int			sell;				// 売却価格
	public int			shopEnable;			// 店で買えるかどうか (1:できる それ以外:できない)

	/// <summary>
	/// Copies each argument, in order, into the field of the same name. Many neighbouring arguments
	/// share the int type, so swapping two of them still compiles.
	/// </summary>
	public ItemListParam( int _id, int _type, int _subType1, int _effectType, float _effectValue1, float _effectValue2,
		int _iconAtlasType, string _iconName, int _iconIndex, int _iconTextureLeft, int _iconTextureTop,
		int _armorType, int _armorResourceID, int _armorFaceResourceID, int _armorMaxHP, int _armorHeal, int _armorReload,
		int _armorCritical, int _armorOverBoost, int _avtIsCommon, int _avtNeedColor, int _avtColorNo, int _avtNeedSkin, int _avtSkinNo,
		int _price, int _sell, int _shopEnable )
	{
		id					= _id;
		type				= _type;
		subType1			= _subType1;
		effectType			= _effectType;
		effectValue1		= _effectValue1;
		effectValue2		= _effectValue2;
		iconAtlasType		= _iconAtlasType;
		iconName			= _iconName;
		iconIndex			= _iconIndex;
		iconTextureLeft		= _iconTextureLeft;
		iconTextureTop		= _iconTextureTop;
		armorType			= _armorType;
		armorResourceID		= _armorResourceID;
		armorFaceResourceID	= _armorFaceResourceID;
		armorMaxHP			= _armorMaxHP;
		armorHeal			= _armorHeal;
		armorReload			= _armorReload;
		armorCritical		= _armorCritical;
		armorOverBoost		= _armorOverBoost;
		avtIsCommon			= _avtIsCommon;
		avtNeedColor		= _avtNeedColor;
		avtColorNo			= _avtColorNo;
		avtNeedSkin			= _avtNeedSkin;
		avtSkinNo			= _avtSkinNo;
		price				= _price;
		sell				= _sell;
		shopEnable			= _shopEnable;
	}
}
