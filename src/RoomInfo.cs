/*
 * Holds one lobby room's state as read from the server, with a check for whether any displayed
 * field changed.
 */
using UnityEngine;

/// <summary>
/// 部屋毎の情報
/// </summary>
public struct RoomInfo
{
	public bool receiveEnd;
	public bool enable;
	public bool setting;
	public bool notOpenOperation;
	public int roomNo;
	public MissionType missionType;
	public int rank;
	public string ownerName;
	public int currentCount;
	public int roomLimit;
	public GameConst.BossType bossType;
	public GameConst.MapType mapType;
	public MissionList.MissionInfo missionInfo;
	public string password;
	public byte[] passwordArray;
	public bool passwordEmpty;
	
	// 表示に関わる内容が変わったか
	public bool CheckChange(RoomInfo _old)
	{
		// Missions are compared by number, with null counted as 0; room number, rank, limit, boss,
		// map, operation flag and password bytes are not compared.
		if(receiveEnd != _old.receiveEnd ||
			enable != _old.enable ||
			setting != _old.setting ||
			ownerName != _old.ownerName ||
			currentCount != _old.currentCount ||
			(missionInfo == null ? 0 : missionInfo.missionNo) != (_old.missionInfo == null ? 0 : _old.missionInfo.missionNo) ||
			password != _old.password ||
			passwordEmpty != _old.passwordEmpty)
		{
			return true;
		}
		
		return false;
	}
	
	public bool needPassword
	{
		// A default RoomInfo has passwordEmpty false, so it reports a password as needed.
		get{ return !passwordEmpty; }
	}
}
