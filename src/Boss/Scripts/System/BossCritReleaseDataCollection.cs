/// <summary>
/// クリティカルによるアイテムドロップ設定の一覧
/// ミッション（MissionList）が指定するボス種類・ランクの組ごとに1行
/// </summary>
public class BossCritReleaseDataCollection {
	/// <summary>
	/// Private constructor so no instance can be made; the table is reached only through the static
	/// Get and GetCount.
	/// </summary>
	private BossCritReleaseDataCollection() //パブリックコンストラクタを潰しておく
	{
	}

	//配列の定義 (boss_id, boss_rank, crit_release_rate[%])
	private static readonly BossCritReleaseData[] COLLECTION = {
		// 1: GORILLA ゴリラ
		new BossCritReleaseData(1, 1, 10.0f),
		new BossCritReleaseData(1, 2, 8.0f),
		new BossCritReleaseData(1, 3, 6.0f),
		// 2: WORM ワーム
		new BossCritReleaseData(2, 1, 10.0f),
		new BossCritReleaseData(2, 2, 8.0f),
		new BossCritReleaseData(2, 3, 6.0f),
		// 3: TIGER 虎
		new BossCritReleaseData(3, 1, 10.0f),
		new BossCritReleaseData(3, 2, 8.0f),
		new BossCritReleaseData(3, 3, 6.0f),
		// 4: IGUANA イグアナ
		new BossCritReleaseData(4, 1, 10.0f),
		new BossCritReleaseData(4, 2, 8.0f),
		// 5: DINOSAUR 恐竜
		new BossCritReleaseData(5, 1, 10.0f),
		new BossCritReleaseData(5, 2, 8.0f),
		new BossCritReleaseData(5, 3, 6.0f),
		// 7: EAGLE 鷲
		new BossCritReleaseData(7, 1, 10.0f),
		new BossCritReleaseData(7, 2, 8.0f),
		new BossCritReleaseData(7, 3, 6.0f),
		// 8: BEE ハチ
		new BossCritReleaseData(8, 1, 10.0f),
		new BossCritReleaseData(8, 2, 8.0f),
		new BossCritReleaseData(8, 3, 6.0f),
	};

	//引数としてインデックスをもらい、配列から返す
	public static BossCritReleaseData Get(int _i) {
		// An index outside 0 to GetCount()-1 throws IndexOutOfRangeException from the array
		// access.
		return COLLECTION[_i];
	}

	//用意した配列の実数を返す
	public static int GetCount() {
		// Counts every row above (3+3+3+2+3+3+3), so this returns 20.
		return COLLECTION.Length;
	}
}
