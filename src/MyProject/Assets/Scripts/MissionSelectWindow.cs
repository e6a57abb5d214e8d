/*
 * Runs the mission selection dialog for one operation. Init fills the room, phase and operation
 * digit sprites and the title, gathers that operation's missions into m_missionData and selects
 * the first one. Button callbacks only set flags or change the selection. Update dispatches on
 * m_state, then clears the push flags, so each press is seen for one frame only. From Main, Create
 * goes through optional password entry to an OK/Cancel confirmation, while Back goes straight to
 * End; the caller then reads isEnd, result, missionInfo and password.
 */
using UnityEngine;

public sealed class MissionSelectWindow : MonoBehaviour {

	// Public Member Variables
	public enum State {
		Init,
		Main,
		PasswordInputStart,
		PasswordInput,

		ConfirmStart,
		Confirm,

		End,
	}

	public enum Result {
		Invalid,
		Cancel,
		MissionCreate,
	}

	public UITweener		m_tween;
	public GameObject		m_rootObject;
	public UICheckbox		m_needPassword;

	public MessageWindowNGUI m_messageWindowPrefab;
	public StringInput		m_stringInputPrefab;

	// ミッションボタンガワ
	public GameObject[]		m_missionSelectButtonOnRoot;
	public GameObject[]		m_missionSelectButtonOffRoot;

	public UISprite			m_roomNo_1;
	public UISprite			m_roomNo_10;
	public UISprite			m_phaseNo_1;
	public UISprite			m_phaseNo_10;
	public UISprite			m_operationNo_1;
	public UISprite			m_operationNo_10;
	public UISprite			m_missionNo_1;
	public UISprite			m_missionNo_10;

	public UILabel			m_labelTarget;
	public UILabel			m_labelStage;
	public UILabel			m_labelSubject;
	public UILabel			m_labelReward;
	public UILabel			m_labelOperationTitle;

	public GameObject		m_missionInfoRoot;
	public MissionSelectBossModel m_bossModel;

	// PUblic Property
	public string password { get { return m_password; } }
	public bool	isEnd { get { return this.m_state == State.End; } }
	public Result result { get { return this.m_result; } }

	// 選択されたミッション(UI含め、Result::MissionCreateのときに外側に渡す)
	public MissionList.MissionInfo missionInfo { get { return m_missionInfo; } }

	// Private Member Variables
	private MissionList.MissionInfo	m_missionInfo;
	/// <summary>
	/// Starts as Init, whose update does nothing, so the window stays idle until Init is called.
	/// </summary>
	public State				m_state = State.Init;
	private Result				m_result = Result.Invalid;
	private bool				m_pushCreate = false;
	private bool				m_pushBack = false;
	private string				m_password = string.Empty;
	private MessageWindowNGUI	m_messageWindow = null;
	private StringInput			m_stringInput = null;
	private OperationData       m_operationData;
	private MissionList.MissionInfo[] m_missionData;
	private int					m_selectIndex = 0;
	private bool				m_pushInfoChange = false;

	private enum ViewMode
	{
		MissionInfo,
		BossModel,
	};

	private ViewMode m_viewMode;

	// Public Member Function
	/** 初期化します. */
	public void			Init(OperationData _operationData,int _roomNo)
	{
		this.m_operationData = _operationData;
		this.m_rootObject.SetActiveRecursively(true);
		this.m_tween.Play(true); // 前進させる
		this.m_state = State.Main;
		this.m_result = Result.Invalid;
		this.m_password = string.Empty;
		this.m_viewMode = ViewMode.MissionInfo;

		// The room number is shown 1-based across two digit sprites. For example, _roomNo 11 gives
		// 12, so the ones sprite is "room_num_2" and the tens sprite is "room_num_1".
		int	roomNoIndex = _roomNo + 1;
		this.m_roomNo_1.spriteName = "room_num_" + ((roomNoIndex) % 10).ToString();
		this.m_roomNo_10.spriteName = "room_num_" + ((roomNoIndex) / 10).ToString();
		this.m_phaseNo_1.spriteName = "operation_num_" + ((_operationData.phase) % 10).ToString();
		this.m_phaseNo_10.spriteName = "operation_num_" + ((_operationData.phase) / 10).ToString();
		this.m_operationNo_1.spriteName = "operation_num_" + ((_operationData.operationNo) % 10).ToString();
		this.m_operationNo_10.spriteName = "operation_num_" + ((_operationData.operationNo) / 10).ToString();
		this.m_labelOperationTitle.text = TextResourceManager.instance.GetString(
					TextResourceManager.TextGroup.OPERATION_NAME, _operationData.id);


		int	missionDataCounter = 0;
		bool	init = true;
		this.m_selectIndex = 0;

		// Sized to the number of buttons, so the matching missions must not outnumber the buttons.
		this.m_missionData = new MissionList.MissionInfo[this.m_missionSelectButtonOnRoot.Length];
		for (int i = 0; i < MissionList.instance.missionCount; i++)
		{
			MissionList.MissionInfo data = MissionList.instance.GetMissionInfo(i);
			// Keeps only missions with a positive number that belong to this operation's phase and
			// operationNo, in list order.
			if (data.missionNo <= 0)		{ continue; }
			if (data.phase != _operationData.phase) { continue; }
			if (data.operationNo != _operationData.operationNo) { continue; }

			this.m_missionData[missionDataCounter] = data;
			missionDataCounter++;

			// The first match becomes the initial selection, matching m_selectIndex 0; if nothing
			// matches, m_missionInfo is not assigned here.
			if (init)
			{
				m_missionInfo = data;
				init = false;
			}
		}
			
		this.UpdateSelectButton();
		this.UpdateButtonSelected();
	}

	void	UpdateSelectButton()
	{
		int	num = 0;
		int	selectIndex = this.m_selectIndex;
		// 1-based number of the selected mission, shown as two digits.
		int	num2 = this.m_selectIndex + 1;

		// Boss name index is bossType minus 1, and the stage text is MENU string 181 plus mapType.
		this.m_labelTarget.text = TextResourceManager.instance.GetString(TextResourceManager.TextGroup.BOSS_NAME, (int)m_missionInfo.bossType - 1);
		this.m_labelStage.text = TextResourceManager.instance.GetString(TextResourceManager.TextGroup.MENU, 181 + (int)m_missionInfo.mapType);
		this.m_missionNo_1.spriteName = "room_num_" + ((num2) % 10).ToString();
		this.m_missionNo_10.spriteName = "room_num_" + ((num2) / 10).ToString();

		MissionTargetManager manager = PlayerData.instance.ActiveCharacterData.missionTargetManager;

		// Uses the same filters as Init, so num counts the filtered missions by position and is
		// compared with m_selectIndex.
		for (int i = 0; i < MissionList.instance.missionCount; i++)
		{
			MissionList.MissionInfo data = MissionList.instance.Get(i);
			if (data.missionNo <= 0)		{ continue; }
			if (data.phase != this.m_operationData.phase) { continue; }
			if (data.operationNo != this.m_operationData.operationNo) { continue; }

			// Each filtered mission shows its "on" root only when selected and its "off" root
			// otherwise.
			m_missionSelectButtonOffRoot[num].SetActiveRecursively(num != selectIndex);
			m_missionSelectButtonOnRoot[num].SetActiveRecursively(num == selectIndex);

			if (num == selectIndex)
			{
				this.m_labelSubject.text = manager.GetMissionSubjectString(data);
				this.m_labelReward.text = data.completeReward.ToString();
			}

			num++;
		}

		// ボタンの数が少ないとき用埋め
		for (int i = num; i < m_missionSelectButtonOnRoot.Length; ++i)
		{
			// Buttons beyond the filtered missions have both roots hidden.
			this.m_missionSelectButtonOffRoot[i].SetActiveRecursively(false);
			this.m_missionSelectButtonOnRoot[i].SetActiveRecursively(false);
		}

	}

	// Private Member Function
	void	Awake()
	{
	}

	// Use this for initialization
	void	Start()
	{
	}

	// Update is called once per frame
	void	Update()
	{
		switch (this.m_state)
		{
			case State.Init:				UpdateInit();				break;
			case State.Main:				UpdateMain();				break;
			case State.PasswordInputStart:	UpdatePasswordInputStart();	break;
			case State.PasswordInput:		UpdatePasswordInput();		break;
			case State.ConfirmStart:		UpdateConfirmStart();		break;
			case State.Confirm:				UpdateConfirm();			break;
			case State.End:					UpdateEnd();				break;
		}
		// Flags are cleared after dispatch, so a press arriving in a non-Main state is dropped.
		this.m_pushInfoChange	= false;
		this.m_pushCreate		= false;
		this.m_pushBack			= false;
	}

	void	UpdateInit()
	{
	}

	void	UpdateMain()
	{
		// Create is checked before Back, so it wins if both arrive in one frame; the password
		// checkbox decides whether input comes before confirmation.
		if (this.m_pushCreate)
		{
			this.m_state = State.ConfirmStart;
			if (this.m_needPassword.isChecked)
			{
				this.m_state = State.PasswordInputStart;
			}
			// Passes -1, the same value used below for the mission-info view.
			this.m_bossModel.SetVisible(-1);
			return;
		}
		else if (this.m_pushBack)
		{
			this.m_result = Result.Cancel;
			this.m_state = State.End;
			this.m_tween.Play(false); // 後退させる
			this.m_bossModel.SetVisible(-1);
			return;
		}

		// Each press flips the view; the info root is switched off first, then back on only in
		// MissionInfo mode.
		if (this.m_pushInfoChange)
		{
			switch (this.m_viewMode) {
				case ViewMode.MissionInfo:	m_viewMode = ViewMode.BossModel; break;
				case ViewMode.BossModel: 	m_viewMode = ViewMode.MissionInfo; break;
			}

			this.m_missionInfoRoot.SetActiveRecursively(false);
			switch (this.m_viewMode)
			{
				case ViewMode.MissionInfo: this.m_missionInfoRoot.SetActiveRecursively(true);   break;
				case ViewMode.BossModel:   break;
			}
		}

		// Runs every Main frame: the boss model gets the mission's bossType in BossModel mode and
		// -1 otherwise.
		int npcType = -1;
		switch (this.m_viewMode) {
			case ViewMode.MissionInfo:	break;
			case ViewMode.BossModel: 	npcType = (int)this.m_missionInfo.bossType;   break;
		}

		this.m_bossModel.SetVisible(npcType);
	}

	void	UpdatePasswordInputStart()
	{
		// A new input window is made each time and destroyed in UpdatePasswordInput once it
		// reports isEnd.
		this.m_stringInput = Instantiate(this.m_stringInputPrefab) as StringInput;
		this.m_state = State.PasswordInput;
	}

	void	UpdatePasswordInput()
	{
		if (!this.m_stringInput.isEnd)
			return;

		// 入力が終わったゾ
		this.m_state = State.ConfirmStart;
		// The result is copied before the input object is destroyed.
		this.m_password = this.m_stringInput.result;
		Destroy(this.m_stringInput.gameObject);
		this.m_stringInput = null;
	}

	void	UpdateConfirmStart()
	{
		DebugUtil.LogIxravio("UpdateConfirmStart");
		string message = TextResourceManager.instance.GetString(TextResourceManager.TextGroup.MENU, 34);
		this.m_messageWindow = Instantiate(this.m_messageWindowPrefab) as MessageWindowNGUI;
		this.m_messageWindow.StartWindow(message, MessageWindowNGUI.MessageLevel.Normal, MessageWindowNGUI.MessageType.OkCancel);
		this.m_state = State.Confirm;
	}

	void	UpdateConfirm()
	{
		if (!this.m_messageWindow.isEnd)
			return;

		// End is reached whatever the answer; only Cancel and Ok set m_result, so any other answer
		// leaves the Invalid value set by Init.
		this.m_state = State.End;
		this.m_tween.Play(false); // 後退させる
		switch (this.m_messageWindow.result)
		{
			case MessageWindowNGUI.Result.Cancel:	this.m_result = Result.Cancel;			break;
			case MessageWindowNGUI.Result.Ok:		this.m_result = Result.MissionCreate;	break;
		}
		Destroy(this.m_messageWindow.gameObject);
	}

	void	UpdateEnd()
	{
	}

	void	OnPushButtonRoomCreate(GameObject _sender)	{ this.m_pushCreate = true; }

	void	OnPushButtonMission(MissionList.MissionInfo _missionInfo)
	{
		// Changes m_missionInfo only; m_selectIndex and the button highlight stay as they were,
		// since UpdateButtonSelected has an empty body.
		this.m_missionInfo = _missionInfo;
		this.UpdateButtonSelected();
		DebugUtil.LogMenu("ミッションボタンを押した");
	}

	void	OnPushBackButton(GameObject _sender)
	{
		this.m_pushBack = true;
		DebugUtil.LogMenu("戻るボタンを押した");
	}

	void	UpdateButtonSelected()
	{
	}

	/** ミッションボタンを押した. */
	void	OnPushButtonMissionSelect(GameObject _sender)
	{
		DebugUtil.LogIxravio("push Button " + _sender.name);
		// The button's position in this list is its selection index. For example, "Button_off_03"
		// gives 2, which selects m_missionData[2] and displays mission number 3.
		string[]	names =
		{
			"Button_off_01",
			"Button_off_02",
			"Button_off_03",
			"Button_off_04",
			"Button_off_05",
			"Button_off_06",
			"Button_off_07",
			"Button_off_08",
		};

		int	selected = -1;
		for (int i = 0; i < names.Length; i++)
		{
			if (names[i] == _sender.name)
			{
				selected = i;
				break;
			}
		}

		// A sender whose name is not in the list leaves the selection unchanged.
		if (selected < 0)
		{
			return;
		}
		this.m_missionInfo		= m_missionData[selected];
		this.m_selectIndex		= selected;
		this.UpdateSelectButton();
	}

	void	OnPushButtonInfoChange(GameObject _sender)
	{
		// Handled on the next Update in Main state, then cleared.
		m_pushInfoChange	= true;
	}

}
