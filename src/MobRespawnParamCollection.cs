/*
 * Holds mob spawn parameters as a scene singleton. Awake sets the instance, builds one
 * MobSetupInfo per row of MobRespawnParamListCollection, and prebuilds the row lists for the five
 * BEE_GENERATOR ids at the current boss rank. RespawnDataList filters rows by boss id and rank,
 * GetSimpleParam returns a prebuilt list by id, and GetMobPrefab maps a 1-based prefab number into
 * m_mobPrefab.
 */
using UnityEngine;

public sealed class MobRespawnParamCollection : MonoBehaviour
{
    public const int DEFAULT_FA_SIZE = 24;

    /// <summary>
    /// The simple ids are the consecutive values 101 to 105, matching SIMPLE_PARAM_CNT.
    /// </summary>
    public const int SIMPLE_PARAM_START_ID = (int)ParamID.BEE_GENERATOR_A;
    public const int SIMPLE_PARAM_CNT = 5;

    public enum ParamID
    {
        INVALID = -1,

        NORMAL_MOB = 1,     // ノーマルMOB

        BEE_GENERATOR_A = 101,
        BEE_GENERATOR_B = 102,
        BEE_GENERATOR_C = 103,
        BEE_GENERATOR_D = 104,
        BEE_GENERATOR_E = 105,

        MAX = 106,
    }

    private static MobRespawnParamCollection s_instance;
    public static MobRespawnParamCollection instance
    {
        get
        {
            return s_instance;
        }
    }

    public MobSetupInfo[] m_param;

    public GameObject[] m_mobPrefab;

    /// <summary>
    /// シンプル用パラメータのテーブル
    /// </summary>
    public SimpleParamInfo[] m_simpleSetupParam;

    public void Awake()
    {
        // Must be set before InitList, because the MobSetupInfo constructor calls
        // instance.GetMobPrefab.
        s_instance = this;

        m_simpleSetupParam = new SimpleParamInfo[SIMPLE_PARAM_CNT];

        InitList();
    }

    public GameObject GetMobPrefab(int _type)
    {
        // 1-based: 1 returns element 0; 0, negatives and numbers past the array give null.
        if(_type > 0  && _type <= m_mobPrefab.Length)
        {
            return m_mobPrefab[_type - 1];
        }
        return null;
    }

    void InitList()
    {
        // BossRespawnParamの初期化
        m_param = new MobSetupInfo[MobRespawnParamListCollection.GetCount()];
        for (int num = 0; num < MobRespawnParamListCollection.GetCount(); num++)
        {
            // m_param keeps the row order, which RespawnDataList relies on when it indexes m_param
            // by row.
            m_param[num] = new MobSetupInfo(MobRespawnParamListCollection.Get(num));
        }


        // シンプルパラメータ
        for (int index = 0; index < SIMPLE_PARAM_CNT; index++)
        {
            // Uses the boss rank at Awake time.
            MobSetupInfo[] param = RespawnDataList(SIMPLE_PARAM_START_ID + index, BossWepParamCollection.BossRank);

            m_simpleSetupParam[index] = new SimpleParamInfo();
            m_simpleSetupParam[index].ParamID = SIMPLE_PARAM_START_ID + index;
            m_simpleSetupParam[index].SetupParam = param;
        }
    }

    // 指定のダメージパラメータのリストを取得する <- BOSS ID, BOSS RANK
    public MobSetupInfo[] RespawnDataList(int _boss_id, int _boss_rank)
    {
        // Ids or ranks of zero or less give null.
        DebugUtil.LogWarningZalvolio("# RespawnDataList: ID[" + _boss_id + "] Rank[" + _boss_rank + "]");

        // 見つからなかった場合
        if (_boss_id <= 0 || _boss_rank <= 0)
        {
            return null;
        }

        // ひとまずパラメータを全て収集
        FlexArray<MobSetupInfo> tmp_param_array = new FlexArray<MobSetupInfo>(DEFAULT_FA_SIZE);

        for (int data_place = 0; data_place < MobRespawnParamListCollection.GetCount(); data_place++)
        {
            if (MobRespawnParamListCollection.Get(data_place).boss_id == _boss_id && _boss_rank == MobRespawnParamListCollection.Get(data_place).boss_rank)
            {
                // Adds the shared MobSetupInfo objects themselves; spawned mobs take copies
                // through Copy in Init.
                tmp_param_array.PushBack(m_param[data_place]);
            }
        }

        // もし 1 つもパラメータが見つからなかった場合
        if (tmp_param_array.length <= 0)
        {
            // No match returns null, not an empty array.
            return null;
        }

        // 配列にしておく
        MobSetupInfo[] return_param = new MobSetupInfo[tmp_param_array.length];
        for (int index = 0; index < tmp_param_array.length; index++)
        {
            return_param[index] = tmp_param_array[index];
        }

        return return_param;
    }

    public MobSetupInfo[] GetSimpleParam(int _boss_id)
    {
        // Returns null when no prebuilt id matches.
        MobSetupInfo[] mob_setup_info = null;
        for (int index = 0; index < SIMPLE_PARAM_CNT; index++)
        {
            if (m_simpleSetupParam[index].ParamID == _boss_id)
            {
                mob_setup_info = m_simpleSetupParam[index].SetupParam;
                break;
            }
        }
        return mob_setup_info;
    }

    public class SimpleParamInfo
    {
        public int m_id;
        public MobSetupInfo[] m_param;

        public SimpleParamInfo()
        {
            // -1 marks an entry whose id is not yet set.
            m_id = -1;
            m_param = null;
        }

        public int ParamID
        {
            get { return m_id; }
            set { m_id = value; }
        }

        public MobSetupInfo[] SetupParam
        {
            get { return m_param; }
            set { m_param = value; }
        }
    }
}
