/// <summary>
/// サブ武器名
/// </summary>
public class WeaponNameSub
{
	/// <summary>
	/// 空の武器
	/// </summary>
	public const short WEAPON_DUMMY	= 0;
	/// <summary>
	/// アサルトライフル
	/// </summary>
	public const short WEAPON_01	= 1;
	/// <summary>
	/// スナイパーライフル
	/// </summary>
	public const short WEAPON_02	= 2;
	/// <summary>
	/// カービン
	/// </summary>
	public const short WEAPON_03	= 3;
	/// <summary>
	/// サブ
	/// </summary>
	public const short WEAPON_04	= 4;
	/// <summary>
	/// マシンガン
	/// </summary>
	public const short WEAPON_05	= 5;
	/// <summary>
	/// ロケットランチャー
	/// </summary>
	public const short WEAPON_06	= 6;
	/// <summary>
	/// アサルトライフル
	/// </summary>
	public const short WEAPON_07	= 7;
	/// <summary>
	/// アサルトライフル
	/// </summary>
	public const short WEAPON_08	= 8;
	/// <summary>
	/// スナイパーライフル
	/// </summary>
	public const short WEAPON_09	= 9;
	/// <summary>
	/// カービン
	/// </summary>
	public const short WEAPON_10	= 10;
	/// <summary>
	/// サブ
	/// </summary>
	public const short WEAPON_11	= 11;
	/// <summary>
	/// マシンガン
	/// </summary>
	public const short WEAPON_12	= 12;
	/// <summary>
	/// ロケットランチャー
	/// </summary>
	public const short WEAPON_13	= 13;
	/// <summary>
	/// R-06-G4C
	/// </summary>
	public const short WEAPON_14	= 14;
	/// <summary>
	/// R-5-SLC
	/// </summary>
	public const short WEAPON_15	= 15;
	/// <summary>
	/// R-09-G3
	/// </summary>
	public const short WEAPON_16	= 16;
	/// <summary>
	/// FAMAS G1
	/// </summary>
	public const short WEAPON_17	= 17;
	/// <summary>
	/// M249 パラトゥルーパー
	/// </summary>
	public const short WEAPON_18	= 18;
	/// <summary>
	/// MGL-32 ECRバリアント
	/// </summary>
	public const short WEAPON_19	= 19;
	/// <summary>
	/// R-58-G2
	/// </summary>
	public const short WEAPON_20	= 20;
	/// <summary>
	/// R-58-SLC
	/// </summary>
	public const short WEAPON_21	= 21;
	/// <summary>
	/// R-35-G3
	/// </summary>
	public const short WEAPON_22	= 22;
	/// <summary>
	/// R-39-G3
	/// </summary>
	public const short WEAPON_23	= 23;
	/// <summary>
	/// R-36-G3
	/// </summary>
	public const short WEAPON_24	= 24;
	/// <summary>
	/// R-5-SLC
	/// </summary>
	public const short WEAPON_25	= 25;
	/// <summary>
	/// R-06-G4C
	/// </summary>
	public const short WEAPON_26	= 26;
	/// <summary>
	/// PAO-03X
	/// </summary>
	public const short WEAPON_27	= 27;
	/// <summary>
	/// xm8ルビーベース
	/// </summary>
	public const short WEAPON_28	= 28;
	/// <summary>
	/// xm8カードリッジ
	/// </summary>
	public const short WEAPON_29	= 29;
	/// <summary>
	/// xm8ソウギョウキ
	/// </summary>
	public const short WEAPON_30	= 30;
	/// <summary>
	/// Q-47-A3
	/// </summary>
	public const short WEAPON_31	= 31;
	/// <summary>
	/// R-58-SLC
	/// </summary>
	public const short WEAPON_32	= 32;
	/// <summary>
	/// R-06-G4C
	/// </summary>
	public const short WEAPON_33	= 33;
	/// <summary>
	/// K-12-S2
	/// </summary>
	public const short WEAPON_34	= 34;
	/// <summary>
	/// Q-47-A3
	/// </summary>
	public const short WEAPON_35	= 35;
	/// <summary>
	/// R-09-G3
	/// </summary>
	public const short WEAPON_36	= 36;
	/// <summary>
	/// K-08-S3
	/// </summary>
	public const short WEAPON_37	= 37;
	/// <summary>
	/// R-5-SLC
	/// </summary>
	public const short WEAPON_38	= 38;
	/// <summary>
	/// M249 パラトゥルーパー
	/// </summary>
	public const short WEAPON_39	= 39;
	/// <summary>
	/// M240-02バリアント
	/// </summary>
	public const short WEAPON_40	= 40;
	/// <summary>
	/// M240D-PS
	/// </summary>
	public const short WEAPON_41	= 41;
	/// <summary>
	/// M240-20E3
	/// </summary>
	public const short WEAPON_42	= 42;
	/// <summary>
	/// M360P-01
	/// </summary>
	public const short WEAPON_43	= 43;
	
	/// <summary>
	/// 配列のサイズ
	/// </summary>
	public const short TEXT_MAX	= 44;
}
