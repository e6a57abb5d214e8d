/// <summary>
/// 通信キューに積むコマンド(setComm_command の別名)
/// </summary>
public enum CommQueue
{
	RoomExitReq = (int)setComm_command.C_Rmsel,		// データ0で部屋から出てロビーへ
}
