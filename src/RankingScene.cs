/*
 * Runs a ranking screen as a per-frame state machine. Init asks RankingComm for rankings that
 * match the current type and job selection, WaitComm polls until that request ends, and Main shows
 * up to six rows while watching for a changed selection. The radio-button and scroll callbacks
 * only store the new selection or redraw the rows, so UpdateMain starts the next request on a
 * later frame. The back button sets a flag that the waiting and main states turn into a
 * half-second fade and a scene pop. A failed request shows a message window and leaves the same
 * way once the window closes.
 */
using UnityEngine;

public sealed class RankingScene : MonoBehaviour
{
	public RankingLabel m_labelPrefab = default;
	public int m_labelIntervalY = default;
	public MenuRadioButtonGroup m_rankTypeSelect = default;
	public MenuRadioButtonGroup m_jobSelect = default;
	public MenuRadioButtonGroup m_jobSelectMyRank = default;
	public MenuScrollBar m_scrollBar = default;
	public MenuDragButton m_buttonBack = default;
	public MessageWindow m_messageWindowPrefab = default;
	public float m_messageWindowZ = 5.0f;

	private enum State
	{
		Init,
		WaitComm,
		Main,
		WaitErrorMessage,
		Fade,
		End,
	}

	//定数
	private const int LABEL_COUNT = 6;

	//変数
	RankingLabel[] m_label = default;
	SpriteObject m_spriteMyRankJob = default;
	SpriteObject m_spriteMyRankJobBase = default;
	/// <summary>
	/// Awake fills indexes 1 to 5 and leaves index 0 null, which the null checks in UpdateDisp
	/// skip.
	/// </summary>
	SpriteObject[] m_spriteMyRankJobSelectLabel = new SpriteObject[LABEL_COUNT];
	/// <summary>
	/// Start fills indexes 1 to 4 only when player data exists, and UpdateDisp indexes this array
	/// by the active character's job value.
	/// </summary>
	SpriteObject[] m_spriteMyRankJobSelfLabel = new SpriteObject[LABEL_COUNT - 1];

	/// <summary>
	/// The default value is Init, so the first Update sends a request.
	/// </summary>
	State m_state = default;

	/// <summary>
	/// These hold the selection the radio buttons ask for. The Disp copies below hold the selection
	/// last sent to RankingComm, and UpdateMain compares the two sets to decide when to fetch
	/// again.
	/// </summary>
	RankingComm.RankingType m_rankType = default;
	RankingComm.RankingJob m_rankingJob = default;
	RankingComm.MyRankingJob m_myRankJob = default;

	RankingComm.RankingType m_rankTypeDisp = default;
	RankingComm.RankingJob m_rankingJobDisp = default;
	RankingComm.MyRankingJob m_myRankJobDisp = default;

	MessageWindow m_messageWindow = default;
	/// <summary>
	/// OnPushButtonBack sets this flag, and Update clears it at the end of every frame. A press
	/// that arrives while the state is Init or Fade is therefore dropped, not queued.
	/// </summary>
	bool m_pushBack = default;

	float m_timer = 0;

	//=========================================================================
	//メソッド
	//=========================================================================
	/** @brief	起動時処理 */
	void Awake()
	{
		// Each row sits m_labelIntervalY below the previous one. For example, an interval of 40
		// places the six rows at 0, 40, 80, 120, 160 and 200.
		var offset = Vector3.zero;
		m_label = new RankingLabel[LABEL_COUNT];
		for (int i = 0; i < LABEL_COUNT; i++)
		{
			m_label[i] = Instantiate(m_labelPrefab) as RankingLabel;
			m_label[i].InitOffset(offset);
			offset.y += m_labelIntervalY;
		}

		var p = this.transform.FindChild("JobSelect");
		m_spriteMyRankJobSelectLabel[1] = p.FindChild("spriteTitleJobAll").GetComponent<SpriteObject>();
		m_spriteMyRankJobSelectLabel[2] = p.FindChild("spriteTitleJobVan").GetComponent<SpriteObject>();
		m_spriteMyRankJobSelectLabel[3] = p.FindChild("spriteTitleJobJag").GetComponent<SpriteObject>();
		m_spriteMyRankJobSelectLabel[4] = p.FindChild("spriteTitleJobSco").GetComponent<SpriteObject>();
		m_spriteMyRankJobSelectLabel[5] = p.FindChild("spriteTitleJobStr").GetComponent<SpriteObject>();

		// Radio index 0 maps to enum value 1, the same mapping the change callbacks use.
		m_rankType = (RankingComm.RankingType)(m_rankTypeSelect.currentIndex +1);
		m_rankingJob = (RankingComm.RankingJob)(m_jobSelect.currentIndex +1);
		m_myRankJob = (RankingComm.MyRankingJob)(m_jobSelectMyRank.currentIndex +1);
	}

	/** @brief	開始時処理 */
	void Start()
	{
		DebugUtil.LogIxravio("RankingScene Start");

		//ロード画面は呼ばない
		if (LoadingDisp.instance != null)
		{
			// This turns off the loading display for this screen, and Back turns it on again.
			LoadingDisp.instance.needDisp = false;
		}

                //自分の職業表記
                if (PlayerData.exist)
                {
		        var p = this.transform.FindChild("MyRankJobDisp");
		        m_spriteMyRankJobBase = p.FindChild("spriteBaseAll").GetComponent<SpriteObject>();
		        m_spriteMyRankJob = p.FindChild("spriteTitleJobAll").GetComponent<SpriteObject>();
		        m_spriteMyRankJobSelfLabel[1] = p.FindChild("spriteTitleJobVan").GetComponent<SpriteObject>();
		        m_spriteMyRankJobSelfLabel[2] = p.FindChild("spriteTitleJobJag").GetComponent<SpriteObject>();
		        m_spriteMyRankJobSelfLabel[3] = p.FindChild("spriteTitleJobSco").GetComponent<SpriteObject>();
		        m_spriteMyRankJobSelfLabel[4] = p.FindChild("spriteTitleJobStr").GetComponent<SpriteObject>();

		        // All self-job labels start hidden, and UpdateDisp shows only the one for the
		        // active character's job.
		        foreach (var item in m_spriteMyRankJobSelfLabel)
		        {
			        if (item != null) { item.visible = false; }
		        }

                }

		m_rankTypeSelect.onSelectChange += OnSelectRankTypeChange;
		m_jobSelect.onSelectChange += OnSelectJobChange;
		m_jobSelectMyRank.onSelectChange += OnSelectMyRankJobChange;

		m_scrollBar.onScrollMove += OnScrollMove;

		m_buttonBack.onPush += OnPushButtonBack;
	}

	/** @brief	更新処理 */
	void Update()
	{
		switch (m_state)
		{
			case State.Init:
				UpdateInit();
				break;
			case State.WaitComm:
				UpdateWaitComm();
				break;
			case State.Main:
				UpdateMain();
				break;
			case State.WaitErrorMessage:
				UpdateWaitErrorMessage();
				break;
			case State.Fade:
				UpdateFade();
				break;
		}

		m_pushBack = false;
	}

	/// <summary>
	/// Returns true after starting the exit, which tells the calling state to skip the rest of its
	/// frame.
	/// </summary>
	bool PushBackCheck()
	{
		if (m_pushBack)
		{
			Back();

			return true;
		}

		return false;
	}

	void Back()
	{
		// UpdateFade counts this down and pops the scene when it falls below zero.
		m_timer = 0.5f;
		m_state = State.Fade;

		if (LoadingDisp.instance != null)
		{
			LoadingDisp.instance.needDisp = true;
		}
	}

	void UpdateInit()
	{
		// The scene stays in Init, retrying each frame, until a RankingComm instance exists.
		var comm = RankingComm.instance;
		if (comm != null)
		{
			if (m_rankType == RankingComm.RankingType.MyRank)
			{
				comm.StartMyRankingGet(m_rankType, m_myRankJob);
			}
			else
			{
				comm.StartRankingGet(m_rankType, m_rankingJob);
			}

			// These copies record what was requested, so a selection change made during the wait
			// still triggers a new fetch from Main.
			m_rankingJobDisp = m_rankingJob;
			m_myRankJobDisp = m_myRankJob;
			m_rankTypeDisp = m_rankType;

			for (int i = 0; i < LABEL_COUNT; i++)
			{
				m_label[i].SetLoadingDisp();
			}

			m_state = State.WaitComm;
		}
	}

	void UpdateWaitComm()
	{
		if (PushBackCheck())
		{
			return;
		}

		if (!RankingComm.instance.isEnd)
		{
			return;
		}

		// Text 175 is the default message, and text 176 replaces it for NOT_EXIST.
		if (RankingComm.instance.errorType != RankingComm.ErrorType.NONE)
		{
			string message = TextResourceManager.instance.GetString(TextResourceManager.TextGroup.MENU, 175);

			if (RankingComm.instance.errorType == RankingComm.ErrorType.NOT_EXIST)
			{
				message = TextResourceManager.instance.GetString(TextResourceManager.TextGroup.MENU, 176);
			}

			m_state = State.WaitErrorMessage;

			m_messageWindow = Instantiate(m_messageWindowPrefab) as MessageWindow;

			m_messageWindow.StartWindow(
				message,
				MessageWindow.MessageLevel.Normal,
				MessageWindow.MessageType.Ok);
			m_messageWindow.dispZ = m_messageWindowZ;

			return;
		}

		m_state = State.Main;

		UpdateDisp();
	}

	/// <summary>
	/// Redraws the rows from the latest result, offset by the scroll bar, and switches between the
	/// my-rank job selector and the ranking job selector.
	/// </summary>
	void UpdateDisp()
	{
		var info = RankingComm.instance.GetMenuScoreInfo();

		int dispCount = LABEL_COUNT;

		//サーバー返却データ数が少なかった場合
		if (info.singleData.Length < dispCount)
		{
			dispCount = info.singleData.Length;
		}

		DebugUtil.LogIxravio("count = " + dispCount);

		int dispDataCount = dispCount;
		// overCount is the number of entries that do not fit. For example, 20 entries with a
		// scroll rate of 0.5 give an overCount of 14 and a scaleBase of 7, so the rows show
		// entries 7 to 12.
		int overCount = (int)(info.singleData.Length - dispCount);
		int scaleBase = (int)(overCount * m_scrollBar.scrollRate);

		for (int i = 0; i < dispCount; i++)
		{
			int index = i + scaleBase;

			var single = info.singleData[index];

			DebugUtil.LogIxravio(string.Format("rank = {1}, name = {0}", single.name, single.rank));

			m_label[i].Init(
				single.name,
				single.rank,
				single.score,
				single.isMyScore,
				single.job);
		}

		// In my-rank mode the own-job display and its selector are shown and the job selector
		// labels are hidden; in any other mode the reverse applies.
		bool isRankTypeMyRank = true;

		if (m_rankType == RankingComm.RankingType.MyRank)
		{
			isRankTypeMyRank = true;

		}
		else
		{
			isRankTypeMyRank = false;
		}

		if (m_spriteMyRankJob != null) { m_spriteMyRankJob.visible = isRankTypeMyRank; }
		if (m_spriteMyRankJobBase != null) { m_spriteMyRankJobBase.visible = isRankTypeMyRank; }

		m_jobSelectMyRank.visible = isRankTypeMyRank;

		if (PlayerData.exist)
		{
			// The job value is used directly as an index into m_spriteMyRankJobSelfLabel.
			int characterIndex = PlayerData.instance.ActiveCharacterData.job;

			m_spriteMyRankJobSelfLabel[characterIndex].visible = isRankTypeMyRank;
		}

		foreach (var item in m_spriteMyRankJobSelectLabel)
		{
			if (item != null) { item.visible = !isRankTypeMyRank; }
		}

		m_jobSelect.visible = !isRankTypeMyRank;
	}

	void UpdateMain()
	{
		if (PushBackCheck())
		{
			return;
		}

		// Any difference between the requested and the displayed selection sends the scene back to
		// Init, which requests new data.
		if (m_rankTypeDisp != m_rankType
			|| m_rankingJobDisp != m_rankingJob
			|| m_myRankJobDisp != m_myRankJob)
		{
			m_state = State.Init;
		}
	}

	void UpdateWaitErrorMessage()
	{
		if (!m_messageWindow.isEnd)
		{
			return;
		}

		// The window is destroyed before leaving through the same fade as the back button.
		Destroy(m_messageWindow.gameObject);

		Back();
	}

	void UpdateFade()
	{
		m_timer -= Time.deltaTime;
		if (m_timer < 0)
		{
			// Update has no case for End, so nothing else runs after the pop.
			m_state = State.End;

			SceneManager.instance.PopScene();
		}
	}

	/// <summary>
	/// The three selection callbacks only store the new value, and UpdateMain notices the change on
	/// a later frame.
	/// </summary>
	void OnSelectRankTypeChange(MenuRadioButtonGroup _group)
	{
		m_rankType = (RankingComm.RankingType)(_group.currentIndex + 1);
	}

	void OnSelectJobChange(MenuRadioButtonGroup _group)
	{
		m_rankingJob = (RankingComm.RankingJob)(_group.currentIndex + 1);
	}

	void OnSelectMyRankJobChange(MenuRadioButtonGroup _group)
	{
		m_myRankJob = (RankingComm.MyRankingJob)(_group.currentIndex + 1);
	}

	/// <summary>
	/// Scrolling redraws the data already received and sends no new request.
	/// </summary>
	void OnScrollMove(MenuScrollBar _scrollBar)
	{
		UpdateDisp();
	}

	void OnPushButtonBack(MenuDragButton _button)
	{
		m_pushBack = true;
	}
}
