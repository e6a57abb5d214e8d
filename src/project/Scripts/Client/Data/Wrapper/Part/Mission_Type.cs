using System;

/// <summary>ミッション種別.</summary>
[Serializable]
public enum MissionType {
	/// <summary>
	/// Pinned to 0 so a default value reads as invalid. The rest count up from 1 to 7.
	/// </summary>
	INVALID = 0,	// 無効.
	ATTACK,			// 攻撃.
	DEMOLISH,		// 破壊.
	DESTROY,		// 制圧.
	ENFORCE,		// 強襲.
	GUARD,			// 護衛.
	ESCORT,			// 警護.
	PATROL			// 巡回.
};
