// Stand-in for the game server's own data: its copies of the block layout, versions, shop list, recipes and rewards.
using System;

namespace GameServer
{
	/// <summary>
	/// The few constants the server shares with the client (contract: the comment at the top of src/LanClient.cs).
	/// </summary>
	public static class Tables
	{
		public static readonly byte[] Header = { 0x4C, 0x9E, 0x8E, 0x57, 0xA1, 0xCE };
		public static readonly byte[] Version = { 1, 0, 4, 2 };
		public const int PWsize = 16;
		public const int RoomMax = 32;
		public const int RoomDataSize = 128;
		public const int AvatarSize = 25;

		// category (1..64) -> block size (OnlineBehaviour.Awake)
		public static readonly int[] CategorySize = {
			4, 4, 4, 4, 240, 144, 144, 144, 144, 144, 144, 144, 144, 144, 144, 240,
			240, 240, 240, 240, 240, 240, 240, 240, 240, 240, 240, 240, 240, 240, 240, 240,
			240, 240, 240, 32, 4, 240, 240, 240, 63, 20, 20, 4, 4, 4, 4, 4,
			4, 4, 240, 4, 4, 4, 4, 4, 4, 4, 32, 128, 63, 20, 128, 8 };

		// categories (category_gamedata)
		public const int CHAR_NO = 1, MONEY = 4, MAKE_ID = 5, ITEMBOX0 = 6, ARMSBOX0 = 16, PARAMBOX0 = 26, CNAME = 36,
			RECIPEPOST = 37, ITEMBAG = 41, ARMSBAG = 42, PARAMBAG = 43, JOB = 44, SEI = 45, HEAD = 46, BODY = 47,
			LEGS = 48, FACE = 49, COLOR = 50, OPE_GROUP = 51, GROWTH_POINT = 52, MAXHP = 53, ACTION = 56,
			ITEM_ELEMENT = 57, RECIPE_NO = 58, RECIPEBOX0 = 60, ITEMPOST = 61, ARMSPOST = 62, TUTORIAL = 63;

		// result codes (enumERR_CODE)
		public const byte OUTOFRANGE = 1, LESSMONEY = 2, LESSPOINT = 3, MAXIMUM = 4, NO_TABLE = 5, BAG_FULL = 8,
			PRICELESS = 9, NOT_LOGIN = 12, ROOM_FULL = 14, ROOM_LOCK = 15, GARNOREX_ATT = 16, NO_SCORE = 18,
			NO_JOB = 19, NO_ID = 20, NO_CHARACTER = 21, ALREADYBOUGHT = 22, EMPTY = 23, INCOMPLETE = 26,
			NO_CHAR_NO = 27, NOT_EMPTYCHAR = 28, DUPLICATE = 29, SUCCESS = 127, UNKNOWNCMD = 193,
			STR_RE_ARMS = 96, STR_NO_ARMS = 32, STR_NO_GOLD = 33, GR_FAILED = 255;

		/// <summary>A shop row: kind 0 = item (3-byte slot), 1 = arms (5-byte slot); price 0 = not sold, only bought back.</summary>
		public struct ShopRow
		{
			public int kind;
			public int id;
			public int price;
			public int sell;
			public ShopRow(int _kind, int _id, int _price, int _sell) { kind = _kind; id = _id; price = _price; sell = _sell; }
		}

		public static readonly ShopRow[] Shop = {
			new ShopRow(0, 1, 50, 25),		// CONSUMABLES_HEAL_HP1
			new ShopRow(0, 2, 100, 50),		// CONSUMABLES_HEAL_HP2
			new ShopRow(0, 4, 200, 100),	// AUTO_RASE_DEAD_SELF1
			new ShopRow(0, 13, 100, 50),	// CONSUMABLES_AMMO_TRAP
			new ShopRow(0, 14, 300, 150),	// ARMOR_HEAD_001
			new ShopRow(0, 16, 300, 150),	// ARMOR_BODY_001
			new ShopRow(0, 18, 300, 150),	// ARMOR_LEG_001
			new ShopRow(0, 30, 0, 20),		// MATERIAL_1..4 (mission rewards)
			new ShopRow(0, 31, 0, 20),
			new ShopRow(0, 32, 0, 20),
			new ShopRow(0, 33, 0, 20),
			new ShopRow(1, 2, 500, 250),
			new ShopRow(1, 29, 500, 250),
			new ShopRow(1, 40, 500, 250),
			new ShopRow(1, 50, 500, 250),
		};

		public static int FindShop(int _kind, int _id)
		{
			for (int i = 0; i < Shop.Length; i++) {
				if (Shop[i].kind == _kind && Shop[i].id == _id) {
					return i;
				}
			}
			return -1;
		}

		/// <summary>Weapon a new character of each job (1..4) starts with.</summary>
		public static readonly int[] StarterWeapon = { 2, 50, 29, 40 };

		/// <summary>A blacksmith recipe: the weapon it makes, its shop price, the cost and time of making it.</summary>
		public struct Recipe
		{
			public int id;
			public int weaponID;
			public int price;
			public int createPrice;
			public int makeTime;
			public Recipe(int _id, int _weapon, int _price, int _create, int _time) { id = _id; weaponID = _weapon; price = _price; createPrice = _create; makeTime = _time; }
		}

		public static readonly Recipe[] Recipes = {
			new Recipe(1, 3, 500, 300, 60),
			new Recipe(2, 30, 500, 300, 60),
			new Recipe(3, 41, 800, 400, 120),
			new Recipe(4, 51, 800, 400, 120),
		};

		public static int FindRecipe(int _id)
		{
			for (int i = 0; i < Recipes.Length; i++) {
				if (Recipes[i].id == _id) {
					return i;
				}
			}
			return -1;
		}

		/// <summary>Seconds a weapon custom (parts combine) takes.</summary>
		public const int CombineTime = 60;

		/// <summary>Boss life at rank 0 per boss type (GameConst.BossType 1..8); rank n multiplies it by n+1.</summary>
		public static readonly int[] BossLife = { 0, 30000, 36000, 32000, 40000, 45000, 30000, 42000, 48000 };

		public static int BossMaxLife(int _bossType, int _rank)
		{
			int type = (_bossType >= 1 && _bossType < BossLife.Length) ? _bossType : 1;
			return BossLife[type] * (_rank + 1);
		}
	}
}
