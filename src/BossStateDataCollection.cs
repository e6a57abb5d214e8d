/// <summary>
/// Every boss's states in one flat array, grouped by boss ID and then by state number.
/// </summary>
public class BossStateDataCollection {
    private BossStateDataCollection() //パブリックコンストラクタを潰しておく
    {
    }

    //配列の定義
    private static readonly BossStateData[] COLLECTION = {
		//SS000_0000用の登録データ bossID = 4
		new BossStateData(4, 0,  0f),  //0: Init
		new BossStateData(4, 1, 12f),  //1: アイドリング
		new BossStateData(4, 2,  5f),  //2: 救出
		new BossStateData(4, 3,  8f),  //3: 咆哮
		new BossStateData(4, 4, 10f),  //4: 走り回り
		new BossStateData(4, 5, 10f),  //5: 雑魚召喚
		new BossStateData(4, 6, 15f),  //6: 細切れ火炎
		new BossStateData(4, 7, 15f),  //7: 焼き払い
		
		//SS000_0010用の登録データ bossID = 5
		new BossStateData(5, 0,  0f),  //0: Init
		new BossStateData(5, 1, 24f),  //1: 通常攻撃1
		new BossStateData(5, 2, 32f),  //2: 通常攻撃2
		new BossStateData(5, 3, 40f),  //3: 通常攻撃3
		new BossStateData(5, 4, 10f),  //4: STATE4  Hurt1
		new BossStateData(5, 5, 13f),  //5: STATE5
		new BossStateData(5, 6,  6f),  //6: STATE6
		new BossStateData(5, 7, 10f),  //7: STATE7
		new BossStateData(5, 8,  1f),  //8: STATE8
		

		//SS000_0020用の登録データ bossID = 7
		new BossStateData(7, 0,  0f),  //0: Init
		new BossStateData(7, 1,  0f),  //1: STATE1
		new BossStateData(7, 2,  4f),  //2: STATE2
		new BossStateData(7, 3,  6f),  //3: STATE3
		new BossStateData(7, 4, 10f),  //4: STATE4
		new BossStateData(7, 5, 22f),  //5: STATE5
		new BossStateData(7, 6,  0f),  //6: STATE6
		new BossStateData(7, 7,  7f),  //7: STATE7
		new BossStateData(7, 8,  8f),  //8: STATE8
		
    };

    //引数としてインデックスをもらい、配列から返す
    public static BossStateData Get(int _i) {
        // _i is a position in the whole array, not a state number: 8 is boss 5 state 0. Out of
        // range throws IndexOutOfRangeException.
        return COLLECTION[_i];
    }

    //用意した配列の実数を返す
    public static int GetCount() {
        // Total over all bosses (8 + 9 + 9 = 26), not one boss's state count.
        return COLLECTION.Length;
    }
}
