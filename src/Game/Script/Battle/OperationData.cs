/// <summary>
/// 作戦（オペレーション）の情報（OperationDataCollection の1行）
/// </summary>
public struct OperationData
{
	public int id;				// 作戦ID（作戦名・作戦説明テキストの番号）
	public int phase;			// フェイズ
	public int operationNo;		// フェイズ内の作戦番号
	public int operationGroup;	// 開放グループ（前のグループのミッションを全て達成すると開放）

	/// <summary>
	/// Being a struct, each copy is independent, and the parameterless default leaves all four ints
	/// at 0.
	/// </summary>
	public OperationData(int _id, int _phase, int _operationNo, int _operationGroup)
	{
		id = _id;
		phase = _phase;
		operationNo = _operationNo;
		operationGroup = _operationGroup;
	}
}
