/// <summary>
/// 武器開発レシピ（WeaponRecipeCollection の1行）
/// ベース武器と素材アイテムから新しい武器を開発する
/// </summary>
public class WeaponRecipe
{
	public int		id;					// レシピ番号（レシピ名テキストの番号）
	public int		weaponID;			// 開発される武器のID
	public int		baseWeaponID;		// ベースになる武器のID
	public int		phase;				// レシピが並ぶフェイズ
	public int		price;				// レシピの購入価格(IE)
	public int		createPrice;		// 開発に必要な金額(IE)
	public int		makeTime;			// 開発にかかる時間(秒)
	public int		shopBuy;			// レシピショップで買えるか (1:買える 0:買えない)
	public string	iconName;			// レシピアイコンのスプライト名
	public int		material1;			// 素材アイテムID (ItemParam.ID、0:なし)
	public int		materialCount1;		// 素材の必要数
	public int		material2;
	public int		materialCount2;
	public int		material3;
	public int		materialCount3;
	public int		material4;
	public int		materialCount4;

	public WeaponRecipe(int _id, int _weaponID, int _baseWeaponID, int _phase, int _price, int _createPrice, int _makeTime, int _shopBuy, string _iconName,
		int _material1, int _materialCount1, int _material2, int _materialCount2,
		int _material3, int _materialCount3, int _material4, int _materialCount4)
	{
		id				= _id;
		weaponID		= _weaponID;
		baseWeaponID	= _baseWeaponID;
		phase			= _phase;
		price			= _price;
		createPrice		= _createPrice;
		makeTime		= _makeTime;
		shopBuy			= _shopBuy;
		iconName		= _iconName;
		material1		= _material1;
		materialCount1	= _materialCount1;
		material2		= _material2;
		materialCount2	= _materialCount2;
		material3		= _material3;
		materialCount3	= _materialCount3;
		material4		= _material4;
		materialCount4	= _materialCount4;
	}
}
