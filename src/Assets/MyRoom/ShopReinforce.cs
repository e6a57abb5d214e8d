/*
 * Drives the weapon-upgrade screen as a state machine advanced from Update, stepping through
 * upgrade help, weapon selection, part selection, parameter selection, a cost confirmation, the
 * upgrade request and a result effect. UI callbacks do not change the state themselves; they only
 * store the chosen weapon or button, or raise the back and upgrade flags, and the current state's
 * handler reads them on the next Update. Each handler returns false to run the next state in the
 * same frame, or true to stop for this frame. The active message window, the shared timer and the
 * selected weapon are reused from state to state. Callers start a session with StartSelect and
 * poll isEnd and result until the machine is back in Init.
 */
using System;
using UnityEngine;

public sealed class ShopReinforce : MonoBehaviour
{
	/// <summary>
	/// Steps of the screen flow, handled one per Update pass by the matching Update... method; Init
	/// is the idle state that isEnd reports.
	/// </summary>
	public enum State
	{
		Init,
		WeaponUpgradeHelpStart,
		WeaponUpgradeHelp,
		WeaponSelectStart,
		WeaponSelectTipsStart,
		WeaponSelectTips,
		WeaponSelect,
		PartsSelectStart,
		PartsSelectTipsStart,
		PartsSelectTips,
		PartsSelect,
		UpParamSelectStart,
		UpParamSelect,
		UpgradeConfirmStart,
		UpgradeConfirm,
		UpgradeNotEnoughIE,		// IE残高が足りないメッセージ表示
		ReinforceCountError,	// 強化回数以上の強化Error
		ParamUpStart,
		ParamUp,
		ParamUpEffect,
	};
	
	/// <summary>
	/// Outcome of a session; StartSelect resets it to Invalid.
	/// </summary>
	public enum Result
	{
		Invalid,
		Ok,
		Cancel,
	};
	
	//------------
	//state
	//------------
	public State m_state = State.Init;
	/// <summary>
	/// Set to Cancel when the back button is pressed during weapon selection.
	/// </summary>
	private Result m_result = Result.Invalid;
	
	//------------
	//その他(外に出す必要はない)
	//------------
	private ShopUpParamSelect m_upParamSelect = null;
	/// <summary>
	/// Component taken from the connect prefab instance in UpdateParamUpStart; its GameObject is
	/// destroyed once isEnd is reported.
	/// </summary>
	private ShopWeaponReinforceConnect m_reinforceConnect = null;
	/// <summary>
	/// Weapon being upgraded; null means nothing is chosen yet, and OnPushItemBoxWeapon only fills
	/// it while it is null.
	/// </summary>
	private ItemBoxWeaponSingle m_selectReinforceWeapon = null;
	/// <summary>
	/// Set by button callbacks and cleared after every handler call in Update, so a press is seen
	/// only by the first handler that runs after it.
	/// </summary>
	private bool m_pushBackButton = false;
	private bool m_pushUpgradeButton = false;
	/// <summary>
	/// True when returning from parameter selection, so UpdatePartsSelectStart keeps the parts
	/// tween where it is and does not hide the parameter root; that method clears it again.
	/// </summary>
	private bool m_notResetPartsTween;
	/// <summary>
	/// Seconds the success or failure effect stays before UpdateParamUpEffect moves on; m_timer is
	/// reset when the request ends.
	/// </summary>
	public float m_effectWaitTime = 3.0f;
	private MessageWindowNGUI m_MessageWindowNGUI = null;
	private ShopUpgradeParamButton m_selectUpgradeButton = null;
	private GameObject m_effect = null;
	private float m_timer = 0.0f;

	/// <summary>
	/// Values written to the tips window's tipStep for the weapon and part tips.
	/// </summary>
	private const int TIP_STEP_WEAPON_SELECT = 1;
	private const int TIP_STEP_PARTS_SELECT = 2;

	/// <summary>
	/// Show-once flags for the tips; the weapon flag is set only by StartSelect, while the part
	/// flag is also re-armed by every UpdateWeaponSelectStart, so the part tip returns after each
	/// new weapon choice.
	/// </summary>
	private bool m_needTipsWeaponSelect = false;
	private bool m_needTipsPartsSelect = false;
	/// <summary>
	/// Seconds to wait after entering the tips-start states before a tip window is created.
	/// </summary>
	public float m_tipsWait = 0.5f;
	public float m_tipsPartsSelectWait = 0.5f;

	/// <summary>
	/// Parameter type copied from the chosen button in UpdateUpParamSelect; it picks the cost
	/// function and the arrow shown after a success.
	/// </summary>
	private ShopUpgradeParamButton.Type m_selectUpgradeParamType = ShopUpgradeParamButton.Type.Invalid;
	/// <summary>
	/// Arrow effects indexed by the numeric value of ShopUpgradeParamButton.Type, filled in Awake.
	/// </summary>
	private ShopUpgradeArrowEffect[] m_arrowEffect;
	/// <summary>
	/// Set only when the last request reported Success; it gates the arrow effect.
	/// </summary>
	private bool m_lastUpgradeSuccess = false;

	
	//------------
	//Prefab参照周り
	//------------
	public GameObject m_effectSuccessPrefab = null;
	public GameObject m_effectFailedPrefab = null;
	public UnityEngine.Object m_reinforceConnectPrefab = null;
	public MessageWindowNGUI m_MessageWindowNGUIPrefab = null;
	public MessageWindowNGUI m_tipsPrefab = null;
	
	public GameObject m_itemBoxRoot = null;
	public ItemBoxContainer m_itemBox = null;
	public UITweener m_itemBoxTween = null;
	public UITweener m_backButtonTween = null;
	
	public ShopRecipeWeaponDetail m_weaponDetail = null;
	public GameObject m_weaponDetailRoot = null;
	public UITweener m_weaponDetailTween = null;
	
	public UITweener m_weaponDetailParamSelectTween;
	public UITweener m_weaponDetailPartsSelectTween;
	public GameObject m_weaponDetailParamSelectRoot;
	public ShopUpgradeParamButton[] m_upgradeParamButton;
	public ShopUpgradeParamButton m_upgradeDistanceButton;
	
	public UITweener m_rootParamTween = null;
	
	public MyRoomWeaponSlotIcon[] m_weaponSlot = null;

	private const float DISP_ITEMBOX = 80.0f;
	private const float DISP_ITEMBOX_CURSOR = 45.0f;
	public GameObject[] m_partsArrow = null;
	
	/// <summary>
	/// Z value given to the trap and reinforce-limit error windows through dispZ.
	/// </summary>
	private const float DISP_MESSAGE_BOX = 8.0f;
	private const int BUTTON_PRIORITY = 1;
	
	/// <summary>
	/// True while the machine is idle in Init, that is before StartSelect and after the flow backs
	/// out.
	/// </summary>
	public bool isEnd
	{
		get { return m_state == State.Init; }
	}
	
	public Result result
	{
		get { return m_result; }
	}
	
	public ShopUpgradeArrowEffect m_arrowReload = null;
	public ShopUpgradeArrowEffect m_arrowResponce = null;
	public ShopUpgradeArrowEffect m_arrowCritical = null;
	public ShopUpgradeArrowEffect m_arrowCriticalPower = null;
	public ShopUpgradeArrowEffect m_arrowAttack = null;
	public ShopUpgradeArrowEffect m_arrowDestroy = null;
	public ShopUpgradeArrowEffect m_arrowMagazine = null;
	public ShopUpgradeArrowEffect m_arrowRadious = null;
	public ShopUpgradeArrowEffect m_arrowDistance = null;
	
	void Awake ()
	{
		GUIMyRoomWeaponSpecWindow.LoadText();
		
		// Slots with no assignment below stay null; HideAllArrow and UpdateParamUpEffect both skip
		// null entries.
		m_arrowEffect = new ShopUpgradeArrowEffect[10];
		m_arrowEffect[(int)ShopUpgradeParamButton.Type.ReloadTime] = m_arrowReload;
		m_arrowEffect[(int)ShopUpgradeParamButton.Type.Responce] = m_arrowResponce;
		m_arrowEffect[(int)ShopUpgradeParamButton.Type.AttackPower] = m_arrowAttack;
		m_arrowEffect[(int)ShopUpgradeParamButton.Type.CriticalRate] = m_arrowCritical;
		m_arrowEffect[(int)ShopUpgradeParamButton.Type.CriticalPower] = m_arrowCriticalPower;
		m_arrowEffect[(int)ShopUpgradeParamButton.Type.LifeMaxDamage] = m_arrowDestroy;
		m_arrowEffect[(int)ShopUpgradeParamButton.Type.MagazineCount] = m_arrowMagazine;
		m_arrowEffect[(int)ShopUpgradeParamButton.Type.DistanceRate] = m_arrowDistance;
		m_arrowEffect[(int)ShopUpgradeParamButton.Type.AttackArea] = m_arrowRadious;
	}
	
	void SetSlotVisible(bool _visible)
	{
	}
	
	/// <summary>
	/// Hides every assigned arrow effect; called when the part view opens and when a parameter is
	/// picked.
	/// </summary>
	void HideAllArrow()
	{
		foreach(ShopUpgradeArrowEffect arrow in m_arrowEffect)
		{
			if(arrow != null)
			{
				arrow.Hide();
			}
		}
	}
	
	/// <summary>
	/// Weapon clicks from the item box and from the equipped slot icons go to the same handler.
	/// Upgrade buttons are numbered 0, 1, 2 in array order, skipping null entries, and this index
	/// is later cast to the request's ParamUpStatus.
	/// </summary>
	void Start()
	{
		m_itemBox.pushWeaponEvent += OnPushItemBoxWeapon;
		
		foreach (MyRoomWeaponSlotIcon icon in m_weaponSlot)
		{
			icon.pushWeaponEvent += OnPushItemBoxWeapon;
		}
		
		int index = 0;
		foreach(ShopUpgradeParamButton button in m_upgradeParamButton)
		{
			if(button != null)
			{
				button.onPush += OnPushButtonUpgrade;
				button.index = index;
				index++;
			}
		}
		
		// The distance button shares index 0, because it only appears when button 0 is hidden.
		if(m_upgradeDistanceButton != null)
		{
			m_upgradeDistanceButton.onPush += OnPushButtonUpgrade;
			m_upgradeDistanceButton.index = 0;
		}
	}
	
	/// <summary>
	/// Does nothing unless the machine is idle; otherwise it starts at the help step and arms both
	/// tips again.
	/// </summary>
	public void StartSelect()
	{
		if(m_state == State.Init)
		{
			m_state = State.WeaponUpgradeHelpStart;
			m_result = Result.Invalid;
			
			m_needTipsWeaponSelect = true;
			m_needTipsPartsSelect = true;
		}
	}
	
	public void Init(ShopScene _parent)
	{	
	}
	
	/// <summary>
	/// Runs handlers in a loop until one returns true. For example, when help ends,
	/// UpdateWeaponUpgradeHelp returns false, so UpdateWeaponSelectStart (false) and
	/// UpdateWeaponSelectTipsStart all run in that same frame.
	/// </summary>
	void Update()
	{
		bool update = false;
		while(!update)
		{
			switch(m_state)
			{
			case State.Init:			update = UpdateInit(); break;
				
			//強化説明
			case State.WeaponUpgradeHelpStart:
				update = UpdateWeaponUpgradeHelpStart(); break;
			case State.WeaponUpgradeHelp:
				update = UpdateWeaponUpgradeHelp(); break;
				
			//武器選択
			case State.WeaponSelectStart:
				update = UpdateWeaponSelectStart(); break;
			case State.WeaponSelectTipsStart:
				update = UpdateWeaponSelectTipsStart(); break;
			case State.WeaponSelectTips:
				update = WeaponSelectTips(); break;
			case State.WeaponSelect:
				update = UpdateWeaponSelect(); break;
				
			//パーツ選択
			case State.PartsSelectTipsStart:
				update = UpdatePartsSelectTipsStart(); break;
			case State.PartsSelectTips:
				update = UpdatePartsSelectTips(); break;
				
			case State.PartsSelectStart:
				update = UpdatePartsSelectStart(); break;
			case State.PartsSelect:
				update = UpdatePartsSelect(); break;
				
			//強化対象選択
			case State.UpParamSelectStart:
				update = UpdateUpParamSelectStart(); break;
			case State.ReinforceCountError:
				update = UpdateReinforceCountError(); break;
			case State.UpParamSelect:
				update = UpdateUpParamSelect(); break;
			
			//強化実行
			case State.UpgradeConfirmStart:
				update = UpdateUpgradeConfirmStart(); break;
			case State.UpgradeNotEnoughIE:
				update = UpdateUpgradeNotEnoughIE(); break;
			case State.UpgradeConfirm:
				update = UpdateUpgradeConfirm(); break;
			
			//強化通信
			case State.ParamUpStart:
				update = UpdateParamUpStart(); break;
			case State.ParamUp:
				update = UpdateParamUp(); break;
			case State.ParamUpEffect:
				update = UpdateParamUpEffect(); break;
			default:
				update = true;
				DebugUtil.LogError("未知のステータス" + m_state);
				break;
			}
			
			// Cleared after each handler, so a back press cannot also reach the state a handler
			// has just switched to.
			m_pushBackButton = false;
			m_pushUpgradeButton = false;
		}
	}
	
	/// <summary>
	/// Idle state: stops the loop each frame and does nothing further until StartSelect changes the
	/// state.
	/// </summary>
	bool UpdateInit()
	{	
		SetVisibleWeaponSpecWindow(false);
		SetSlotVisible(false);
		return true;
	}
	
	bool UpdateWeaponUpgradeHelpStart()
	{
		// Setting the help type starts the upgrade help; the next state waits while
		// HelpSystem.isActive is true.
		HelpSystem.type = HelpSystem.HelpType.UPGRADE;
		m_state = State.WeaponUpgradeHelp;
		return true;
	}
	
	bool UpdateWeaponUpgradeHelp()
	{
		if(HelpSystem.isActive)
		{
			return true;
		}

		m_state = State.WeaponSelectStart;
		return false;
	}
	
	/// <summary>
	/// Entry point for weapon selection, also reached after a trap warning, a reinforce-limit error
	/// and backing out of parts. It clears the previous choice and opens the item box.
	/// </summary>
	bool UpdateWeaponSelectStart()
	{
		m_state = State.WeaponSelectTipsStart;
		m_timer = 0.0f;
		
		m_selectReinforceWeapon = null;
		
		//帰還中止ボタン正常化
		m_backButtonTween.Play(true);
		// Passing false plays the parameter root tween in reverse, the opposite of the true call
		// made when the flow is cancelled.
		m_rootParamTween.Play(false);
		
		m_needTipsPartsSelect = true;
		
		DebugUtil.LogIxravio("強化対象選択開始");
		
		//まずは選択リストを表示
		m_itemBoxRoot.SetActiveRecursively(true);
		// The item box list is rebuilt with InitWeapon each time selection starts.
		m_itemBoxTween.Play(true);
		m_itemBox.InitWeapon();
		
		m_weaponDetailParamSelectRoot.SetActiveRecursively(false);
		return false;
	}
	
	bool UpdateWeaponSelectTipsStart()
	{
		//すこし待ってからメッセージを出す
		m_timer += Time.deltaTime;
		if(m_timer < m_tipsWait)
		{
			return true;
		}
		
		// After the first tip, no window is created here, so WeaponSelectTips may meet a window
		// left by an earlier state (such as the trap warning) and wait for it to be dismissed.
		if(m_needTipsWeaponSelect)
		{
			m_needTipsWeaponSelect = false;
		
			m_MessageWindowNGUI = Instantiate(m_tipsPrefab) as MessageWindowNGUI;
			string tipsText = TextResourceManager.instance.GetString(TextResourceManager.TextGroup.MENU, 66);
			
			m_MessageWindowNGUI.StartWindow(tipsText, MessageWindowNGUI.MessageLevel.Silent, MessageWindowNGUI.MessageType.Ok);
			m_MessageWindowNGUI.tipStep = TIP_STEP_WEAPON_SELECT;
		}
		
		m_state = State.WeaponSelectTips;
		return true;
	}
	
	/// <summary>
	/// Waits for the current message window to close and then destroys it. Unity's == treats a
	/// destroyed window as null, so one that was already destroyed passes straight through to
	/// WeaponSelect.
	/// </summary>
	bool WeaponSelectTips()
	{
		//メッセージがないときは問答無用で次のステップへ
		if(m_MessageWindowNGUI != null)
		{
			//OKを押したら次のステップへ
			if(!m_MessageWindowNGUI.isEnd)
			{
				return true;
			}
		
			Destroy(m_MessageWindowNGUI.gameObject);
		}
	
		m_state = State.WeaponSelect;
		return true;
	}
	
	/// <summary>
	/// Waits for a weapon to be chosen through the callbacks; back ends the session with Cancel and
	/// returns false so UpdateInit runs in the same frame.
	/// </summary>
	bool UpdateWeaponSelect()
	{
		//戻るボタンを押されたら前ステップへ
		if(m_pushBackButton)
		{
			m_state = State.Init;
			m_result = Result.Cancel;
			m_itemBoxTween.Play(false);
			m_rootParamTween.Play(true);
			return false;
		}
		
		//武器選択がされるまで待つ
		if (m_selectReinforceWeapon == null)
		{
			return true;
		}
		
		//武器がEmptyの場合選択をキャンセルして終了
		if (m_selectReinforceWeapon.isEmpty)
		{
			// An empty slot is cleared so OnPushItemBoxWeapon can accept the next click.
			m_selectReinforceWeapon = null;
			return true;
		}
		
		//武器が選択されてる場合は次へ進む
		
		//アイテムBoxを閉じる
		m_itemBoxTween.Play(false);
		
		//パーツ選択へ
		m_state = State.PartsSelectStart;
		
		DebugUtil.LogIxravio("[" + m_selectReinforceWeapon.containerLocalIndex + "]の武器を選択");
		
		return false;
	}
	
	/// <summary>
	/// Rejects traps with a warning and returns to weapon selection. Otherwise it opens the detail
	/// view for the chosen weapon, shows one part arrow per part the weapon has, and schedules the
	/// part tip.
	/// </summary>
	bool UpdatePartsSelectStart()
	{
		if(m_selectReinforceWeapon.baseParam.isTrap)
		{
			//罠の場合強化ダメ！
			string message = TextResourceManager.instance.GetString(TextResourceManager.TextGroup.MENU, 63);
		
			m_MessageWindowNGUI = Instantiate(m_MessageWindowNGUIPrefab) as MessageWindowNGUI;
			m_MessageWindowNGUI.StartWindow(message, MessageWindowNGUI.MessageLevel.Normal, MessageWindowNGUI.MessageType.Ok);
		
			m_state = State.WeaponSelectStart;
			return true;
		}
	
		//先ずはレシピを表示
		m_weaponDetailRoot.SetActiveRecursively(true);
		// Arrows left from an earlier success are hidden before the detail view opens.
		HideAllArrow();
		
		if (!m_notResetPartsTween)
		{
			m_weaponDetailPartsSelectTween.Play(true);
			m_weaponDetailPartsSelectTween.Reset();
			m_weaponDetailParamSelectRoot.SetActiveRecursively(false);
		}
		m_notResetPartsTween = false;
		
		m_weaponDetailTween.Play(true);
		
		//帰還中止ボタンを隠す
		m_backButtonTween.Play(false);
		
		//詳細をセットする
		ItemBoxWeaponSingle itemData = m_selectReinforceWeapon;
		// Reached only when the weapon is empty, which UpdateWeaponSelect already filters out; the
		// state stays PartsSelectStart.
		if (itemData.isEmpty)
		{
			DebugUtil.LogWarning("装備未選択時に装備強化開始しようとしてる？");
			return true;
		}
		
		WeaponParam subWeaponParam = itemData.subParam;
		
		DebugUtil.LogIxravio("強化開始 ID = " + itemData.idBody);
		if (subWeaponParam != null)
		{
			DebugUtil.LogIxravio("サブ攻撃 uniqueNo = " + subWeaponParam.uniqueNo);
		}
		else
		{
			DebugUtil.LogIxravio("サブ攻撃はありません");
		}
		
		m_weaponDetail.Init(itemData);
		
		//何番目のパーツパラメータをあげるかってボタン
		bool hasPartsB = itemData.idPartsB > 0;
		bool hasPartsC = itemData.idPartsC > 0;
		
		// Arrow 0 for the body is always shown; arrows 1 and 2 need part ids above 0, so a weapon
		// with idPartsB 5 and idPartsC 0 shows two arrows.
		m_partsArrow[0].SetActiveRecursively(true);
		m_partsArrow[1].SetActiveRecursively(hasPartsB);
		m_partsArrow[2].SetActiveRecursively(hasPartsC);
		
		m_state = State.PartsSelectTipsStart;
		m_timer = 0.0f;
		return false;
	}
	
	/// <summary>
	/// Same delayed, shown-once pattern as the weapon tip, using m_tipsPartsSelectWait and text 67.
	/// </summary>
	bool UpdatePartsSelectTipsStart()
	{
		//すこし待ってからメッセージを出す
		m_timer += Time.deltaTime;
		if(m_timer < m_tipsPartsSelectWait)
		{
			return true;
		}
		
		if(m_needTipsPartsSelect)
		{
			m_needTipsPartsSelect = false;
		
			m_MessageWindowNGUI = Instantiate(m_tipsPrefab) as MessageWindowNGUI;
			string tipsText = TextResourceManager.instance.GetString(TextResourceManager.TextGroup.MENU, 67);
			
			m_MessageWindowNGUI.StartWindow(tipsText, MessageWindowNGUI.MessageLevel.Silent, MessageWindowNGUI.MessageType.Ok);
			m_MessageWindowNGUI.tipStep = TIP_STEP_PARTS_SELECT;
		}
		
		m_state = State.PartsSelectTips;
		return true;
	}
	
	/// <summary>
	/// Same close-and-destroy wait as WeaponSelectTips before part selection becomes interactive.
	/// </summary>
	bool UpdatePartsSelectTips()
	{
		//メッセージがないときは問答無用で次のステップへ
		if(m_MessageWindowNGUI != null)
		{
			//OKを押したら次のステップへ
			if(!m_MessageWindowNGUI.isEnd)
			{
				return true;
			}
		
			Destroy(m_MessageWindowNGUI.gameObject);
		}
	
		m_state = State.PartsSelect;
		return true;
	}
	
	bool UpdatePartsSelect()
	{
		//------------
		//ボタン押されて終了
		//------------
		
		bool update = true;

		// Upgrade wins over back when both flags are set in the same pass; back closes the detail
		// view and restarts weapon selection.
		if(m_pushUpgradeButton)
		{
			m_state = State.UpParamSelectStart;
			m_weaponDetailPartsSelectTween.Play(false);
			return true;
		}
		
		if(m_pushBackButton)
		{
			m_state = State.WeaponSelectStart;
			m_weaponDetailTween.Play(false);
			return true;
		}
		
		return update;
	}
	
	void SetVisibleWeaponSpecWindow(bool _visible)
	{
	}
	
	/// <summary>
	/// Checks that the part chosen in the detail view can still be upgraded and fills the parameter
	/// buttons for it. It is re-entered after each confirmation cancel, cost error and upgrade
	/// result, so the limit check runs again each time.
	/// </summary>
	bool UpdateUpParamSelectStart()
	{
		// Part arrows are hidden on entry, since part selection is over.
		foreach(GameObject arrow in m_partsArrow)
		{
			if(arrow != null)
			{
				arrow.SetActiveRecursively(false);
			}
		}
	
		DebugUtil.LogIxravio("UpdateUpParamSelectStart currentParts = " + m_weaponDetail.currentParts);
		
		ItemBoxWeaponSingle itemData = m_selectReinforceWeapon;
		
		// Param data is read for the body and for both part ids, even when a part id is 0.
		WeaponParam weaponParam = WeaponParamCollection.instance.GetData(itemData.idBody, WeaponData.ActionType.ACT1);
		WeaponParam partsBParam = WeaponParamCollection.instance.GetData(itemData.idPartsB, WeaponData.ActionType.ACT2);
		WeaponParam partsCParam = WeaponParamCollection.instance.GetData(itemData.idPartsC, WeaponData.ActionType.ACT3);
	
		// The body param decides trap status, weapon kind and bleed layout; param switches to the
		// part's data only for the button values.
		WeaponParam param = weaponParam;
		//罠の場合強化ダメ！
		if(weaponParam.isTrap)
		{
			m_state = State.ReinforceCountError;
			string message = TextResourceManager.instance.GetString(TextResourceManager.TextGroup.MENU, 63);
		
			m_MessageWindowNGUI = Instantiate(m_MessageWindowNGUIPrefab) as MessageWindowNGUI;
			m_MessageWindowNGUI.StartWindow(message, MessageWindowNGUI.MessageLevel.Normal, MessageWindowNGUI.MessageType.Ok);
			
			m_MessageWindowNGUI.dispZ = DISP_MESSAGE_BOX;
		
			return true;
		}
		int reinforceCount = 0;
		int maxReinforceCount = 0;
		
		// Example: a part with reinforceCount 3 already upgraded 3 times hits the limit, shows
		// text 62, and after dismissal returns to weapon selection.
		reinforceCount = itemData.GetReinforceCount(m_weaponDetail.currentParts);
		switch(m_weaponDetail.currentParts)
		{
			case WeaponData.ActionType.ACT1: maxReinforceCount = weaponParam.reinforceCount; break;
			case WeaponData.ActionType.ACT2: maxReinforceCount = partsBParam.reinforceCount; param = partsBParam; break;
			case WeaponData.ActionType.ACT3: maxReinforceCount = partsCParam.reinforceCount; param = partsCParam; break;
		}
		
		if(reinforceCount >= maxReinforceCount)
		{
			m_state = State.ReinforceCountError;
			string message = TextResourceManager.instance.GetString(TextResourceManager.TextGroup.MENU, 62);
		
			m_MessageWindowNGUI = Instantiate(m_MessageWindowNGUIPrefab) as MessageWindowNGUI;
			m_MessageWindowNGUI.StartWindow(message, MessageWindowNGUI.MessageLevel.Normal, MessageWindowNGUI.MessageType.Ok);
			
			m_MessageWindowNGUI.dispZ = DISP_MESSAGE_BOX;
		
			return true;
		}
		
		m_state = State.UpParamSelect;
		m_weaponDetailParamSelectRoot.SetActiveRecursively(true);
		m_weaponDetailParamSelectTween.Play(true);
		
		// The distance button is hidden first and is shown again only for BREED_SNIPER_RIFLE.
		m_upgradeDistanceButton.Hide();
		
		// Non-bleed kinds use buttons 0 and 1 with two parameters each; bleed kinds hide 1 and 2
		// and show one parameter. Kinds outside the listed cases leave the remaining buttons as
		// they were.
		if (!weaponParam.isBleed)
		{
			m_upgradeParamButton[ 2 ].Hide();
			switch ( weaponParam.weaponKind )
			{
			case WeaponParam.WeaponKind.ASRT_RIFLE:
				m_upgradeParamButton[ 0 ].Init( param, ShopUpgradeParamButton.Type.ReloadTime, itemData );
				m_upgradeParamButton[ 1 ].Init( param, ShopUpgradeParamButton.Type.Responce, itemData );
				break;

			case WeaponParam.WeaponKind.SNIPER_RIFLE:
				m_upgradeParamButton[ 0 ].Init( param, ShopUpgradeParamButton.Type.CriticalRate, itemData );
				m_upgradeParamButton[ 1 ].Init( param, ShopUpgradeParamButton.Type.CriticalPower, itemData );
				break;

			case WeaponParam.WeaponKind.BAZOOKA:
				m_upgradeParamButton[ 0 ].Init( param, ShopUpgradeParamButton.Type.AttackPower, itemData );
				m_upgradeParamButton[ 1 ].Init( param, ShopUpgradeParamButton.Type.LifeMaxDamage, itemData );
				break;
			default:
				break;
			}
		} 
		else
		{
			m_upgradeParamButton[ 1 ].Hide();
			m_upgradeParamButton[ 2 ].Hide();
			switch ( weaponParam.weaponKind )
			{
			case WeaponParam.WeaponKind.BREED_ASRT_RIFLE:
				m_upgradeParamButton[ 0 ].Init( param, ShopUpgradeParamButton.Type.MagazineCount, itemData );
				break;
				
			case WeaponParam.WeaponKind.BREED_SNIPER_RIFLE:
				m_upgradeParamButton[ 0 ].Hide();
				m_upgradeDistanceButton.Init( param, ShopUpgradeParamButton.Type.DistanceRate, itemData );
				break;

			case WeaponParam.WeaponKind.BREED_BAZOOKA:
				m_upgradeParamButton[ 0 ].Init( param, ShopUpgradeParamButton.Type.AttackArea, itemData );
				break;
			default:
				break;
			}
		}
		
		// Clearing the choice here lets OnPushButtonUpgrade accept a new button press for this
		// round.
		m_selectUpgradeButton = null;
		
		return true;
	}
	
	/// <summary>
	/// Shared by the trap and limit errors: after the window closes, the detail view is closed and
	/// weapon selection starts over in the same frame.
	/// </summary>
	bool UpdateReinforceCountError()
	{
		if(!m_MessageWindowNGUI.isEnd)
		{
			return true;
		}
		
		Destroy(m_MessageWindowNGUI.gameObject);
		
		m_state = State.WeaponSelectStart;
		m_weaponDetailTween.Play(false);
		
		return false;
	}
	
	/// <summary>
	/// Back returns to part selection with the parts tween replayed forward instead of being reset.
	/// </summary>
	bool UpdateUpParamSelect()
	{
		if(m_pushBackButton)
		{
			m_state = State.PartsSelectStart;
			m_weaponDetailParamSelectTween.Play(false);
			m_weaponDetailPartsSelectTween.Play(true);
			m_notResetPartsTween = true;
			return true;
		}
		
		// The first button press stored by OnPushButtonUpgrade moves the flow on to the
		// confirmation.
		if(m_selectUpgradeButton != null)
		{
			HideAllArrow();
		
			DebugUtil.LogIxravio("強化する対象を選択 type = " + m_selectUpgradeButton.type);
			m_selectUpgradeParamType = m_selectUpgradeButton.type;
			
			m_state = State.UpgradeConfirmStart;
			return true;
		}
		
		return true;
	}
	
	/// <summary>
	/// Builds the confirmation for the chosen parameter. Param data comes from the selected part,
	/// bleed parts are priced in the BRD category, and the cost is compared with the player's
	/// itemElement balance.
	/// </summary>
	bool UpdateUpgradeConfirmStart()
	{
		bool update = true;
	
		// Set before the balance check, which may change it to UpgradeNotEnoughIE.
		m_state = State.UpgradeConfirm;
		
		ItemBoxWeaponSingle itemSingle = m_selectReinforceWeapon;
		ShopReinforceParam.IE_CATEGORY category = ShopReinforceParam.IE_CATEGORY.MECHA;
		
		WeaponParam weaponParam = WeaponParamCollection.instance.GetData(
			itemSingle.idBody, 
			WeaponData.ActionType.ACT1);
		
		switch(m_weaponDetail.currentParts)
		{
		case WeaponData.ActionType.ACT2:
			weaponParam = WeaponParamCollection.instance.GetData(
			itemSingle.idPartsB, 
			WeaponData.ActionType.ACT2);
			break;
			
		case WeaponData.ActionType.ACT3:
			weaponParam = WeaponParamCollection.instance.GetData(
			itemSingle.idPartsC, 
			WeaponData.ActionType.ACT3);
			break;
		}
		
		DebugUtil.LogIxravio("isBleed = " + weaponParam.isBleed);
		if (weaponParam.isBleed)
		{
			category = ShopReinforceParam.IE_CATEGORY.BRD;
		}
		
		string message = TextResourceManager.instance.GetString(TextResourceManager.TextGroup.MENU, 51);
		float successRate = ShopUpgradeParamButton.GetUpgraceSuccessRate(weaponParam, m_selectUpgradeButton.type, itemSingle);
		System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex("<Value>");
		// Every "<Value>" in text 51 is replaced with the success rate's default ToString text.
		message = regex.Replace(message, successRate.ToString());
		
		// Holds the cost in IE for the chosen parameter; MagazineCount and DistanceRate are priced
		// without a category.
		int haveIE = 0;
		switch(m_selectUpgradeParamType)
		{
		case ShopUpgradeParamButton.Type.ReloadTime:	haveIE = ShopReinforceParam.GetReloadIE(itemSingle, m_weaponDetail.currentParts, category); break;
		case ShopUpgradeParamButton.Type.Responce:		haveIE = ShopReinforceParam.GetResponseIE(itemSingle, m_weaponDetail.currentParts, category); break;
		case ShopUpgradeParamButton.Type.AttackPower:	haveIE = ShopReinforceParam.GetAttackPowerIE(itemSingle, m_weaponDetail.currentParts, category); break;
		case ShopUpgradeParamButton.Type.CriticalRate:	haveIE = ShopReinforceParam.GetCriticalRateIE(itemSingle, m_weaponDetail.currentParts, category); break;
		case ShopUpgradeParamButton.Type.CriticalPower:	haveIE = ShopReinforceParam.GetCriticalDamageRateIE(itemSingle, m_weaponDetail.currentParts, category); break;
		case ShopUpgradeParamButton.Type.LifeMaxDamage:	haveIE = ShopReinforceParam.GetLifeMaxDamageIE(itemSingle, m_weaponDetail.currentParts, category); break;
		case ShopUpgradeParamButton.Type.MagazineCount:	haveIE = ShopReinforceParam.GetMagazineCountIE(itemSingle, m_weaponDetail.currentParts); break;
		case ShopUpgradeParamButton.Type.DistanceRate:	haveIE = ShopReinforceParam.GetDistanceRateIE(itemSingle, m_weaponDetail.currentParts); break;
		// AttackArea falls through to default, so its cost stays 0 and the balance check below
		// never blocks it.
		case ShopUpgradeParamButton.Type.AttackArea:
			//ここだけ不明のため0固定で
		default:
			DebugUtil.LogWarning("未知の強化のため、消費IEチェックができません");
			break;
		}
		
		DebugUtil.LogIxravio("必要IE = " + haveIE);
		// Example: a balance of 100 against a cost of 150 swaps in text 56 and leads to the
		// not-enough state instead of the upgrade.
		if(PlayerData.instance.ActiveCharacterData.itemElement < haveIE)
		{
			message = TextResourceManager.instance.GetString(TextResourceManager.TextGroup.MENU, 56);
			m_state = State.UpgradeNotEnoughIE;
		}
		
		// Both outcomes use an OkCancel window; only the following state decides what the answer
		// does.
		m_MessageWindowNGUI = Instantiate(m_MessageWindowNGUIPrefab) as MessageWindowNGUI;
		m_MessageWindowNGUI.StartWindow(message, MessageWindowNGUI.MessageLevel.Normal, MessageWindowNGUI.MessageType.OkCancel);
		
		return update;
	}
	
	/// <summary>
	/// Whatever the answer, once the window closes the flow goes back to parameter selection.
	/// </summary>
	bool UpdateUpgradeNotEnoughIE()
	{
		bool update = true;
		
		if(!m_MessageWindowNGUI.isEnd)
		{
			return update;
		}
		
		m_state = State.UpParamSelectStart;
		Destroy(m_MessageWindowNGUI.gameObject);
		
		return update;
	}
	
	bool UpdateUpgradeConfirm()
	{
		bool update = true;
	
		if(!m_MessageWindowNGUI.isEnd)
		{
			return update;
		}
		
		// Ok sends the request; Cancel returns to parameter selection, where the button choice is
		// cleared.
		switch(m_MessageWindowNGUI.result)
		{
		//次のステップへ
		case MessageWindowNGUI.Result.Ok:
			m_state = State.ParamUpStart;
			break;
			
		//元のステップへ
		case MessageWindowNGUI.Result.Cancel:
			m_state = State.UpParamSelectStart;
			break;
		}
		
		Destroy(m_MessageWindowNGUI.gameObject); 
		
		return update;
	}
	
	bool UpdateParamUpStart()
	{
		// The connect prefab must carry a ShopWeaponReinforceConnect component, which is read from
		// it below.
		GameObject connectObject = Instantiate(m_reinforceConnectPrefab) as GameObject;
	
		ItemBoxWeaponSingle itemSingle = m_selectReinforceWeapon;

		//画面を暗くする
		string text = TextResourceManager.instance.GetString(TextResourceManager.TextGroup.MENU, 68);
		
		// An OutControl window stays up for the whole request and is destroyed in UpdateParamUp.
		m_MessageWindowNGUI = Instantiate(m_MessageWindowNGUIPrefab) as MessageWindowNGUI;
		m_MessageWindowNGUI.StartWindow(text, MessageWindowNGUI.MessageLevel.Normal, MessageWindowNGUI.MessageType.OutControl);
		
		// The button index from Start (0, 1 or 2) becomes the request's parameter slot; one that
		// maps to Invalid is sent as First.
		ShopWeaponReinforceConnect.ParamUpStatus upStatus = (ShopWeaponReinforceConnect.ParamUpStatus)m_selectUpgradeButton.index;
		if(upStatus == ShopWeaponReinforceConnect.ParamUpStatus.Invalid)
		{
			DebugUtil.LogWarning("異常な値を強化しようとしていので1番目のパラメータ扱いとして強化します");
			upStatus = ShopWeaponReinforceConnect.ParamUpStatus.First;
		}
		
		m_reinforceConnect = connectObject.GetComponent<ShopWeaponReinforceConnect>();
		m_reinforceConnect.InitNormal(itemSingle, upStatus, m_weaponDetail.currentParts);
		
		// Returns false so UpdateParamUp checks the request in the same frame.
		m_state = State.ParamUp;
		return false;
	}
	
	/// <summary>
	/// Waits for the request to end, then starts the success or failure effect and sound and
	/// refreshes the detail view with the new values. The message window and the connect object are
	/// destroyed here.
	/// </summary>
	bool UpdateParamUp()
	{
		if(!m_reinforceConnect.isEnd)
		{
			return true;
		}
		
		DebugUtil.LogIxravio("武器強化通信終了");
		m_timer = 0.0f;
		
		// Reset before the switch so only a Success result can trigger the arrow later.
		m_lastUpgradeSuccess = false;
		
		switch(m_reinforceConnect.result)
		{
		case ShopWeaponReinforceConnect.Result.Success:
			m_effect = Instantiate(m_effectSuccessPrefab) as GameObject;
			SoundManager.instance.Play(SoundID.SE_SYSTEM_REINFORCE_SUCCESS); 
			m_lastUpgradeSuccess = true;
			break;
			
		case ShopWeaponReinforceConnect.Result.Failed:
			m_effect = Instantiate(m_effectFailedPrefab) as GameObject;
			SoundManager.instance.Play(SoundID.SE_SYSTEM_REINFORCE_MISS); 
			break;
		}
		
		//値を上書き
		m_weaponDetail.Init(m_selectReinforceWeapon, m_weaponDetail.currentParts);
		
		// The detail view is refreshed for the same part, so currentParts stays the same for the
		// next round.
		m_state = State.ParamUpEffect;
		Destroy(m_MessageWindowNGUI.gameObject);
		Destroy(m_reinforceConnect.gameObject);
		return true;
	}
	
	bool UpdateParamUpEffect()
	{
		bool update = true;
		
		//エフェクトが終わるまで消さない
		m_timer += Time.deltaTime;
		// Example: with the default 3.0 seconds, the effect stays until m_timer, counted from the
		// end of the request, reaches 3.
		if(m_timer < m_effectWaitTime)
		{
			return update;
		}
		
		// The arrow for the upgraded parameter is shown only after a success and only when its
		// type has an assigned slot in m_arrowEffect.
		if(m_lastUpgradeSuccess
			&& (int)m_selectUpgradeParamType < m_arrowEffect.Length
			&& m_arrowEffect[(int)m_selectUpgradeParamType] != null)
		{
			m_arrowEffect[(int)m_selectUpgradeParamType].StartDisp();
		}
	
		// Going back to UpdateUpParamSelectStart runs the limit check again, so the upgrade that
		// reaches the limit sends the player to the error and then to weapon selection.
		m_state = State.UpParamSelectStart;
		Destroy(m_effect);
		return update;
	}
	
	void OnPushWeaponIcon(MenuDragButton _button)
	{
		// Picks a weapon from the player's item box by the button's itemNo; an empty entry is
		// stored as null.
		m_selectReinforceWeapon = PlayerData.instance.itemBoxWeapon.Get(_button.itemNo);
		if (m_selectReinforceWeapon.isEmpty)
		{
			m_selectReinforceWeapon = null;
		}
	}
	
	void OnPushWeaponSlotIcon(MenuDragButton _button)
	{
		// Same as OnPushWeaponIcon, but reads the active character's equipped slot.
		CharacterData characterData = PlayerData.instance.ActiveCharacterData;
		m_selectReinforceWeapon = characterData.GetWeaponSlot(_button.itemNo);
		if (m_selectReinforceWeapon.isEmpty)
		{
			m_selectReinforceWeapon = null;
		}
	}
	
	void OnPushButtonBack(GameObject _sender)
	{
		// Read by whichever state handler runs next, then cleared by Update.
		m_pushBackButton = true;
	}
	
	void OnPushItemBoxWeapon(ItemBoxWeaponSingle _weaponSingle)
	{
		DebugUtil.LogMenu("武器選択 baseID = " + _weaponSingle.idBody);
		
		//選択をやめさせない！
		if(m_selectReinforceWeapon == null)
		{
			// The first click wins; later clicks are ignored until the selection is cleared again.
			m_selectReinforceWeapon = _weaponSingle;
		}
	}
	
	void OnPushDetailUpgradeButton(GameObject _sender)
	{
		m_pushUpgradeButton = true;
	}
	
	void OnPushButtonUpgrade(ShopUpgradeParamButton _button)
	{
		// Only the first press is kept until UpdateUpParamSelectStart clears
		// m_selectUpgradeButton.
		if(m_selectUpgradeButton == null)
		{
			m_selectUpgradeButton = _button;
		}
	}
}
