/// <summary>
/// 通信の共通定義
/// </summary>
public class CommonDefine
{
	/// <summary>
	/// 所持値の取得コマンド
	/// </summary>
	public enum COMM_CATEGORY
	{
		COMM_CATEGORY_CREDIT	= (int)setComm_command.C_Getgro,		// クレジット(所持金・成長ポイント・IE)
		COMM_CATEGORY_IE		= (int)setComm_command.C_Getst,		// データにカテゴリ ITEM_ELEMENT を付けて送る
	}
}
