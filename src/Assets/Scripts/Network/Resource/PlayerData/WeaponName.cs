/// <summary>
/// 武器名
/// </summary>
public class WeaponName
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
	/// サブ G36C
	/// </summary>
	public const short WEAPON_04	= 4;
	/// <summary>
	/// マシンガン M8
	/// </summary>
	public const short WEAPON_05	= 5;
	/// <summary>
	/// ロケットランチャー
	/// </summary>
	public const short WEAPON_06	= 6;
	/// <summary>
	/// アサルトライフル 最終
	/// </summary>
	public const short WEAPON_07	= 7;
	/// <summary>
	/// アサルトライフル M16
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
	/// サブ G36C
	/// </summary>
	public const short WEAPON_11	= 11;
	/// <summary>
	/// マシンガン M8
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
	/// Ids 22 to 34 have no name comment but still equal their own number, so the sequence from 0
	/// has no gap.
	/// </summary>
	public const short WEAPON_22	= 22;
	public const short WEAPON_23	= 23;
	public const short WEAPON_24	= 24;
	public const short WEAPON_25	= 25;
	public const short WEAPON_26	= 26;
	public const short WEAPON_27	= 27;
	public const short WEAPON_28	= 28;
	public const short WEAPON_29	= 29;
	public const short WEAPON_30	= 30;
	public const short WEAPON_31	= 31;
	public const short WEAPON_32	= 32;
	public const short WEAPON_33	= 33;
	public const short WEAPON_34	= 34;
	/// <summary>
	/// R-35-G3
	/// </summary>
	public const short WEAPON_35	= 35;
	/// <summary>
	/// R-39-G3
	/// </summary>
	public const short WEAPON_36	= 36;
	/// <summary>
	/// R-36-G3
	/// </summary>
	public const short WEAPON_37	= 37;
	/// <summary>
	/// R-5-SLC
	/// </summary>
	public const short WEAPON_38	= 38;
	/// <summary>
	/// R-06-G4C
	/// </summary>
	public const short WEAPON_39	= 39;
	/// <summary>
	/// PAO-03X
	/// </summary>
	public const short WEAPON_40	= 40;
	/// <summary>
	/// xm8ルビーベース
	/// </summary>
	public const short WEAPON_41	= 41;
	/// <summary>
	/// xm8カードリッジ
	/// </summary>
	public const short WEAPON_42	= 42;
	/// <summary>
	/// xm8ソウギョウキ
	/// </summary>
	public const short WEAPON_43	= 43;
	/// <summary>
	/// Ids 44 to 46 are also unnamed. Names in this class repeat, for example R-5-SLC on 15, 38 and
	/// 54, so tell entries apart by number, not by name.
	/// </summary>
	public const short WEAPON_44	= 44;
	public const short WEAPON_45	= 45;
	public const short WEAPON_46	= 46;
	/// <summary>
	/// Q-47-A3
	/// </summary>
	public const short WEAPON_47	= 47;
	/// <summary>
	/// R-58-SLC
	/// </summary>
	public const short WEAPON_48	= 48;
	/// <summary>
	/// R-06-G4C
	/// </summary>
	public const short WEAPON_49	= 49;
	/// <summary>
	/// K-12-S2
	/// </summary>
	public const short WEAPON_50	= 50;
	/// <summary>
	/// Q-47-A3
	/// </summary>
	public const short WEAPON_51	= 51;
	/// <summary>
	/// R-09-G3
	/// </summary>
	public const short WEAPON_52	= 52;
	/// <summary>
	/// K-08-S3
	/// </summary>
	public const short WEAPON_53	= 53;
	/// <summary>
	/// R-5-SLC
	/// </summary>
	public const short WEAPON_54	= 54;
	/// <summary>
	/// FAMAS-E412
	/// </summary>
	public const short WEAPON_55	= 55;
	/// <summary>
	/// M240-02バリアント
	/// </summary>
	public const short WEAPON_56	= 56;
	/// <summary>
	/// M240D-PS
	/// </summary>
	public const short WEAPON_57	= 57;
	/// <summary>
	/// M240-20E3
	/// </summary>
	public const short WEAPON_58	= 58;
	/// <summary>
	/// Q-37-20B2
	/// </summary>
	public const short WEAPON_59	= 59;
	/// <summary>
	/// Q-47-A3
	/// </summary>
	public const short WEAPON_60	= 60;
	/// <summary>
	/// M360P-01
	/// </summary>
	public const short WEAPON_61	= 61;
	/// <summary>
	/// STGR-MW
	/// </summary>
	public const short WEAPON_62	= 62;
	/// <summary>
	/// STGR-9M
	/// </summary>
	public const short WEAPON_63	= 63;
	/// <summary>
	/// STGR-37A1
	/// </summary>
	public const short WEAPON_64	= 64;
	/// <summary>
	/// STGR-38A1
	/// </summary>
	public const short WEAPON_65	= 65;
	/// <summary>
	/// These are the last ids. TEXT_MAX is 75, one past WEAPON_74, so an array sized by it covers 0
	/// to 74, including WEAPON_DUMMY at 0. Adding an id means raising TEXT_MAX with it. The same
	/// numbers in WeaponNameCharge and WeaponNameSub carry other names; for example, 22 is R-35-G3
	/// there but unnamed here.
	/// </summary>
	public const short WEAPON_66	= 66;
	public const short WEAPON_67	= 67;
	public const short WEAPON_68	= 68;
	public const short WEAPON_69	= 69;
	public const short WEAPON_70	= 70;
	public const short WEAPON_71	= 71;
	public const short WEAPON_72	= 72;
	public const short WEAPON_73	= 73;
	public const short WEAPON_74	= 74;
	
	/// <summary>
	/// 配列のサイズ
	/// </summary>
	public const short TEXT_MAX	= 75;
}
