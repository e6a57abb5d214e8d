/// <summary>
/// アバターの頭のパラメータ
/// </summary>
public struct AvatarHeadParam {
	/// <summary>
	/// 固有な番号
	/// </summary>
    public int uniqueNo;

	/// <summary>
	/// 顔で使用するモデル番号
	/// </summary>
    public int faceModel;

	/// <summary>
	/// 頭で使用するモデル番号
	/// </summary>
    public int headModel;

	/// <summary>
	/// カラー バリエーション
	/// </summary>
    public int color;

	/// <summary>
	/// コンストラクタ
	/// </summary>
	/// <param name="_uniqueNo">_unique no.</param>
	/// <param name="_faceModel">_face model.</param>
	/// <param name="_headModel">_head model.</param>
	/// <param name="_color">_color.</param>
    public AvatarHeadParam(int _uniqueNo, int _faceModel, int _headModel, int _color) {
    	uniqueNo = _uniqueNo;
        faceModel = _faceModel;
        headModel = _headModel;
        color = _color;
    }


}


/// <summary>
/// アバターの頭のパラメータコレクション
/// </summary>
public class AvatarHeadParamCollection {
	
	/// <summary>
	/// 隠蔽
	/// </summary>
	private AvatarHeadParamCollection() {
	}
	
	/// <summary>
	/// Each entry's uniqueNo equals its array index, so Get(n) returns the entry whose uniqueNo is
	/// n. Keep this true when you insert or reorder entries. Entries 0 and 16 are the only ones
	/// with color 0.
	/// </summary>
	readonly private static AvatarHeadParam[] COLLECTION = {
        new AvatarHeadParam(  0,   0, 0, 0),
        new AvatarHeadParam(  1,   1, 1, 1),
        new AvatarHeadParam(  2,   1, 2, 1),
        new AvatarHeadParam(  3,   1, 3, 1),
        new AvatarHeadParam(  4,   2, 4, 1),
        new AvatarHeadParam(  5,   2, 1, 1),
        new AvatarHeadParam(  6,   2, 2, 2),
        new AvatarHeadParam(  7,   3, 3, 2),
        new AvatarHeadParam(  8,   3, 4, 2),
        new AvatarHeadParam(  9,   3, 1, 2),
        new AvatarHeadParam( 10,   4, 2, 2),
        new AvatarHeadParam( 11,   4, 3, 3),
        new AvatarHeadParam( 12,   4, 4, 3),
        new AvatarHeadParam( 13,   1, 1, 3),
        new AvatarHeadParam( 14,   1, 2, 3),
        new AvatarHeadParam( 15,   1, 3, 3),
        new AvatarHeadParam( 16,   1, 0, 0),
    };

	/// <summary>
	/// アバターの頭のパラメータ取得
	/// </summary>
	/// <returns>The get.</returns>
	/// <param name="_i">パラメータ番号</param>
    public static AvatarHeadParam Get(int _i) {
        // There is no bounds check, so an _i outside 0..GetCount()-1 throws
        // IndexOutOfRangeException. The struct is returned as a copy, so changing it leaves the
        // table untouched.
        return COLLECTION[_i];
    }

	/// <summary>
	/// アバターの頭のパラメータ数を取得
	/// </summary>
	/// <returns>The count.</returns>
    public static int GetCount() {
        return COLLECTION.Length;
    }
}
