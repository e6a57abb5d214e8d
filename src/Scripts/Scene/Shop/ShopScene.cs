/*
 * A frame-driven state machine for the shop scene. Update dispatches on m_state. Each "Start"
 * state does one frame of setup and then switches to its paired state. The paired state waits on a
 * selection field or on a sub-menu's end flag. Button callbacks only write m_category, m_action,
 * m_customSelect or m_pushBackButton, and the update methods act on those values. Buy and sell
 * return to buy/sell selection. Upgrade, create and custom return to the customize menu, and the
 * recipe shop returns to category selection. Back from category selection fades for 0.5 seconds,
 * pops the scene and parks the machine in End.
 */
using UnityEngine;
using System;

public sealed class ShopScene : MonoBehaviour
{
	/// <summary>
	/// Each XStart state runs once to set up and then moves to X, which waits for its result.
	/// </summary>
	public enum State
	{
		// カテゴリー選択開始
		CategorySelectStart,
		// カテゴリー選択
		CategorySelect,

		// 売買選択開始
		BuySellSelectStart,
		
		// 売買選択
		BuySellSelect,

		// 強化開始
		ReinforceStart,

		// 強化
		Reinforce,

		// 武器を買う開始
		BuyWeaponStart,
		// 武器を買う
		BuyWeapon,


		// 売る開始
		SellStart,
		// 売る
		Sell,


		// 加工メニュー選択開始
		CustomizeSelectStart,

		// 加工メニュー選択
		CustomizeSelect,

		// 強化開始
		UpgradeStart,
		// 強化
		Upgrade,

		// 作成開始
		CreateStart,
		// 作成
		Create,

		// カスタマイズ開始
		CustomStart,
		// カスタマイズ
		Custom,

		// レシピ開始
		RecipeShopStart,
		// レシピ
		RecipeShop,


		// フェード
		Fade,

		// 終了
		End,
	}

	// アクション選択
	enum ActionSelect
	{
		Invalid,	// 未選択
		Buy,		// 購入
		Sell,		// 売却
	}

	// カテゴリ選択
	public enum CategorySelect
	{
		/// <summary>
		/// The chosen category is kept after selection and passed on to the buy and sell menus.
		/// </summary>
		Invalid	= 0,	// 未選択
		Item,			// アイテム
		Weapon,			// 武器
		Custom,			// カスタムメニューへ
		Recipe,			// レシピを開く
	}

	// カスタマイズ選択
	enum CustomSelect
	{
		Invalid,	// 未選択
		Upgrade,	// アップグレード
		Create,		// 作成
		Custom,		// カスタマイズ
	}

	/// <summary>
	/// This reads the instance registered in Awake, so a ShopScene must have awoken first.
	/// </summary>
	public static bool debugReinforce
	{
		get { return s_instance.m_reinforceDebug; }
	}

	private static ShopScene s_instance = null;

	const string DEBUG_MENU_NAME = "WeaponUpGrade 100%";

	public GameObject m_rootObject;

	public UITweener m_playerStatusTween;
	public UITweener m_backButtonTween;
	public ShopBuyWeaponMenu m_buyWeaponMenu;
	public ShopSellScene m_sellMenu;

	public UITweener m_categorySelectTween;
	public GameObject m_categorySelectRoot;

	public UITweener m_buySellSelectTween;
	public GameObject m_buySellSelectRoot;

	public UITweener m_customizeSelectTween;
	public GameObject m_customizeSelectRoot;

	public ShopReinforce m_upgradeMenu;
	public ShopCreate m_createMenu;
	public ShopWeaponCustom m_customMenu;

	public ShopRecipeScene m_recipeShop;

	/// <summary>
	/// Public and serialized. Its zero value, CategorySelectStart, opens the category menu.
	/// </summary>
	public State m_state;
	private bool m_reinforceDebug;

	bool m_pushBackButton;
	float m_timer;

	CategorySelect m_category;
	CustomSelect	m_customSelect;
	ActionSelect m_action;

	public void SetCregitGrowthVisible( bool _visible )
	{
	}

	private bool DebugFunctionReinforce( int _param, UnityEngine.Object _paramObject )
	{
		// Flips the flag read through debugReinforce and always returns true.
		m_reinforceDebug = !m_reinforceDebug;

		return true;
	}

	void Awake()
	{
		s_instance = this;

		// All text groups the shop menus use are loaded before any menu is shown.
		TextResourceManager.instance.Load( TextResourceManager.TextGroup.MENU );
		TextResourceManager.instance.Load( TextResourceManager.TextGroup.ITEM_NAME );
		TextResourceManager.instance.Load( TextResourceManager.TextGroup.ITEM_SHOP_DETAIL );
		TextResourceManager.instance.Load( TextResourceManager.TextGroup.WEAPON_NAME );
		TextResourceManager.instance.Load( TextResourceManager.TextGroup.WEAPON_DETAIL );

		TextResourceManager.instance.Load( TextResourceManager.TextGroup.RECIPE_NAME );

		SoundManager.instance.PlayBGM( SoundID.BGM_SHOP );
	}

	void Start()
	{
		// Turns off the loading display left on from entering the scene, if one exists.
		if( LoadingDisp.instance != null ){
			LoadingDisp.instance.needDisp = false;
		}

		if( m_rootObject != null ){
			m_rootObject.SetActiveRecursively( true );
		}
	}

	void OnDestroy()
	{
		if( DebugMenu.exist ){
		}
	}

	void Update()
	{
		switch( m_state ){
		case State.CategorySelectStart:
			this.UpdateCategorySelectStart();
			break;
		case State.CategorySelect:
			this.UpdateCategorySelect();
			break;
		case State.BuySellSelectStart:
			this.UpdateBuySellSelectStart();
			break;
		case State.BuySellSelect:
			this.UpdateBuySellSelect();
			break;
		case State.ReinforceStart:
			this.UpdateReinforceStart();
			break;
		case State.Reinforce:
			this.UpdateReinforce();
			break;
		case State.BuyWeaponStart:
			this.UpdateBuyWeaponStart();
			break;
		case State.BuyWeapon:
			this.UpdateBuyWeapon();
			break;
		case State.SellStart:
			this.UpdateSellStart();
			break;
		case State.Sell:
			this.UpdateSell();
			break;
		case State.CustomizeSelectStart:
			this.UpdateCustomizeSelectStart();
			break;
		case State.CustomizeSelect:
			this.UpdateCustomizeSelect();
			break;
		case State.UpgradeStart:
			this.UpdateUpgradeStart();
			break;
		case State.Upgrade:
			this.UpdateUpgrade();
			break;
		case State.CreateStart:
			this.UpdateCreateStart();
			break;
		case State.Create:
			this.UpdateCreate();
			break;
		case State.CustomStart:
			this.UpdateCustomStart();
			break;
		case State.Custom:
			this.UpdateCustom();
			break;
		case State.RecipeShopStart:
			this.UpdateRecipeShopStart();
			break;
		case State.RecipeShop:
			this.UpdateRecipeShop();
			break;
		case State.Fade:
			this.UpdateFade();
			break;
		case State.End:
			this.UpdateEnd();
			break;
		}

		// Cleared after dispatch, so a back push is acted on by only one state's update.
		m_pushBackButton = false;
	}

	void UpdateCategorySelectStart()
	{
		m_state = State.CategorySelect;
		// Reset to Invalid. The category callbacks only write while the value is Invalid, so the
		// first push wins until the next CategorySelectStart.
		m_category = CategorySelect.Invalid;
		m_categorySelectTween.Play( true );

		HelpSystem.type	= HelpSystem.HelpType.SHOP;
	}

	void UpdateCategorySelect()
	{
		if( m_pushBackButton ){
			// Back from the top menu requests the loading display and starts a 0.5-second fade
			// before leaving the scene.
			LoadingDisp.needDispRequest = true;
			m_timer = 0.5f;
			this.m_state = State.Fade;

			return;
		}

		if( m_category == CategorySelect.Invalid ){
			return;
		}

		m_categorySelectTween.Play( false );

		// Custom and Recipe get their own menus. Item and Weapon go to buy/sell selection, with
		// m_category kept for the next steps.
		if( m_category == CategorySelect.Custom ){
			m_state = State.CustomizeSelectStart;
		} else if( m_category == CategorySelect.Recipe ){
			m_state = State.RecipeShopStart;
		} else {
			m_state = State.BuySellSelectStart;
		}
	}

	void UpdateBuySellSelectStart()
	{
		m_state = State.BuySellSelect;
		m_buySellSelectTween.Play( true );

		// Reset so that the first buy or sell push wins.
		m_action = ActionSelect.Invalid;

		UnityUtil.SetActiveRelativeGameObject( m_buySellSelectRoot, true );

		switch( m_category ){
		case CategorySelect.Item:
			HelpSystem.type	= HelpSystem.HelpType.NONE;
			break;
		case CategorySelect.Weapon:
			HelpSystem.type	= HelpSystem.HelpType.WEAPON_GUIDE;
			break;
		}
	}

	void UpdateBuySellSelect()
	{
		// Runs every frame. The status and buy/sell panels tween out while help is showing and
		// back in when it closes.
		if( HelpSystem.isActive ){
			m_playerStatusTween.Play( false );
			m_buySellSelectTween.Play( false );
		} else {
			m_playerStatusTween.Play( true );
			m_buySellSelectTween.Play( true );
		}

		if( m_pushBackButton ){
			m_state = State.CategorySelectStart;
			m_buySellSelectTween.Play( false );
			return;
		}

		if( m_action == ActionSelect.Invalid ){
			return;
		}

		m_buySellSelectTween.Play( false );
		switch( m_action ){
		case ActionSelect.Buy:
			m_state = State.BuyWeaponStart;
			break;
		case ActionSelect.Sell:
			m_state = State.SellStart;
			break;
		}
	}

	void UpdateReinforceStart()
	{
		this.SetCregitGrowthVisible( false );
		m_state = State.Reinforce;
	}

	void UpdateReinforce()
	{
	}

	void UpdateBuyWeaponStart()
	{
		// The buy menu is told which category was chosen.
		m_buyWeaponMenu.StartSelect( m_category );
		m_state = State.BuyWeapon;
	}

	void UpdateBuyWeapon()
	{
		// Going through BuySellSelectStart re-shows the panel and clears m_action.
		if( m_buyWeaponMenu.isEnd ){
			m_state = State.BuySellSelectStart;
			return;
		}
	}

	void UpdateSellStart()
	{
		// Only Item and Weapon reach this state, through buy/sell selection.
		switch( m_category ){
		case CategorySelect.Item:
			m_sellMenu.StartItem();
			break;
		case CategorySelect.Weapon:
			m_sellMenu.StartWeapon();
			break;
		}
		m_state = State.Sell;
	}

	void UpdateSell()
	{
		if( !m_sellMenu.isEnd ){
			return;
		}

		m_state = State.BuySellSelectStart;
	}

	void UpdateCustomizeSelectStart()
	{
		m_state = State.CustomizeSelect;
		// The customize callbacks overwrite this without a guard, so the last push before the next
		// Update wins.
		m_customSelect = CustomSelect.Invalid;
		m_customizeSelectTween.Play( true );
		// The back button and status panel come back in here because the create and custom states
		// tween them out.
		m_customizeSelectRoot.SetActiveRecursively( true );
		m_backButtonTween.Play( true );
		m_playerStatusTween.Play( true );

		HelpSystem.type	= HelpSystem.HelpType.NONE;
	}

	void UpdateCustomizeSelect()
	{
		if( m_pushBackButton ){
			m_customizeSelectTween.Play( false );
			m_state = State.CategorySelectStart;
			return;
		}

		if( m_customSelect == CustomSelect.Invalid ){
			return;
		}

		m_customizeSelectTween.Play( false );

		switch( m_customSelect ){
		case CustomSelect.Upgrade:
			m_state = State.UpgradeStart;
			break;
		case CustomSelect.Create:
			m_state = State.CreateStart;
			break;
		case CustomSelect.Custom:
			m_state = State.CustomStart;
			break;
		}
	}

	void UpdateUpgradeStart()
	{
		m_state = State.Upgrade;
		m_upgradeMenu.StartSelect();
	}

	void UpdateUpgrade()
	{
		if( m_upgradeMenu.isEnd ){
			m_state = State.CustomizeSelectStart;
			HelpSystem.type	= HelpSystem.HelpType.NONE;
		}
	}

	void UpdateCreateStart()
	{
		// The status panel stays hidden while creating and returns at CustomizeSelectStart.
		m_playerStatusTween.Play( false );

		m_createMenu.StartSelect();
		m_state = State.Create;
	}

	void UpdateCreate()
	{
		if( !m_createMenu.isEnd ){
			return;
		}

		m_state = State.CustomizeSelectStart;
		HelpSystem.type	= HelpSystem.HelpType.NONE;
	}

	void UpdateCustomStart()
	{
		m_playerStatusTween.Play( false );
		// Custom hides the back button as well, and it waits on IsEnd rather than isEnd.
		m_backButtonTween.Play( false );
		m_customMenu.StartSelect();
		m_state = State.Custom;
	}

	void UpdateCustom()
	{
		if( !m_customMenu.IsEnd ){
			return;
		}

		m_state = State.CustomizeSelectStart;
		HelpSystem.type	= HelpSystem.HelpType.NONE;
	}

	void UpdateRecipeShopStart()
	{
		//レシピシーン初期化
		m_recipeShop.Init();
		m_state = State.RecipeShop;
	}

	void UpdateRecipeShop()
	{
		// The recipe shop returns straight to category selection.
		if( m_recipeShop.isEnd ){
			m_state = State.CategorySelectStart;
		}
	}

	void UpdateFade()
	{
		// Counts down in seconds. At 60 frames per second each step removes about 0.0167, so 0.5
		// lasts about 30 frames.
		m_timer -= Time.deltaTime;
		if( m_timer > 0f ){
			return;
		}

		// Switching to End right after popping means PopScene is called only once.
		SceneManager.instance.PopScene();
		m_state = State.End;
	}

	void UpdateEnd()
	{
	}

	/// <summary>
	/// The push callbacks take the sender object and only record the push for Update to act on.
	/// </summary>
	void OnPushButtonBack( GameObject _sender )
	{
		m_pushBackButton = true;
	}

	void OnPushButtonBuy( GameObject _sender )
	{
		if( m_action == ActionSelect.Invalid ){
			m_action = ActionSelect.Buy;
		}
	}

	void OnPushButtonSell( GameObject _sender )
	{
		if( m_action == ActionSelect.Invalid ){
			m_action = ActionSelect.Sell;
		}
	}

	void OnPushButtonItem( GameObject _sender )
	{
		// This guard, like the ones in the other category callbacks, keeps the first category
		// pushed.
		if( m_category == CategorySelect.Invalid ){
			m_category = CategorySelect.Item;
		}
	}

	void OnPushButtonWeapon( GameObject _sender )
	{
		if( m_category == CategorySelect.Invalid ){
			m_category = CategorySelect.Weapon;
		}
	}

	void OnPushButtonCustom( GameObject _sender )
	{
		if( m_category == CategorySelect.Invalid ){
			m_category = CategorySelect.Custom;
		}
	}

	void OnPushButtonRecipeShop( GameObject _sender )
	{
		if( m_category == CategorySelect.Invalid ){
			m_category = CategorySelect.Recipe;
		}
	}

	void OnPushCustomUpgrade( GameObject _sender )
	{
		// No guard here, so a later push replaces an earlier one.
		m_customSelect = CustomSelect.Upgrade;
	}

	void OnPushCustomCreate( GameObject _sender )
	{
		m_customSelect = CustomSelect.Create;
	}

	void OnPushCustomCustom( GameObject _sender )
	{
		m_customSelect = CustomSelect.Custom;
	}
}
