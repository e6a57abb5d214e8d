/*
 * One achievement definition row. achievementFactor holds an AchievementDefine.Factor value and
 * decides which list AchievementScene puts the row in.
 */
using UnityEngine;

public struct AchievementList
{
	public int id;
	public int bossType;
	public int bossRank;
	public int achievementFactor;
	public int param1;

	public AchievementList(int _id,int _bossType,int _bossRank,int _achievementFactor,int _param1)
	{
		id					= _id;
		bossType			= _bossType;
		bossRank			= _bossRank;
		achievementFactor	= _achievementFactor;
		param1				= _param1;
	}
}
