/*
 * Decides whether one achievement, looked up by number, is met. It reads the achievement's boss
 * type, rank and factor from the table and checks the matching record held by an
 * AchievementsManager. Only destroy-count achievements can succeed; every other factor yields
 * false. It also keeps a count table indexed by boss type and rank, sized 11 by 7.
 */
using UnityEngine;

public sealed class CharacterAchievementData
{
	private int[/*bossType*/,/*bossRank*/] m_bossDestroyCount;
	
	public CharacterAchievementData()
	{
		m_bossDestroyCount = new int[11,7];
        m_bossDestroyCount[1,1] = 23;//counter テスト用実績値
	}
    /// <summary>
    /// 実績の状態を返します。
    /// </summary>
    public bool EnableAchievement(int _no, AchievementsManager _manager)
    {
        AchievementList _list = AchievementListCollection.Get(_no);

        // ゲーム対象とテーブルの対象があわないと計算できないので、変換
        GameConst.BossType _bossType = (GameConst.BossType)_list.bossType;
        int _bossRank = _list.bossRank;
        // 対象のボス情報のチェック.
        AchievementsManager.AchieveInfo _achitrtemnt = this.GetBossAchievementInfo(_manager, _bossType, _bossRank);
        if (_achitrtemnt == null)
        {
            //指定番号が不正です。または実績情報が読み込まれていません。
            DebugUtil.LogWarningIxravio("no" + _no.ToString() + " は未知の実績です");
            return false;    
        }

        switch ((AchievementDefine.Factor)_list.achievementFactor)
        {
            case AchievementDefine.Factor.DESTROY_COUNT:
                // 討伐数のチェック.
                return _achitrtemnt.numMissionSuccessed >= _list.param1;
            case AchievementDefine.Factor.RESULT_RANK:
            case AchievementDefine.Factor.CLEAR_TIME:
            case AchievementDefine.Factor.ITEM_ELEMENT:
                return false;

            default:
                return false;
        }
    }

    /// <summary>
    /// ボスタイプ、ランクにヒットするデータを返します。該当がない場合は。null
    /// </summary>
    private AchievementsManager.AchieveInfo GetBossAchievementInfo(AchievementsManager _manager, GameConst.BossType _bossType, int _bossRank)
    {
        int _bossTypeNum = AchievementsManager.GameConstBossTypeToAchievementsBossType(_bossType);
        return _manager.GetAchievement(_bossTypeNum, _bossRank - 1);    // BossRankはテーブル上で１から始まっているので注意。
    }

	private int GetBossDestroyCount( GameConst.BossType _type, int _rank )
	{
		// Indexes by the raw enum value and the rank as given, without the minus one used above. A
		// type outside 0..10 or a rank outside 0..6 throws IndexOutOfRangeException.
		return m_bossDestroyCount[(int)_type,_rank];
	}
}
