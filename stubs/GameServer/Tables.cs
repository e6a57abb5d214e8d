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
			LEGS = 48, FACE = 49, COLOR = 50, OPE_GROUP = 51, GROWTH_POINT = 52, MAXHP = 53, HEAL = 54, AGILITY = 55, ACTION = 56,
			ITEM_ELEMENT = 57, RECIPE_NO = 58, RECIPEBOX0 = 60, ITEMPOST = 61, ARMSPOST = 62, TUTORIAL = 63;

		// result codes (enumERR_CODE)
		public const byte OUTOFRANGE = 1, LESSMONEY = 2, LESSPOINT = 3, MAXIMUM = 4, NO_TABLE = 5, BAG_FULL = 8,
			PRICELESS = 9, NOT_LOGIN = 12, ROOM_FULL = 14, ROOM_LOCK = 15, GARNOREX_ATT = 16, NO_SCORE = 18,
			NO_JOB = 19, NO_ID = 20, NO_CHARACTER = 21, ALREADYBOUGHT = 22, EMPTY = 23, INCOMPLETE = 26,
			INSUFFICIENT = 25, NO_CHAR_NO = 27, NOT_EMPTYCHAR = 28, DUPLICATE = 29, SUCCESS = 127, UNKNOWNCMD = 193,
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

		// the client's ItemListParamCollection (ItemParam.ID, price, sell) and WeaponListParamCollection (uniqueNo, price, sell)
		public static readonly ShopRow[] Shop = {
			new ShopRow(0, 1, 100, 50), new ShopRow(0, 2, 300, 150), new ShopRow(0, 3, 800, 400),
			new ShopRow(0, 4, 500, 250), new ShopRow(0, 5, 1000, 500), new ShopRow(0, 6, 2000, 1000),
			new ShopRow(0, 7, 0, 200), new ShopRow(0, 8, 0, 400), new ShopRow(0, 9, 0, 800), new ShopRow(0, 10, 0, 200),
			new ShopRow(0, 11, 0, 400), new ShopRow(0, 12, 0, 800), new ShopRow(0, 13, 300, 150),
			new ShopRow(0, 14, 500, 250), new ShopRow(0, 15, 1000, 500), new ShopRow(0, 16, 500, 250),
			new ShopRow(0, 17, 1000, 500), new ShopRow(0, 18, 500, 250), new ShopRow(0, 19, 1000, 500),
			new ShopRow(0, 22, 1500, 750), new ShopRow(0, 23, 1500, 750), new ShopRow(0, 24, 2000, 1000),
			new ShopRow(0, 25, 2000, 1000), new ShopRow(0, 26, 2500, 1250), new ShopRow(0, 27, 2500, 1250),
			new ShopRow(0, 28, 3000, 1500), new ShopRow(0, 29, 3000, 1500), new ShopRow(0, 30, 0, 10),
			new ShopRow(0, 31, 0, 20), new ShopRow(0, 32, 0, 30), new ShopRow(0, 33, 0, 40), new ShopRow(0, 34, 0, 50),
			new ShopRow(0, 35, 0, 60), new ShopRow(0, 36, 0, 70), new ShopRow(0, 37, 0, 80), new ShopRow(0, 38, 0, 90),
			new ShopRow(0, 39, 0, 100), new ShopRow(0, 40, 0, 110), new ShopRow(0, 41, 0, 120), new ShopRow(0, 42, 0, 130),
			new ShopRow(0, 43, 0, 140), new ShopRow(0, 44, 0, 150), new ShopRow(0, 45, 0, 160), new ShopRow(0, 46, 0, 170),
			new ShopRow(0, 47, 0, 180), new ShopRow(0, 48, 0, 190), new ShopRow(0, 49, 0, 200), new ShopRow(0, 50, 0, 210),
			new ShopRow(0, 51, 0, 220), new ShopRow(0, 52, 0, 230), new ShopRow(0, 53, 0, 240), new ShopRow(0, 54, 0, 250),
			new ShopRow(0, 55, 0, 260), new ShopRow(0, 56, 0, 270), new ShopRow(0, 57, 0, 280), new ShopRow(0, 58, 0, 290),
			new ShopRow(0, 59, 0, 300), new ShopRow(0, 60, 0, 310), new ShopRow(0, 61, 1500, 750),
			new ShopRow(0, 62, 2000, 1000), new ShopRow(0, 63, 2500, 1250), new ShopRow(0, 64, 3000, 1500),
			new ShopRow(0, 65, 3500, 1750), new ShopRow(0, 66, 4000, 2000), new ShopRow(0, 67, 4500, 2250),
			new ShopRow(0, 68, 5000, 2500), new ShopRow(0, 69, 5500, 2750), new ShopRow(0, 70, 6000, 3000),
			new ShopRow(0, 71, 0, 500), new ShopRow(0, 72, 0, 1000), new ShopRow(0, 73, 0, 3000),
			new ShopRow(1, 2, 1000, 500), new ShopRow(1, 3, 0, 1500), new ShopRow(1, 4, 0, 3000),
			new ShopRow(1, 29, 1500, 750), new ShopRow(1, 30, 0, 2000), new ShopRow(1, 40, 2000, 1000),
			new ShopRow(1, 41, 0, 2500), new ShopRow(1, 50, 1200, 600), new ShopRow(1, 51, 1500, 750),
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

		/// <summary>Weapon a new character of each job (1..4) starts with (job 2, Jaganote, can't equip traps: EnableSlotTrap).</summary>
		public static readonly int[] StarterWeapon = { 2, 40, 29, 50 };

		/// <summary>First status of a new character per job (1..4), the client's CharaMakeJobSelect.FirstStatus:
		/// MaxHP, Heal, OverBoost, Agility.</summary>
		public static readonly int[,] FirstStatus = {
			{ 10, 20, 10, 5 },
			{ 20, 10, 5, 10 },
			{ 5, 10, 20, 10 },
			{ 10, 5, 10, 20 },
		};

		/// <summary>The categories of FirstStatus' columns, as PlayerData reads them back (OverBoost is ACTION).</summary>
		public static readonly int[] FirstStatusCategory = { MAXHP, HEAL, ACTION, AGILITY };

		/// <summary>Growth point cost ratio per job (1..4) and parameter (MAXHP, HEAL, AGILITY, ACTION), the client's
		/// MyRoomParamScene.GetNeedGrowthPoint.</summary>
		public static readonly float[,] GrowthRatio = {
			{ 1.5f, 1.0f, 1.5f, 1.75f },
			{ 1.0f, 1.5f, 1.75f, 1.5f },
			{ 1.75f, 1.5f, 1.0f, 1.5f },
			{ 1.5f, 1.75f, 1.5f, 1.0f },
		};

		/// <summary>
		/// A blacksmith recipe: the weapon it makes, the weapon it is made from, its shop price, the cost and time of
		/// making it, and the materials it uses up (item id, count, ...).
		/// </summary>
		public struct Recipe
		{
			public int id;
			public int weaponID;
			public int baseWeaponID;
			public int price;
			public int createPrice;
			public int makeTime;
			public int[] materials;
			public Recipe(int _id, int _weapon, int _base, int _price, int _create, int _time, params int[] _materials)
			{
				id = _id; weaponID = _weapon; baseWeaponID = _base; price = _price; createPrice = _create; makeTime = _time; materials = _materials;
			}
		}

		// the client's WeaponRecipeCollection (id, weaponID, baseWeaponID, price, createPrice, makeTime, materials as ItemParam.ID
		// MATERIAL_1 = 30 ...)
		public static readonly Recipe[] Recipes = {
			new Recipe(1, 3, 2, 300, 500, 300, 30, 2, 31, 1),
			new Recipe(2, 4, 3, 800, 1500, 600, 37, 2, 38, 2, 32, 1),
			new Recipe(3, 30, 29, 400, 700, 300, 33, 2, 34, 1),
			new Recipe(4, 41, 40, 1000, 2000, 900, 39, 3, 40, 2, 41, 1, 35, 1),
			new Recipe(28, 51, 50, 1500, 3000, 1200, 49, 3, 50, 2, 46, 1),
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

		/// <summary>
		/// A weapon or part row: its kind (WeaponParam.WeaponKind: 1 rifle, 2 sniper, 3 bazooka, 4 trap), its default
		/// parts B and C (bodies), and what a custom's price and time are computed from (parts): response time and
		/// its step, attack and step, life damage rate and step, reload time and step, critical rate and step (%),
		/// critical damage and step (%).
		/// </summary>
		public struct WeaponRow
		{
			public int id, kind, partsB, partsC, attack, attackStep, life, lifeStep;
			public float response, responseStep, reload, reloadStep, critical, criticalStep, criticalDamage, criticalDamageStep;
			public WeaponRow(int _id, int _kind, int _partsB, int _partsC, float _response, float _responseStep, int _attack, int _attackStep,
				int _life, int _lifeStep, float _reload, float _reloadStep, float _critical, float _criticalStep, float _criticalDamage, float _criticalDamageStep)
			{
				id = _id; kind = _kind; partsB = _partsB; partsC = _partsC; response = _response; responseStep = _responseStep;
				attack = _attack; attackStep = _attackStep; life = _life; lifeStep = _lifeStep; reload = _reload; reloadStep = _reloadStep;
				critical = _critical; criticalStep = _criticalStep; criticalDamage = _criticalDamage; criticalDamageStep = _criticalDamageStep;
			}
		}

		// the client's WeaponListParamCollection (uniqueNo, weaponKind, partsBModel, partsCModel, fireStartTime, Per_fireStartTime,
		// attackPower, Per_attackPower, lifeDamageRate, Pre_lifeDamage, reloadTime, Pre_reloadTime, criticalRate, Pre_criticalRate,
		// criticalDamageRate, PrecriticalDamageRate); bodies first, then parts (ACT2 101/102, ACT3 201/202)
		public static readonly WeaponRow[] Weapons = {
			new WeaponRow(2, 1, 101, 201, 0.1f, 0f, 20, 2, 0, 0, 2f, 0.05f, 5f, 1f, 150f, 6f),
			new WeaponRow(3, 1, 101, 201, 0.1f, 0f, 28, 2, 0, 0, 2f, 0.05f, 5f, 1f, 150f, 6f),
			new WeaponRow(4, 1, 101, 201, 0.1f, 0f, 36, 2, 0, 0, 2f, 0.05f, 5f, 1f, 150f, 6f),
			new WeaponRow(29, 2, 102, 202, 0.3f, 0f, 120, 10, 0, 0, 2f, 0.05f, 15f, 1f, 150f, 6f),
			new WeaponRow(30, 2, 102, 202, 0.3f, 0f, 160, 10, 0, 0, 2f, 0.05f, 15f, 1f, 150f, 6f),
			new WeaponRow(40, 3, 101, 202, 0.4f, 0f, 150, 12, 0, 0, 3f, 0.05f, 5f, 1f, 150f, 6f),
			new WeaponRow(41, 3, 101, 202, 0.4f, 0f, 200, 12, 0, 0, 3f, 0.05f, 5f, 1f, 150f, 6f),
			new WeaponRow(50, 4, 0, 0, 0.5f, 0f, 200, 2, 0, 0, 5f, 0.05f, 5f, 1f, 150f, 6f),
			new WeaponRow(51, 4, 0, 0, 0.5f, 0f, 0, 2, 0, 0, 5f, 0.05f, 5f, 1f, 150f, 6f),
			new WeaponRow(101, 3, 0, 0, 0.2f, 0f, 80, 5, 0, 0, 2f, 0.05f, 5f, 1f, 150f, 6f),
			new WeaponRow(102, 1, 0, 0, 0.1f, 0f, 15, 2, 0, 0, 2f, 0.05f, 5f, 1f, 150f, 6f),
			new WeaponRow(201, 3, 0, 0, 0.1f, 0f, 60, 2, 0, 0, 2f, 0.05f, 5f, 1f, 150f, 6f),
			new WeaponRow(202, 2, 0, 0, 0.1f, 0f, 200, 2, 0, 0, 2f, 0.05f, 5f, 1f, 150f, 6f),
		};

		public static int FindWeapon(int _id)
		{
			for (int i = 0; i < Weapons.Length; i++) {
				if (Weapons[i].id == _id) {
					return i;
				}
			}
			return -1;
		}

		/// <summary>SendGameInfo's action request ("ACTR" in the action field of the game info).</summary>
		public const int ActionRequestCode = 0x41435452;

		/// <summary>
		/// The actions the game server hands out in turn on the target's requests, per boss type (GameConst.BossType
		/// 1..8), life state of the server's life (BossStatus: first, middle at MIDDLE_RATE, pinch at PINCH_RATE) and
		/// distance band of the target (BossActionRange): the state numbers of the client's tables, the same at every
		/// rank (the eagle's has rank 1 only). Tables of single states (boss01/02/03/08ActionList, state pattern 0)
		/// most likely first; tables of action lists (boss04ActionList, boss05ActionList from
		/// Boss005StateListCollection, boss07ActionList from Boss007StateListCollection) list by list, each list's
		/// states in the order the boss runs them (its invalid 0 left out). The iguana takes its near lists at any
		/// distance (boss04StateDecide), so it has one band.
		/// </summary>
		public static readonly int[][][][] BossActions = {
			null,
			new[] {
				new[] { new[] { 2, 6, 12 }, new[] { 3, 6, 7, 12 }, new[] { 7, 8, 12 } },
				new[] { new[] { 2, 6, 4, 12 }, new[] { 3, 8, 6, 4 }, new[] { 7, 4, 12 } },
				new[] { new[] { 6, 2, 4, 12 }, new[] { 3, 6, 4, 12 }, new[] { 4, 7, 8 } },
			},
			new[] {
				new[] { new[] { 1, 9, 12 }, new[] { 1, 9, 3, 12 }, new[] { 3, 1, 9, 12 } },
				new[] { new[] { 1, 12, 9 }, new[] { 1, 5, 9, 12 }, new[] { 12, 9, 8, 1 } },
				new[] { new[] { 1, 3 }, new[] { 5, 2, 6 }, new[] { 8, 7 } },
			},
			new[] {
				new[] { new[] { 3, 1, 2, 8 }, new[] { 4, 6, 5, 9 }, new[] { 5, 6, 9 } },
				new[] { new[] { 3, 1, 2, 7 }, new[] { 4, 6, 5, 7 }, new[] { 5, 9, 7 } },
				new[] { new[] { 3, 2, 1, 7 }, new[] { 5, 4, 6, 7 }, new[] { 5, 7, 9 } },
			},
			new[] {
				new[] { new[] { 3, 2, 4, 1, 7 } },
				new[] { new[] { 5, 2, 6, 3, 1 } },
				new[] { new[] { 7, 4, 2 } },
			},
			new[] {
				new[] { new[] { 1, 5 }, new[] { 7, 1, 6, 7, 1 }, new[] { 6, 4, 6, 4, 6, 6, 4, 7, 6 } },
				new[] { new[] { 6, 2, 2, 5, 5, 2 }, new[] { 7, 6, 6, 7, 7 }, new[] { 6, 4, 6, 4, 7, 2, 4, 6, 6 } },
				new[] { new[] { 6, 3, 5, 3, 3, 5 }, new[] { 7, 6, 3, 6, 7, 5, 7 }, new[] { 6, 4, 6, 4, 7, 3 } },
			},
			null,
			new[] {
				new[] { new[] { 2, 7, 8 }, new[] { 3, 8 }, new[] { 4, 8 } },
				new[] { new[] { 2, 3, 8 }, new[] { 7, 4, 8 }, new[] { 4, 8, 3 } },
				new[] { new[] { 7, 8, 5 }, new[] { 4, 8, 5 }, new[] { 8, 5, 4 } },
			},
			new[] {
				new[] { new[] { 11, 9, 8, 10 }, new[] { 8, 11, 9, 10 }, new[] { 11, 9, 10 } },
				new[] { new[] { 11, 9, 8, 10 }, new[] { 11, 8, 12, 10 }, new[] { 11, 10, 9, 12 } },
				new[] { new[] { 11, 10, 8, 9 }, new[] { 11, 8, 10, 12 }, new[] { 11, 10, 10, 12 } },
			},
		};

		/// <summary>The life state (0 first, 1 middle, 2 pinch) of _life of _maxLife, as BossStatus judges it.</summary>
		public static int BossLifeState(int _life, int _maxLife)
		{
			float rate = _maxLife > 0 ? (float)_life / _maxLife : 1f;
			return rate <= 0.25f ? 2 : rate <= 0.5f ? 1 : 0;
		}

		/// <summary>
		/// The distance band of BossActions for the distance a target reports (-1: none, as far): near under 200 and
		/// middle under 400 (BossActionDecide), the dinosaur's middle under 600 (boss05StateDecide), the eagle's near
		/// under 300 and middle under 700 (boss07StateDecide).
		/// </summary>
		public static int BossActionRange(int _bossType, float _distance)
		{
			float near = _bossType == 7 ? 300f : 200f, middle = _bossType == 5 ? 600f : _bossType == 7 ? 700f : 400f;
			return (_distance >= 0f && _distance < near) ? 0 : (_distance >= 0f && _distance < middle) ? 1 : 2;
		}

		/// <summary>
		/// Boss life at rank 0 per boss type (GameConst.BossType 1..8); rank n multiplies it by n+1. The client holds
		/// no boss life (BossStatus's inspector life is only the offline one), so these are the stand-in's: one
		/// player's fire through the HUD (some 30 life a second while it hits, 5-10 on average as the boss moves and
		/// closes in) takes a rank-1 boss in two to four minutes of the map's 600 s time-up; a room of four takes
		/// the higher ranks.
		/// </summary>
		public static readonly int[] BossLife = { 0, 600, 650, 600, 700, 750, 600, 700, 775 };

		/// <summary>The missions whose condition is IE_COUNT in the client's MissionList: their point is the item element
		/// earned in them; every other mission (DESTROY_COUNT, DESTROY_TIME) counts one a success.</summary>
		public static readonly int[] IeCountMissions = { 2, 5, 8, 11, 13, 16, 19, 22, 25, 28, 31 };

		public static int BossMaxLife(int _bossType, int _rank)
		{
			int type = (_bossType >= 1 && _bossType < BossLife.Length) ? _bossType : 1;
			return BossLife[type] * (_rank + 1);
		}
	}
}
