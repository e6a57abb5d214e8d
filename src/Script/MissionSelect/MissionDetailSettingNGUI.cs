#if (UNITY_EDITOR && DEBUG)
#define DEBUG_ENABLE
#endif

using UnityEngine;

public sealed class MissionDetailSettingNGUI : MonoBehaviour {
  //------------------------------
  // 定数
  //------------------------------
  private const int MAX_LENGTH_PASSWORD = 15; // パスワードの最大文字数
  private const int BOSS_CAMERA_LAYER = 18;

  //------------------------------
  // インスペクタ指定可能変数
  //------------------------------
  //! Stringインプット用テンプレート(プレハブを直接設定する)
  public UnityEngine.Object m_stringInputPrefab;

  //! メッセージウインドウテンプレート(プレハブを直接設定する)
  public MessageWindow m_messageWindowPrefab;

  // 作戦詳細
  public UILabel m_fontOperationDetail;

  //　作戦名
  public UILabel m_fontOperationTitle;

  // ミッション場所
  public UISprite m_spriteRoomNo_1;
  public UISprite m_spriteRoomNo_10;
  public UISprite m_spritePhase_1;
  public UISprite m_spritePhase_10;
  public UISprite m_spriteOperationNo_1;
  public UISprite m_spriteOperationNo_10;

  // ミッション達成
  public UISprite[] m_spriteMissionComplete;

  // Tween
  public UITweener m_tweenDetail;

  // ミッションリスト設定
  public MissionSelectWindow m_missionSelect;

  //------------------------------
  // フィールド変数
  //------------------------------
  // 選択されたミッション情報
  private MissionList.MissionInfo m_selectMissionInfo;

  // 作戦情報
  private OperationData m_operationInfo;

  // メッセージウインドウ
  private MessageWindow m_messageWindow;

  // ボタンフラグ
  private bool m_pushButtonInfo = false;
  private bool m_pushButtonClose = false;
  private bool m_pushButtonCreate = false;
  private bool m_pushButtonPassword = false;

  //------------------------------
  // 変数
  //------------------------------
  public State m_state;

  // 選択結果
  private Result m_result;

  // パスワード
  private string m_password;

  // 文字入力dialog
  private StringInput m_stringInput;

  // 選択されたルーム番号
  private int m_roomNo;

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
    MissionDetailSetting,
    BossModel,
    PasswordSetting,
    PasswordError,
    MissionSelectStart,
    MissionSelect,
    End,
  };

  public bool isSelectEnd
  {
    get
    {
      return m_state == State.End;
    }
  }

  public bool isEnd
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

  public string password
  {
    get
    {
      return m_password;
    }
  }

  public MissionList.MissionInfo missionInfo{
    get{
      return m_selectMissionInfo;
    }
  }

  //------------------------------
  // 処理
  //------------------------------
  void Awake()
  {
  }

  // Use this for initialization
  void Start()
  {
  }

  // 初期化。選択ルーム番号を指定
  public void Init(OperationData _operation, int _roomNo)
  {
    m_roomNo = _roomNo;
    m_operationInfo = _operation;
    m_state = State.MissionDetailSetting;
    m_password = string.Empty;

    DebugUtil.LogIxravio("ミッション設定開始 roomNo = " + _roomNo);
    m_fontOperationTitle.text = TextResourceManager.instance.GetString(TextResourceManager.TextGroup.OPERATION_NAME, _operation.id);
    m_fontOperationDetail.text = TextResourceManager.instance.GetString(TextResourceManager.TextGroup.OPERATION_DETAIL, _operation.id);

    m_spriteRoomNo_1.spriteName = "room_num_" + ((_roomNo + 1) % 10).ToString();
    m_spriteRoomNo_10.spriteName = "room_num_" + ((_roomNo + 1) / 10).ToString();
 
    m_spritePhase_1.spriteName = "operation_num_" + (_operation.phase % 10).ToString();
    m_spritePhase_10.spriteName = "operation_num_" + (_operation.phase / 10).ToString();
 
    m_spriteOperationNo_1.spriteName = "operation_num_" + (_operation.operationNo % 10).ToString();
    m_spriteOperationNo_10.spriteName = "operation_num_" + (_operation.operationNo / 10).ToString();

    // ミッション達成度
    int missionCountPerPhase = 0;
    MissionTargetManager missionManager = PlayerData.instance.ActiveCharacterData.missionTargetManager;
    for (int i = 0; i < MissionList.instance.missionCount; i++)
    {
      MissionList.MissionInfo missionInfo = MissionList.instance.Get(i);
      if (missionInfo.phase == _operation.phase && missionInfo.operationNo == _operation.operationNo)
      {
        bool missionComplete = missionManager.IsCompleteMission(missionInfo);
        m_spriteMissionComplete[missionCountPerPhase].gameObject.active = true;
        if (missionComplete)
        {
          m_spriteMissionComplete[missionCountPerPhase].spriteName = "icon_bullet_on";
        }
        else
        {
          m_spriteMissionComplete[missionCountPerPhase].spriteName = "icon_bullet_off";
        }
        missionCountPerPhase++;
      
      }
    }
    for (int i = missionCountPerPhase; i < m_spriteMissionComplete.Length; i++)
    {
      m_spriteMissionComplete[i].gameObject.active = false;
    }

    // アニメーション
    m_tweenDetail.Play(true);
  }

  //----------------------------------------
  void Update()
  {
    switch (m_state)
    {
      case State.MissionDetailSetting:
        UpdateMissionDetailSetting();
        break;
      
      case State.MissionSelectStart:
        UpdateMissionSelectStart();
        break;

      case State.MissionSelect:
        UpdateMissionSelect();
        break;

      case State.BossModel:
        UpdateBossModel();
        break;

      case State.PasswordSetting:
        UpdatePasswordSetting();
        break;

      case State.PasswordError:
        UpdatePasswordError();
        break;
    }
    // 各種ボタンフラグをクリア(最後に設置)
    m_pushButtonInfo = false;
    m_pushButtonClose = false;
    m_pushButtonCreate = false;
    m_pushButtonPassword = false;
  }

  //----------------------------------------
  // ミッション作成
  private void UpdateMissionDetailSetting()
  {
    if (CommonButtonProc())
    {
      return;
    }

    if (m_pushButtonInfo)
    {
      // ボス画面
      m_state = State.BossModel;
    }

    if(m_pushButtonPassword)
    {
      GameObject dialog = (GameObject)Instantiate(m_stringInputPrefab);
      m_stringInput = dialog.GetComponent<StringInput>();

      // ダイアログ開始
      m_stringInput.SetKeyboardString(m_password);
      m_state = State.PasswordSetting;
    }
  }

  //----------------------------------------
  // ミッション選択開始
  private void UpdateMissionSelectStart()
  {
    m_missionSelect.Init(m_operationInfo,m_roomNo);
    m_state = State.MissionSelect;
    m_tweenDetail.Play(false);
    DebugUtil.LogMenu("ミッション選択開始 isEnd = " + m_missionSelect.isEnd);
  }

  //----------------------------------------
  // ミッション選択
  private void UpdateMissionSelect()
  {
    if (!m_missionSelect.isEnd)
    {
      return;
    }
    DebugUtil.LogMenu("ミッション選択終了 result = " + m_missionSelect.result);

    m_state = State.End;
    switch (m_missionSelect.result)
    {
      case MissionSelectWindow.Result.Cancel:
        m_result = Result.Cancel;
        break;

      case MissionSelectWindow.Result.MissionCreate:
        m_result = Result.Create;
        m_selectMissionInfo = m_missionSelect.missionInfo;
        break;

      default:
        DebugUtil.LogWarning("未知の選択結果");
        break;
    }
  }

  //----------------------------------------
  // パスワード設定
  private void UpdatePasswordSetting()
  {
    if (m_stringInput.isEnd)
    {
      string input = m_stringInput.result;

      // 文字数が長かったら弾く
      if (input.Length > MAX_LENGTH_PASSWORD)
      {
        string text = TextResourceManager.instance.GetString(TextResourceManager.TextGroup.MENU, 42); // 42. パスワードは15文字以内で\n設定してください
        m_messageWindow = Instantiate(m_messageWindowPrefab) as MessageWindow;
        m_messageWindow.StartWindow(text, MessageWindow.MessageLevel.Normal, MessageWindow.MessageType.Ok);
        m_state = State.PasswordError;
        Destroy(m_stringInput.gameObject);
        m_stringInput = null;
        return;
      }
      m_password = input;
      m_state = State.MissionDetailSetting;
      Destroy(m_stringInput.gameObject);
      m_stringInput = null;
    }
  }

  //----------------------------------------
  // パスワードエラー
  private void UpdatePasswordError()
  {
    if (!m_messageWindow.isEnd)
    {
      return;
    }
    Destroy(m_messageWindow.gameObject);
    m_state = State.MissionDetailSetting;
  }

  //----------------------------------------
  // ボスモデルのステート更新
  private void UpdateBossModel()
  {
    if (CommonButtonProc())
    {
      return;
    }

    if (m_pushButtonInfo)
    {
      m_state = State.MissionDetailSetting;
    }
  }


  //----------------------------------------
  // 共通のボタン処理
  private bool CommonButtonProc()
  {
    // 戻るボタンが押されたか
    if (m_pushButtonClose)
    {
      m_result = Result.Cancel;
      m_state = State.End;
      m_tweenDetail.Play(false);
      return true;
    }

    // 新規作成ボタンが押されたか
    if (m_pushButtonCreate)
    {
      m_state = State.MissionSelectStart;
      m_tweenDetail.Play(false);
      return true;
    }
    return false;
  }

  //------------------------------
  // ボタンがタップされたときのコールバック関数
  private void OnPushButtonPassword(MenuDragButton _button)
  {
    m_pushButtonPassword = true;
  }

  //------------------------------
  private void OnPushButtonInfo(MenuDragButton _button)
  {
    m_pushButtonInfo = true;
  }

  //------------------------------
  private void OnPushButtonClose(GameObject _sender)
  {
    m_pushButtonClose = true;
  }

  //------------------------------
  private void OnPushButtonMissioCreate(GameObject _sender)
  {
    m_pushButtonCreate = true;
  }
}
