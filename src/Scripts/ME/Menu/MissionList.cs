/// <summary>
/// ミッションの一覧
/// 作戦（OperationDataCollection）ごとに、討伐するボス・ランク・マップ・達成条件を持つ
/// </summary>
public sealed class MissionList
{
	/// <summary>
	/// ミッション1件の情報
	/// </summary>
	public sealed class MissionInfo
	{
		/// <summary>
		/// Runs from 1 to 32 in COLLECTION, each equal to its array index plus one.
		/// GetMissionByMissionNo matches on this value, not on the index.
		/// </summary>
		public int missionNo;							// ミッション番号（1～、ミッションポイントの番号）
		public int phase;								// フェイズ
		public int operationNo;							// フェイズ内の作戦番号
		/// <summary>
		/// Only GORILLA, WORM, TIGER and BEE also have achievement slots in AchievementsManager.
		/// </summary>
		public GameConst.BossType bossType;				// 討伐するボス
		/// <summary>
		/// Equal to the phase number in every entry of the table.
		/// </summary>
		public int rank;								// ボスのランク
		public GameConst.MapType mapType;				// マップ
		public MissionTargetManager.Factor conditions;	// 達成条件
		/// <summary>
		/// Its meaning depends on conditions. In the table, DESTROY_COUNT uses 1, 2 or 3 by phase,
		/// IE_COUNT uses 300, 600 or 900, and DESTROY_TIME is always 1.
		/// </summary>
		public int completeValue;						// 達成に必要な値
		/// <summary>
		/// In the table it rises within each phase; for example, phase 1 goes from 100 to 300.
		/// </summary>
		public int completeReward;						// 達成報酬(IE)
		/// <summary>
		/// Set per phase in the table: 200 in phase 1, 400 in phase 2 and 600 in phase 3.
		/// </summary>
		public int successCregit;						// 成功時の獲得クレジット

		/// <summary>
		/// Assigns every field in parameter order, the same column order listed before COLLECTION.
		/// </summary>
		public MissionInfo(int _missionNo, int _phase, int _operationNo, GameConst.BossType _bossType, int _rank,
			GameConst.MapType _mapType, MissionTargetManager.Factor _conditions, int _completeValue, int _completeReward, int _successCregit)
		{
			missionNo		= _missionNo;
			phase			= _phase;
			operationNo		= _operationNo;
			bossType		= _bossType;
			rank			= _rank;
			mapType			= _mapType;
			conditions		= _conditions;
			completeValue	= _completeValue;
			completeReward	= _completeReward;
			successCregit	= _successCregit;
		}

		/// <summary>
		/// 複製（一覧の情報は書き換えずに、呼び出し側が保持・クリアできるようにする）
		/// </summary>
		public MissionInfo(MissionInfo _src)
			: this(_src.missionNo, _src.phase, _src.operationNo, _src.bossType, _src.rank,
				_src.mapType, _src.conditions, _src.completeValue, _src.completeReward, _src.successCregit)
		{
		}

		/// <summary>
		/// 情報をクリア
		/// </summary>
		public void Clear()
		{
			// Resets numbers to 0 and enum fields to their INVALID members. A cleared copy then
			// matches no mission number in the table, since those start at 1.
			missionNo		= 0;
			phase			= 0;
			operationNo		= 0;
			bossType		= GameConst.BossType.INVALID;
			rank			= 0;
			mapType			= GameConst.MapType.INVALID;
			conditions		= MissionTargetManager.Factor.INVALID;
			completeValue	= 0;
			completeReward	= 0;
			successCregit	= 0;
		}

		/// <summary>
		/// ミッション成功時の獲得クレジット
		/// </summary>
		public int GetSuccessCregit()
		{
			// Returns the stored field unchanged, with no rank or condition scaling applied here.
			return successCregit;
		}
	}

	// (missionNo, phase, operationNo, bossType, rank, mapType, conditions, completeValue, completeReward, successCregit)
	private static readonly MissionInfo[] COLLECTION =
	{
		// フェイズ1
		new MissionInfo( 1, 1,  1, GameConst.BossType.GORILLA , 1, GameConst.MapType.DOME    , MissionTargetManager.Factor.DESTROY_COUNT,   1, 100, 200),
		new MissionInfo( 2, 1,  2, GameConst.BossType.TIGER   , 1, GameConst.MapType.DOME    , MissionTargetManager.Factor.IE_COUNT     , 300, 100, 200),
		new MissionInfo( 3, 1,  3, GameConst.BossType.WORM    , 1, GameConst.MapType.DESERT  , MissionTargetManager.Factor.DESTROY_TIME ,   1, 150, 200),
		new MissionInfo( 4, 1,  4, GameConst.BossType.GORILLA , 1, GameConst.MapType.DOME    , MissionTargetManager.Factor.DESTROY_COUNT,   1, 150, 200),
		new MissionInfo( 5, 1,  5, GameConst.BossType.IGUANA  , 1, GameConst.MapType.CAVE    , MissionTargetManager.Factor.IE_COUNT     , 300, 150, 200),
		new MissionInfo( 6, 1,  6, GameConst.BossType.TIGER   , 1, GameConst.MapType.DOME    , MissionTargetManager.Factor.DESTROY_TIME ,   1, 200, 200),
		new MissionInfo( 7, 1,  7, GameConst.BossType.DINOSAUR, 1, GameConst.MapType.DESERT  , MissionTargetManager.Factor.DESTROY_COUNT,   1, 200, 200),
		new MissionInfo( 8, 1,  8, GameConst.BossType.WORM    , 1, GameConst.MapType.DESERT  , MissionTargetManager.Factor.IE_COUNT     , 300, 200, 200),
		new MissionInfo( 9, 1,  9, GameConst.BossType.EAGLE   , 1, GameConst.MapType.MOUNTAIN, MissionTargetManager.Factor.DESTROY_TIME ,   1, 250, 200),
		new MissionInfo(10, 1, 10, GameConst.BossType.IGUANA  , 1, GameConst.MapType.CAVE    , MissionTargetManager.Factor.DESTROY_COUNT,   1, 250, 200),
		new MissionInfo(11, 1, 11, GameConst.BossType.BEE     , 1, GameConst.MapType.MOUNTAIN, MissionTargetManager.Factor.IE_COUNT     , 300, 300, 200),
		// フェイズ2
		new MissionInfo(12, 2,  1, GameConst.BossType.GORILLA , 2, GameConst.MapType.DOME    , MissionTargetManager.Factor.DESTROY_COUNT,   2, 200, 400),
		new MissionInfo(13, 2,  2, GameConst.BossType.WORM    , 2, GameConst.MapType.DESERT  , MissionTargetManager.Factor.IE_COUNT     , 600, 200, 400),
		new MissionInfo(14, 2,  3, GameConst.BossType.TIGER   , 2, GameConst.MapType.DOME    , MissionTargetManager.Factor.DESTROY_TIME ,   1, 250, 400),
		new MissionInfo(15, 2,  4, GameConst.BossType.IGUANA  , 2, GameConst.MapType.CAVE    , MissionTargetManager.Factor.DESTROY_COUNT,   2, 250, 400),
		new MissionInfo(16, 2,  5, GameConst.BossType.DINOSAUR, 2, GameConst.MapType.DESERT  , MissionTargetManager.Factor.IE_COUNT     , 600, 300, 400),
		new MissionInfo(17, 2,  6, GameConst.BossType.EAGLE   , 2, GameConst.MapType.MOUNTAIN, MissionTargetManager.Factor.DESTROY_TIME ,   1, 300, 400),
		new MissionInfo(18, 2,  7, GameConst.BossType.BEE     , 2, GameConst.MapType.MOUNTAIN, MissionTargetManager.Factor.DESTROY_COUNT,   2, 350, 400),
		new MissionInfo(19, 2,  8, GameConst.BossType.GORILLA , 2, GameConst.MapType.DOME    , MissionTargetManager.Factor.IE_COUNT     , 600, 350, 400),
		new MissionInfo(20, 2,  9, GameConst.BossType.TIGER   , 2, GameConst.MapType.DOME    , MissionTargetManager.Factor.DESTROY_TIME ,   1, 400, 400),
		new MissionInfo(21, 2, 10, GameConst.BossType.WORM    , 2, GameConst.MapType.DESERT  , MissionTargetManager.Factor.DESTROY_COUNT,   2, 400, 400),
		new MissionInfo(22, 2, 11, GameConst.BossType.IGUANA  , 2, GameConst.MapType.CAVE    , MissionTargetManager.Factor.IE_COUNT     , 600, 400, 400),
		new MissionInfo(23, 2, 12, GameConst.BossType.DINOSAUR, 2, GameConst.MapType.DESERT  , MissionTargetManager.Factor.DESTROY_TIME ,   1, 400, 400),
		new MissionInfo(24, 2, 13, GameConst.BossType.EAGLE   , 2, GameConst.MapType.MOUNTAIN, MissionTargetManager.Factor.DESTROY_COUNT,   2, 450, 400),
		new MissionInfo(25, 2, 14, GameConst.BossType.BEE     , 2, GameConst.MapType.MOUNTAIN, MissionTargetManager.Factor.IE_COUNT     , 600, 450, 400),
		new MissionInfo(26, 2, 15, GameConst.BossType.GORILLA , 2, GameConst.MapType.DOME    , MissionTargetManager.Factor.DESTROY_TIME ,   1, 450, 400),
		// フェイズ3
		new MissionInfo(27, 3,  1, GameConst.BossType.GORILLA , 3, GameConst.MapType.DOME    , MissionTargetManager.Factor.DESTROY_COUNT,   3, 300, 600),
		new MissionInfo(28, 3,  2, GameConst.BossType.WORM    , 3, GameConst.MapType.DESERT  , MissionTargetManager.Factor.IE_COUNT     , 900, 300, 600),
		new MissionInfo(29, 3,  3, GameConst.BossType.TIGER   , 3, GameConst.MapType.DOME    , MissionTargetManager.Factor.DESTROY_TIME ,   1, 300, 600),
		new MissionInfo(30, 3,  4, GameConst.BossType.DINOSAUR, 3, GameConst.MapType.DESERT  , MissionTargetManager.Factor.DESTROY_COUNT,   3, 350, 600),
		new MissionInfo(31, 3,  5, GameConst.BossType.EAGLE   , 3, GameConst.MapType.MOUNTAIN, MissionTargetManager.Factor.IE_COUNT     , 900, 350, 600),
		new MissionInfo(32, 3,  6, GameConst.BossType.BEE     , 3, GameConst.MapType.MOUNTAIN, MissionTargetManager.Factor.DESTROY_TIME ,   1, 400, 600),
	};

	/// <summary>
	/// Created lazily by the instance getter. The table is static, so any instance reads the same
	/// data.
	/// </summary>
	private static MissionList s_instance;

	/// <summary>
	/// 常時アクセス
	/// </summary>
	public static MissionList instance
	{
		get
		{
			if( s_instance == null )
			{
				// The first access builds the only instance, and the private constructor blocks
				// any other.
				s_instance = new MissionList();
			}
			return s_instance;
		}
	}

	private MissionList()
	{
	}

	/// <summary>
	/// ミッションの数
	/// </summary>
	public int missionCount
	{
		// This is 32 with the table as shown, so valid indices for Get are 0 to 31.
		get { return COLLECTION.Length; }
	}

	/// <summary>
	/// インデックスでミッションを取得
	/// </summary>
	public MissionInfo Get(int _index)
	{
		// Returns a new copy, so callers can change or Clear it without altering COLLECTION. An
		// index outside 0 to missionCount - 1 throws IndexOutOfRangeException.
		return new MissionInfo(COLLECTION[_index]);
	}

	/// <summary>
	/// インデックスでミッションを取得
	/// </summary>
	public MissionInfo GetMissionInfo(int _index)
	{
		// Gives the same result as Get: a fresh copy on each call.
		return Get(_index);
	}

	/// <summary>
	/// ミッション番号（部屋情報に入っている番号）でミッションを取得
	/// </summary>
	public MissionInfo GetMissionByMissionNo(byte _missionNo)
	{
		// A linear scan; for example, missionNo 12 stops at index 11 and returns a copy of that
		// phase 2 entry.
		for( int i = 0; i < COLLECTION.Length; i++ )
		{
			// The byte argument is widened to int for the comparison, so only numbers 0 to 255 can
			// be asked for.
			if( COLLECTION[i].missionNo == _missionNo )
			{
				return Get(i);
			}
		}

		// Unknown numbers, including 0 and anything above 32 with this table, log a warning and
		// return null, so callers must check for null.
		DebugUtil.LogWarning("未知のミッション番号:" + _missionNo);
		return null;
	}

	/// <summary>
	/// 作戦の中で何番目のミッションか（0～）
	/// </summary>
	public static int GetMissionIndexInOperation(MissionInfo _mission)
	{
		// Counts earlier table entries that share the mission's phase and operationNo until its
		// own missionNo is reached. Each phase and operation pair appears once in the table, so
		// every listed mission yields 0. A mission not in the table yields -1, and a null argument
		// throws.
		int index = 0;
		for( int i = 0; i < COLLECTION.Length; i++ )
		{
			MissionInfo info = COLLECTION[i];
			// Entries from other operations are skipped and do not advance the index.
			if( info.phase != _mission.phase || info.operationNo != _mission.operationNo )
			{
				continue;
			}
			if( info.missionNo == _mission.missionNo )
			{
				return index;
			}
			index++;
		}
		return -1;
	}

	/// <summary>
	/// ミッションが所属する作戦を取得
	/// </summary>
	public static OperationData GetOperationByMission(MissionInfo _mission)
	{
		// Delegates to OperationOpenManager and returns its result unchanged.
		return OperationOpenManager.GetOperaitonByMission(_mission);
	}
}
