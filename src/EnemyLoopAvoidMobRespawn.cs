/*
 * Spawns waves of EnemyLoopAvoidMob at this object's position and tracks those alive. Start reads
 * the NORMAL_MOB rows for the current boss rank and keeps the first as setup. Update spawns a wave
 * every AppearTime seconds through MobCreate, and MobInitProc gives each new mob the setup and a
 * target player. Mobs join the list in Init and leave it in StateDie.
 */
using UnityEngine;

public class EnemyLoopAvoidMobRespawn : MonoBehaviour
{
    public Transform m_baseTransform = null;
    public MobSetupInfo m_mobSetupInfo;
    public bool DebugOnce = false;

    // パラメーターデータ
    MobSetupInfo[] m_respawnParam = null;

    Transform m_Transform;
    OnlineBehaviour m_onlineBehaviour = null;
    float m_timer = 0.0f;

    // このシリンダー設置ボスが出したMobを記録しておく
    FlexArray<GameObject> m_list;

    // debug
    bool create = true;

    /// <summary>
    /// Base yaw from m_baseTransform when set, otherwise from this object.
    /// </summary>
    float InitY { get { return ((m_baseTransform == null) ? (m_Transform.eulerAngles.y) : (m_baseTransform.eulerAngles.y)); } }

    // Use this for initialization
    void Start()
    {
        m_list = new FlexArray<GameObject>();
        m_Transform = this.transform;

        // 通信オブジェクト取得
        GameObject task_obj = GameObject.Find("COMMObject");
        if (task_obj != null)
        {
            m_onlineBehaviour = task_obj.GetComponent<OnlineBehaviour>();
        }

        // 対象になるパラメーターは最初に一つだけ取得しておく
        if (MobRespawnParamCollection.instance)
        {
            m_respawnParam = MobRespawnParamCollection.instance.RespawnDataList((int)MobRespawnParamCollection.ParamID.NORMAL_MOB, BossWepParamCollection.BossRank);
            if (m_respawnParam != null && m_respawnParam.Length > 0)
            {
                // With no matching rows, the inspector value of m_mobSetupInfo stays in use.
                m_mobSetupInfo = m_respawnParam[0];
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        m_timer += Time.deltaTime;

        // 出現時間を越えたら出現させる
        if (m_timer >= m_mobSetupInfo.AppearTime && create)
        {
            // Resetting to zero spaces waves AppearTime apart, e.g. base yaw 90 plus InitY 15 aims
            // the wave at 105.
            m_timer = 0f;

            // 向き決定
            float init_angle = (InitY + m_mobSetupInfo.InitY);

            // MOB出現
            MobCreate.Create(m_mobSetupInfo, init_angle, m_Transform.position, MobInitProc);

            // デバグ用の１匹だけ出す
            if (DebugOnce)
            {
                create = false;
            }
        }
    }

    // 対象プレイヤー取得
    PlayerControl GetTarget()
    {
        // Online player first, then the first stage player; may return null.
        PlayerControl target = null;
        if (m_onlineBehaviour != null)
        {
            target = BossUtil.GetCommNoPlayer(m_onlineBehaviour.isLobby());
        }
        if (target == null && StageStatic.instance != null && StageStatic.instance.playerCollection.length > 0)
        {
            target = StageStatic.instance.playerCollection[0];
        }

        return target;
    }

    // MOB出現時用コールバック
    void MobInitProc(GameObject _obj)
    {
        if (_obj != null)
        {
            EnemyLoopAvoidMob script = _obj.GetComponent<EnemyLoopAvoidMob>();
            if (script != null)
            {
                // 初期化など
                script.Init(m_mobSetupInfo, this);

                // ターゲット設定
                script.SetTarget(GetTarget());
            }
        }
    }

    public void AddMobList(GameObject _obj)
    {
        m_list.PushBack(_obj);
    }

    public void DeleteMobList(GameObject _obj)
    {
        m_list.EraseFindAll(_obj);
    }

    // ボスの死亡・試合終了時にMOB全滅させる
    public void AllMobDestroy(bool _create)
    {
        foreach (GameObject obj in m_list)
        {
            // ForceDie only switches a mob to Die; it leaves this list on its next Update, not
            // during this loop.
            obj.SendMessage("ForceDie", null, SendMessageOptions.DontRequireReceiver);
        }
        // false stops further waves; true lets them continue.
        create = _create;
    }


}
