using UnityEngine;

public sealed class AchievementDefine
{
	//	実績の条件の種類
	public enum Factor
	{
		INVALID =0,
		DESTROY_COUNT,	//	撃破カウント
		RESULT_RANK,	//	ミッションランク
		CLEAR_TIME,		//	クリアタイム
		ITEM_ELEMENT,	//	武器の属性
		/// <summary>
		/// MAX is 5, one past ITEM_ELEMENT. New factors go before it so it stays last.
		/// </summary>
		MAX,
	};
	
}
