/*
 * Drives room creation as a per-frame state machine. StartSelect records the room and sets
 * RoomInStart. Update then requests a new room and waits at least one second for the request to
 * finish. It then either shows a failure message or opens the operation list for the selected
 * phase. Start builds one cloned list per opened phase, filled with buttons for opened operations,
 * and the phase next/prev callbacks switch between these lists. Picking an operation hands off to
 * MissionDetailSettingNGUI, whose Create result ends with Result.Create and its mission, while
 * back queues a room exit and ends with Cancel.
 */
using UnityEngine;

//========================================================================================
// 部屋作成のインライン版
// 未解放の作戦はボタンを表示しません
//========================================================================================
public sealed class MissionRoomCreate : MonoBehaviour {
  //------------------------------
  // 定数
  //------------------------------
  private const float CREATE_MESSAGE_MIN_DISP_TIME = 1.0f;  // メッセージウインドウの最低表示時間
  private const float DISP_Z_MESSAGE = 5.0f;  //メッセージダイアログ前面にオペレーション説明ダイアログが被る問題の対策
  private const int NOT_DISP_RANK = 6;
  private const int RANK_BUTTON_MAX = 6;
  private const int MISSION_TICKET_BUTTON_MAX = 4;

  //------------------------------
  // インスペクタ指定可能変数
  //------------------------------
  // 汎用メッセージウインドウ
  public MessageWindow m_messageWindowPrefab;

  // 実績取得用マネージャ
  public AchievementsManager m_achievementManager;

  // オペレーション選択Dialog
  public UITweener m_tweenOperationList;
  public GameObject m_rootObjectOperationList;
  public GameObject m_listSet;
  public UIDraggablePanel m_operationListPanel; // ListSetに含まれるPanel

  // オペレーション詳細設定Dialog
  public UITweener m_tweenDetailSetting;
  public GameObject m_rootObjectDetailSetting;

  // リストのボタンテンプレート
  public MissionSelectOperationButton m_operationButtonTemplate;

  // ミッション詳細設定
  public MissionDetailSettingNGUI m_detailDialog;

  // ミッション選択
  public MissionSelectWindow m_missionSelect;

  // フェイズ表示
  public UILabel m_phaseLabel;

  // ボタンの間隔
  public Vector3 m_buttonOffset;

  //------------------------------
  // フィールド変数
  //------------------------------
  // メッセージウインドウ
  private MessageWindow m_messageWindow;
  
  // 選択されたミッション情報
  private MissionList.MissionInfo m_selectMission;

  // 作戦情報
  private OperationData m_selectOperation;

  // ボタンフラグ
  private bool m_pushOperationButton = false;
  private bool m_pushBackButton = false;

  // 各リストのRoot有効無効切り替え
  private bool m_needStartRootObj; 

  // オペレーションのプレハブ化リスト
  private FlexArray<OperationList> m_allOperationList;

  //------------------------------
  // 変数
  //------------------------------
  public State m_state;

  // 選択結果
  private Result m_result;

  // ミッション種別
  private int m_selectRank;

  // ミッションチケット種類
  private int m_selectTicketButtonIndex;

  // 選択されたミッション番号
  private int m_selectMissionIndex;

  // 選択フェイズ
  private int m_selectPhase;
  /// <summary>
  /// This is an index into m_allOperationList, not a phase number. The list holds only opened
  /// phases in ascending order, so with phases 1 and 3 opened, index 0 means phase 1 and index 1
  /// means phase 3.
  /// </summary>
  private int m_phaseIndex;

  // ルーム番号
  private int m_roomNo;

  // タイマー
  private float m_timer;

  //------------------------------
  // 列挙型
  //------------------------------
  public enum Result
  {
    Invalid,
    Cancel,
    Create,
  }
  
  public enum State
  {
    Wait,
    RoomInStart,
    RoomInWait,
    RoomInFailedMessage,
    OperationSelectStart,			// 作戦選択開始
    OperationSelectStart2,
    OperationSelect,				  // 作戦選択
    MissionSettingStart,			// 作戦説明開始
    MissionSetting,					  // 作戦説明
    CreateCancelStart,
    CreateCancel,
    End,							          // 終了
  };

  //------------------------------
  // プロパティ
  //------------------------------
  public MissionList.MissionInfo missionInfo
  {
    get
    {
      return m_selectMission;
    }
  }

  /// <summary>
  /// The password is read from the mission select window, not stored in this class.
  /// </summary>
  public string password
  {
    get
    {
      return m_missionSelect.password;
    }
  }

  //------------------------------
  // 関数
  //------------------------------
  public void Init(MissionSelectScene _parent)
  {
  }

  //----------------------------------------
  // 部屋作成
  public void StartSelect(int _roomNo)
  {
    DebugUtil.LogIxravio("RoomCreate Start roomNo = " + _roomNo);
    m_roomNo = _roomNo;
    m_state = State.RoomInStart;
    // m_result stays Invalid until RoomInFailedMessage, MissionSetting or CreateCancel sets Cancel
    // or Create. m_needStartRootObj makes the next OperationSelectStart activate the list roots
    // once for this session.
    m_result = Result.Invalid;

    // 必要ならスタート
    m_needStartRootObj = true;

    UpdatePhaseLabel();
  }

  public bool isSelectEnd
  {
    get
    {
      return m_state == State.End;
    }
  }

  public Result result
  {
    get
    {
      return m_result;
    }
  }

  //----------------------------------------
  private void SetVisible(bool _visible)
  {
    if (!_visible)
    {
      SetRankButtonVisible(_visible);
    }
  }

  //------------------------------
  private void Awake()
  {
    m_allOperationList = new FlexArray<OperationList>();
  }

  //------------------------------
  // 指定したフェイズが存在するかチェック
  private bool CheckExistPhase(int _phase)
  {
    // Only phases 1 to 3 pass. The phase must also be open for the active character and have at
    // least one MissionList entry, otherwise Start builds no list for it.
    if (_phase < 1 || _phase > 3)
    {
      return false;
    }

    // 未クリアフェイズチェック
    bool openPhase = PlayerData.instance.ActiveCharacterData.operationManager.IsOpenPhase(_phase);
    DebugUtil.LogIxravio("phase " + _phase + " IsOpenPhase() = " + openPhase);
    if (!openPhase)
    {
      return false;
    }

    // 作戦としてデータが存在するかをチェック
    for (int i = 0; i < MissionList.instance.missionCount; i++)
    {
      if (MissionList.instance.GetMissionInfo(i).phase == _phase)
      {
        return true;
      }
    }
    return false;
  }

  // Transform全体を複写する
  private void CopyTransform(Transform _dst, Transform _src)
  {
    // The parent is set first so the copied local scale and local position are relative to the
    // same parent as the source. localPosition is assigned last, so it decides the final placement
    // over the world position.
    _dst.parent = _src.parent;
    _dst.localScale = _src.localScale;
    _dst.rotation = _src.rotation;
    _dst.position = _src.position;
    _dst.localPosition = _src.localPosition;
  }

  //------------------------------
  // 各作戦のオブジェクト生成
  private void Start()
  {
    // Phase1から開始
    m_selectPhase = 1;

    // フェイズの数だけ生成
    for (int phase = 1; phase <= 3; phase++)
    {
      // This is the offset from the template button's place, and it grows by m_buttonOffset after
      // each created button.
      Vector3 buttonPosition = Vector3.zero;

      // 未解放フェイズは生成しない
      if (!CheckExistPhase(phase))
      {
        DebugUtil.LogIxravio("phase " + phase + " は未解放フェイズです");
        continue;
      }

      // フェイズの数だけコピーする
      GameObject list_copy = GameObject.Instantiate(m_listSet) as GameObject;
      CopyTransform(list_copy.transform, m_listSet.transform);

      // The clone's list/Button_operation child serves only as a layout template: each operation
      // button copies its transform, and the template is destroyed after the loop.
      Transform list = list_copy.transform.FindChild("list");
      Transform operationButton = list.FindChild("Button_operation");

      OperationList operationList = new OperationList();
      operationList.root = list_copy;
      operationList.panel = list_copy.GetComponentInChildren<UIDraggablePanel>();
      operationList.phase = phase;
      operationList.tween = list_copy.GetComponentInChildren<UITweener>();
      // OperationList is a struct, so this pushes a copy with scrollInitEnd still false.
      m_allOperationList.PushBack(operationList);

      OperationOpenManager operationOpenManager = PlayerData.instance.ActiveCharacterData.operationManager;
      for (int i = 0; i < OperationDataCollection.GetCount(); i++)
      {
        OperationData operationData = OperationDataCollection.Get(i);
        // Entries with an id of 0 or below are skipped, as are operations of other phases and
        // operations not yet open.
        if (operationData.id <= 0)
        {
          continue;
        }
        if (operationData.phase != phase)
        {
          continue;
        }
        // 未解放オペレーションは生成しない
        bool openOperation = operationOpenManager.IsOpenOperation(operationData);
        if (!openOperation)
        {
          DebugUtil.LogIxravio("phase " + phase + " OperationNo = " + operationData.operationNo + " は未解放です");
          continue;
        }
        MissionSelectOperationButton tici = GameObject.Instantiate(m_operationButtonTemplate) as MissionSelectOperationButton;
        GameObject button = tici.gameObject;
        CopyTransform(button.transform, operationButton);
        // Example: with m_buttonOffset (0,-80,0), the first button sits at the template's spot,
        // the second 80 units lower, and the third 160 lower.
        button.transform.localPosition += buttonPosition;

        tici.Init(operationData);
        // The handler stores the tapped operation and raises the flag that UpdateOperationSelect
        // reads.
        tici.onPush += OnPushOperationButton;

        buttonPosition += m_buttonOffset;
      }

      Destroy(operationButton.gameObject);

      // Each clone starts inactive; UpdateOperationSelectStart and OnChangePhaseSelect activate
      // the clone for the selected phase.
      operationList.root.gameObject.SetActiveRecursively(false);
    }

    // Once all phases are built, the button template is detached and hidden and the source list
    // set is destroyed, leaving only the per-phase clones.
    m_operationButtonTemplate.transform.parent = null;
    m_operationButtonTemplate.gameObject.SetActiveRecursively(false);
    Destroy(m_listSet);
  }

  //----------------------------------------
  void Update()
  {
    switch (m_state)
    {
      case State.Wait:
        break;

      //----------------------------------------
      // 作戦作成
      case State.RoomInStart:
        UpdateRoomInStart();
        break;

      case State.RoomInWait:
        UpdateRoomInWait();
        break;

      case State.RoomInFailedMessage:
        UpdateRoomInFailedMessage();
        break;

      //----------------------------------------
      // 作戦選択
      case State.OperationSelectStart:
        UpdateOperationSelectStart();
        break;

      case State.OperationSelectStart2:
        UpdateOperationSelectStart2();
        break;

      case State.OperationSelect:
        UpdateOperationSelect();
        break;

      //----------------------------------------
      // ミッション作成
      case State.MissionSettingStart:
        UpdateMissionSettingStart();
        break;

      case State.MissionSetting:
        UpdateMissionSetting();
        break;

      //----------------------------------------
      // 作戦作成・中止
      case State.CreateCancelStart:
        UpdateCreateCancelStart();
        break;

      case State.CreateCancel:
        UpdateCreateCancel();
        break;

      case State.End:
        UpdateEnd();
        break;
    }
    // Flags are cleared after the state handler runs, so a tap set by a callback is seen by at
    // most one Update.
    m_pushBackButton = false;
    m_pushOperationButton = false;
  }

  //========================================
  // ステートの更新
  private void StartMessage(string _text, MessageWindow.MessageLevel _level, MessageWindow.MessageType _type)
  {
    m_messageWindow = Instantiate(m_messageWindowPrefab) as MessageWindow;
    m_messageWindow.StartWindow(_text, _level, _type);
    // dispZ is set after StartWindow, so every message window from this class, waiting or failure,
    // ends up at DISP_Z_MESSAGE.
    m_messageWindow.dispZ = DISP_Z_MESSAGE;
  }

  //----------------------------------------
  // 作戦作成
  private void UpdateRoomInStart()
  {
    // 空きルームを探す
    m_timer = 0;
    // The waiting message is Silent and OutControl; it stays up until UpdateRoomInWait destroys
    // it.
    string text = TextResourceManager.instance.GetString(TextResourceManager.TextGroup.MENU, 40);
    StartMessage(text, MessageWindow.MessageLevel.Silent, MessageWindow.MessageType.OutControl);
    // The request is made on the single frame spent in RoomInStart, and its completion is then
    // polled through MissionRoomComm.instance.
    MissionRoomComm.CreateNewRoom(RoomList.instance.Get(m_roomNo));
    m_state = State.RoomInWait;
  }

  //----------------------------------------
  // 作戦作成
  private void UpdateRoomInWait()
  {
    // 最低待ち時間
    m_timer += Time.deltaTime;
    // Both the minimum time and the request's completion must hold. A reply after 0.3 seconds
    // still keeps the message up until 1.0 second has passed, and a reply after 2 seconds ends the
    // wait at 2 seconds.
    if (m_timer < CREATE_MESSAGE_MIN_DISP_TIME)
    {
      return;
    }

    if (!MissionRoomComm.instance.isCreateRoomInEnd)
    {
      return;
    }
    // The waiting window is destroyed before branching. On failure an OK message replaces it; on
    // success the list opens with no message shown.
    Destroy(m_messageWindow.gameObject);
    if (MissionRoomComm.instance.roomInResult == MissionRoomComm.RoomInResult.Failed)
    {
      string text = TextResourceManager.instance.GetString(TextResourceManager.TextGroup.MENU, 39);
      StartMessage(text, MessageWindow.MessageLevel.Normal, MessageWindow.MessageType.Ok);
      m_state = State.RoomInFailedMessage;
      return;
    }

    
    // フェイズ選択
    // 未開放フェイズはなし
    m_state = State.OperationSelectStart;
    
  }

  //----------------------------------------
  // 作戦・ルーム入室失敗メッセージ
  private void UpdateRoomInFailedMessage()
  {
    // This waits for the player to close the failure message, then ends with Cancel without
    // opening the operation list.
    if (!m_messageWindow.isEnd)
    {
      return;
    }
    Destroy(m_messageWindow.gameObject);
    // 中止
    m_result = Result.Cancel;
    m_state = State.End;
  }

  //----------------------------------------
  // 作戦選択
  private void UpdateOperationSelectStart()
  {
    // The list tween plays forward each time this state is entered, including the return from a
    // cancelled detail dialog.
    m_tweenOperationList.Play(true);
    m_state = State.OperationSelectStart2;

    // 使用するGameObject有効化
    if (m_needStartRootObj)
    {
      m_needStartRootObj = false; // 一度だけ通す処理
      m_rootObjectOperationList.SetActiveRecursively(true);

      // Only the selected phase's clone is activated here; the others stay inactive until
      // OnChangePhaseSelect activates them.
      foreach (OperationList operationList in m_allOperationList)
      {
        if (operationList.phase != m_selectPhase)
        {
          operationList.root.SetActiveRecursively(false);
        }
        else
        {
          operationList.root.SetActiveRecursively(true);
        }
      }
    }
  }

  //----------------------------------------
  // 作戦選択へ移行
  private void UpdateOperationSelectStart2()
  {
    // This adds one frame between starting the list tween and reading taps in OperationSelect.
    m_state = State.OperationSelect;
  }

  //----------------------------------------
  // フェイズ選択ボタン
  private void OnChangePhaseSelect()
  {
    // The tweens of the other phases play in reverse, while the selected clone is activated and
    // played forward. This runs only from the next/prev phase callbacks.
    foreach (OperationList list in m_allOperationList)
    {
      if (list.phase != m_selectPhase)
      {
        list.tween.Play(false);
      }
      else
      {
        DebugUtil.LogMenu("Phase" + m_selectPhase + " のメニューを起動");
        list.root.SetActiveRecursively(true);
        list.tween.Play(true);
      }
    }

    UpdatePhaseLabel();
  }

  //----------------------------------------
  private void UpdatePhaseLabel()
  {
    string text = TextResourceManager.instance.GetString(TextResourceManager.TextGroup.MENU, 50);
    // Example: if MENU text 50 contains <Current> and <Max>, then with m_selectPhase 2 and a
    // character phase of 3 they become 2 and 3. Neither pattern holds regex metacharacters, so
    // both match literally.
    System.Text.RegularExpressions.Regex regus = new System.Text.RegularExpressions.Regex("<Current>");
    System.Text.RegularExpressions.Regex regm = new System.Text.RegularExpressions.Regex("<Max>");
    text = regus.Replace(text, m_selectPhase.ToString());
    text = regm.Replace(text, PlayerData.instance.ActiveCharacterData.phase.ToString());

    m_phaseLabel.text = text;
  }

  //----------------------------------------
  // 作戦選択
  private void UpdateOperationSelect()
  {

    // ミッションが選択されたか
    if (m_pushOperationButton)
    {
      // A tap on an operation wins over back when both arrive in the same frame, because this
      // check returns first.
      DebugUtil.LogIxravio("何かオペレーションを選択");
      m_state = State.MissionSettingStart;
      m_tweenOperationList.Play(false);
      return;
    }

    // 作戦中止
    if (m_pushBackButton)
    {
      m_state = State.CreateCancelStart;
      m_tweenOperationList.Play(false);
      return;
    }
  }

  //----------------------------------------
  // ミッション作成
  private void UpdateMissionSettingStart()
  {
    m_state = State.MissionSetting;
    // This activates the detail dialog's root, then Init fills it for the chosen operation and
    // room number and sets its state to MissionDetailSetting.
    m_rootObjectDetailSetting.SetActiveRecursively(true);
    m_detailDialog.Init(m_selectOperation, m_roomNo);
  }

  //----------------------------------------
  // ミッション作成
  private void UpdateMissionSetting()
  {
    // The dialog is polled each frame. Cancel returns to the operation list without a new room
    // request, while Create ends with the dialog's mission exposed through missionInfo.
    if (!m_detailDialog.isEnd)
    {
      return;
    }
    DebugUtil.LogMenu("ミッション選択終了 BossType = " + m_selectMission.bossType + " rank = " + m_selectMission.rank);
    switch (m_detailDialog.result)
    {
      case MissionDetailSettingNGUI.Result.Cancel:
        m_state = State.OperationSelectStart;
        break;

      case MissionDetailSettingNGUI.Result.Create:
        m_state = State.End;
        m_result = Result.Create;
        m_selectMission = m_detailDialog.missionInfo;
        break;
    }
  }

  //----------------------------------------
  // 中止通信に入る
  private void UpdateCreateCancelStart()
  {
    m_state = State.CreateCancel;
    // This queues a RoomExitReq for the room created earlier, and the next Update moves straight
    // to End with Cancel.
    OnlineBehaviour.Instance().setCommQueue((int)CommQueue.RoomExitReq, (byte)0);
  }

  //----------------------------------------
  private void UpdateCreateCancel()
  {
    m_state = State.End;
    m_result = Result.Cancel;
  }

  //----------------------------------------
  private void UpdateEnd()
  {
  }

  //========================================
  private void SetRankButtonVisible(bool _visible)
  {
  }

  //========================================
  // ボタンがタップされたときのコールバック関数
  private void OnPushOperationButton(OperationData _operation)
  {
    // The operation is stored before the flag is raised, so UpdateMissionSettingStart passes the
    // tapped operation to the detail dialog.
    m_selectOperation = _operation;
    m_pushOperationButton = true;
  }

  //----------------------------------------
  private void OnPushButtonPhaseNext(GameObject _sender)
  {
    // The move is bounded by the number of built lists: with two opened phases, index 1 is the
    // last one and further taps do nothing.
    if (m_phaseIndex + 1 < m_allOperationList.Length)
    {
      m_phaseIndex++;
      m_selectPhase = m_allOperationList[m_phaseIndex].phase;
      OnChangePhaseSelect();
    }
  }

  //----------------------------------------
  private void OnPushButtonPhasePrev(GameObject _sender)
  {
    // This stops at index 0, which is the lowest opened phase.
    if (m_phaseIndex > 0)
    {
      m_phaseIndex--;
      m_selectPhase = m_allOperationList[m_phaseIndex].phase;
      OnChangePhaseSelect();
    }
  }


  //----------------------------------------
  private void OnPushBackButton(GameObject _sender)
  {
    m_pushBackButton = true;
  }

  //----------------------------------------
  // 作戦リスト起動終了時のコールバック
  private void OnOperationListEventEnd(UITweener _sender)
  {
    DebugUtil.LogMenu("OnOperationListEventEnd");
    // This runs when a list tween finishes. Only the selected phase's scrollbars are initialized,
    // and only once per list.
    for (int i = 0; i < m_allOperationList.Length; i++ )
    {
      OperationList list = m_allOperationList[i];
      if (list.phase == m_selectPhase && !list.scrollInitEnd)
      {
        // スクロールバーの初期化
        list.panel.UpdateScrollbars(true);
        list.scrollInitEnd = true;
        // OperationList is a struct, so the changed copy must be written back, or scrollInitEnd
        // would stay false in the array and the scrollbars would be reset again.
        m_allOperationList[i] = list;
      }
    }
  }

  /// <summary>
  /// Per-phase state for one cloned list set: its root object, draggable panel, tween, phase
  /// number, and whether its scrollbars have been initialized.
  /// </summary>
  private struct OperationList
  {
    public GameObject root;
    public UIDraggablePanel panel;
    public int phase;
    public UITweener tween;
    public bool scrollInitEnd;
  }
}
