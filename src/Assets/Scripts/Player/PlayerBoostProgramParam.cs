/// <summary>
/// ブーストプログラムパラメータ
/// </summary>
[System.Serializable]
public sealed class PlayerBoostProgramParam
{
	//
	//公開メンバ変数
	//

	/// <summary>
	/// 基礎値に加算する値
	/// </summary>
	public PlayerParam m_baseParamBoost;

	/// <summary>
	/// 基礎値に加算する値
	/// </summary>
	public PlayerParam baseParamBoost
	{
		// PlayerParam is a class, so this returns the stored instance and changes made through it
		// persist.
		get { return m_baseParamBoost; }
    }
}
