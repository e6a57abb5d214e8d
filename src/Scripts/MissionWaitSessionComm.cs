#if DEBUG
#define DEBUG_ENABLE
#elif RELEASE_DEBUG
#define DEBUG_ENABLE
#endif
using UnityEngine;

public sealed class MissionWaitSessionComm : MonoBehaviour
{
    const float COUNT_DOWN_TIME = 60.0f; // 遊び通信用カウントダウン時間

    static MissionWaitSessionComm s_instance;

    public static MissionWaitSessionComm instance
    {
        get
        {
            return s_instance;
        }
    }

    public static void ShutDown()
    {
        if (s_instance != null)
        {
            s_instance.SetExitRequest();
        }
    }

    public MissionWaitSessionComm.State m_state;
    float m_timer;
    float m_timer2;
    OnlineBehaviour m_onlineBehaviour;
    bool m_startMissionWait; // ミッション出撃待機状態へ遷移します
    bool m_startMissionFinal; // すでに出撃待機状態にいる状態でスタートを押したら立つ
    bool m_exitRequest; // 吐く為のフラグ

    float m_countDownTimer; // 遊び通信のカウントダウンタイマー
    float m_sendGameStartTimer;

    /// <summary>
    /// 全員揃うまでで一番最初の遷移時、スタートボタンを押す必要がある状態ならtrue
    /// それ以降は来ない。
    /// </summary>
    public bool needFirstStartButton
    {
        get
        {
            switch (m_state)
            {
                case State.Init:
                    return true;
            }
            return false;
        }
    }

    /// <summary>
    /// 遊び通信のカウントダウン途中で、カウントダウンを見る必要がある状態ならtrue
    /// </summary>
    public bool needCountDown
    {
        get
        {
            switch (m_state)
            {
                case State.CountDown:
                case State.WaitStartSignal:
                    return true;
            }
            return false;
        }
    }

    /// <summary>
    /// 時間切れになったのでロビーから退出しなければならないならtrue
    /// </summary>
    public bool needLeaveRoom
    {
        get
        {
            switch (m_state)
            {
                case State.Failed:
                    return true;
            }
            return false;
        }
    }

    /// <summary>
    /// 遊び通信のカウントダウンタイマー
    /// 秒単位。小数点あり
    /// </summary>
    public float countDownTime
    {
        get
        {
            return m_countDownTimer;
        }
    }

    /// <summary>
    /// ミッション出撃待機状態ならtrue
    /// </summary>
    public bool isMissionStartWait
    {
        get
        {
            switch (m_state)
            {
                case State.CheckIn:
                case State.SendGlobalPort:
                case State.CountDown:
                    return true;
            }
            return false;
        }
    }

    /// <summary>
    /// ミッションを開始してよい状態になったので、ミッションシーンに遷移してよければtrue
    /// </summary>
    public bool needStartMission
    {
        get
        {
            switch (m_state)
            {
                case State.End:
                    return true;
            }
            return false;
        }
    }

    /// <summary>
    /// 自分でスタートを選択して出撃待機状態にすることを受理する
    /// </summary>
    public void StartMissionWait()
    {
        m_startMissionWait = true;
    }

    /// <summary>
    /// すでに出撃待機状態になっているのに、もう一度start押した
    /// この時みんながスタートしたかチェックがはじまる
    /// </summary>
    public void StartMissionFinal()
    {
        m_startMissionFinal = true;
    }

    /// <summary>
    /// フェードが終了して、破棄します
    /// </summary>
    void SetExitRequest()
    {
        m_exitRequest = true;
    }

    /// <summary>
    /// ユーザーがロビーから抜けたいというリクエストが来た
    /// </summary>
    /// <returns>true:抜けて良い false:許可しない</returns>
    public bool LeaveWaitRoom()
    {
        DebugUtil.LogIxravio("LeaveWaitRoom state = " + m_state + " isLobby = " + m_onlineBehaviour.isLobby());
        switch (m_state)
        {
            case State.Init:
                m_onlineBehaviour.setCommQueue(3, 0);
                break;
            case State.CheckIn:
                return false;
            case State.CheckInWait:
                // チェックインとスタートはくぐった後だったらNGだぜ
                if (m_onlineBehaviour.isLobby() < m_onlineBehaviour.CheckIn_unknown)
                {
                    m_onlineBehaviour.setCommQueue(3, 0);
                    return true;
                }
                return false;
            default:
                m_onlineBehaviour.setCommQueue(130, 0);
                break;
        }
        return true;
    }

    /// <summary>
    /// サーバーから切断された
    /// </summary>
    void OnDisconnectServer()
    {
        Destroy(gameObject);
    }

    void Awake()
    {
        if (s_instance != null)
        {
            DebugUtil.LogWarning("MissionWaitSessionCommが２つ以上つくられました");
            GameObject.Destroy(this.gameObject);
            return;
        }
        GameObject.DontDestroyOnLoad(this);
        SceneManager.instance.AddServerDisconnectCallBack(OnDisconnectServer);

        s_instance = this;
    }
    void OnDestroy()
    {
        if (SceneManager.instance != null)
        {
            SceneManager.instance.SubtractServerDisconnectCallBack(OnDisconnectServer);
        }
        if (s_instance == this)
        {
            s_instance = null;
        }
    }

    // Use this for initialization
    void Start()
    {
        m_onlineBehaviour = OnlineBehaviour.Instance();

        useGUILayout = false;

        m_countDownTimer = COUNT_DOWN_TIME;
    }

    // Update is called once per frame
    void Update()
    {
        if (m_exitRequest)
        {
            Destroy(this.gameObject);
            return;
        }
        switch (m_state)
        {
            case State.Init:
                UpdateInit();
                break;
            case State.CheckIn:
                UpdateCheckIn();
                break;
            case State.CheckInWait:
                UpdateCheckInWait();
                break;
            case State.SendGlobalPort:
                UpdateSendGlobalPort();
                break;
            case State.CountDown:
                UpdateCountDown();
                break;
            case State.WaitStartSignal:
                UpdateWaitStartSignal();
                break;
            case State.End:
                UpdateEnd();
                break;
        }
    }
    void UpdateInit()
    {
        if (m_startMissionWait)
        {
            m_state = State.CheckIn;
            DebugUtil.LogIxravio("自分が選択して出撃待機状態へ");
        }
        if(m_onlineBehaviour.isLobby() >= m_onlineBehaviour.CheckIn_unknown && m_onlineBehaviour.getComm() >= 2)
        {
            m_state = State.SendGlobalPort;
            DebugUtil.LogIxravio("誰かの選択により出撃待機状態になります");
        }
    }

    void UpdateCheckIn()
    {
        if(m_onlineBehaviour.setCommQueue(131, 0) > 0)
        {
            m_state = State.CheckInWait;
            m_timer2 = 0;
        }
        else
        {
            m_timer2 = -1;
        }
    }

    void UpdateCheckInWait()
    {
        // 5秒ごとにチェックイン要求
        if(m_onlineBehaviour.getCheckIn() != 0 && !m_onlineBehaviour.getMember_button(m_onlineBehaviour.getCheckIn()) )
        {
            if (m_timer2 >= 0)
            {
                m_timer2 += Time.deltaTime;
                if (m_timer2 >= 5.0f)
                {
                    if (m_onlineBehaviour.setCommQueue(131, 0) > 0)
                    {
                        m_timer2 = 0;
                    }
                }
            }
        }

        if (m_onlineBehaviour.isLobby() >= m_onlineBehaviour.CheckIn_unknown && m_onlineBehaviour.getComm() >= 2)
        {
            DebugUtil.LogIxravio("チェックイン完了");
            m_state = State.SendGlobalPort;
        }
    }

    void UpdateSendGlobalPort()
    {
        m_onlineBehaviour.Send_STUN();
        m_timer += Time.deltaTime;
        if (m_timer >= 2)
        {
            m_timer = 0;
            // カウントダウン開始
            m_state = State.CountDown;
        }
    }

    void UpdateCountDown()
    {
        m_countDownTimer -= Time.deltaTime;
        if (m_startMissionFinal)
        {
            m_state = State.WaitStartSignal;
            DebugUtil.LogIxravio("出撃待機状態でStart押した");
            return;
        }
        if (m_countDownTimer <= 0)
        {
            m_state = State.Failed;
        }
        if(m_onlineBehaviour.Recv_gamestart())
        {
            // 自分が押す前に速効で向こうから開始コマンドが送られてきた
            m_state = State.Failed;
        }
    }

    void UpdateWaitStartSignal()
    {
        m_countDownTimer -= Time.deltaTime;
        if (m_countDownTimer < 0)
        {
            m_countDownTimer = 0;
        }

        // 相手のポートに向けてポートをそこそこ連射する
        m_sendGameStartTimer -= Time.deltaTime;
        if (m_sendGameStartTimer <= 0)
        {
            m_onlineBehaviour.Send_gamestart();
            m_sendGameStartTimer = 0.2f;
        }
        if (m_onlineBehaviour.Recv_gamestart())
        {
            DebugUtil.LogIxravio("ミッション開始");
            m_state = State.End;
        }
    }

    void UpdateEnd()
    {
    }
    public enum State
    {
        /// <summary>出撃準備</summary>
        Init,
        /// <summary>ルーム入室しチェックイン要求</summary>
        CheckIn,
        /// <summary>チェックインの応答待ち</summary>
        CheckInWait,
        /// <summary>相手のグローバルポートを知る処理</summary>
        SendGlobalPort,
        /// <summary>カウントダウン</summary>
        CountDown,
        /// <summary>開始ボタンを押した人は、誰かが開始を押すのを待つ</summary>
        WaitStartSignal,
        /// <summary>おわり</summary>
        End,
        /// <summary>ミッション出撃待機に失敗</summary>
        Failed,
    }

    void OnGUI()
    {
        if (!DebugEnvironment.ixravio)
        {
            return;
        }
        int left = 32;
        int top = 32;
        int width = Screen.width / 2;
        int height = 20;
        int dh = height + 10;
        if (m_onlineBehaviour == null)
        {
            return;
        }
        GUI.Label(new Rect(left, top, width, height), "isLobby:"+m_onlineBehaviour.isLobby().ToString());
        top += dh;
        GUI.Label(new Rect(left, top, width, height), "Recv_gamestart:" + m_onlineBehaviour.Recv_gamestart().ToString());
        top += dh;
    }
}
