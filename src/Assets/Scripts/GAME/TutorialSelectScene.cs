/*
 * Shows a scrollable list of tutorials through a fixed set of seven title labels and buttons. The
 * scroll bar picks which window of TUTORIAL_LIST the labels show. A pushed button opens the detail
 * window and waits for it to end. On Exit the list comes back; on StartMission, after half a
 * second with the loading display enabled, the chosen tutorial scene is pushed. The back button
 * pops this scene. As in the detail window, callbacks only set flags that the next Update consumes
 * and clears.
 */
using UnityEngine;

//=================================================
// チュートリアルセレクト表示
//=================================================
public sealed class TutorialSelectScene : MonoBehaviour
{
    enum State
    {
        Init,
        Main,
        WaitDetail,
        Fade,
        End,
        WaitDestroy
    }

    /// <summary>
    /// detailStartID is the base that each TEXT action's param1 is added to, and textOnly hides the
    /// mission choice in the detail window.
    /// </summary>
    public struct TutorialInfo
    {
        public TutorialDefine.Type type;
        public bool textOnly;
        public int textID;
        public int detailStartID;

        public TutorialInfo(TutorialDefine.Type _type, bool _textOnly, int _text, int _detail)
        {
            type = _type;
            textOnly = _textOnly;
            textID = _text;
            detailStartID = _detail;
        }
    }

    // ボタンの数
    const int LIST_NUM = 7;

    // ボタンのインターバル
    const float LIST_INTERVAL = -72;
	
	// スクロールバー
	public MenuScrollBar m_scroll;
    /// <summary>
    /// Holds 11 entries for 7 buttons, so the list can scroll by up to 4 entries.
    /// </summary>
    private static readonly TutorialInfo[] TUTORIAL_LIST = {
        new TutorialInfo(TutorialDefine.Type.BASE, false, 122, 137),
        new TutorialInfo(TutorialDefine.Type.BURST, false, 123, 142),
        new TutorialInfo(TutorialDefine.Type.CHARGE, false, 124, 146),
        new TutorialInfo(TutorialDefine.Type.WEAPON_CHANGE, false, 125, 150),
        new TutorialInfo(TutorialDefine.Type.STEP, false, 126, 153),
        new TutorialInfo(TutorialDefine.Type.OVER_BOOST, false, 127, 156),
        new TutorialInfo(TutorialDefine.Type.JOB, true, 130, 162),
        new TutorialInfo(TutorialDefine.Type.PARAM_UP, true, 131, 163),
        new TutorialInfo(TutorialDefine.Type.WEAPON_UP, true, 132, 167),
        new TutorialInfo(TutorialDefine.Type.RESULT, true, 133, 168),
        new TutorialInfo(TutorialDefine.Type.IE, true, 135, 170),
    };
    SystemFont[] m_fontTitle = new SystemFont[LIST_NUM];
	MenuDragButton[] m_button = new MenuDragButton[LIST_NUM];
	TutorialDetailWindow m_detailWindow;
	State m_state;
	MenuDragButton m_buttonBack;
	int m_dispStart;
	int m_pushIndex;
	bool m_pushBack;
	TutorialDefine.Type m_selectTutorial;
	float m_timer;

	void SetListButtonEnable( bool _enable )
	{
		foreach ( MenuDragButton btn in m_button )
		{
			btn.isActive = _enable;
		}
	}

	void Awake()
	{
		m_pushIndex = -1;
        m_detailWindow = transform.Find("TutorialDetailWindow").GetComponent<TutorialDetailWindow>();
        m_buttonBack = transform.Find("buttonBack").GetComponent<MenuDragButton>();
	}

	// Use this for initialization
	void Start()
	{
		TextResourceManager.instance.Load(TextResourceManager.TextGroup.MENU);
		m_dispStart = 0;

		if (LoadingDisp.instance != null)
		{
			LoadingDisp.instance.needDisp = false;
		}

		Vector3 vecInterval = Vector3.zero;
        for (int i = 0; i < LIST_NUM; ++i)
        {
            m_fontTitle[i] = transform.Find("fontList" + ( i + 1 ).ToString()).GetComponent<SystemFont>();
            // Title i is shifted down by i * 72 units from its placed position: 0, -72, -144 and
            // so on.
            m_fontTitle[i].position = m_fontTitle[i].position + vecInterval;
			m_button[i] = transform.Find("buttonList" + ( i + 1 ).ToString()).GetComponent<MenuDragButton>();
			m_button[i].onPush += OnPushButtonList;
			m_button[i].itemNo = i;
			vecInterval.y += LIST_INTERVAL;
        }

		m_buttonBack.onPush += OnPushButtonBack;

		// スクロールバーの設定
		m_scroll.onScrollMove += OnScrollMove;
		m_scroll.scrollRate = 0f;

		SceneManager.instance.OnStartTutorialListScene();
		UpdateList();
	}
	

	// リスト表示更新
	void UpdateList()
	{
		int nMaxNum = LIST_NUM;
		// With 11 entries and 7 buttons the maximum offset is 4. A scroll rate of 0.6 gives
		// (int)2.4 = 2, showing entries 2 to 8; because of truncation the last entry appears only
		// at a rate of exactly 1.
		int nOffsetMax = TUTORIAL_LIST.Length - nMaxNum;

		m_dispStart = (int)(nOffsetMax * m_scroll.scrollRate);

        int btnIndex;
        int index;
        for (btnIndex = 0, index = m_dispStart; btnIndex < nMaxNum; ++btnIndex, ++index )
		{
            m_fontTitle[btnIndex].text = TextResourceManager.instance.GetString(TextResourceManager.TextGroup.MENU, TUTORIAL_LIST[index].textID);
		}
	}

	// Update is called once per frame
	void Update()
	{
		switch ( m_state )
		{
		case State.Init: UpdateInit(); break;
		case State.Main: UpdateMain(); break;
		case State.WaitDetail: UpdateWaitDetail(); break;
		case State.Fade: UpdateFade(); break;
		case State.End: UpdateEnd(); break;
		}

		m_pushIndex = -1;
		m_pushBack = false;
	}

	void UpdateInit()
	{
		m_state = State.Main;
	}

	// 通常
	void UpdateMain()
	{
		if ( m_pushIndex >= 0 )
		{
			// The button index is relative to the visible window, so m_dispStart is added to reach
			// the list entry. For example, button 1 at offset 2 selects entry 3, STEP.
			m_selectTutorial = TUTORIAL_LIST[m_dispStart + m_pushIndex].type;
			m_detailWindow.StartDisp( TUTORIAL_LIST[m_dispStart + m_pushIndex] );
			m_state = State.WaitDetail;
			// The list buttons are disabled while the detail window is open; the back flag is
			// ignored in WaitDetail.
			SetListButtonEnable( false );
			DebugUtil.LogIxravio( "selectTutorial " + m_selectTutorial.ToString() );
		}
		else if ( m_pushBack )
		{
			m_state = State.End;
		}
	}

	// 解説ウィンドウを出して待機
	void UpdateWaitDetail()
	{
		if ( m_detailWindow.isEnd )
		{
			switch ( m_detailWindow.nextStep )
			{
			case TutorialDetailWindow.NextStep.Exit:
				SetListButtonEnable( true );
				m_state = State.Main;
				break;
			case TutorialDetailWindow.NextStep.StartMission:
				SetListButtonEnable( true );
				m_state = State.Fade;
				// The loading display is turned on here because Start turned it off for this
				// scene.
				if (LoadingDisp.instance != null)
				{
					LoadingDisp.instance.needDisp = true;
				}
				m_timer = 0.5f;
				break;
			}
		}
	}

	// ミッション画面へ
	void UpdateFade()
	{
		m_timer -= Time.deltaTime;
		if ( m_timer <= 0f )
		{
			// Pushes the type that was stored when the button was pressed.
			SceneManager.instance.PushTutorial( m_selectTutorial );
			m_state = State.WaitDestroy;
		}
	}

	// 終わって戻す
	void UpdateEnd()
	{
		SceneManager.instance.PopScene();
		m_state = State.WaitDestroy;
	}

	// ボタンコールバック
	void OnPushButtonList( MenuDragButton _button )
	{
		m_pushIndex = _button.itemNo;
	}

	// もどるボタンコールバック
	void OnPushButtonBack( MenuDragButton _button )
	{
		m_pushBack = true;
	}

	void OnScrollMove(MenuScrollBar _scrollBar)
	{
		UpdateList();
	}
}
