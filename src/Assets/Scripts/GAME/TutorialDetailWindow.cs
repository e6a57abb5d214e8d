/*
 * Runs one tutorial's explanation as a per-frame state machine: StartDisp picks an action list by
 * tutorial type and runs its first action. Each later Update then either runs the next action or
 * waits for the next button. After the last action it offers a choice of starting the mission,
 * replaying the explanation or exiting, and it reports the result through isEnd and nextStep.
 * Button callbacks only set flags, which the next Update consumes and then clears, so a press is
 * handled once, in whichever state is current.
 */
using UnityEngine;

//=================================================
// チュートリアルの説明ウィンドウクラス
//=================================================
public sealed class TutorialDetailWindow : MonoBehaviour
{
	#region types & consts

	public enum State
	{
		Init,
		Idle,
		StartNextMessage,
		Main,
		NextStepSelect,
		DecideNext,
		End,
		WaitDestroy
	}

	public enum DetailType
	{
		TEXT,
		GRAPHIC_CHANGE,
		NONE,
		INVALID
	}

	public enum NextStep
	{
		Invalid,
		Exit,
		StartMission,
	}

	// チュートリアル内容情報
	[System.Serializable]
	public class DeatilAction
	{
		public DetailType detailType;
		public int param1;
	}

	#region constants
	const int DETAIL_LIST_MAX = 3;

	/// <summary>
	/// Indices of the three choice buttons; they double as the button itemNo values read back in
	/// OnPushButtonNextList.
	/// </summary>
	const int NEXT_BUTTON_MISSION = 0;
	const int NEXT_BUTTON_RESTART = 1;
	const int NEXT_BUTTON_EXIT = 2;
	#endregion

	#endregion
	#region variables

	public GameObject m_spriteGroup;
	public MenuDragButton m_buttonBack;
	// チュートリアル種別毎の行動情報
	public DeatilAction[] m_basic;
	public DeatilAction[] m_burst;
	public DeatilAction[] m_charge;
	public DeatilAction[] m_weaponChange;
	public DeatilAction[] m_step;
	public DeatilAction[] m_overBoost;
	public DeatilAction[] m_job;
	public DeatilAction[] m_statusUp;
	public DeatilAction[] m_weaponLevelUP;
	public DeatilAction[] m_result;
	public DeatilAction[] m_ranking;
    public DeatilAction[] m_itemElement;

	DeatilAction[] m_dispActionCollection;
	TutorialSelectScene.TutorialInfo m_tutorialInfo;
	public State m_state;

	SpriteObject m_spriteBase;
	SpriteObject m_spriteCurrentGraphic;
	SystemFont m_fontDetail;
	SpriteObject[] m_graphic;
	int m_currentIndex;
	bool m_pushNext;
	bool m_pushBack;
	MenuDragButton m_buttonNext;

	SystemFont[] m_fontNextList = new SystemFont[DETAIL_LIST_MAX];
	SpriteObject[] m_spriteNextList = new SpriteObject[DETAIL_LIST_MAX];
	MenuDragButton[] m_buttonNextList = new MenuDragButton[DETAIL_LIST_MAX];
	int m_nextListIndex;
	int m_selectNext;
	NextStep m_nextStep;
	#endregion


	#region accessors
	/// <summary>
	/// True only while the state is End, which UpdateEnd replaces with WaitDestroy on this window's
	/// next Update.
	/// </summary>
	public bool isEnd
	{
		get
		{
			return m_state == TutorialDetailWindow.State.End;
		}
	}

	public NextStep nextStep
	{
		get
		{
			return m_nextStep;
		}
	}
	#endregion

	#region functions

	void Awake()
	{
		TextResourceManager.instance.Load(TextResourceManager.TextGroup.MENU);

		m_spriteBase = transform.Find("AdvWindowSprite").GetComponent<SpriteObject>();
		m_fontDetail = transform.Find("fontDetail").GetComponent<SystemFont>();
		m_buttonNext = transform.Find("buttonNext").GetComponent<MenuDragButton>();

		m_nextListIndex = -1;

		for (int i = 0; i < DETAIL_LIST_MAX; ++i)
		{
			// Child objects must be named DetailNextList1 to DetailNextList3 with Font, Sprite and
			// Button suffixes, matching indices 0 to 2.
			m_fontNextList[i] = transform.Find("DetailNextList" + (i + 1).ToString() + "Font").GetComponent<SystemFont>();
			m_spriteNextList[i] = transform.Find("DetailNextList" + (i + 1).ToString() + "Sprite").GetComponent<SpriteObject>();
			m_buttonNextList[i] = transform.Find("DetailNextList" + (i + 1).ToString() + "Button").GetComponent<MenuDragButton>();
		}

        m_fontNextList[NEXT_BUTTON_MISSION].text = TextResourceManager.instance.GetString(TextResourceManager.TextGroup.MENU, 172);
        m_fontNextList[NEXT_BUTTON_RESTART].text = TextResourceManager.instance.GetString(TextResourceManager.TextGroup.MENU, 173);
        m_fontNextList[NEXT_BUTTON_EXIT].text = TextResourceManager.instance.GetString(TextResourceManager.TextGroup.MENU, 174);
	}

	// 初期化(1フレーム後)
	void Start()
	{
		// Collects the graphics including inactive ones, so that hiding the window can switch off
		// every one of them.
		m_graphic = m_spriteGroup.GetComponentsInChildren<SpriteObject>(true);

		nextStepListVisible = false;
		visible = false;

		m_buttonBack.onPush += OnPushButtonBack;

	}


	// チュートリアル解説の開始
	public void StartDisp( TutorialSelectScene.TutorialInfo _tutorialInfo )
	{
		m_nextStep = NextStep.Invalid;
		visible = true;
		m_tutorialInfo = _tutorialInfo;
		m_currentIndex = 0;
		// m_basic is the fallback for BASE and for any type without its own case, such as ITEM.
		m_dispActionCollection = m_basic;
		switch ( _tutorialInfo.type )
		{
		case TutorialDefine.Type.BURST: m_dispActionCollection = m_burst; break;
		case TutorialDefine.Type.CHARGE: m_dispActionCollection = m_charge; break;
		case TutorialDefine.Type.WEAPON_CHANGE: m_dispActionCollection = m_weaponChange; break;
		case TutorialDefine.Type.STEP: m_dispActionCollection = m_step; break;
		case TutorialDefine.Type.OVER_BOOST: m_dispActionCollection = m_overBoost; break;
		case TutorialDefine.Type.JOB: m_dispActionCollection = m_job; break;
		case TutorialDefine.Type.PARAM_UP: m_dispActionCollection = m_statusUp; break;
		case TutorialDefine.Type.WEAPON_UP: m_dispActionCollection = m_weaponLevelUP; break;
		case TutorialDefine.Type.RESULT: m_dispActionCollection = m_result; break;
		case TutorialDefine.Type.SCORE_RANKING: m_dispActionCollection = m_ranking; break;
        case TutorialDefine.Type.IE: m_dispActionCollection = m_itemElement; break;
		}
		m_state = State.StartNextMessage;

		for (int i = 0; i < DETAIL_LIST_MAX; ++i)
		{
			// itemNo lets the shared handler tell which choice was pushed.
			m_buttonNextList[i].onPush += OnPushButtonNextList;
			m_buttonNextList[i].itemNo = i;
		}
		m_buttonNext.onPush += OnPushButtonNext;

		// Running the first action here means a TEXT action is shown at once and the state becomes
		// Main, without waiting a frame.
		StartAction(m_dispActionCollection[m_currentIndex]);
	}

	public void Hide()
	{
		visible = false;
	}

	// 表示状態のON/OFF
	bool visible
	{
		set
		{
			m_spriteBase.visible = value;
			m_fontDetail.visible = value;
			m_buttonNext.visible = value;
			// Showing the window makes only the base, text and next button visible; hiding it also
			// hides the choice list and all graphics.
			if (value == false)
			{
				nextStepListVisible = false;
				foreach (SpriteObject spr in m_graphic)
				{
					spr.visible = false;
				}
			}
		}
	}

	// NextStepListのON/OFF
	bool nextStepListVisible
	{
		set
		{
			for (int i = 0; i < DETAIL_LIST_MAX; ++i)
			{
				m_fontNextList[i].visible = value;
				m_spriteNextList[i].visible = value;
			}
			// For text-only tutorials the mission choice at index 0 stays hidden, leaving only
			// replay and exit.
			if (value && m_tutorialInfo.textOnly)
			{
				m_fontNextList[0].visible = false;
				m_spriteNextList[0].visible = false;
			}
		}
	}

	// Update is called once per frame
	void Update()
	{
		switch ( m_state )
		{
		case State.Init: UpdateInit(); break;
		case State.Idle: UpdateIdle(); break;
		case State.StartNextMessage: UpdateStartNextMessage(); break;
		case State.Main: UpdateMain(); break;
		case State.NextStepSelect: UpdateNextStepSelect();break;
		case State.DecideNext: UpdateDecideNext(); break;
		case State.End: UpdateEnd(); break;
		}

		// Input flags are cleared after dispatch, so a press that the current state ignores is
		// dropped rather than held over.
		m_pushNext = false;
		m_pushBack = false;
		m_nextListIndex = -1;
	}

	// 初期化
	void UpdateInit()
	{
		m_state = State.Idle;
	}

	// 何もしない
	void UpdateIdle()
	{
	}

	// 開始
	void UpdateStartNextMessage()
	{
		StartAction(m_dispActionCollection[m_currentIndex]);
	}

	// メイン
	void UpdateMain()
	{
		// TEXT actions do not advance the index themselves; the next button does it here.
		if (m_pushNext)
		{
			m_currentIndex++;
			if (m_currentIndex >= m_dispActionCollection.Length)
			{
				OnMessageEnd();
			}
			else
			{
				m_state = State.StartNextMessage;
			}
		}
		else if (m_pushBack)
		{
			Back();
		}
	}

	/// <summary>
	/// メッセージ送りが終了した際の動作
	/// </summary>
	void OnMessageEnd()
	{
		// The text and next button are hidden while the choice list is shown; a replay turns the
		// next button back on and the first TEXT action shows the text again.
		m_state = State.NextStepSelect;
		nextStepListVisible = true;
		m_fontDetail.visible = false;
		m_buttonNext.visible = false;
	}

	// 次の指定遷移
	void UpdateNextStepSelect()
	{
		if (m_pushBack)
		{
			Back();
			return;
		}

		// A choice is only recorded here and acted on in the next frame by UpdateDecideNext.
		if (m_nextListIndex >= 0)
		{
			m_selectNext = m_nextListIndex;
			m_state = State.DecideNext;
			DebugUtil.LogIxravio("nextStep = " + m_selectNext);
			return;
		}
	}

	/// <summary>
	/// タイトルに戻るのアクション
	/// </summary>
	void Back()
	{
		m_nextStep = NextStep.Exit;
		m_state = State.End;
		visible = false;
	}


	// 選択へ
	void UpdateDecideNext()
	{
		switch(m_selectNext)
		{
		case NEXT_BUTTON_MISSION:
			m_nextStep = NextStep.StartMission;
			m_state = State.End;
			visible = false;
			break;
		case NEXT_BUTTON_RESTART:
			// A replay restarts at index 0 without hiding the current graphic; the next
			// GRAPHIC_CHANGE action replaces it.
			m_state = State.StartNextMessage;
			m_currentIndex = 0;
			m_buttonNext.visible = true;
			break;
		case NEXT_BUTTON_EXIT:
			Back();
			break;
		}
		nextStepListVisible = false;
	}


	/// <summary>
	/// 行動開始
	/// </summary>
	/// <param name="_action">行動</param>
	void StartAction( DeatilAction _action )
	{
		switch (_action.detailType)
		{
		case DetailType.TEXT:
			int textIndex = (m_tutorialInfo.detailStartID + _action.param1);
			m_fontDetail.text = TextResourceManager.instance.GetString(TextResourceManager.TextGroup.MENU, textIndex);
            DebugUtil.LogIxravio(string.Format("start={0}, param1={1}, index={2}", m_tutorialInfo.detailStartID, _action.param1, textIndex));
			m_fontDetail.visible = true;
			m_state = State.Main;
			break;
		// Graphic and NONE actions advance the index but leave the state at StartNextMessage, so
		// the next frame runs the following action. Several such steps thus take one frame each
		// until a TEXT action waits for input.
		case DetailType.GRAPHIC_CHANGE:
			Transform txfmSprite = m_spriteGroup.transform.Find( _action.param1.ToString() );

			if ((txfmSprite != null))
			{
				if (m_spriteCurrentGraphic != null)
				{
					m_spriteCurrentGraphic.visible = false;
				}

				SpriteObject obj = txfmSprite.GetComponent<SpriteObject>();
				obj.visible = true;
				m_spriteCurrentGraphic = obj;
				m_currentIndex++;
			}
			else
			{
				DebugUtil.LogIxravio("スプライト [" + _action.param1.ToString() + "]は存在しません");
			}
			break;
		case DetailType.NONE:
			m_currentIndex++;
			break;
		}

		// 解説が最後に到達した
		if (m_currentIndex >= m_dispActionCollection.Length)
		{
			OnMessageEnd();
		}
	}

	// 終わり
	void UpdateEnd()
	{
		m_state = State.WaitDestroy;
	}
	#endregion

	#region event functions
	void OnPushButtonNext(MenuDragButton _button)
	{
		m_pushNext = true;
	}

	void OnPushButtonBack(MenuDragButton _button)
	{
		m_pushBack = true;
	}

	void OnPushButtonNextList(MenuDragButton _button)
	{
		m_nextListIndex = _button.itemNo;
	}
	#endregion
}

/// <summary>
/// Numbers the tutorial kinds from BASE = 0 upward, with NONE = -1 meaning no tutorial.
/// </summary>
public sealed class TutorialDefine
{
    public enum Type
    {
        NONE = -1,	// なし
        BASE = 0,	// 戦闘の基本
        BURST,	// バースト
        CHARGE,	// チャージ
        WEAPON_CHANGE,	// 武器交換
        STEP,	// ステップ移動
        OVER_BOOST,	// オーバーブースト
        ITEM,	// アイテム
        CHAT_RETIRE,	// チャットリタイアシステム
        JOB,	// ジョブ
        PARAM_UP,	// ステータスアップ
        WEAPON_UP,	// 武器アップグレードシステム
        RESULT,	// リザルトシステム
        SCORE_RANKING,	// スコアランキングシステム
        IE,	// IE
        WEAPON_COMPOSITION // 武器合成
    }
}
