/// <summary>
/// ミッションの終了状態の情報
/// </summary>
/// <remarks>
/// ゲームシーンから送られてくる
/// リザルト画面やゲーム制限に使用される
/// </remarks>
public struct MissionResult {
	/// <summary>
	/// 終了状態
	/// </summary>
	public enum Result {
		/// <summary>
		/// 無効値
		/// </summary>
		Invalid,
		
		/// <summary>
		/// 成功値
		/// </summary>
		Success,
		
		/// <summary>
		/// 失敗値
		/// </summary>
		Failed,
	}
	
	/// <summary>
	/// ミッション終了状態の情報
	/// </summary>
	/// <remarks>
	/// ゲームシーンから送られてくる
	/// リザルト画面やゲーム制限に使用される
	/// </remarks>
	public Result result;

	/// <summary>
	/// すべてをクリアする
	/// </summary>
	public void Clear () {
		// Invalid is the first member, so it is also the default value. After Clear the struct
		// matches a freshly defaulted one.
		result = Result.Invalid;
	}
}
