/*
 * A Unity singleton component that owns the network client (LanClient) and drives it from the main
 * thread. Setup runs in two phases: a worker thread builds the client and socket, then Update
 * finishes it by starting the TCP send, TCP receive and UDP threads, waiting for Login_lock to
 * reach 0 and sending a login or room check-in. Callers queue commands with setCommQueue into a
 * 16-slot queue, and Update sends at most one per frame whenever the client is idle, recording
 * rejected commands in a ring. GameDataB blocks and C_resultB result bytes are shared with the
 * client, and the accessors below decode item and arms slots out of them.
 */
#define DEBUG_ENABLE
using System;
using System.Text;
using System.Threading;
using UnityEngine;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;

public class OnlineBehaviour : MonoBehaviour
{
    /// <summary>
    /// Cache of decoded item slots. Get_item_bag and Get_item_box overwrite an entry from GameDataB
    /// and return it, so a returned array reflects only the slots read so far.
    /// </summary>
    private struct ALL_Item_Palette
    {
        public Item_Palette[] itembag;
        public Item_Palette[][] itembox;
        public Item_Palette[] itempost;
    }

    /// <summary>
    /// Cache of decoded arms slots, filled the same way by Get_arms_bag and Get_arms_box, including
    /// the part ids completed by ID_hokan.
    /// </summary>
    private struct ALL_Arms_Palette
    {
        public Arms_Palette[] armsbag;
        public Arms_Palette[][] armsbox;
        public Arms_Palette[] armspost;
    }

    /// <summary>
    /// Upper bound for the room number in getOtherMember; the check rejects only values above it,
    /// so 32 itself is accepted.
    /// </summary>
    private const int ROOM_MAX = 32;

    /// <summary>
    /// Passed unchanged to every new LanClient.
    /// </summary>
    public readonly byte[] HeaderTCP = new byte[] { 76, 158, 142, 87, 161, 206 };

    public const int INITIALIZE_WAIT_TIME = 200;

    private const byte DIDsize = 32;

    private const int CNAMEsize = 32;

    private string hostname0 = null;

    /// <summary>
    /// 32-byte device identifier built once in Awake and handed to each LanClient by reference.
    /// </summary>
    private byte[] hostbyte0 = null;

    /// <summary>
    /// Server version, packed from four client bytes the first time Update sees a login; 0 means
    /// not yet known, and Isnot_lastest_version treats 0 as "cannot tell".
    /// </summary>
    private int SVver = 0;

    private const string AI1_Domain = "203.0.113.10";

    /// <summary>
    /// Port of the lobby connection. CheckInPort is compared with it to tell a lobby connection
    /// from a room connection.
    /// </summary>
    private const ushort AI1_LobbyPort = 51510;

    /// <summary>
    /// Capacity of the send queue and of the error ring. getShopItem and getShopPrice also use it
    /// as their index bound.
    /// </summary>
    private const int Qsize = 16;

    /// <summary>
    /// Copy of udp_members[0], taken when a client is created. The UDP thread passes it by
    /// reference to UDPthreadLoop, and the accessors read it when mID is 0.
    /// </summary>
    public UDP_Member UDP_ExtendBuff = default(UDP_Member);

    /// <summary>
    /// Counts UDP loop passes that returned nonzero; as a byte it wraps from 255 to 0. getUPPno and
    /// Recv_gamestart read it.
    /// </summary>
    private byte chTest = 0;

    private LanClient pClient = null;

    /// <summary>
    /// Target of the next connection: the lobby settings, or values copied from the old client when
    /// reconnecting into a room.
    /// </summary>
    private string CheckInIP = null;

    private ushort CheckInPort = 0;

    private byte[] CheckInPass = null;

    private byte CheckInNo = 0;

    /// <summary>
    /// Snapshot of one room data record and its index, kept across a reconnect and restored into
    /// the new client's RoomDataA[0] by netInit_makethread.
    /// </summary>
    private byte[] _room_data = null;

    private int _iroom = 0;

    /// <summary>
    /// Queued command codes. A 0 entry ends the pending run, so a command code of 0 cannot be
    /// queued.
    /// </summary>
    public int[] SendQueueC = null;

    /// <summary>
    /// Data byte for each entry of SendQueueC, at the same index.
    /// </summary>
    public byte[] SendQueueD = null;

    /// <summary>
    /// Index of the next queue entry to send, or -1 when the queue is idle; getCommQueue reports it
    /// plus one.
    /// </summary>
    public int QueuePT = 0;

    /// <summary>
    /// Ring of rejected command codes with the matching client error code in ErrorCode; ErrorPT is
    /// the next write slot and wraps modulo Qsize.
    /// </summary>
    public byte[] ErrorQueue = null;

    public byte[] ErrorCode = null;

    public int ErrorPT = 0;

    /// <summary>
    /// Set once netInit_makethread has sent the login or check-in. Update closes the connection
    /// when this is true and the client threads have stopped.
    /// </summary>
    private bool InitOK = false;

    /// <summary>
    /// 64 blocks sized in Awake and shared with every LanClient. getGameData maps category n to
    /// block n-1.
    /// </summary>
    public byte[][] GameDataB = null;

    /// <summary>
    /// 256 result bytes indexed by command code, shared with the client. Get_C_result and
    /// Clear_C_result read and reset single entries.
    /// </summary>
    public byte[] C_resultB = null;

    private ALL_Item_Palette all_item;

    private ALL_Arms_Palette all_arms;

    /// <summary>
    /// Setup state, one of the four _preinit_ constants below. Update skips its work while the
    /// worker is building the socket or while the threads are being started.
    /// </summary>
    private int _preinit = 0;

    private const int _preinit_notbegin = 0;

    private const int _preinit_makesocket = 1;

    private const int _preinit_makethread = 2;

    private const int _preinit_makethreadnow = 3;

    /// <summary>
    /// Set by the caller before starting Thread_netInit. The worker copies it into _preinit_isRoom2
    /// so the rest of setup reads one stable value.
    /// </summary>
    private bool _preinit_isRoom = false;

    private bool _preinit_isRoom2 = false;

    private Thread threadA = null;

    private RuntimePlatform m_platform = RuntimePlatform.OSXEditor;

    private string CheckIn_sysstr = string.Empty;

    private const int size_itembag = 21;

    private const int num_itembox = 20;

    private const int size_itembox = 24;

    private const int size_armsbag = 4;

    private const int num_armsbox = 20;

    private const int size_armsbox = 24;

    public const byte GET_COMM_RESULT_NO_CONNECT = 0;

    public const byte GET_COMM_RESULT_NOW_LOGIN = 1;

    public const byte GET_COMM_RESULT_CONNECT = 2;

    public const byte GET_COMM_RESULT_UNKNOWN = 3;

    public const byte ROOM_NO_UNKNOWN = 255;

    public const int GROW_UP_RESULT_ERROR_OUTOFRANGE = 1;

    public const int GROW_UP_RESULT_ERROR_MONEY = 2;

    public const int GROW_UP_RESULT_ERROR_POINT = 3;

    /// <summary>
    /// Also used as a marker elsewhere: Waiting_command returns it for a failed reply, setComm
    /// treats it as "close", the box fields use it for "bag", and mID 255 selects udp_members[0].
    /// </summary>
    public const int GROW_UP_RESULT_FAILED = 255;

    public const byte LOGIN_RESULT_NONE = 0;

    /// <summary>
    /// isLobby returns this when a non-lobby connection has check-in number 0. isConnectGameServer
    /// counts any value at or above it as a game server connection.
    /// </summary>
    public readonly byte CheckIn_unknown = 128;

    /// <summary>
    /// Set to 1 in Awake. netInit_makethread waits until something else sets it to 0, and aborts
    /// setup when it goes negative.
    /// </summary>
    public int Login_lock;

    public const byte PACKET_TYPE_FOR_STUN = 3;

    public const byte PACKET_TYPE_FOR_START = 4;

    /// <summary>
    /// Sleep in milliseconds after a UDP pass that returned data; the idle value below applies
    /// otherwise.
    /// </summary>
    public const int UDP_THREAD_SLEEP_TIME_RECV = 35;

    public const int UDP_THREAD_SLEEP_TIME_IDLE = 16;

    private static OnlineBehaviour st_instance = null;

    /// <summary>
    /// Zeroed score returned by Get_Score_info when there is no client.
    /// </summary>
    private Score_info dum_score_info;

    /// <summary>
    /// Resets queue state. It needs the queue arrays, so Awake allocates them before calling it.
    /// </summary>
    private void InitVar()
    {
        chTest = 0;
        QueuePT = -1;
        InitOK = false;
        Array.Clear(SendQueueC, 0, Qsize);
        Array.Clear(SendQueueD, 0, Qsize);
    }

    /// <summary>
    /// Clears the error ring and also any pending command held by the client.
    /// </summary>
    public void InitErr()
    {
        ErrorPT = 0;
        Array.Clear(ErrorQueue, 0, Qsize);
        Array.Clear(ErrorCode, 0, Qsize);
        clearCommand();
    }

    public byte[] clientHostName
    {
        get
        {
            return hostbyte0;
        }
    }

    /// <summary>
    /// Creates the host GameObject on first use. AddComponent runs Awake, which also assigns
    /// st_instance.
    /// </summary>
    public static OnlineBehaviour Instance()
    {
        if (st_instance == null)
        {
            GameObject obj = new GameObject("COMMObject");
            st_instance = obj.AddComponent(typeof(OnlineBehaviour)) as OnlineBehaviour;
        }
        return st_instance;
    }

    private void Awake()
    {
        Login_lock = 1;
        dum_score_info.m_jun = 0;
        dum_score_info.m_syubetu = 0;
        dum_score_info.m_pc = null;
        SVver = 0;

        DebugUtil.LogMibenex("--OnlineBehavior Awake--");
        // Only the first instance is kept across scene loads, but the newest instance always
        // becomes st_instance.
        if (st_instance == null)
        {
            UnityEngine.Object.DontDestroyOnLoad(this);
        }
        st_instance = this;

        m_platform = Application.platform;
        hostname0 = SystemInfo.deviceUniqueIdentifier;
        DebugUtil.LogMibenex("UDID=" + hostname0);
        hostbyte0 = new byte[32];
        // On Android the identifier is read as hex pairs, for example "0a1b" gives bytes 0x0A,
        // 0x1B. An odd trailing character is dropped because the loop runs Length/2 times.
        if (m_platform == RuntimePlatform.Android)
        {
            string str0 = hostname0 + string.Empty;
            DebugUtil.LogMibenex("ID=" + str0);
            for (int i = 0; i < str0.Length / 2; i++)
            {
                string str1 = str0.Substring(i * 2, 2);
                hostbyte0[i] = Convert.ToByte(str1, 16);
            }
        }
        else
        {
            // On other platforms the DNS host name is taken as UTF-16 bytes and zero-padded or cut
            // to 32 bytes. A 5-character name gives 10 bytes followed by 22 zeros.
            string str2 = Dns.GetHostName();
            DebugUtil.LogMibenex(str2);
            byte[] bytes = Encoding.Unicode.GetBytes(str2);
            if (bytes.Length < 32)
            {
                Array.Clear(hostbyte0, 0, 32);
                Array.Copy(bytes, 0, hostbyte0, 0, bytes.Length);
            }
            else
            {
                Array.Copy(bytes, 0, hostbyte0, 0, 32);
            }
        }

        // Byte length of each of the 64 GameDataB blocks, by block index. The fixed offsets used
        // by the accessors below depend on these lengths.
        int[] nArray0 = new int[] {
            4, 4, 4, 4, 240, 144, 144, 144, 144, 144, 144, 144, 144, 144, 144, 240,
            240, 240, 240, 240, 240, 240, 240, 240, 240, 240, 240, 240, 240, 240, 240, 240,
            240, 240, 240, 32, 4, 240, 240, 240, 63, 20, 20, 4, 4, 4, 4, 4,
            4, 4, 240, 4, 4, 4, 4, 4, 4, 4, 32, 128, 63, 20, 128, 8
         };

        pClient = null;

        GameDataB = new byte[64][];
        for (int kk = 0; kk < GameDataB.Length; kk++)
        {
            GameDataB[kk] = new byte[nArray0[kk]];
        }

        //Clear C_result
        C_resultB = new byte[0x100];
        Array.Clear(C_resultB, 0, C_resultB.Length);

        // Bag and post hold 21 item slots; there are 20 boxes of 24 slots. Arms use 4 bag slots
        // and 20 boxes of 24.
        all_item.itembag = new Item_Palette[size_itembag];
        all_item.itembox = new Item_Palette[20][];
        for (int i = 0; i < 20; i++)
        {
            all_item.itembox[i] = new Item_Palette[size_itembox];
        }
        all_item.itempost = new Item_Palette[size_itembag];
        all_arms.armsbag = new Arms_Palette[4];
        all_arms.armsbox = new Arms_Palette[20][];
        for (int j = 0; j < 20; j++)
        {
            all_arms.armsbox[j] = new Arms_Palette[size_armsbox];
        }
        all_arms.armspost = new Arms_Palette[4];

        CheckInPort = 0;

        // Allocated before InitVar and InitErr, which clear these arrays.
        SendQueueC = new int[Qsize];
        SendQueueD = new byte[Qsize];
        ErrorQueue = new byte[Qsize];
        ErrorCode = new byte[Qsize];

        InitVar();
        InitErr();

        _preinit = _preinit_notbegin;
        _preinit_isRoom = false;
        _preinit_isRoom2 = false;

        CheckIn_sysstr = string.Empty;

        CheckInIP = null;
        CheckInPass = null;
        CheckInNo = 0;
        _room_data = null;
        _iroom = 0;
    }

    private void Start()
    {
        DebugUtil.LogMibenex("--OnlineBehavior Start--");
        st_instance = this;
    }

    private void OnEnable()
    {
    }

    private void OnDisable()
    {
    }

    private void OnDestroy()
    {
        DebugUtil.LogMibenex("--OnlineBehavior OnDestroy--");
        netClose();
        st_instance = null;
    }

    /// <summary>
    /// Main-thread driver: finishes setup, handles a request to leave, records rejected commands,
    /// sends one queued command per idle frame, and runs the client's FrameWork.
    /// </summary>
    private void Update()
    {
        // The worker thread is still building the socket, so the client must not be touched yet.
        if (_preinit == _preinit_makesocket)
        {
            return;
        }

        if (_preinit == _preinit_makethreadnow)
        {
            return;
        }

        // Second setup phase runs here on the main thread. It can block this frame for up to about
        // 30 seconds while waiting for Login_lock.
        if (_preinit == _preinit_makethread)
        {
            netInit_makethread();
        }

        if (pClient != null)
        {
            // The client asked to leave. Update reconnects on a worker thread, carrying over the
            // room data of the old client; the reconnect starts only when setup is not already
            // running.
            if (pClient.CheckOutReq)
            {
                pClient.CheckOutReq = false;

                //ルームからでたら。
                if (pClient.CheckInPort == AI1_LobbyPort)
                {
                    pClient.xRoom = 0;
                }

                if (_preinit == _preinit_notbegin)
                {
                    _preinit_isRoom = true;
                    threadA = new Thread(new ThreadStart(Thread_netInit));
                    threadA.Start();
                }
            }
            else
            {
                // The client threads stopped after a successful setup, so the connection is torn
                // down and the rest of this frame is skipped.
                if (InitOK && !pClient.child.ThreadRunning)
                {
                    this.netClose();
                    Debug.LogWarning("## Network shoutdown!");
                    return;
                }

                // A rejection is logged only if it differs from the entry written last, so the
                // same failed reply seen over several frames is recorded once. With ErrorPT 0 the
                // previous entry is slot 15.
                if (Waiting_command() == GROW_UP_RESULT_FAILED)
                {
                    int chkno;
                    if (ErrorPT == 0)
                    {
                        chkno = Qsize - 1;
                    }
                    else
                    {
                        chkno = ErrorPT - 1;
                    }
                    //same as chack
                    if (ErrorQueue[chkno] != Transmitted_command())
                    {
                        ErrorQueue[ErrorPT] = Transmitted_command();
                        ErrorCode[ErrorPT] = pClient.Received_errCode();
                        if (DebugEnvironment.mibenex)
                        {
                            Debug.Log("--応答拒否:" + Errlog.Cmd_string(ErrorQueue[ErrorPT]) + " code:" + Errlog.Err_string(ErrorCode[ErrorPT]));
                        }
                        ErrorPT = (ErrorPT + 1) % Qsize;
                    }
                }

                // The queue advances only when the client is idle or its last reply failed, so at
                // most one command leaves per frame.
                if (QueuePT >= 0)
                {
                    if (Waiting_command() == 0 || Waiting_command() == GROW_UP_RESULT_FAILED)
                    {
                        if (QueuePT >= Qsize)
                        {
                            // Index past the end or an empty slot means the queue is drained.
                            QueuePT = -1;
                        }
                        else if (SendQueueC[QueuePT] == 0)
                        {
                            QueuePT = -1;
                        }
                        else
                        {
                            if (setComm(SendQueueC[QueuePT], SendQueueD[QueuePT]))
                            {
                                // setComm with code 255 closes the connection, which resets
                                // QueuePT to -1 and drops pClient, so the frame must stop here.
                                if (QueuePT < 0)
                                {
                                    return;
                                }
                                if (DebugEnvironment.mibenex)
                                {
                                    Debug.Log("--送信キュー実行:" + Errlog.Cmd_string((byte)SendQueueC[QueuePT]) + ", " + SendQueueD[QueuePT]);
                                }
                            }
                            else
                            {
                                if (DebugEnvironment.mibenex)
                                {
                                    Debug.Log("--送信キューエラー:" + Errlog.Cmd_string((byte)SendQueueC[QueuePT]));
                                }
                            }

                            // The slot is cleared and the index advanced even when setComm refused
                            // it, so a refused command is dropped, not retried.
                            SendQueueC[QueuePT] = 0;
                            QueuePT++;
                        }
                    }
                }
                else if (pClient != null)
                {
                    // With nothing queued the buy/sell id buffer is cleared, so Set_buysell_ID,
                    // which accepts only an all-zero buffer, can take a new id.
                    Array.Clear(pClient.no_ID_buysell, 0, pClient.no_ID_buysell.Length);
                }

                pClient.FrameWork();

                if (!pClient.child.ThreadRunning)
                {
                    QueuePT = -1;
                }

                // Read once after login; the bytes are passed high-order first, from SVver_3 down
                // to SVver_0.
                if (SVver == 0 && pClient.child.LogIn)
                {
                    byte[] versionB = new byte[]{ pClient.SVver_3, pClient.SVver_2,
                        pClient.SVver_1, pClient.SVver_0 };
                    SVver = Bytecalc._byte_to_int(versionB);
                }
            }
        }
        else
        {
            QueuePT = -1;
        }
    }

    /// <summary>
    /// Worker-thread entry for setup. The room flag is latched before building the socket.
    /// </summary>
    private void Thread_netInit() {
        _preinit_isRoom2 = _preinit_isRoom;
        netInit_makesocket();
    }

    // Use this for initialization
    private void netInit_makesocket()
    {
        if (_preinit != _preinit_notbegin) {
            return;
        }
        _room_data = null;
        _iroom = 0;

        DebugUtil.LogMibenex("通信の初期化");
        _preinit = _preinit_makesocket;

        //Clear Login Result
        Clear_loginresult();

        // Reconnecting into a room: the connection settings and room data must be copied from the
        // old client before netClose drops it.
        if (_preinit_isRoom2)
        {
            CheckIn_sysstr = pClient._sysstr;
            CheckInIP = pClient.CheckInIP;
            CheckInPort = pClient.CheckInPort;
            CheckInPass = new byte[LanClient.PWsize];
            Array.Copy(pClient.CheckInPass, 0, CheckInPass, 0, LanClient.PWsize);
            CheckInNo = pClient.CheckInNo();
            byte[] roomdata = null;
            // xRoom stores a room index as 255 minus the index; xRoom 253 gives index 2. An index
            // outside RoomDataA falls back to 0.
            _iroom = 255 - pClient.xRoom;
            if (_iroom >= pClient.RoomDataA.Length)
            {
                _iroom = 0;
            }
            roomdata = pClient.RoomDataA[_iroom];
            _room_data = new byte[roomdata.Length];
            Array.Copy(roomdata, 0, _room_data, 0, _room_data.Length);
        }
        else
        {
            CheckIn_sysstr = string.Empty;
            CheckInIP = LocalSettings.HostName;
            CheckInPort = AI1_LobbyPort;
            CheckInPass = null;
            CheckInNo = 0;
        }

        // The old client, if any, is shut down only now, after its data was copied.
        netClose();
        DebugUtil.LogMibenex("通信の初期化2");
        Thread.Sleep(100);

        UDP_ExtendBuff.UDPHEADER = null;
        UDP_ExtendBuff.UDPDATA = null;

        // The new client writes into the same GameDataB and C_resultB arrays, so data read before
        // the reconnect stays visible.
        pClient = new LanClient(GameDataB, C_resultB, HeaderTCP, ref hostbyte0);
        DebugUtil.LogMibenex("通信の初期化3");
        if (pClient != null)
        {
            UDP_ExtendBuff = pClient.udp_members[0];
            pClient.SocketInit(CheckInIP, CheckInPort, CheckInNo, null);
            pClient._sysstr = CheckIn_sysstr;
            DebugUtil.LogMibenex("通信の初期化4");
        }

        DebugUtil.LogMibenex("ソケットの初期化終了");
        _preinit = _preinit_makethread;
    }

    /// <summary>
    /// Second setup phase, on the main thread. Whatever the outcome, _preinit ends back at
    /// _preinit_notbegin.
    /// </summary>
    private void netInit_makethread()
    {
        if (_preinit != _preinit_makethread)
        {
            return;
        }

        _preinit = _preinit_makethreadnow;

        if (pClient != null)
        {
            DebugUtil.LogMibenex("通信スレッド作成");
            // When TCPthreadStart succeeds, the three I/O threads are started and this method
            // waits for the login handshake.
            if (pClient.TCPthreadStart())
            {
                DebugUtil.LogMibenex("通信Threadの開始");

                pClient.TCPts = new Thread(new ThreadStart(TCPthread_S));
                pClient.TCPts.Name = "TCPthread_S";
                pClient.TCPts.Priority = System.Threading.ThreadPriority.AboveNormal;
                pClient.TCPts.Start();

                pClient.TCPtr = new Thread(new ThreadStart(TCPthread_R));
                pClient.TCPtr.Name = "TCPthread_R";
                pClient.TCPtr.Priority = System.Threading.ThreadPriority.AboveNormal;
                pClient.TCPtr.Start();

                pClient.UDPsr = new Thread(new ThreadStart(UDPthread));
                pClient.UDPsr.Name = "UDPthread";
                pClient.UDPsr.Priority = System.Threading.ThreadPriority.AboveNormal;
                pClient.UDPsr.Start();

                Thread.Sleep(100);

                // Waits up to 300 polls of 100 ms for Login_lock to reach 0. A timeout or a
                // negative value closes the client and abandons setup.
                int fail_check = 0;
                while (Login_lock != 0)
                {
                    Thread.Sleep(100);
                    fail_check++;
                    if (fail_check > 300 || Login_lock < 0)
                    {
                        DebugUtil.LogMibenex("通信初期化失敗3");
                        netClose();
                        InitOK = false;
                        _preinit = _preinit_notbegin;
                        return;
                    }
                }

                // A room reconnect checks in with the copied password; otherwise a fresh login is
                // sent.
                if (_preinit_isRoom2)
                {
                    pClient.sendCheckIn(ref CheckInPass);
                }
                else
                {
                    pClient.sendLogIn();
                }

                InitOK = true;
            }
            else if (!pClient.LinkON)
            {
                DebugUtil.LogMibenex("通信初期化失敗2");
                netClose();
                InitOK = false;
            }
        }
        else
        {
            DebugUtil.LogMibenex("通信初期化失敗");
            InitOK = false;
        }

        // After checking in to a non-lobby server, the saved room record goes into slot 0 and
        // xRoom is set so getRoom reports the saved index. For example, _iroom 2 gives xRoom 253,
        // and ~253 as a byte is 2.
        if (_preinit_isRoom2 && InitOK && CheckInPort != AI1_LobbyPort) {
            Array.Copy(_room_data, 0, pClient.RoomDataA[0], 0, _room_data.Length);
            pClient.xRoom = (byte)(255 - _iroom);
        }

        _preinit = _preinit_notbegin;
    }

    /// <summary>
    /// Resets queue and error state, then stops the client. TCPthreadEnd runs first so the loops
    /// can exit; after 100 ms any thread still recorded is aborted and joined, and the client is
    /// dropped.
    /// </summary>
    private void netClose()
    {
        InitVar();
        InitErr();
        if (pClient != null)
        {
            DebugUtil.LogMibenex("通信の解放処理");
            pClient.TCPthreadEnd();
            if (pClient.TCPts != null || pClient.TCPtr != null || pClient.UDPsr != null)
            {
                Thread.Sleep(100);
                if (pClient.TCPts != null)
                {
                    pClient.TCPts.Abort();
                    DebugUtil.LogMibenex("  TCP送信スレッド強制終了");
                }
                if (pClient.TCPtr != null)
                {
                    pClient.TCPtr.Abort();
                    DebugUtil.LogMibenex("  TCP受信スレッド強制終了");
                }
                if (pClient.UDPsr != null)
                {
                    pClient.UDPsr.Abort();
                    DebugUtil.LogMibenex("  UDPスレッド強制終了");
                }
                if (pClient.TCPts != null)
                {
                    pClient.TCPts.Join();
                }
                pClient.TCPts = null;
                if (pClient.TCPtr != null)
                {
                    pClient.TCPtr.Join();
                }
                pClient.TCPtr = null;
                if (pClient.UDPsr != null)
                {
                    pClient.UDPsr.Join();
                }
                pClient.UDPsr = null;
            }
            DebugUtil.LogMibenex("通信の解放処理2");
            pClient = null;
            DebugUtil.LogMibenex("通信の解放処理3");
        }
    }

    /// <summary>
    /// UDP loop: a nonzero result from UDPthreadLoop counts as received data, bumps chTest and
    /// sleeps the longer interval. It clears its own thread field on exit.
    /// </summary>
    private void UDPthread()
    {
        while (pClient.child.ThreadRunning)
        {
            if (pClient.UDPthreadLoop(ref UDP_ExtendBuff) != 0)
            {
                chTest++;
                Thread.Sleep(UDP_THREAD_SLEEP_TIME_RECV);
            }
            else
            {
                Thread.Sleep(UDP_THREAD_SLEEP_TIME_IDLE);
            }
        }
        DebugUtil.LogMibenex("--UDPthread End--");
        pClient.UDPsr = null;
    }

    /// <summary>
    /// Four negative results in a row end the receive loop; a good pass resets the count. On exit
    /// it clears its own thread field and calls TCPthreadEnd.
    /// </summary>
    private void TCPthread_R()
    {
        int fail_check = 0;
        DebugUtil.LogMibenex("--TCP Recv Thread Start--");
        while (pClient.child.ThreadRunning)
        {
            if (pClient.TCPthread_RLoop() < 0)
            {
                DebugUtil.LogMibenex("TCPthread_RLoop<0 : " + fail_check);
                fail_check++;
                if (fail_check >= 4)
                    break;
                Thread.Sleep(250);
            }
            else
            {
                Thread.Sleep(2);
                fail_check = 0;
            }
        }
        DebugUtil.LogMibenex("--TCP Recv Thread End--");
        pClient.TCPtr = null;
        pClient.TCPthreadEnd();
    }

    /// <summary>
    /// Unlike the receive loop, four failures in a row do not end this loop. They force pushkey to
    /// C_Nop and restart the count.
    /// </summary>
    private void TCPthread_S()
    {
        int fail_check = 0;
        DebugUtil.LogMibenex("--TCP Send Thread Start--");
        while (pClient.child.ThreadRunning)
        {
            if (pClient.TCPthread_SLoop() < 0)
            {
                DebugUtil.LogMibenex("TCPthread_SLoop<0 : " + fail_check);
                fail_check++;
                if (fail_check >= 4)
                {
                    pClient.pushkey = setComm_command.C_Nop;
                    fail_check = 0;
                }
            }
            else
            {
                fail_check = 0;
            }
            Thread.Sleep(20);
        }
        DebugUtil.LogMibenex("--TCP Send Thread End--");
        pClient.TCPts = null;
    }

    /// <summary>
    /// Returns 0 when there is no client.
    /// </summary>
    public byte Transmitted_command()
    {
        if (pClient != null)
        {
            return pClient.Transmitted_command();
        }
        else
        {
            return 0;
        }
    }

    public byte Received_command()
    {
        if (pClient != null)
        {
            return pClient.Received_command();
        }
        else
        {
            return 0;
        }
    }

    /// <summary>
    /// Client status: 1 during setup; 0 when idle or not running; the pending pushkey unless it is
    /// chat; the sent command while no reply has come; 255 when the reply failed. Any other reply
    /// counts as idle.
    /// </summary>
    public byte Waiting_command()
    {
        if (_preinit != _preinit_notbegin)
        {
            return 1;//GET_COMM_RESULT_NOW_LOGIN
        }
        if (pClient == null)
        {
            return 0;
        }

        if (!pClient.child.ThreadRunning)
        {
            return 0;
        }

        if ((int)pClient.pushkey != 0 &&
            pClient.pushkey != setComm_command.C_Chat)
        {
            return (byte)pClient.pushkey;
        }
        if (Transmitted_command() == 0)
        {
            return 0;
        }
        if (Received_command() == 0)
        {
            return Transmitted_command();
        }
        if (Received_command() == GROW_UP_RESULT_FAILED)
        {
            return GROW_UP_RESULT_FAILED;
        }

        return 0;
    }


    /// <summary>
    /// Returns one of the GET_COMM_RESULT_ values. Connected with xRoom 0 means not in a room; any
    /// room gives 3.
    /// </summary>
    public byte getComm()
    {
        if (_preinit != _preinit_notbegin)
        {
            return 1;// GET_COMM_RESULT_NOW_LOGIN;
        }
        if (pClient == null)
        {
            return 0;// GET_COMM_RESULT_NO_CONNECT;
        }
        if (!pClient.child.LogIn)
        {
            return 1; //GET_COMM_RESULT_NOW_LOGIN;
        }

        if (pClient.getxRoom() == 0)
        {
            return 2;// GET_COMM_RESULT_CONNECT;
        }

        return 3;//GET_COMM_RESULT_UNKNOWN;
    }

    /// <summary>
    /// Room index as the bitwise complement of xRoom: 255 gives 0 and 253 gives 2. xRoom 0 gives
    /// 255, the same value as the failure result.
    /// </summary>
    public byte getRoom()
    {
        if (pClient == null)
        {
            return GROW_UP_RESULT_FAILED;
        }
        if (!pClient.child.LogIn)
        {
            return GROW_UP_RESULT_FAILED;
        }

        return (byte)~pClient.getxRoom();
    }

    /// <summary>
    /// Code 255 closes the connection. With no client only code 1 is accepted, and it starts setup
    /// on a worker thread. Otherwise it waits for pushkey to be free, trying four times with 250 ms
    /// sleeps, so the caller may block for up to 750 ms.
    /// </summary>
    public bool setComm(int command, byte data = 0)
    {
        if (command == GROW_UP_RESULT_FAILED)
        {
            netClose();
            return true;
        }
        if (pClient == null) {
            if(command == 1) {
                _preinit_isRoom = false;
                threadA = new Thread(new ThreadStart(Thread_netInit));
                threadA.Start();
                return true;
            }
            return false;
        }
        if (_preinit != _preinit_notbegin)
        {
            return false;
        }

        for (int i = 0; i < 4; i++)
        {
            if ((int)pClient.pushkey == 0)
            {
                pClient.pushkey = (setComm_command)command;
                pClient.pushroom = data;
                return true;
            }
            if (i < 3)
            {
                Thread.Sleep(250);
            }
        }

        return false;
    }

    /// <summary>
    /// Resets the counter to 0 when there is no logged-in client, then returns it.
    /// </summary>
    public byte getUPPno()
    {
        if (pClient == null)
        {
            chTest = 0;
        }
        else if (!pClient.child.LogIn)
        {
            chTest = 0;
        }

        return (byte)chTest;
    }

    public bool isConnectGameServer() {
        return isLobby() >= CheckIn_unknown;
    }

    /// <summary>
    /// Returns 0 with no client, 1 on the lobby port, 128 when the check-in number is 0, and the
    /// check-in number otherwise.
    /// </summary>
    public byte isLobby()
    {
        if (pClient == null)
        {
            return 0;
        }
        if (CheckInPort == AI1_LobbyPort)
        {
            return 1;
        }

        if (pClient.CheckInNo() == 0)
        {
            return CheckIn_unknown;
        }

        return pClient.CheckInNo();
    }

    public byte getCheckIn()
    {
        if (pClient == null)
        {
            return 0;
        }

        return pClient.CheckInNo();
    }

    public bool amI_GM()
    {
        if (pClient == null)
        {
            return false;
        }
        return pClient.child.isGM; 
    }

    //CheckInNo public var
    public byte[] getMember(byte CheckInNo)
    {
        if (CheckInNo < 252 || getRoom() == GROW_UP_RESULT_FAILED)
        {
            return null;
        }
        return pClient.MemberDataA[255 - CheckInNo];
    }

    //CheckInNo public var
    public bool getMember_button(byte CheckInNo)
    {
        if (CheckInNo < 252 || getRoom() == GROW_UP_RESULT_FAILED)
        {
            return false;
        }
        return pClient.MemberDataB[255 - CheckInNo];
    }

    //CheckInNo public var
    public bool getMember_isGM(byte CheckInNo) {
        if (CheckInNo < 252 || getRoom() == GROW_UP_RESULT_FAILED) {
            return false;
        }
        return pClient.MemberDataG[255 - CheckInNo];
    }

    //CheckInNo public var
    public Avatar_Info getMember_avatar(byte CheckInNo)
    {
        Avatar_Info ret = new Avatar_Info();

        if (CheckInNo < 252 || getRoom() == GROW_UP_RESULT_FAILED)
        {
            return ret;
        }

        int pos = 0;
        ret.m_job           = Bytecalc._byte_to_int(ref pClient.MemberDataD[255 - CheckInNo], ref pos);
        ret.m_isMale        = (byte)Bytecalc._byte_to_ushort(ref pClient.MemberDataD[255 - CheckInNo], ref pos);
        ret.m_avatarHead    = Bytecalc._byte_to_ushort(ref pClient.MemberDataD[255 - CheckInNo], ref pos);
        ret.m_avatarBody    = Bytecalc._byte_to_ushort(ref pClient.MemberDataD[255 - CheckInNo], ref pos);
        ret.m_avatarLeg     = Bytecalc._byte_to_ushort(ref pClient.MemberDataD[255 - CheckInNo], ref pos);
        ret.m_avatarFace    = Bytecalc._byte_to_ushort(ref pClient.MemberDataD[255 - CheckInNo], ref pos);
        ret.m_avatarColor   = Bytecalc._byte_to_ushort(ref pClient.MemberDataD[255 - CheckInNo], ref pos);
		// One byte between the color and the first weapon id is skipped.
		pos ++;
        ret.weaponid_0 = Bytecalc._byte_to_ushort(ref pClient.MemberDataD[255 - CheckInNo], ref pos);
        ret.weaponid_1 = Bytecalc._byte_to_ushort(ref pClient.MemberDataD[255 - CheckInNo], ref pos);
        ret.weaponid_2 = Bytecalc._byte_to_ushort(ref pClient.MemberDataD[255 - CheckInNo], ref pos);
        ret.weaponid_3 = Bytecalc._byte_to_ushort(ref pClient.MemberDataD[255 - CheckInNo], ref pos);

        return ret;
    }

    public byte[][] getMemberlist()
    {
        if (pClient == null)
        {
            return null;
        }
        return pClient.MemberListA;
    }

    public byte[] getMemberlist_room()
    {
        if (pClient == null)
        {
            return null;
        }
        return pClient.MemberListR;
    }

    /// <summary>
    /// Member records are stored four per room at roomNo*4 plus the member slot. Room 2, member 253
    /// gives index 8 + 2 = 10.
    /// </summary>
    public byte[] getOtherMember(byte roomNo, byte CheckInNo)
    {
        if (pClient == null || CheckInNo < 252 || roomNo > ROOM_MAX) //ExUp
        {
            return null;
        }
        return pClient.MemberDataC[roomNo * 4 + 255 - CheckInNo];
    }

    public byte[][] getGameDataB()
    {
        return GameDataB;
    }

    /// <summary>
    /// Categories start at 1: category 1 maps to block 0.
    /// </summary>
    public byte[] getGameData(category_gamedata _category)
    {
        byte[][] tmp = getGameDataB();
        if (tmp == null)
        {
            return null;
        }
        return tmp[(int)_category-1];
    }

    public byte[] getRoomData()
    {
        if (pClient == null)
        {
            return null;
        }
        // On a game server the single room record lives in slot 0, where netInit_makethread
        // restored it.
        if (isLobby() >= CheckIn_unknown) {
            return pClient.RoomDataA[0];
        }
        else
        {
            // In the lobby the slot is the complement of xRoom, and values above 32 are rejected.
            byte RoomDataN = (byte)~pClient.xRoom;
            if (RoomDataN > 32) //ExUp
            {
                return null;
            }
            return pClient.RoomDataA[(byte)RoomDataN];
        }
    }

    public byte[] getRoomData(byte RoomDataN)
    {
        if (pClient == null)
        {
            return null;
        }
        if (RoomDataN >= pClient.RoomDataA.Length)
        {
            return null;
        }
        return pClient.RoomDataA[RoomDataN];
    }

    /// <summary>
    /// mID 0 selects the shared extend buffer and 255, 254, 253, 252 select udp_members 0 to 3; any
    /// other value gives 0.
    /// </summary>
    public int getUDPDataSize(byte mID = 0)
    {
        if (pClient == null)
        {
            return 0;
        }
        if (pClient.child == null)
        {
            return 0;
        }
        byte[] udp;
        if (mID == 0) {
            udp = UDP_ExtendBuff.UDPHEADER;
        } else if (mID == GROW_UP_RESULT_FAILED) {
            udp = pClient.udp_members[0].UDPHEADER;
        } else if (mID == 254) {
            udp = pClient.udp_members[1].UDPHEADER;
        } else if (mID == 253) {
            udp = pClient.udp_members[2].UDPHEADER;
        } else if (mID == 252) {
            udp = pClient.udp_members[3].UDPHEADER;
        } else {
            return 0;
        }
        // Little-endian 16-bit size at the header's size offset. Bytes 0x10, 0x02 give 0x0210 =
        // 528.
        int UDPDataSize = ((((int)udp[pClient.child.UDPdatasize + 1]) << 8) | ((int)udp[pClient.child.UDPdatasize]));
        return UDPDataSize;
    }

    public byte getUDPDataKind(byte mID = 0)
    {
        if (pClient == null)
        {
            return 0;
        }
        if (pClient.child == null)
        {
            return 0;
        }
        byte[] udp;
        if (mID == 0) {
            udp = UDP_ExtendBuff.UDPHEADER;
        } else if (mID == GROW_UP_RESULT_FAILED) {
            udp = pClient.udp_members[0].UDPHEADER;
        } else if (mID == 254) {
            udp = pClient.udp_members[1].UDPHEADER;
        } else if (mID == 253) {
            udp = pClient.udp_members[2].UDPHEADER;
        } else if (mID == 252) {
            udp = pClient.udp_members[3].UDPHEADER;
        } else {
            return 0;
        }
        // Only the low four bits of the byte at the version offset form the kind.
        byte UDPDataKind = (byte)((udp[pClient.child.UDPmajorVer]) & 0x0F);
        return UDPDataKind;
    }

    public bool setUDPSendData(byte pSize, ref byte[] pBuf, byte Kind = 0)
    {
        if (pClient == null)
        {
            return false;
        }
        if (pClient.child == null)
        {
            return false;
        }
        // Always returns true once a client exists; the client call's own outcome is not checked.
        pClient.setUDPSendData(pSize, ref pBuf, Kind);
        return true;
    }

    public string getHostIP()
    {
        if (pClient == null)
        {
            return null;
        }
        if (!pClient.child.LogIn)
        {
            return null;
        }
        return pClient.getHostIP();
    }

    /// <summary>
    /// Uses the same mID mapping as getUDPDataSize; an unknown mID returns null.
    /// </summary>
    public byte[] getUDPBuff(byte mID = 0)
    {
        if (mID == 0) {
            return UDP_ExtendBuff.UDPDATA;
        } else if (mID == GROW_UP_RESULT_FAILED) {
            return pClient.udp_members[0].UDPDATA;
        } else if (mID == 254) {
            return pClient.udp_members[1].UDPDATA;
        } else if (mID == 253) {
            return pClient.udp_members[2].UDPDATA;
        } else if (mID == 252) {
            return pClient.udp_members[3].UDPDATA;
        } else {
            return null;
        }
    }

    /// <summary>
    /// Uses the same mID mapping; an unknown mID leaves the caller's mutex reference unchanged.
    /// </summary>
    public void getUDPMutex(ref Mutex _mutex, byte mID = 0)
    {
        if (pClient == null)
        {
            _mutex = null;
        }
        if (mID == 0) {
            _mutex = UDP_ExtendBuff._mutex;
        } else if (mID == GROW_UP_RESULT_FAILED) {
            _mutex = pClient.udp_members[0]._mutex;
        } else if (mID == 254) {
            _mutex = pClient.udp_members[1]._mutex;
        } else if (mID == 253) {
            _mutex = pClient.udp_members[2]._mutex;
        } else if (mID == 252) {
            _mutex = pClient.udp_members[3]._mutex;
        }
    }

    public byte getUDPPT()
    {
        if (pClient == null)
        {
            return 0;
        }

        return pClient.UDP_ExtendPT;
    }

    /// <summary>
    /// Compacts the queue, then sends the first command at once if the queue is empty and idle, and
    /// appends the rest up to the free space. Returns how many were taken. With 14 queued and 5
    /// offered, none sent at once, 16 + 0 - 14 = 2 are copied and 2 is returned.
    /// </summary>
    public int setCommQueue(int[] commands, byte[] datas)
    {
        if (commands == null || datas == null)
        {
            return 0;
        }
        int sent = 0;
        int len;
        int j;
        int ret;

        len = Tsumeru();
        if (len >= Qsize)
        {
            return 0;
        }

        j = commands.Length;

        // Only pairs present in both arrays are used.
        if (j > datas.Length)
        {
            j = datas.Length;
        }

        if (j <= 0)
        {
            return 0;
        }

        if (len == 0 && QueuePT < 0)
        {
            if (setComm(commands[0], datas[0]))
            {
                if (DebugEnvironment.mibenex)
                {
                    Debug.Log("--(即)送信キュー実行:" + Errlog.Cmd_string((byte)commands[0]) + ", " + datas[0]);
                }
                // Except for the close and start codes, a command sent at once leaves QueuePT 0
                // with an empty slot 0. This marks one command in flight, so later enqueues append
                // instead of sending at once; Update resets it to -1 once the client is idle.
                if (commands[0] != GROW_UP_RESULT_FAILED && commands[0] != 1)
                {
                    QueuePT = 0;
                    SendQueueC[0] = 0;
                }
                sent = 1;
            }
        }

        // A command sent at once does not use a slot, so the cap on accepted pairs rises by sent.
        if (j > Qsize + sent - len)
        {
            j = Qsize + sent - len;
        }
        if (j > sent)
        {
            // The copy skips the entry already sent and lands after the pending ones.
            Array.Copy(commands, sent, SendQueueC, len, j - sent);
            Array.Copy(datas, sent, SendQueueD, len, j - sent);
            if (QueuePT < 0)
            {
                QueuePT = 0;
            }
        }
        ret = j;

        return ret;
    }

    /// <summary>
    /// Queues command 16 with the category as data; the reply fills the matching GameDataB block.
    /// </summary>
    public int getGameDataRequest(category_gamedata _category)
    {
        return setCommQueue(16, (byte)_category);
    }

    public int setGameDataWriteRequest(category_gamedata _category)
    {
        return setCommQueue(144, (byte)_category);
    }

    /// <summary>
    /// The block is zeroed and the array copied over it before the write command is queued. An
    /// array longer than the block makes CopyTo throw.
    /// </summary>
    public int setGameDataWriteRequest(category_gamedata _category, byte[] _array)
    {
        byte[] temp = getGameData(_category);
        for (int i = 0; i < temp.Length; i++)
        {
            temp[i] = 0;
        }
        _array.CopyTo(temp, 0);
        return setGameDataWriteRequest(_category);
    }

    /// <summary>
    /// Returns 0 only when the queue is full. If sending at once is refused, the command is still
    /// queued at the end, so 1 means accepted, not sent.
    /// </summary>
    public int setCommQueue(int command, byte data = 0)
    {
        int len;

        len = Tsumeru();
        if (len >= Qsize)
        {
            return 0;
        }

        if (len == 0 && QueuePT < 0)
        {
            if (setComm(command, data))
            {
                if (DebugEnvironment.mibenex)
                {
                    Debug.Log("--(即)送信キュー実行:" + Errlog.Cmd_string((byte)command) + ", " + data);
                }
                if (command != GROW_UP_RESULT_FAILED && command != 1)
                {
                    QueuePT = 0;
                    SendQueueC[0] = 0;
                }

                return 1;
            }
        }
        SendQueueC[len] = command;
        SendQueueD[len] = data;
        if (QueuePT < 0)
        {
            QueuePT = 0;
        }
        return 1;
    }

    /// <summary>
    /// Queues the same command once for each data byte, with the same send-at-once, cap and return
    /// rules as the array overload.
    /// </summary>
    public int setCommQueue(int command, byte[] datas)
    {
        if (datas == null)
        {
            return 0;
        }

        int i;
        int sent = 0;
        int len;
        int j;
        int ret;

        len = Tsumeru();
        if (len >= Qsize)
        {
            return 0;
        }

        j = datas.Length;
        if (j <= 0)
        {
            return 0;
        }

        if (len == 0 && QueuePT < 0)
        {
            if (setComm(command, datas[0]))
            {
                if (DebugEnvironment.mibenex)
                {
                    Debug.Log("--(即)送信キュー実行:" + Errlog.Cmd_string((byte)command) + ", " + datas[0]);
                }
                if (command != GROW_UP_RESULT_FAILED && command != 1)
                {
                    QueuePT = 0;
                    SendQueueC[0] = 0;
                }
                sent = 1;
            }
        }

        if (j > Qsize + sent - len)
        {
            j = Qsize + sent - len;
        }
        if (j > sent)
        {
            for (i = 0; i < j - sent; i++)
            {
                SendQueueC[len + i] = command;
            }
            Array.Copy(datas, sent, SendQueueD, len, j - sent);
            if (QueuePT < 0)
            {
                QueuePT = 0;
            }
        }
        ret = j;
        return ret;
    }

    /// <summary>
    /// Moves pending entries to the front of the queue and returns their count. For example,
    /// QueuePT 3 with slots 3 to 5 filled and slot 6 empty gives entries 0 to 2, zeros after them,
    /// QueuePT 0 and a result of 3.
    /// </summary>
    private int Tsumeru()
    {
        int i;
        int len;

        if (QueuePT < 0)
        {
            QueuePT = -1;
            return 0;
        }

        //送信済みを詰める。
        if (QueuePT >= Qsize || SendQueueC[QueuePT] == 0)
        {
            if (Waiting_command() == 0 || Waiting_command() == GROW_UP_RESULT_FAILED)
            {
                QueuePT = -1;
            }
            else
            {
                QueuePT = 0;
            }

            return 0;
        }

        i = QueuePT;
        len = 0;
        for (; i < Qsize; i++)
        {
            if (SendQueueC[i] == 0)
                break;
            len++;
        }

        if (QueuePT > 0)
        {
            i = 0;
            for (; i < Qsize; i++)
            {
                if (i < len)
                {
                    // i + QueuePT stays below Qsize because len counted only slots up to Qsize.
                    SendQueueC[i] = SendQueueC[i + QueuePT];
                    SendQueueD[i] = SendQueueD[i + QueuePT];
                }
                else
                {
                    SendQueueC[i] = 0;
                    SendQueueD[i] = 0;
                }
            }
            QueuePT = 0;
        }

        return len;
    }

    //GET_COMM_QUEUE
    public int getCommQueue()
    {
        return QueuePT + 1;
    }

    public void ShopClear()
    {
        if (pClient != null)
        {
            pClient.ShopClear();
        }
    }

    /// <summary>
    /// Returns a copy of _armslen bytes, or null for indices of 16 or more and for empty slots
    /// whose ShopIID is 0.
    /// </summary>
    public byte[] getShopItem(int nID)
    {
        byte[] item;
        if (nID >= Qsize)
        {
            return null;
        }
        if (pClient.ShopIID[nID] == 0)
        {
            return null;
        }
        item = new byte[pClient._armslen];
        Array.Copy(pClient.ShopItem[nID], 0, item, 0, pClient._armslen);
        return item;
    }

    public uint getShopPrice(int nID)
    {
        if (nID >= Qsize)
        {
            return 0;
        }
        if (pClient.ShopIID[nID] == 0)
        {
            return 0;
        }
        return pClient.ShopPrice[nID];
    }

    public void clearCommand()
    {
        if (pClient != null)
        {
            pClient.clearCommand();
        }
    }

    /// <summary>
    /// An empty string is ignored, so the previous StChat value is not replaced.
    /// </summary>
    public void setChat(string StChat)
    {
        if (pClient != null)
        {
            if (StChat.CompareTo(string.Empty) != 0)
            {
                pClient.StChat = StChat;
            }
        }
    }

    public string[] getChat()
    {
        if (pClient == null)
        {
            return null;
        }
        return pClient._string;
    }

    /// <summary>
    /// Lock and unlock must be called in pairs from the same thread, because a Mutex can only be
    /// released by the thread that holds it.
    /// </summary>
    public void Chat_mutex(bool isLock) {
        if (pClient == null) {
            return;
        }
        if (isLock) {
            pClient._chat_mutex.WaitOne();
        } else {
            pClient._chat_mutex.ReleaseMutex();
        }
    }

    public string getSysmes()
    {
        if (pClient == null)
        {
            return null;
        }
        return pClient._sysstr;
    }

    public bool getInitState()
    {
        return InitOK;
    }

    public byte[] getHostbyte()
    {
        if (pClient != null)
        {
            return pClient.hostbyte;
        }
        return null;
    }

	/// <summary>
	/// Uses command 35 for items and 36 otherwise.
	/// </summary>
	public bool Buy_item(byte[] no_id, bool isItem = true)
	{
		int cmd;
		if (isItem) {
			cmd = 35;
		} else {
			cmd = 36;
		}
		bool ret = Buy_itemrecipe(no_id,cmd);
		return ret;
	}

    public bool Buy_recipe(byte[] no_id) {
        int cmd = 37;
        bool ret = Buy_itemrecipe(no_id, cmd);
        return ret;
    }

    public bool Buy_recipe(uint no_id) {
        int pos = 0;
        byte[] no_idB = new byte[4];
        Bytecalc._int_to_byte(no_id,ref no_idB,ref pos);
        int cmd = 37;
        bool ret = Buy_itemrecipe(no_idB, cmd);
        return ret;
    }

    public bool Chk_tutorial(byte[] no_id) {
        int cmd = 38;
        bool ret = Buy_itemrecipe(no_id, cmd);
        return ret;
    }

    public bool Chk_tutorial(uint no_id) {
        int pos = 0;
        byte[] no_idB = new byte[4];
        Bytecalc._int_to_byte(no_id, ref no_idB, ref pos);
        int cmd = 38;
        bool ret = Buy_itemrecipe(no_idB, cmd);
        return ret;
    }
	
	/// <summary>
	/// The id is stored only when no buy/sell id is pending. If queueing fails, the stored id is
	/// cleared again. On any failure 209 is written to the command's result slot, so a caller
	/// polling Get_C_result sees a value even though nothing was sent.
	/// </summary>
	private bool Buy_itemrecipe(byte[] no_id, int cmd)
	{
		bool ret = false;
		if(Set_buysell_ID(no_id)) {
	    	if(setCommQueue(cmd,0)>0)
	    	{
				ret = true;
	    	} else {
				Array.Clear(pClient.no_ID_buysell,0,pClient.no_ID_buysell.Length);
			}
	    }
		if (!ret) {
			C_resultB[cmd] = 209;
		}
        return ret;
	}

    /// <summary>
    /// Two state bits per id, four ids per byte of block 59, with the first id in the high bits. Id
    /// 5 uses byte 1 with a shift of (3 - 1) * 2 = 4, giving bits 5 and 4.
    /// </summary>
    public enumRECIPE Get_state_recipe(uint no_id) {
        int dum = (int)GameDataB[59][no_id/4];
        int i = (3-(int)(no_id%4))*2;
        dum = (dum >> i) & 3;
        return (enumRECIPE)dum;
    }

    /// <summary>
    /// Same 2-bit packing, read from block 62.
    /// </summary>
    public enumRECIPE Get_state_tutorial(uint no_id) {
        int dum = (int)GameDataB[62][no_id / 4];
        int i = (3 - (int)(no_id % 4)) * 2;
        dum = (dum >> i) & 3;
        return (enumRECIPE)dum;
    }

    /// <summary>
    /// Works only on a game server connection. It lowers the local count at offset 2 of the bag
    /// slot in block 40, then queues write command 144 for category 41, which is block 40. Returns
    /// the count before the decrement.
    /// </summary>
    public byte Use_item_bag(int no)
    {
        if (pClient == null) {
            return 0;
        }
        if (isLobby() < CheckIn_unknown) {
            return 0;
        }
        int cur = (int)no*pClient._itemlen;
		const int _def_itemdata = 40;
        byte itemnum = GameDataB[_def_itemdata][cur+2];
        if (itemnum>0) {
            GameDataB[_def_itemdata][cur+2]--;
            setCommQueue(144,(byte)41);
        }
        return itemnum;
    }

    /// <summary>
    /// A slot holds a little-endian 16-bit id followed by the count at offset 2. The bag is read
    /// from block 40 and the post from block 60; the decoded slot is cached and returned.
    /// </summary>
    public Item_Palette Get_item_bag(int no, bool isPost = false)
    {
        int cur = (int)no*pClient._itemlen;
        int itemid;
		const int _def_itemdata = 40;
		const int _def_itempost = 60;
        int itemdata;
        if (isPost) {
            itemdata = _def_itempost;
        } else {
            itemdata = _def_itemdata;
        }
        itemid = (int)GameDataB[itemdata][cur+1];
        itemid = itemid << 8 | (int)GameDataB[itemdata][cur];
        if (isPost) {
            all_item.itempost[no].itemid = (ushort)itemid;
            all_item.itempost[no].itemnum = GameDataB[itemdata][cur+2];
            return all_item.itempost[no];
        } else {
            all_item.itembag[no].itemid = (ushort)itemid;
            all_item.itembag[no].itemnum = GameDataB[itemdata][cur+2];
            return all_item.itembag[no];
        }
    }

    /// <summary>
    /// Both bag and post have 21 slots, so the bag length bounds either loop.
    /// </summary>
    public Item_Palette[] Get_item_bag(bool isPost = false)
    {
        for (int i = 0; i < all_item.itembag.Length; i++) {
            Get_item_bag(i,isPost);
        }
        if (isPost) {
            return all_item.itempost;
        } else {
            return all_item.itembag;
        }
    }

    /// <summary>
    /// Two boxes share each block, starting at block 5. Box n is in block 5 + n/2, and odd boxes
    /// start 24 slots in. Box 3, slot 2 gives block 6 at offset (2 + 24) * _itemlen. A negative box
    /// reads the bag instead.
    /// </summary>
    public Item_Palette Get_item_box(int no, int no_box = 0)
    {
        if (no_box  < 0) {
            return Get_item_bag(no);
        }
        int cur,itemid,curbox;
        int itemdata = 5;
        cur = (int)no*pClient._itemlen
            + (no_box % 2) * all_item.itembox[0].Length * pClient._itemlen;
        curbox = itemdata + (no_box/2);
        itemid = (int)GameDataB[curbox][cur+1];
        itemid = itemid << 8 | (int)GameDataB[curbox][cur];
        all_item.itembox[no_box][no].itemid = (ushort)itemid;
        all_item.itembox[no_box][no].itemnum = GameDataB[curbox][cur+2];
        return all_item.itembox[no_box][no];
    }

    public Item_Palette[] Get_item_box(int no_box = 0)
    {
        if (no_box < 0) {
            return Get_item_bag();
        }
        for (int i = 0; i < all_item.itembox[0].Length; i++) {
            Get_item_box(i,no_box);
        }
        return all_item.itembox[no_box];
    }

    /// <summary>
    /// Reads the next 4-bit value from a GameDataB block and advances _pt4; callers pass doubled
    /// byte offsets.
    /// </summary>
    private byte get4bit(int _d_pos, ref int _pt4)
    {
        return Bytecalc.get4bit(ref GameDataB[_d_pos], ref _pt4);
    }

    /// <summary>
    /// Looks up the weapon list entry of type 4 or below whose uniqueNo equals id_A. Without a
    /// match, parts B and C stay as read. A zero part takes the default model; a nonzero part marks
    /// the weapon combined, and 0xFFF turns into 0.
    /// </summary>
    private void ID_hokan(ref Arms_Palette _Arms)
    {
        int hitid = -1;
        _Arms.isCombined = false;
        for (int i = 0; i < WeaponListParamCollection.GetCount(); i++) {
            if (WeaponListParamCollection.Get(i).weaponType <= 4) {
                if (WeaponListParamCollection.Get(i).uniqueNo == _Arms.id_A) {
                    hitid = i;
                    break;
                }
            }
        }
        if (hitid < 0) {
            return;
        }
        if (_Arms.id_B == 0) {
            _Arms.id_B = (ushort)WeaponListParamCollection.Get(hitid).partsBModel;
        } else {
            _Arms.isCombined = true;
            if (_Arms.id_B == 0xFFF) { //空白
                _Arms.id_B = 0;
            }
        }
        if (_Arms.id_C == 0) {
            _Arms.id_C = (ushort)WeaponListParamCollection.Get(hitid).partsCModel;
        } else {
            _Arms.isCombined = true;
            if (_Arms.id_C == 0xFFF) { //空白
                _Arms.id_C = 0;
            }
        }
    }

    /// <summary>
    /// Ids are packed in five bytes: A is 16-bit little-endian; B is 12 bits with the low nibble of
    /// byte 3 above byte 2; C is byte 4 above the high nibble of byte 3. Bytes 0x34, 0x5A, 0x12
    /// give B = 0xA34 and C = 0x125.
    /// </summary>
    public Arms_Palette Get_arms_bag(int no, bool isPost = false)
    {
        int cur = (int)no*pClient._armslen;
        int armsdata;
		const int _def_armsdata = 41;
		const int _def_armspost = 61;
        int id_A,id_B,id_C;
        if (isPost) {
            armsdata = _def_armspost;
        } else {
            armsdata = _def_armsdata;
        }
        id_A = (int)GameDataB[armsdata][cur+1];
        id_A = id_A << 8 | (int)GameDataB[armsdata][cur];
        id_B = (int)GameDataB[armsdata][cur+3] & 0XF;
        id_B = id_B << 8 | (int)GameDataB[armsdata][cur+2];
        id_C = (int)GameDataB[armsdata][cur+4];
        id_C = id_C << 4 | ((int)GameDataB[armsdata][cur+3] & 0XF0) >> 4;
        // Nine 4-bit parameters follow, power, chambers and rapid for parts A, B and C, starting
        // at nibble no * _paramlen * 2 of block 42.
        cur = (int)no*pClient._paramlen*2;
        armsdata = _def_armsdata+1;
        if (isPost) {
            all_arms.armspost[no].id_A = (ushort)id_A;
            all_arms.armspost[no].id_B = (ushort)id_B;
            all_arms.armspost[no].id_C = (ushort)id_C;
            ID_hokan(ref all_arms.armspost[no]);
            all_arms.armspost[no].power_A = get4bit(armsdata,ref cur);
            all_arms.armspost[no].chambers_A = get4bit(armsdata,ref cur);
            all_arms.armspost[no].rapid_A = get4bit(armsdata,ref cur);
            all_arms.armspost[no].power_B = get4bit(armsdata,ref cur);
            all_arms.armspost[no].chambers_B = get4bit(armsdata,ref cur);
            all_arms.armspost[no].rapid_B = get4bit(armsdata,ref cur);
            all_arms.armspost[no].power_C = get4bit(armsdata,ref cur);
            all_arms.armspost[no].chambers_C = get4bit(armsdata,ref cur);
            all_arms.armspost[no].rapid_C = get4bit(armsdata,ref cur);
            return all_arms.armspost[no];
        } else {
            all_arms.armsbag[no].id_A = (ushort)id_A;
            all_arms.armsbag[no].id_B = (ushort)id_B;
            all_arms.armsbag[no].id_C = (ushort)id_C;
            ID_hokan(ref all_arms.armsbag[no]);
            all_arms.armsbag[no].power_A = get4bit(armsdata,ref cur);
            all_arms.armsbag[no].chambers_A = get4bit(armsdata,ref cur);
            all_arms.armsbag[no].rapid_A = get4bit(armsdata,ref cur);
            all_arms.armsbag[no].power_B = get4bit(armsdata,ref cur);
            all_arms.armsbag[no].chambers_B = get4bit(armsdata,ref cur);
            all_arms.armsbag[no].rapid_B = get4bit(armsdata,ref cur);
            all_arms.armsbag[no].power_C = get4bit(armsdata,ref cur);
            all_arms.armsbag[no].chambers_C = get4bit(armsdata,ref cur);
            all_arms.armsbag[no].rapid_C = get4bit(armsdata,ref cur);
            return all_arms.armsbag[no];
        }
    }

    /// <summary>
    /// Arms ids come from block 15 + no_box/2 and parameters from block 25 + no_box/2, with odd
    /// boxes offset by 24 records. The parameter position is the id byte offset doubled. A negative
    /// box reads the bag.
    /// </summary>
    public Arms_Palette Get_arms_box(int no, int no_box = 0)
    {
        if (no_box < 0) {
            return Get_arms_bag(no,false);
        }
		int cur,id_A,id_B,id_C,armsdata_type,armsdata_para,curbox;
		armsdata_type = 15;
		armsdata_para = 25;
		cur = (int)no*pClient._armslen
            + (no_box % 2) * 24 * pClient._armslen;
		curbox = armsdata_type + (no_box/2);
        id_A = (int)GameDataB[curbox][cur+1];
        id_A = id_A << 8 | (int)GameDataB[curbox][cur];
        id_B = (int)GameDataB[curbox][cur+3] & 0XF;
        id_B = id_B << 8 | (int)GameDataB[curbox][cur+2];
        id_C = (int)GameDataB[curbox][cur+4];
        id_C = id_C << 4 | ((int)GameDataB[curbox][cur+3] & 0XF0) >> 4;

        all_arms.armsbox[no_box][no].id_A = (ushort)id_A;
        all_arms.armsbox[no_box][no].id_B = (ushort)id_B;
        all_arms.armsbox[no_box][no].id_C = (ushort)id_C;
		ID_hokan(ref all_arms.armsbox[no_box][no]);
		
		cur *= 2;
		curbox = armsdata_para + (no_box/2);
        all_arms.armsbox[no_box][no].power_A = get4bit(curbox,ref cur);
        all_arms.armsbox[no_box][no].chambers_A = get4bit(curbox,ref cur);
        all_arms.armsbox[no_box][no].rapid_A = get4bit(curbox,ref cur);
        all_arms.armsbox[no_box][no].power_B = get4bit(curbox,ref cur);
        all_arms.armsbox[no_box][no].chambers_B = get4bit(curbox,ref cur);
        all_arms.armsbox[no_box][no].rapid_B = get4bit(curbox,ref cur);
        all_arms.armsbox[no_box][no].power_C = get4bit(curbox,ref cur);
        all_arms.armsbox[no_box][no].chambers_C = get4bit(curbox,ref cur);
        all_arms.armsbox[no_box][no].rapid_C = get4bit(curbox,ref cur);
        return all_arms.armsbox[no_box][no];
    }

    /// <summary>
    /// Fills the client's sort request, queues the sort command (64 for items, 65 for arms) and
    /// then read requests, command 16, for each affected block so local data refreshes. Categories
    /// are block + 1: 41 is the item bag, 42 the arms bag, 43 the arms parameters, base_box + n/2
    /// and 26 + n/2 the boxes. Returns true even if queueing fails.
    /// </summary>
    public bool Sort_item(int no_a, int no_box_a, 
                            int no_b, int no_box_b, 
                            uint itemnum = 0, bool isItem = true)
    {
        byte setnum;
        byte base_box;
        byte select_a;
        byte select_b;
        byte select_a2;
        byte select_b2;
        byte cmdNo;
        DebugUtil.LogMibenex("  Sort_item命令:" + no_a + ":" + no_box_a + ":" + no_b + ":" + no_box_b
            + ":" + itemnum);
        if (pClient == null)
        {
            return false;
        }
        // An itemnum of 0 is sent as 255.
        if (itemnum == 0) {
            pClient.sort_item.itemnum = GROW_UP_RESULT_FAILED;
        } else {
            pClient.sort_item.itemnum = (byte)itemnum;
        }
        pClient.sort_item.no_a = (byte)no_a;
        pClient.sort_item.no_b = (byte)no_b;
        if (isItem) {
            setnum = 41;
            base_box = 6;
            cmdNo = 64;
        } else {
            setnum = 42;
            base_box = 16;
            cmdNo = 65;
        }
        if (no_box_a < 0) {
            pClient.sort_item.no_box_a = GROW_UP_RESULT_FAILED;
            select_a = setnum;
            select_a2 = 43;
        } else {
            pClient.sort_item.no_box_a = (byte)no_box_a;
            select_a = (byte)(base_box + no_box_a/2);
            select_a2 = (byte)(26 + no_box_a/2);
        }
        if (no_box_b < 0) {
            pClient.sort_item.no_box_b = GROW_UP_RESULT_FAILED;
            select_b = setnum;
            select_b2 = 43;
        } else {
            pClient.sort_item.no_box_b = (byte)no_box_b;
            select_b = (byte)(base_box + no_box_b/2);
            select_b2 = (byte)(26 + no_box_b/2);
        }
        // Both slots lie in one block, so that block is read only once.
        if (select_a == select_b) {
            if (isItem) {
                int[] _intsenda = {cmdNo,16};
                byte[] _bytesenda = {(byte)1,select_a};
                setCommQueue(_intsenda,_bytesenda);
            } else {
                int[] _intsenda = {cmdNo,16,16};
                byte[] _bytesenda = {(byte)1,select_a,select_a2};
                setCommQueue(_intsenda,_bytesenda);
            }
        } else {
            if (isItem) {
                int[] _intsenda = {cmdNo,16,16};
                byte[] _bytesenda = {(byte)1,select_a,select_b};
                setCommQueue(_intsenda,_bytesenda);
            } else {
                int[] _intsenda = {cmdNo,16,16,16,16};
                byte[] _bytesenda = {(byte)1,select_a,select_a2,select_b,select_b2};
                setCommQueue(_intsenda,_bytesenda);
           }
        }
        return true;
    }

    public bool Blacksmith(int no_a, int no_box_a, int no_b, int no_box_b, uint recipeno) {
        return Blacksmith(no_a, no_box_a, no_b, no_box_b,(int)recipeno);
    }

    /// <summary>
    /// Negative box numbers are sent as 255. Queues commands 152 then 153, each with data 1, and
    /// returns false only when the queue is full.
    /// </summary>
    public bool Blacksmith(int no_a, int no_box_a, int no_b, int no_box_b, int recipeno)
    {
        DebugUtil.LogMibenex("  武器開発命令:" + no_a + ":" + no_box_a + ":" + no_b + ":" + no_box_b
            + ":" + recipeno);
        if (pClient == null)
        {
            return false;
        }
        pClient.black_arms.recipeno = recipeno;
        pClient.black_arms.no_a = (byte)no_a;
        pClient.black_arms.no_b = (byte)no_b;
        if (no_box_a < 0) {
            pClient.black_arms.no_box_a = GROW_UP_RESULT_FAILED;
        } else {
            pClient.black_arms.no_box_a = (byte)no_box_a;
        }
        if (no_box_b < 0) {
            pClient.black_arms.no_box_b = GROW_UP_RESULT_FAILED;
        } else {
            pClient.black_arms.no_box_b = (byte)no_box_b;
        }
        int[] _intsenda = {152,153};
        byte[] _bytesenda = {(byte)1,(byte)1};
        if (setCommQueue(_intsenda,_bytesenda)==0) {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Both slots must be in boxes and must differ. The combine kind goes into the top byte of
    /// recipeno, so kind 2 gives 0x02000000; then the same two commands as Blacksmith are queued.
    /// </summary>
    public bool Weapon_combine(int no_a, int no_box_a, int no_b, int no_box_b, enumCOMBINE Ckind)
    {
        DebugUtil.LogMibenex("  武器合体命令:" + no_a + ":" + no_box_a + ":" + no_b + ":" + no_box_b
            + ":" + Ckind);
        if (pClient == null)
        {
            return false;
        }
        if (no_box_a < 0 || no_box_b < 0)
        {
            return false;
        }
        if (no_a == no_b && no_box_a == no_box_b)
        {
            return false;
        }
        switch(Ckind) {
        case enumCOMBINE.e_a_xbc:
        case enumCOMBINE.e_ac_xb:
        case enumCOMBINE.e_ab_xc:
            pClient.black_arms.recipeno = (int)Ckind<<24;
            break;
        default:
            return false;
        }

        pClient.black_arms.no_a = (byte)no_a;
        pClient.black_arms.no_b = (byte)no_b;
        pClient.black_arms.no_box_a = (byte)no_box_a;
        pClient.black_arms.no_box_b = (byte)no_box_b;
        int[] _intsenda = {152,153};
        byte[] _bytesenda = {(byte)1,(byte)1};
        if (setCommQueue(_intsenda,_bytesenda)==0) {
            return false;
        }
        return true;
    }

    public Blacktime Reference_blacksmith()
    {
        return pClient.m_blacktime;
    }

    public int Get_server_version() {
        return SVver;
    }

    /// <summary>
    /// Packs the four id bytes with IDver_0 most significant, so 1, 2, 3, 4 give 0x01020304.
    /// </summary>
    public int Get_client_version() {
        int ret = 0;
        if (pClient != null) {
            ret = pClient.IDver_0;
            ret = pClient.IDver_1 | ret<<8;
            ret = pClient.IDver_2 | ret<<8;
            ret = pClient.IDver_3 | ret<<8;
        }
        return ret;
    }

    /// <summary>
    /// Compares the two versions without their lowest byte: 0x01020304 and 0x010203FF match and
    /// give false. Returns false when either version is 0.
    /// </summary>
    public bool Isnot_lastest_version() {
        int svver = Get_client_version();
        if (SVver != 0 && svver != 0) {
            if ((SVver/256) != (svver/256)) {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Result byte of command 146.
    /// </summary>
    public byte Get_growthresult()
    {
        const int cmd = 146;
        return C_resultB[cmd];
    }

    public void Clear_growthresult()
    {
        const int cmd = 146;
        C_resultB[cmd]=0;
    }

    /// <summary>
    /// Result byte of command 149, the command queued by Str_arms.
    /// </summary>
    public byte Get_strresult()
    {
        const int cmd = 149;
        return C_resultB[cmd];
    }

    public void Clear_strresult()
    {
        const int cmd = 149;
        C_resultB[cmd]=0;
    }

    /// <summary>
    /// Result byte of command 1; setup clears it before connecting.
    /// </summary>
    public byte Get_loginresult()
    {
        return Get_C_result(1);
    }

    public void Clear_loginresult()
    {
        Clear_C_result(1);
    }

    public byte Get_C_result(int cmd)
    {
        return C_resultB[cmd];
    }

    public void Clear_C_result(int cmd)
    {
        C_resultB[cmd]=0;
    }

    public void Clear_C_result_all()
    {
        Array.Clear(C_resultB,0,C_resultB.Length);
    }

    public bool Str_arms(int no_c, int no_box_c, uint kind)
    {
        return Str_arms(no_c, no_box_c, kind, enumARMSSTR.a_normal);
    }

    /// <summary>
    /// Accepts kinds 128 to 136 only, with the flag ORed in. Queues command 149 and then a read of
    /// the parameter block, 43 for the bag or 26 + n/2 for a box, so the new values come back.
    /// Returns true even if queueing fails.
    /// </summary>
    public bool Str_arms(int no_c, int no_box_c, uint kind, enumARMSSTR flag)
    {
        byte Esetnum;
        if (pClient == null)
        {
            return false;
        }
        if (kind < 128u || kind > 136u) {
            return false;
        }
        pClient.str_arms.kind = (byte)(kind | (int)flag);
        pClient.str_arms.no_c = (byte)no_c;
        if (no_box_c < 0)
        {
            pClient.str_arms.no_box_c = GROW_UP_RESULT_FAILED;
            Esetnum = 43;
        }
        else
        {
            pClient.str_arms.no_box_c = (byte)no_box_c;
            Esetnum = (byte)(26 + no_box_c/2);
        }
        int[] _intsenda = {149,16};
        byte[] _bytesenda = {(byte)1,Esetnum};
        setCommQueue(_intsenda,_bytesenda);
        return true;
    }


    /// <summary>
    /// Sends the client's host bytes as a UDP packet of type 3; the length is cast to a byte.
    /// </summary>
    public void Send_STUN()
    {
        if (pClient != null)
        {
            setUDPSendData((byte)pClient.hostbyte.Length, ref pClient.hostbyte, PACKET_TYPE_FOR_STUN);
        }
    }

    public void Send_gamestart()
    {
        if (pClient != null)
        {
            setUDPSendData((byte)pClient.hostbyte.Length, ref pClient.hostbyte, PACKET_TYPE_FOR_START);
        }
    }

    /// <summary>
    /// True once any UDP pass has counted data while logged in; when the byte counter wraps to 0 it
    /// reads false again.
    /// </summary>
    public bool Recv_gamestart()
    {
        return getUPPno()>0;
    }

    /// <summary>
    /// A negative box number is stored as 255. Returns false only when there is no client.
    /// </summary>
    public bool Set_buysell_position(int no_box_d)
    {
        if (pClient != null) {
            if (no_box_d < 0) {
                pClient.no_box_buysell = GROW_UP_RESULT_FAILED;
            } else {
                pClient.no_box_buysell = (byte)no_box_d;
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// Accepts an id only when the client's buffer is all zero, meaning nothing is pending, and
    /// copies at most _armslen bytes.
    /// </summary>
    private bool Set_buysell_ID(byte[] no_id)
    {
        if (pClient != null
            && Bytecalc._isAll0(pClient.no_ID_buysell) 
            && no_id != null)
        {
			int len = no_id.Length;
			if (len > pClient._armslen) {
				len = pClient._armslen;
			}
            Array.Copy(no_id,0,pClient.no_ID_buysell,0,len);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Both result slots are cleared before queueing commands 145 and 18, so a caller polling them
    /// sees only the new replies.
    /// </summary>
    public bool Add_result(int ADD_GROWTH_POINT, int ADD_ITEM_ELEMENT)
    {
        if (pClient == null)
        {
            return false;
        }
        pClient.ADD_GROWTH_POINT = ADD_GROWTH_POINT;
        pClient.ADD_ITEM_ELEMENT = ADD_ITEM_ELEMENT;
        int[] _intsenda = {145, 18};
        byte[] _bytesenda = {(byte)1, (byte)1};
        Clear_C_result(145);
        Clear_C_result(18);
        setCommQueue(_intsenda, _bytesenda);
        return true;
    }

    public int getNOWmember()
    {
        if (pClient == null)
        {
            return -1;
        }
        return pClient.getNOWmember();
    }

    public Score_info Get_Score_info() {
        if (pClient == null) {
            return dum_score_info;
        }
        return pClient.Get_Score_info();
    }

    public bool Gain_item_post(int no_a, bool isItem = true)
    {
        if (isItem) {
            return setCommQueue(66,(byte)no_a) > 0;
        } else {
            return setCommQueue(67,(byte)no_a) > 0;
        }
    }

    /// <summary>
    /// Returns fixed values: phase 3, group 2, mission ids 55 to 60 and six zero points.
    /// </summary>
    public Ope_group_adjusted Get_operation_point() {
        Ope_group_adjusted ret;
        ret.mission_id = null;
        ret.operationPoint = null;
        ret.phase = 3;
        ret.operationGroup = 2;
        ret.mission_id = new int[6];
        ret.operationPoint = new int[6];
        ret.mission_id[0] = 55;
        ret.mission_id[1] = 56;
        ret.mission_id[2] = 57;
        ret.mission_id[3] = 58;
        ret.mission_id[4] = 59;
        ret.mission_id[5] = 60;
        return ret;
    }

    /// <summary>
    /// Reads block 50 as 16-bit values, half the block length of them. The loop has no increment
    /// step and relies on _byte_to_ushort advancing i.
    /// </summary>
    public ushort[] Get_mission_point() {
		const int _def_point = 50;
        int enkei = GameDataB[_def_point].Length/2;
        ushort[] retben = new ushort[enkei];
        for (int i=0; i<enkei*2;) {
            retben[i/2] = Bytecalc._byte_to_ushort(ref GameDataB[_def_point],ref i);
        }
        return retben;
    }
}
