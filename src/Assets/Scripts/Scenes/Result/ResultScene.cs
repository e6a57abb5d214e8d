/*
 * Builds the mission result screen. Awake turns StageStatic and GameComm data into time, speed,
 * skill and attack scores and an S–E rank. It fills the score displays, computes growth, credit
 * and item rewards, ranks four member slots, and passes the rewards to PlayerData. Start sends
 * rank and placement, draws the play time and fades in. Update then moves through Score, a wait
 * until ResultComm finishes receiving, Material, an optional MissionComplete view, and Fade, which
 * releases mission objects and hands control back to SceneManager.
 */
using UnityEngine;

// リザルト画面のシーン
public sealed class ResultScene : MonoBehaviour
{
    /// <summary>
    /// UpdateFade calls this on leaving, so the shared comm and mission status objects are
    /// destroyed once the screen is done.
    /// </summary>
    static public void ReleaseMission()
    {
        GameComm.DestroyGameComm();
        MissionPlayerStatus.DestroyMissionPlayerStatus();
    }

    public UISprite m_spriteRank;
    
    // ランク
    public enum Rank
    {
        S,
        A,
        B,
        C,
        D,
        E,
        Invalid,
    }

    // 自身を除く３人のランキングスコア
    struct RankingScore
    {
        /// <summary>
        /// Awake sets commNo to 255 - slot index, so slots 0–3 get 255, 254, 253 and 252.
        /// </summary>
        public int commNo;
        /// <summary>
        /// Set in the display loop: false when GameComm no longer finds this member.
        /// </summary>
        public bool enable;
        public string name;
        public int score;
    }

    public MessageWindowNGUI m_messageWindowPrefab;
    MessageWindowNGUI m_messageWindow;

    // 各スコアリスト
    public ResultScoreNGUI m_resultScoreDispTime;
    public ResultScoreNGUI m_resultScoreDispSpeed;
    public ResultScoreNGUI m_resultScoreDispAttack;
    public ResultScoreNGUI m_resultScoreDispSkill;
    public ResultScoreNGUI m_resultScoreDispTotal;

    // ランキングの名前表示
    public UILabel[] m_rankingName;

    private int m_scoreTime = 0;
    private int m_scoreSpeed = 0;
    private int m_scoreAttack = 0;
    /// <summary>
    /// This ceiling is used both in CalcAttackScore and in totalMaxScore. At the default 0, every
    /// attack score is 0 and the maximum excludes attack.
    /// </summary>
    public int m_scoreAttackFull = 0;
    private RankingScore[] m_rankingScore;
    private int m_scoreSkill = 0;


    private void Awake()
    {
        base.useGUILayout = false;

        // Four slots, one per member index 0–3.
        m_rankingScore = new RankingScore[4];

        // テキストリソースをロード。一応ね
        TextResourceManager.instance.Load(TextResourceManager.TextGroup.WEAPON_NAME);
        TextResourceManager.instance.Load(TextResourceManager.TextGroup.RECIPE_NAME);

        // In the debug environment while offline, the stored stage result is cleared before any
        // score is computed.
        if (DebugEnvironment.ixravio && PlayerData.instance.isOnline == false)
        {
            StageStatic.ClearResult();
        }

        // Fetched here because the ranking code below already calls isLobby(); Start fetches it
        // again.
        m_onlineBehaviour = OnlineBehaviour.Instance();

        // Without a GameComm the attack score stays 0.
        if (GameComm.instance != null)
        {
            // オンライン再考で作ったダメージ量と貢献度で評価する新システム
            m_scoreAttack = CalcAttackScore(GameComm.instance.localCommNo);
        }
        
        m_scoreSkill = CalcSkillScore(StageStatic.localResult);
        m_scoreTime = CalcTimeScore(StageStatic.localResult);

        if (StageStatic.bossLifeMax <= 0)
        {
            DebugUtil.LogIxravio("BossLifeMax = 0");
            m_scoreSpeed = 0;
        }
        else
        {
            // The speed score is 1 minus the boss's total healing relative to ten times its
            // maximum life. For example, a life max of 1000 gives 10000; healing of 2500 gives
            // 0.25, so the score is 0.75 × 2,500,000 = 1,875,000. Healing of 10000 or more gives
            // 0.
            float oneStageLifeMax = StageStatic.bossLifeMax * m_speedScoreLifeBase;
            float remainBossLife = StageStatic.bossHealTotal / oneStageLifeMax;

            if (remainBossLife >= 1)
            {
                remainBossLife = 0.0f;
            }
            else
            {
                remainBossLife = 1 - remainBossLife;
            }

            DebugUtil.LogIxravio("BossLifeMax = " + StageStatic.bossLifeMax + ", bossHealTotal = " + StageStatic.bossHealTotal + ", bossRate = " + remainBossLife.ToString("F3"));

            m_scoreSpeed = (int)(m_scoreSpeedFull * remainBossLife);
        }

        // Failure forces speed to 0 here; the skill, time and attack calculations check failure
        // themselves.
        if (StageStatic.result.result == MissionResult.Result.Failed)
        {
            m_scoreSpeed = 0;
        }

        // The rank starts at E and climbs one threshold at a time, so the highest threshold
        // reached wins. A rate of 0.85 passes D, C and B but not A, giving B. The checks must stay
        // in ascending order.
        m_rank = Rank.E;

        // This is totalScore over totalMaxScore. With the default ceilings and m_scoreAttackFull
        // at 0, the maximum is 7,500,000.
        float scoreRate = totalScoreRate;

        DebugUtil.LogIxravio("Rank Rate = " + scoreRate);

        if (scoreRate >= m_rankRateD)
        {
            m_rank = Rank.D;
        }

        if (scoreRate >= m_rankRateC)
        {
            m_rank = Rank.C;
        }

        if (scoreRate >= m_rankRateB)
        {
            m_rank = Rank.B;
        }

        if (scoreRate >= m_rankRateA)
        {
            m_rank = Rank.A;
        }

        if (scoreRate >= m_rankRateS)
        {
            m_rank = Rank.S;
        }

        // 画像変更
        switch (m_rank)
        {
            case Rank.S: m_spriteRank.spriteName = "score_rank_S"; break;
            case Rank.A: m_spriteRank.spriteName = "score_rank_A"; break;
            case Rank.B: m_spriteRank.spriteName = "score_rank_B"; break;
            case Rank.C: m_spriteRank.spriteName = "score_rank_C"; break;
            case Rank.D: m_spriteRank.spriteName = "score_rank_D"; break;
            case Rank.E: m_spriteRank.spriteName = "score_rank_E"; break;
        }

        // The rank is final by this point. That matters because CalcGrowthPoint below adds a rank
        // bonus, so it must run after the rank checks.
        m_resultScoreDispTime.SetScore(m_scoreTime);
        m_resultScoreDispSpeed.SetScore(m_scoreSpeed);
        m_resultScoreDispAttack.SetScore(m_scoreAttack);
        m_resultScoreDispSkill.SetScore(m_scoreSkill);
        m_resultScoreDispTotal.SetScore(totalScore);

        // 獲得成長ポイント計算
        m_getGrowthPoint = CalcGrowthPoint();

        // 獲得クレジット計算
        m_getCregit = CalcCregit();

        // 獲得成長
        m_labelGrowthGet.text = m_getGrowthPoint.ToString();
        m_labelIEGet.text = GetItemElement().ToString();

        if (m_onlineBehaviour != null)
        {
            DebugUtil.LogIxravio("リザルト:isLobby = " + m_onlineBehaviour.isLobby());
        }

        // Builds one entry per member slot. The local player's slot uses this screen's totalScore
        // and the active character's name. Other slots are scored from their received results, and
        // only when EnableReceiveResult reports one; otherwise they score 0.
        for (int i = 0; i < 4; i++)
        {
            string strName = string.Empty;
            int iScore = 0;

            int commNo = 255 - i;

            DebugUtil.LogIxravio("commNo[" + commNo + "] name = " + StageStatic.GetResultName(i));

            if (commNo == m_onlineBehaviour.isLobby())
            {
                strName = PlayerData.instance.ActiveCharacterData.name;
                iScore = totalScore;
            }
            else
            {
                StageStatic.ResultInfo resultInfo = StageStatic.GetReceiveResult(i);

                strName = StageStatic.GetResultName(i);

                if (StageStatic.EnableReceiveResult(i))
                {
                    // Other players get the local speed score, which depends only on the boss's
                    // healing, plus their own skill, time and attack parts. CalcIEScore always
                    // adds 0.
                    iScore = CalcSkillScore(resultInfo)
                           + CalcIEScore(resultInfo)
                           + CalcTimeScore(resultInfo)
                           + m_scoreSpeed;

                    iScore += CalcAttackScore(commNo);
                }

                DebugUtil.LogIxravio("Player[" + i + "] item = " + resultInfo.localItemElementCount +
                    " damage = " + resultInfo.localTotalDamage + " lifeMax = " + resultInfo.localPlayerLifeMax +
                    " time = " + resultInfo.playTimeSecond);

                DebugUtil.LogIxravio("SkillScore = " + CalcSkillScore(resultInfo) + " IEScore = " + CalcIEScore(resultInfo) + " TimeScore = " + CalcTimeScore(resultInfo)); 
            }

            m_rankingScore[i].commNo = commNo;
            m_rankingScore[i].score = iScore;
            m_rankingScore[i].name = strName;
        }

        // 切断している人のスコアを０にする
        for (int i = 0; i < 4; i++)
        {
            // Members GameComm no longer lists drop to score 0, so the sort below pushes them to
            // the end. Without a GameComm no score changes.
            int commNo = m_rankingScore[i].commNo;

            if(GameComm.instance != null && GameComm.instance.FindMemberInfo(commNo) == false)
            {
                m_rankingScore[i].score = 0;
            }
        }

        // 表示順にソート
        for (int i = 0; i < 4; i++)
        {
            // Selection sort into descending score order. For each position, strict > keeps the
            // lowest-index entry among equal maxima.
            int maxIndex = i;

            for (int j = i + 1; j < 4; j++)
            {
                if (m_rankingScore[j].score > m_rankingScore[maxIndex].score)
                {
                    maxIndex = j;
                }
            }

            if (maxIndex != i)
            {
                RankingScore tmp = m_rankingScore[i];

                m_rankingScore[i] = m_rankingScore[maxIndex];
                m_rankingScore[maxIndex] = tmp;
            }
        }

        DebugUtil.LogIxravio("ランキング表示準備開始  自身のcommNo = " + m_onlineBehaviour.isLobby());

        // 順位からランキングの順を決める
        for (int i = 0; i < 4; i++)
        {
            int rankCommNo = m_rankingScore[i].commNo;

            DebugUtil.LogIxravio(string.Format("[{0}] commNo = {1} name = {2}", i, rankCommNo, m_rankingScore[i].name));

            // m_rankingOrder becomes a 1-based place, for example 2 for the second entry. It stays
            // -1 if no entry matches, and Start sends it.
            if (rankCommNo == m_onlineBehaviour.isLobby())
            {
                m_rankingOrder = i + 1;

                DebugUtil.LogIxravio("MyRankingOrder = m_rankingOrder");
            }
            m_rankingName[i].text = m_rankingScore[i].name;
            m_rankingScore[i].enable = true;

            if (GameComm.instance != null)
            {
                // A missing member's row keeps its place but shows an empty name.
                if (GameComm.instance.FindMemberInfo(rankCommNo) == false)
                {
                    m_rankingName[i].text = string.Empty;

                    m_rankingScore[i].enable = false;

                    DebugUtil.LogIxravio("commNo " + rankCommNo + "is disable");
                }
                else
                {
                    DebugUtil.LogIxravio("commNo " + rankCommNo + "is enable");
                }
            }
        }

        int itemElement = GetItemElement();

        // This runs in Awake, so the rewards go to PlayerData once, when the scene loads, before
        // any button is pressed.
        PlayerData.instance.GetCregitAndGrowth(m_getGrowthPoint, m_getCregit, itemElement);
    }

    /// <summary>
    /// Drops the fraction of the play time and splits it into minutes and seconds. For example,
    /// 754.8 s becomes 754, which is 12 min 34 s and shows digits 1, 2, 3, 4. Times of 100 minutes
    /// or more show 99 minutes.
    /// </summary>
    void InitTime()
    {
        int returnTimes = (int)StageStatic.playTimeSecond; //秒数に変更
        int min = returnTimes / 60;
        int sec = returnTimes % 60;

        min = Mathf.Clamp(min, 0, 99);
        sec = Mathf.Clamp(sec, 0, 99);


        m_spriteTimeMinute_10.spriteName = "socre_num_s_" + (min / 10);
        m_spriteTimeMinute_1.spriteName = "socre_num_s_" + (min % 10);
        
        m_spriteTimeSecond_10.spriteName = "socre_num_s_" + (sec / 10);
        m_spriteTimeSecond_1.spriteName = "socre_num_s_" + (sec % 10);

        DebugUtil.LogIxravio(" InitTime (" + StageStatic.playTimeSecond + ")Min_10:" + (min / 10) + " Min_1:" 
            + (min % 10) + "Sec_10:" + sec / 10 + " Sec_1:" + (sec % 10));
    }

    void Start()
    {
        if (ResultOtherInfoComm.instance != null)
        {
            // The rank goes as its enum index, S = 0 through E = 5, together with the place found
            // in Awake.
            ResultOtherInfoComm.instance.SetResultRankOrder((int)m_rank, m_rankingOrder);

            DebugUtil.LogIxravio("結果送信 Rank = " + m_rank + " 順位 " + m_rankingOrder);
        }
        else
        {
            DebugUtil.LogWarning("ResultOtherInfoCommがありません");
        }

        if(LoadingDisp.instance != null)
        {
            LoadingDisp.instance.needDisp = false;
        }

        // スコアTime描画
        InitTime();

        // オンラインビヘイビアー取得
        m_onlineBehaviour = OnlineBehaviour.Instance();

        Fade.instance.BlackIn(0.5f, 0f);

        SetRankVisible(false);
        SetGetPhaseVisible(false);

        // リザルトBGM再生
        SoundManager.instance.PlayBGM(SoundID.BGM_MENU_RESULT_SUCCESS);
    }

    void OnDestroy()
    {
        StageStatic.ClearResult();
    }

    /// <summary>
    /// Play(false) slides a panel out and Play(true) brings it back; the Update states switch
    /// between score and material views with them.
    /// </summary>
    public UITweener m_scoreTweener;
    public UITweener m_rankingTweener;
    public UITweener m_materialTweener;
    public UITweener m_scoreOtherTweener;

    public UnityEngine.GameObject m_materialRootObject;

    public UITweener m_missionCompleteTweener;
    public UnityEngine.GameObject m_missionCompleteRoot;
    public UISprite[] m_missionCompleteIE;

    public UILabel m_labelGrowthGet;
    public UILabel m_labelGrowthTotal;
    public UILabel m_labelIEGet;
    public UILabel m_labelIETotal;

    public UISprite m_spriteTimeMinute_10;
    public UISprite m_spriteTimeMinute_1;
    public UISprite m_spriteTimeSecond_10;
    public UISprite m_spriteTimeSecond_1;

    private OnlineBehaviour m_onlineBehaviour;

    bool m_pushBack;
    bool m_pushForward;

    /// <summary>
    /// Update starts in Score, showing the panels filled in Awake.
    /// </summary>
    public State m_state = State.Score;

    private void SetRankVisible(bool _visibleAll)
    {
    }

    /// <summary>
    /// These ceilings are the scores earned at a perfect rate; each part scales its own ceiling by
    /// a 0–1 rate.
    /// </summary>
    public int m_scoreTimeFull = 2500000;
    public int m_scoreSpeedFull = 2500000;
    public int m_scoreItemFull = 2500000;
    public int m_scoreSkillFull = 2500000;
    public int m_maxItemCount = 500;

    public float m_timeBaseSecond = 300;
    /// <summary>
    /// The skill score compares damage against the player's maximum life times this factor.
    /// </summary>
    public float m_skillScoreLifeBase = 10;
    /// <summary>
    /// The speed score compares boss healing against the boss's maximum life times this factor.
    /// </summary>
    public float m_speedScoreLifeBase = 10;
	
	private Rank m_rank;
	
	/// <summary>
	/// These are compared with totalScoreRate. The rank ladder expects S &gt; A &gt; B &gt; C &gt;
	/// D.
	/// </summary>
	public float m_rankRateS = 0.95f;
	public float m_rankRateA = 0.9f;
	public float m_rankRateB = 0.8f;
	public float m_rankRateC = 0.6f;
	public float m_rankRateD = 0.4f;

    /// <summary>
    /// These apply only on failure: the share of success credit, the share of item elements, and a
    /// fixed growth amount.
    /// </summary>
    public float m_failedCregit = 0.05f;
    public float m_failedItem = 0.1f;
    public int m_failedGrowth = 1;


	
	/// <summary>
	/// Holds -1 until Awake finds the local player's entry.
	/// </summary>
	private int m_rankingOrder = -1;
	
	/// <summary>
	/// StartEndPhase sets this to 0.5, and UpdateFade counts it down each frame.
	/// </summary>
	private float timer;
	
    private int m_getGrowthPoint;
    private int m_getCregit;

    // ステージスコア
    private int totalScore
    {
        // The same four parts shown on screen; their ceilings add up in totalMaxScore.
        get { return m_scoreTime + m_scoreSpeed + m_scoreSkill + m_scoreAttack; }
    }

    // ステージスコア最大値からのパーセンテージ
    private int totalMaxScore
    {
        get
        {
            return m_scoreTimeFull + m_scoreSpeedFull + m_scoreSkillFull + m_scoreAttackFull;
        }
    }

    private float totalScoreRate
    {
        get
        {   
            return (float)totalScore / (float)totalMaxScore;
        }
    }

    /// <summary>
    /// Computes localTotalDamage over lifeMax × m_skillScoreLifeBase, then scores 1 minus that
    /// share. For example, lifeMax 500 gives 5000 and damage 1000 gives 0.2, so the score is 0.8 ×
    /// 2,500,000 = 2,000,000. A lifeMax of 0 keeps the rate at 1 and gives 0.
    /// </summary>
    int CalcSkillScore(StageStatic.ResultInfo _resultInfo)
    {
        // Failure is read from the global StageStatic result, not from _resultInfo, so one failed
        // mission zeroes every player's skill score.
        if (StageStatic.result.result == MissionResult.Result.Failed)
        {
            return 0;
        }

        DebugUtil.LogIxravio("totalDamage = " + _resultInfo.localTotalDamage + 
                           ", playerLifeMax = " + _resultInfo.localPlayerLifeMax + 
                           ", ライフ倍率 = " + m_skillScoreLifeBase);

        float skillScoreRate = 1;

        float score_LifeMax = _resultInfo.localPlayerLifeMax * m_skillScoreLifeBase;

        if (score_LifeMax > 0)
        {
            skillScoreRate = _resultInfo.localTotalDamage / score_LifeMax;
        }

        if (skillScoreRate > 1)
        {
            skillScoreRate = 0;
        }
        else
        {
            skillScoreRate = 1 - skillScoreRate;
        }

        return (int)(m_scoreSkillFull * skillScoreRate);
    }

    int CalcIEScore(StageStatic.ResultInfo _resultInfo)
    {
        return 0;
    }
    
    /// <summary>
    /// Scores the unused share of the mission time limit. Playing 120 s of 600 gives 0.2, so the
    /// score is 0.8 × 2,500,000 = 2,000,000. Reaching or passing the limit gives 0.
    /// </summary>
    int CalcTimeScore(StageStatic.ResultInfo _resultInfo)
    {
        if (StageStatic.result.result == MissionResult.Result.Failed)
        {
            return 0;
        }

        float timeScoreRate = _resultInfo.playTimeSecond / StageStatic.missionMaxTime;

        DebugUtil.LogIxravio("PlayTime = " + _resultInfo.playTimeSecond +
                           " MissionTimeLimit = " + StageStatic.missionMaxTime +
                           ", TimeRate = " + timeScoreRate);

        if (timeScoreRate >= 1)
        {
            timeScoreRate = 0;
        }
        else
        {
            timeScoreRate = 1 - timeScoreRate;
        }

        return (int)(m_scoreTimeFull * timeScoreRate);
    }

    /// <summary>
    /// 攻撃スコア
    /// </summary>
    /// <param name="commNo">
    /// プレイヤーのcommNo番号 通信エラー時は-1　シングル時は255
    /// </param>
    /// <returns></returns>
    int CalcAttackScore(int _commNo)
    {
        // Returns 0 when there is no GameComm, the mission failed, member info is unavailable, or
        // no damage was recorded.
        if (GameComm.instance == null)
        {
            return 0;
        }

        if (StageStatic.result.result == MissionResult.Result.Failed)
        {
            return 0;
        }

        //通信情報から総ダメージを計算
        GameComm.ServerMemberInfo serverMemberInfo;
        if(GameComm.instance.MemberInfo(out serverMemberInfo) == false)
        {
            return 0;
        }

        int totalDamage = 0;
        int playerDamage = 0;

        // Sums damage over all four member slots and takes the one whose member_id equals _commNo.
        // If no slot matches, playerDamage stays 0 and so does the score.
        for (int i = 0; i < 4; i++)
        {
            totalDamage += serverMemberInfo.a_damage[i];

            if (serverMemberInfo.member_id[i] == _commNo)
            {
                playerDamage = serverMemberInfo.a_damage[i];
            }
        }

        if (totalDamage <= 0)
        {
            return 0;
        }

        // Example: boss life 10000 and damages of 6000 and 4000 give a total of 10000. A
        // 6000-damage player has a contribution of 0.6 and a speed rate of 1.0, so scores 0.6 ×
        // m_scoreAttackFull. If the total damage were 20000, the speed rate would be 0.5.
        float bossLifeMax = StageStatic.bossLifeMax;

        //速攻率計算
        float speedRate = bossLifeMax / totalDamage;

        //貢献度計算
        float devoteRate = (float)playerDamage / totalDamage;

        //攻撃スコアは、攻撃スコア最大値 × 貢献度　→　さらに速攻率が大きいほど即倒率が高いから足切り
        float fScoreAttack = m_scoreAttackFull * devoteRate;

        //速攻率で足切りをする
        float fScoreAttackResult = fScoreAttack * speedRate;

        DebugUtil.LogIxravio(string.Format("commNo [{6}] 速攻率= {0}, 貢献度＝{1}, 最大HP={2}, 総ダメージ={3}, 自身のダメージ={4} 攻撃スコア{5}",
                speedRate, devoteRate, bossLifeMax, totalDamage, playerDamage, m_scoreAttack, _commNo));

        return (int)fScoreAttackResult;
    }

    public enum State
    {
        Score,
        MaterialWait,
        Material,
        MissionComplete,
        Fade,
        End,
    }

    /// <summary>
    /// Each state handler returns true to end this frame's work, or false after switching state so
    /// the new state runs in the same frame. Only UpdateScore returns false, when it moves to
    /// MaterialWait.
    /// </summary>
    void Update()
    {
        bool isEnd = false;

        while (!isEnd)
        {
            switch (m_state)
            {
                case State.Score:           isEnd = UpdateScore();           break;
                case State.MaterialWait:    isEnd = UpdateMaterialWait();    break;
                case State.Material:        isEnd = UpdateMaterial();        break;
                case State.MissionComplete: isEnd = UpdateMissionComplete(); break;
                case State.Fade:            isEnd = UpdateFade();            break;
                case State.End:             isEnd = UpdateEnd();             break;
                default:                    isEnd = true;                    break;
            }
        }

        // The button flags last one frame, so a push is read only by the states run in the frame
        // after it arrived.
        m_pushForward = false;
        m_pushBack = false;
    }

    private int CalcGrowthPointBaseValue(int _average)
    {
        return _average;
    }

    /// <summary>
    /// The rank bonus is added to the status average in CalcGrowthPoint, for example +3 at S and -6
    /// at E.
    /// </summary>
    private int GetGrowthPointRankBonus(Rank _rank)
    {
        switch (_rank)
        {
            case Rank.S: return 3;
            case Rank.A: return 1;
            case Rank.B: return 0;
            case Rank.C: return -2;
            case Rank.D: return -4;
            case Rank.E: return -6;
        }

        return 0;
    }

    /// <summary>
    /// On failure only the m_failedItem share is kept, with at least 1 if any items were gathered.
    /// 25 items × 0.1 gives 2; 5 items give 0.5, which becomes 0 and is raised to 1.
    /// </summary>
    private int GetItemElement()
    {
        int itemElement = StageStatic.localItemElementCount;

        if (StageStatic.result.result == MissionResult.Result.Failed)
        {
            // 失敗時に分解所得量変更
            itemElement = (int)(m_failedItem * StageStatic.localItemElementCount);

            if (StageStatic.localItemElementCount > 0 && itemElement <= 0)
            {
                itemElement = 1;
            }
        }

        return itemElement;
    }

    private int CalcCregit()
    {
        var missionInfo = StageStatic.lastMissionInfo;

        // On failure the mission's success credit is scaled by m_failedCregit with a minimum of 1.
        // 300 gives 15; 10 gives 0.5, which becomes 0 and is raised to 1.
        if (StageStatic.result.result == MissionResult.Result.Failed)
        {
            int successCregit = missionInfo.GetSuccessCregit();
            int returnCregit = (int)((float)successCregit * m_failedCregit);

            if (returnCregit <= 0)
            {
                returnCregit = 1;
            }

            DebugUtil.LogIxravio("ミッション失敗 獲得クレジットを" + successCregit + " から " + returnCregit + " に変更");

            return returnCregit;
        }

        return missionInfo.GetSuccessCregit();
    }

    private int CalcGrowthPoint()
    {
        CharacterData characterData = PlayerData.instance.ActiveCharacterData;

        CharacterStatus status = characterData.baseStatus;
        int totalStatus = 0;

        // Failure returns the fixed amount before the status sum, so the rank bonus does not
        // apply.
        if (StageStatic.result.result == MissionResult.Result.Failed)
        {
            return m_failedGrowth;
        }

        // Casts indexes 0–3 to the first four PlayerParamKind values. Integer division drops the
        // remainder: 10, 12, 14, 15 sum to 51, averaging 12, and rank A makes it 13.
        for (int i = 0; i < 4; i++)
        {
            totalStatus += status.GetParam((GameConst.PlayerParamKind)i);
        }

        int statusAverage = totalStatus / 4;

        int baseValue = CalcGrowthPointBaseValue(statusAverage);

        int growthPoint = baseValue + GetGrowthPointRankBonus(m_rank);

        DebugUtil.LogIxravio("ステータス平均値：" + statusAverage +
                           " 基準値：" + baseValue);

        return growthPoint;
    }

    private bool UpdateScore()
    {
        // Forward slides out the score panels and shows the character's current growth and item
        // totals. It opens a wait message if ResultComm is still receiving, then returns false so
        // MaterialWait runs in the same frame.
        if(m_pushForward)
        {
            m_state = State.MaterialWait;

            // 流れ落ちSEを鳴らす
            SoundManager.instance.Play(SoundID.SE_SYSTEM_ITEM_DROP);
            
            m_scoreTweener.Play(false);
            m_rankingTweener.Play(false);
            m_scoreOtherTweener.Play(false);

            m_labelGrowthTotal.text = PlayerData.instance.ActiveCharacterData.growthPoint.ToString();
            m_labelIETotal.text = PlayerData.instance.ActiveCharacterData.itemElement.ToString();

            // 無限ループ防止
            if (ResultComm.instance.isReceiveEnd == false)
            {
                string str = TextResourceManager.instance.GetString(TextResourceManager.TextGroup.MENU, 68);
                m_messageWindow = Instantiate(m_messageWindowPrefab) as MessageWindowNGUI;
                m_messageWindow.StartWindow(str, MessageWindowNGUI.MessageLevel.Normal, MessageWindowNGUI.MessageType.OutControl);
            }

            return false;
        }

        return true;
    }

    /// <summary>
    /// Stays here each frame until ResultComm finishes receiving, then removes any wait message and
    /// brings in the material panel.
    /// </summary>
    private bool UpdateMaterialWait()
    {
        if (ResultComm.instance.isReceiveEnd == false)
        {
            return true;
        }

        if (m_messageWindow != null)
        {
            Destroy(m_messageWindow.gameObject);
        }



        m_materialTweener.Play(true);

        UnityUtil.SetActiveRelativeGameObject(m_materialRootObject, true);


        m_state = State.Material;

        return true;
    }

    private bool UpdateMaterial()
    {
        // Back reverses the tweeners and returns to Score. Forward either goes straight to the end
        // phase or opens the mission complete view with its reward digits.
        if(m_pushBack)
        {
            m_state = State.Score;

            m_scoreTweener.Play(true);
            m_rankingTweener.Play(true);
            m_scoreOtherTweener.Play(true);

            m_materialTweener.Play(false);

            return true;
        }

        if(m_pushForward)
        {
            if (ResultComm.instance.needMissionCompleteEffect == false)
            {
                m_materialTweener.Play(false);

                StartEndPhase();
            }
            else
            {
                m_materialTweener.Play(false);

                m_missionCompleteRoot.SetActiveRecursively(true);

                m_state = State.MissionComplete;

                int reward = MissionRoomComm.selectMission.completeReward;
                int rewartd_normal = reward;

                // Fills the reward lowest digit first. Slot 0 always shows, so a reward of 0
                // appears as one digit. 120 puts 0, 2, 1 in slots 0–2 and hides the rest.
                for (int i = 0; i < m_missionCompleteIE.Length; i++)
                {
                    if (i != 0)
                    {
                        if (rewartd_normal <= 0)
                        {
                            m_missionCompleteIE[i].gameObject.active = false;
                            continue;
                        }
                    }

                    m_missionCompleteIE[i].spriteName = "socre_num_s_" + (rewartd_normal % 10);

                    rewartd_normal /= 10;
                }
            }

            return true;
        }

        return true;
    }

    
    private bool UpdateMissionComplete()
    {
        if(m_pushForward)
        {
            StartEndPhase();

            m_missionCompleteTweener.Play(false);

            return true;
        }

        return true;
    }

    // 画面移行と音と透け
    void StartEndPhase()
    {
        // ロード画面つけて終了
        LoadingDisp.needDispRequest = true;

        // Moving to Fade means later frames run UpdateFade until this countdown runs out.
        timer = 0.5f;

        m_state = State.Fade;
    }

    private void SetFirstPhaseVisible(bool _visible)
    {
    }

    private void SetResultScoreBaseVisible(bool _visible)
    {
    }

    private void SetGetPhaseVisible(bool _visible)
    {
    }

    private void LoadingDispCheck()
    {
    }

	bool UpdateFade()
	{
		// Once the countdown passes zero, this queues a comm message if OnlineBehaviour exists,
		// sets End so later frames do nothing, releases the mission objects and notifies
		// SceneManager. The reach to End ensures all this happens only once.
		timer -= Time.deltaTime;
		
		if(timer > 0.0f)
		{
			return true;
		}
		
        OnlineBehaviour online = OnlineBehaviour.Instance();
        if( online != null ){
            online.setCommQueue( 130, 0 );
        }
        
        m_state = State.End;
        
        // ミッション情報を開放
        ReleaseMission();
		
		SceneManager.instance.OnMissionResultEnd();
		
		return true;
	}
    
	bool UpdateEnd()
	{
		return true;
	}

    /// <summary>
    /// Debug overlay drawn only in the debug environment; it shows StageStatic's item count, damage
    /// and boss healing.
    /// </summary>
    void OnGUI()
    {
        if (!DebugEnvironment.ixravio)
        {
            return;
        }

        int y = 30;
        int height = 30;
        GUI.color = Color.black;
        GUI.Label(new Rect(250, y, 400, 80), "item:" + StageStatic.localItemElementCount + " damage:" +
            StageStatic.localTotalDamage + " bossHeal:" + StageStatic.bossHealTotal);
        y += height;
    }

    /// <summary>
    /// The flag is read by the state handlers in the next Update and cleared at the end of it.
    /// </summary>
    private void OnPushBackButton(GameObject _sender)
    {
        m_pushBack = true;
    }

    private void OnPushForwardButton(GameObject _sender)
    {
        m_pushForward = true;
    }
}
