/// <summary>
/// 通信のコマンド定義
/// </summary>
public class Network
{
	public enum Comm
	{
		COMM_SPOT_CHAT_TEXT		= (int)setComm_command.C_Chat,			// その場のチャット発言
		COMM_MISSION_RESULT		= (int)setComm_command.C_Add_result,		// ミッション結果の登録
	}
}
