/// <summary>
/// プレイヤー関連の定義
/// </summary>
public sealed class PlayerDefine
{
	/// <summary>
	/// ジョブ（CharacterData.jobと比べるのでint）
	/// </summary>
	public static class Job
	{
		/// <summary>
		/// 支援職（トラップを持てない）
		/// </summary>
		public const int SUPPORT = (int)PlayerBaseParam.Job.Jaganote;
	}
}
