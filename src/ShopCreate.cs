/*
 * Drives a Unity weapon-creation shop screen as a state machine that advances once per frame.
 * Update dispatches on m_state. Each handler either sets up UI and moves on, or waits on a message
 * window, a timer, the help system, a sub-screen or a communication object. The normal path runs
 * from StartSelect through help, the recipe list and recipe detail, then optional material
 * screens, a confirm dialog and the create communication, and ends back at Init. Button callbacks
 * and the recipe-list event only set flags or fields that Update reads. m_messageWindow is shared,
 * so each waiting state reads the window that the state before it created.
 */
#define DEBUG_ENABLE

using UnityEngine;
using System;
using System.Text.RegularExpressions;

public sealed class ShopCreate : MonoBehaviour
{
	/// <summary>
	/// Names ending in Start mark setup steps that mostly run for one frame and hand off to a
	/// polling state. Within this class the values are only compared or switched on, never ordered
	/// numerically.
	/// </summary>
	public enum State
	{
		Init,
		StartSelect,
		RecipeNotFoundError,
		RecipeListHelpStart,
		RecipeListHelp,
		RecipeListStart,
		RecipeListTipsStart,
		RecipeListTips,
		RecipeList,
		RecipeDetailStart,
		RecipeDetailTipsStart,
		RecipeDetailTips,
		RecipeDetail,
		MaterialListStart,
		MaterialList,
		MaterialWeaponChoiceStart,
		MaterialWeaponChoice,
		MaterialWeaponDetailStart,
		MaterialWeaponDetail,
		CreateConfirmStart,
		CreateConfirm,
		CreateCommStart,
		CreateComm,
		CreateError,
		CreateStatusCheckStart,
		CreateStatusCheck
	}

	/// <summary>
	/// Assigned to the tips window's tipStep: 1 for the recipe-list tip, 2 for the recipe-detail
	/// tip.
	/// </summary>
	const int		TIPS_STEP_RECIPE_LIST = 1;
	const int		TIPS_STEP_RECIPE_SELECT = 2;

	/// <summary>
	/// Used only when a creation is already in progress: it is initialised once, then polled until
	/// isEnd, after which the flow returns to Init.
	/// </summary>
	public ShopCreateCheck			m_createCheck;

    public MessageWindowNGUI					m_messageWindowPrefab;
    public MessageWindowNGUI                    m_tipsPrefab = null;
	public UITweener            m_backButtonTween = null;

    public UITweener							m_recipeListTween;
	public UITweener 				m_recipeListPhaseSelectTween;
	public ShopRecipeList						m_recipeList;
	public GameObject							m_recipeListRoot;

    public ShopRecipeWeaponDetail				m_recipeDetail;
	public GameObject							m_recipeDetailRoot;
    public UITweener                            m_recipeDetailTween;

    public ShopRecipeWeaponDetail                                   m_weaponDetailMaterialWeapon = null;
    public UITweener                                                m_weaponDetailTween = null;

    public ShopRecipeMaterialList				m_materialList;
	public GameObject							m_materialListRoot;
	public UITweener							m_materialListTween;

    public UITweener                            m_rootParamTween = null;

	public UILabel								m_labelMaterialWeaponSelectWarning;
    public UILabel                              m_labelCreatePrice = null;

    public GameObject							m_materialWeapon1SelectButton;

    public GameObject                           m_weaponChoiceTemplate = null;
	public GameObject							m_weaponChoiceRoot = null;

    /// <summary>
    /// The owned weapon instance chosen as the base material, or null when none is chosen.
    /// Selecting a recipe clears it, RecipeDetailStart fills it automatically, and the choice
    /// window can replace it. It is checked against the recipe's baseWeaponID before use because it
    /// can be left over from another recipe.
    /// </summary>
    ItemBoxWeaponSingle 						m_materialWeapon1 = null;

	/// 通信用
	private ShopCommCreate 						m_shopCommCreate;

	/// <summary>
	/// Init is both the idle state and the finished state; isEnd and StartSelect depend on that.
	/// </summary>
	public State m_state = State.Init;

	private MessageWindowNGUI					m_messageWindow;

	/// <summary>
	/// Latch set by OnSelectRecipe. While it is true, further selection events are ignored.
	/// StartSelect and RecipeListStart reset it, and Update does not.
	/// </summary>
	private bool								m_selectRecipe = false;
	private WeaponRecipe						m_recipe;

	private ShopMaterialWeaponSelectWindow		m_materialWeaponSelectWindow;

	/// <summary>
	/// Set by the button callbacks and cleared at the end of every Update, so a press counts only
	/// if the state running that frame checks for it.
	/// </summary>
	private bool								m_pushBack;
	private bool								m_pushMaterialList;
	private bool								m_pushDetailOk;
	private bool								m_pushMaterialWeaponChoice;
	private bool								m_pushMaterialWeaponSpec;
	private bool								m_pushMaterialWeaponSpecBack;

	/// <summary>
	/// Reset to 0 by RecipeListStart and RecipeDetailStart, then accumulated with Time.deltaTime to
	/// delay the tips.
	/// </summary>
	private float								m_timer;

	// レシピ一覧ヘルプ用
	private bool								m_needTipsRecipeList;
	// レシピ詳細ヘルプ用
	private bool								m_needTipsRecipeDetail;
	/// <summary>
	/// Seconds to wait before the tip check runs. At 60 fps, 0.5 s keeps RecipeListTipsStart
	/// waiting about 30 frames.
	/// </summary>
	public float m_recipeListTipsWait = 0.5f;
	public float m_recipeDetailTipsWait = 0.5f;

	/// <summary>
	/// Outcome of CheckMaterial, which tests in this order: IE shortfall, missing base weapon, then
	/// missing items.
	/// </summary>
	enum MaterialCheck
	{
		Success,
		
		MaterialItemError,
		MaterialWeaponError,
		IEError
	}

	/// <summary>
	/// Starts the flow only from Init, so a call while a flow is running is ignored.
	/// </summary>
	public void StartSelect()
	{
		if (m_state == State.Init) {
			m_state = State.StartSelect;
		}
	}
	
	/// <summary>
	/// Also true before StartSelect has ever been called, since the initial state is Init.
	/// </summary>
	public bool isEnd{
		get{
			return m_state == State.Init;
		}
	}

	void Awake()
	{

	}

	/// <summary>
	/// Hides the recipe list, subscribes to recipe selection, and puts the phase-select tween into
	/// its reversed, reset pose before any flow starts.
	/// </summary>
	void Start()
	{
		m_recipeList.HideList();
		m_recipeList.recipeEvent += OnSelectRecipe;

		//新規レシピ・通常レシピ切り替え
		m_recipeListPhaseSelectTween.Play(false);
		m_recipeListPhaseSelectTween.Reset();
	}

	void Update()
	{
		// Init has no case, so the component does nothing until StartSelect.
		switch (m_state) {
		case State.StartSelect:
			UpdateStartSelect();
			break;
		case State.RecipeNotFoundError:
			UpdateRecipeNotFoundError();
			break;

		case State.RecipeListHelpStart:
			UpdateRecipeListHelpStart();
			break;
		case State.RecipeListHelp:
			UpdateRecipeListHelp();
			break;
		case State.RecipeListStart:
			UpdateRecipeListStart();
			break;
		case State.RecipeListTipsStart:
			UpdateRecipeListTipsStart();
			break;
		case State.RecipeListTips:
			UpdateRecipeListTips();
			break;
		case State.RecipeList:
			UpdateRecipeList();
			break;

		case State.RecipeDetailTipsStart:
			UpdateRecipeDetailTipsStart();
			break;
		case State.RecipeDetailTips:
			UpdateRecipeDetailTips();
			break;
		case State.RecipeDetailStart:
			UpdateRecipeDetailStart();
			break;
		case State.RecipeDetail:
			UpdateRecipeDetail();
			break;


		case State.MaterialListStart:
			UpdateMaterialListStart();
			break;
		case State.MaterialList:
			UpdateMaterialList();
			break;

		case State.MaterialWeaponChoiceStart:
			UpdateMaterialWeaponChoiceStart();
			break;
		case State.MaterialWeaponChoice:
			UpdateMaterialWeaponChoice();
			break;

		case State.MaterialWeaponDetailStart:
			UpdateMaterialWeaponDetailStart();
			break;
		case State.MaterialWeaponDetail:
			UpdateMaterialWeaponDetail();
			break;

		case State.CreateConfirmStart:
			UpdateCreateConfirmStart();
			break;
		case State.CreateConfirm:
			UpdateCreateConfirm();
			break;
		case State.CreateCommStart:
			UpdateCreateCommStart();
			break;
		case State.CreateComm:
			UpdateCreateComm();
			break;
		case State.CreateError:
			UpdateCreateError();
			break;

		case State.CreateStatusCheckStart:
			UpdateCreateStatusCheckStart();
			break;
		case State.CreateStatusCheck:
			UpdateCreateStatusCheck();
			break;
		}

		// Clearing after dispatch means a press reaching a state that does not test it is dropped.
		// A state change made this frame does not see the press either.
		m_pushBack = false;
		m_pushMaterialList = false;
		m_pushDetailOk = false;
		m_pushMaterialWeaponChoice = false;
		m_pushMaterialWeaponSpec = false;
		m_pushMaterialWeaponSpecBack = false;
	}

	void UpdateStartSelect()
	{
		// 合成進行中検査
		if (PlayerData.instance.ActiveCharacterData.weaponCreateStatus != 0) {
			m_state = State.CreateStatusCheckStart;
			return;
		}

		// Default next state; the no-recipe branch below overrides it.
		m_state = State.RecipeListHelpStart;

		m_selectRecipe = false;

		// レシピ一覧ヘルプ専用メッセージ出力フラグ
		m_needTipsRecipeList = true;
		// レシピ詳細ヘルプ専用メッセージ出力フラグ
		m_needTipsRecipeDetail = true;


		// 合成開始
		if (PlayerData.instance.ActiveCharacterData.GetDevelopRecipeCount() <= 0) {
			m_state = State.RecipeNotFoundError;
			
			// 開発可能レシピないエラー出す
			string str = TextResourceManager.instance.GetString(TextResourceManager.TextGroup.MENU, 71);
			m_messageWindow = Instantiate(m_messageWindowPrefab) as MessageWindowNGUI;
			m_messageWindow.StartWindow(str, 
			                            MessageWindowNGUI.MessageLevel.Normal,
			                            MessageWindowNGUI.MessageType.Ok);
			
			return;
		}
	}

	void UpdateRecipeNotFoundError()
	{
		if (!m_messageWindow.isEnd) {
			return;
		}

		m_state = State.Init;
	}

	void UpdateRecipeListHelpStart()
	{
		// Selects the CREATE help; the next state waits while HelpSystem.isActive.
		HelpSystem.type = HelpSystem.HelpType.CREATE;
		
		m_state = State.RecipeListHelp;
	}
	
	void UpdateRecipeListHelp()
	{
		if (HelpSystem.isActive) {
			return;
		}
		
		m_state = State.RecipeListStart;
	}

	void UpdateRecipeListStart()
	{
		// Re-entered from detail back as well as from help, so the list is rebuilt with InitList
		// on every entry.
		m_recipeListRoot.SetActiveRecursively(true);
		m_recipeList.InitList();
		m_recipeListPhaseSelectTween.Play(true);

		m_selectRecipe = false;
		m_backButtonTween.Play(true);
		
		// The root parameter panel is tweened out while the list is shown and tweened back in when
		// the list is left with back.
		m_rootParamTween.Play(false);

		m_state = State.RecipeListTipsStart;
		m_timer = 0;

		// Re-arming here makes the detail tip appear on every list-to-detail entry, but not when
		// detail is re-entered from the material list or an error.
		m_needTipsRecipeDetail = true;
	}

	void UpdateRecipeListTipsStart()
	{
		m_timer += Time.deltaTime;
		if (m_timer < m_recipeListTipsWait) {
			return;
		}
		// When no tip is created, m_messageWindow still holds the last window. One already
		// destroyed compares equal to null under Unity's operator, so RecipeListTips passes
		// straight on.
		if (m_needTipsRecipeList) {
			string str = TextResourceManager.instance.GetString(TextResourceManager.TextGroup.MENU, 83);
			m_messageWindow = Instantiate(m_tipsPrefab) as MessageWindowNGUI;
	        m_messageWindow.StartWindow(str, 
	                                    MessageWindowNGUI.MessageLevel.Silent, 
	                                    MessageWindowNGUI.MessageType.Ok);
			m_messageWindow.tipStep = TIPS_STEP_RECIPE_LIST;
			
			m_needTipsRecipeList = false;
		}
		
		HelpSystem.type = HelpSystem.HelpType.CREATE;
		
		m_state = State.RecipeListTips;

	}

	void UpdateRecipeListTips()
	{
		// Waits for the tip to close, then destroys it before the list becomes interactive.
		if (m_messageWindow != null) {
			if (!m_messageWindow.isEnd) {
				return;
			}
			DestroyObject(m_messageWindow.gameObject);
		}

		m_state = State.RecipeList;
	}

	void UpdateRecipeList()
	{
		// Checked before back, so a selection and a back press in the same frame resolve to the
		// selection.
		if (m_selectRecipe) {
			DebugUtil.LogIxravio("開発可能なレシピリストから何かを選択しました");
			
			m_recipeList.HideList();
			// Clearing the chosen material makes RecipeDetailStart pick the first owned weapon
			// matching the new recipe.
			m_materialWeapon1 = null;
			m_state = State.RecipeDetailStart;
			m_recipeListPhaseSelectTween.Play(false);
			m_backButtonTween.Play(false); 
			return;
		}

		// Back from the list ends the flow: state returns to Init and the back-button and
		// root-panel tweens play forward again.
		if (m_pushBack) {
			//レシピ一覧から生産ヘッドへ戻る
			m_recipeListPhaseSelectTween.Play(false); // in to out
			m_recipeList.HideList();
			m_state = State.Init;
			m_backButtonTween.Play(true);
			m_rootParamTween.Play(true);
			return;
		}
	}

	void UpdateRecipeDetailStart()
	{
		DebugUtil.LogIxravio("UpdateRecipeDetailStart");
		// This state is re-entered after the material list, a cancelled confirm, an error or a
		// failed material lookup, so the whole detail panel is redrawn each time.
		m_recipeDetailRoot.SetActiveRecursively(true);
		m_recipeDetail.Init(m_recipe);
		m_recipeDetailTween.Play(true);

		m_state = State.RecipeDetailTipsStart;
		m_timer = 0;

		// 重複がある時は、作成しようとする素材を確定しておく。
		ItemBoxWeapon itemBoxWeapon = PlayerData.instance.itemBoxWeapon;
		// Example: baseWeaponID 5 and a chosen weapon with idBody 5 keeps the choice. A null
		// choice, or one with idBody 7, is replaced by the first owned weapon with idBody 5, or
		// stays null if there is none.
		if (m_materialWeapon1 == null || m_materialWeapon1.idBody != m_recipe.baseWeaponID) {
			m_materialWeapon1 = null;
			foreach (ItemBoxWeaponSingle bw in itemBoxWeapon) {
				if (bw.idBody != m_recipe.baseWeaponID) {
					continue;
				}
				m_materialWeapon1 = bw;
				break;
			}
		}

		// 選択したレシピは開発済にして、NEWフラグをはずす。
		if (PlayerData.instance.ActiveCharacterData.ClearDevelopRecipeNewMark(m_recipe.id)) {
			DebugUtil.LogIxravio("newマーククリア");
		}

		ItemBoxWeapon huritsuma_ib = PlayerData.instance.itemBoxWeapon;
		// Two or more owned copies of the base weapon show a warning label. MaterialListStart uses
		// the same threshold to enable the choice button.
		if (huritsuma_ib.FindCountBaseId(m_recipe.baseWeaponID) >= 2) {
			m_labelMaterialWeaponSelectWarning.text = TextResourceManager.instance.GetString(TextResourceManager.TextGroup.MENU, 78);
		} else {
			m_labelMaterialWeaponSelectWarning.text = string.Empty;
		}

		// 素材をチェックして正しい警告を出す
		MaterialCheck check = CheckMaterial(m_recipe);
		switch (check) {
		case MaterialCheck.Success:
			m_recipeDetail.SetOkOrBuy(ShopRecipeWeaponDetail.OkButtonType.Ok);
			break;
		case MaterialCheck.MaterialItemError:
			m_recipeDetail.SetOkOrBuy(ShopRecipeWeaponDetail.OkButtonType.MaterialError);
			break;
		case MaterialCheck.MaterialWeaponError:
			m_recipeDetail.SetOkOrBuy(ShopRecipeWeaponDetail.OkButtonType.MaterialError);
			break;
		case MaterialCheck.IEError:
			m_recipeDetail.SetOkOrBuy(ShopRecipeWeaponDetail.OkButtonType.IeError);
			break;
		}
		
		// The price label is optional and skipped when unassigned.
		if (m_labelCreatePrice != null) {
			m_labelCreatePrice.text = m_recipe.createPrice.ToString();
		}
	}

	void UpdateRecipeDetailTipsStart()
	{
		m_timer += Time.deltaTime;
		if (m_timer < m_recipeDetailTipsWait) {
			return;
		}
		// Cleared before showing, so returning here without passing through RecipeListStart shows
		// no tip.
		if (m_needTipsRecipeDetail) {
			m_needTipsRecipeDetail = false;
			string str = TextResourceManager.instance.GetString(TextResourceManager.TextGroup.MENU, 84);
			m_messageWindow = Instantiate(m_tipsPrefab) as MessageWindowNGUI;
	        m_messageWindow.StartWindow(str, 
	                                    MessageWindowNGUI.MessageLevel.Silent, 
	                                    MessageWindowNGUI.MessageType.Ok);
			m_messageWindow.tipStep = TIPS_STEP_RECIPE_SELECT;
		}
		
		m_state = State.RecipeDetailTips;

	}

	void UpdateRecipeDetailTips()
	{
		if (m_messageWindow != null) {
			if (!m_messageWindow.isEnd) {
				return;
			}
			DestroyObject(m_messageWindow.gameObject);
		}

		m_state = State.RecipeDetail;
	}

	void UpdateRecipeDetail()
	{
		// Only one transition is taken per frame, in the order back, material list, OK.
		if (m_pushBack) {
			m_recipeDetailTween.Play(false);
			m_state = State.RecipeListStart;
			DebugUtil.LogIxravio("レシピ詳細でキャンセル");

			return;
		}
		
		if (m_pushMaterialList) {
			m_recipeDetailTween.Play(false);
			m_state = State.MaterialListStart;
			return;
		}
		
		// OKボタンが押された時は生成確認へ
		if (m_pushDetailOk) {
			// The detail panel stays shown; CreateConfirmStart re-validates everything before
			// asking.
			m_state = State.CreateConfirmStart;
			return;
		}
	}

	void UpdateMaterialListStart()
	{
		// State is set first, and the setup below runs in the same frame.
		m_state = State.MaterialList;
		
		m_materialListRoot.SetActiveRecursively(true);
		m_materialListTween.Play(true);
		
		// Passes the current choice, which may be null when no owned weapon matches.
		m_materialList.Init(m_recipe, m_materialWeapon1);

		ItemBoxWeapon huritsuma_ib = PlayerData.instance.itemBoxWeapon;
		// Manual choice is offered only when at least two owned copies match the base weapon.
		if (huritsuma_ib.FindCountBaseId(m_recipe.baseWeaponID) >= 2) {
			m_materialWeapon1SelectButton.SetActiveRecursively(true);
		} else {
			m_materialWeapon1SelectButton.SetActiveRecursively(false);
		}
	}
	
	void UpdateMaterialList()
	{
		// Back goes to RecipeDetailStart, which redraws the panel and keeps the current material
		// choice.
		if (m_pushBack) {
			m_materialListTween.Play(false);
			m_state = State.RecipeDetailStart;
			return;
		}

		if (m_pushMaterialWeaponChoice) {
			m_materialListTween.Play(false);
			m_state = State.MaterialWeaponChoiceStart;
			return;
		}

		if (m_pushMaterialWeaponSpec) {
			m_materialListTween.Play(false);
			m_state = State.MaterialWeaponDetailStart;
			return;
		}
	}

	void UpdateMaterialWeaponChoiceStart()
	{
		//開始時に整合性チェック
		if(m_materialWeapon1 != null && m_materialWeapon1.idBody != m_recipe.baseWeaponID)
		{
			//武器が範囲外の時のハンドリング例外
			m_materialWeapon1 = null;
		}

		// 素材選択
		m_weaponChoiceRoot.SetActiveRecursively(true);
		// The template is kept inactive and cloned on each entry. The clone takes the template's
		// parent, local position and scale, so it appears in the template's place.
		m_weaponChoiceTemplate.SetActiveRecursively(false);
		GameObject obj = Instantiate(m_weaponChoiceTemplate) as GameObject;
		obj.transform.parent = m_weaponChoiceTemplate.transform.parent;
		obj.transform.localPosition = m_weaponChoiceTemplate.transform.localPosition;
		obj.transform.localScale = m_weaponChoiceTemplate.transform.localScale;
		
		m_state = State.MaterialWeaponChoice;
		obj.SetActiveRecursively(true);
		// The window lives somewhere in the clone's children and is initialised with the base
		// weapon ID and the current choice.
		m_materialWeaponSelectWindow = obj.GetComponentInChildren<ShopMaterialWeaponSelectWindow>();
		m_materialWeaponSelectWindow.Init(m_recipe.baseWeaponID, m_materialWeapon1);
	}
	
	void UpdateMaterialWeaponChoice()
	{
		// Back hides the window and keeps the previous choice.
		if (m_pushBack) {
			m_materialWeaponSelectWindow.Hide();
			m_state = State.MaterialListStart;
			return;
		}
		
		// 武器が選ばれた時
		if (m_materialWeaponSelectWindow.isEnd) {
			m_materialWeaponSelectWindow.Hide();
			m_materialWeapon1 = m_materialWeaponSelectWindow.selectWeapon;
			DebugUtil.LogIxravio("重複時の素材選択 index = " + m_materialWeapon1.index);
			
			m_state = State.MaterialListStart;
		}
	}

	void UpdateMaterialWeaponDetailStart()
	{
		m_weaponDetailTween.Play(true);
		
		// Shows the chosen instance's detail, or the base weapon's ACT1 parameters when nothing is
		// chosen.
		if (m_materialWeapon1 != null) {
			m_weaponDetailMaterialWeapon.Init(m_materialWeapon1);
		} else {
			// 素材選びをしていない場合はデフォルトを表示
			WeaponParam param = WeaponParamCollection.instance.GetData(m_recipe.baseWeaponID, WeaponData.ActionType.ACT1);
			m_weaponDetailMaterialWeapon.Init(param);
		}
		
		m_state = State.MaterialWeaponDetail;
	}
	
	void UpdateMaterialWeaponDetail()
	{
		// Only the spec-back button leaves this state; the shared back flag is ignored here.
		if (m_pushMaterialWeaponSpecBack) {
			m_weaponDetailTween.Play(false);
			m_state = State.MaterialListStart;
		}
	}

	/// <summary>
	/// Returns true only when a slot requires an item the player lacks. Example: _itemID 12,
	/// _itemCount 3, owning 2 gives true. An ID below 0 or a count of 0 marks an unused slot and
	/// gives false.
	/// </summary>
	static bool UpdateCreateConfirmStart_MaterialArrayWork(int _itemID, int _itemCount)
	{
		// 要求素材なし
		if (_itemID < 0 || _itemCount <= 0) {
			return false;
		}
		
		// 合成素材が持てない
		ItemParam.ID id = (ItemParam.ID)_itemID;
		ItemBox itemBox = PlayerData.instance.itemBox;
		if (itemBox.GetItemCount(id) < _itemCount) {
			return true;
		}
		return false;
	}

	/// <summary>
	/// The weapon check only asks whether any owned weapon matches baseWeaponID, not whether the
	/// chosen instance does. Example: itemElement 100 and createPrice 150 give IEError even when
	/// the base weapon is also missing.
	/// </summary>
	static MaterialCheck CheckMaterial(WeaponRecipe _recipe)
	{
		ItemBoxWeapon itemBoxWeapon = PlayerData.instance.itemBoxWeapon;
		
		ItemBoxWeaponSingle material = null;
		int baseWeaponId = _recipe.baseWeaponID;
		
		// IEエラー
		if (PlayerData.instance.ActiveCharacterData.itemElement < _recipe.createPrice) {
			return MaterialCheck.IEError;
		}
		
		// 武器がないエラー
		foreach (ItemBoxWeaponSingle bw in itemBoxWeapon) {
			if (bw.idBody != baseWeaponId) {
				continue;
			}
			material = bw;
			break;
		}
		
		if (material == null) {
			return MaterialCheck.MaterialWeaponError;
		}
		
		// 要求素材がない
		if (UpdateCreateConfirmStart_MaterialArrayWork(_recipe.material1, _recipe.materialCount1)) {
			return MaterialCheck.MaterialItemError;
		}
		if (UpdateCreateConfirmStart_MaterialArrayWork(_recipe.material2, _recipe.materialCount2)) {
			return MaterialCheck.MaterialItemError;
		}
		if (UpdateCreateConfirmStart_MaterialArrayWork(_recipe.material3, _recipe.materialCount3)) {
			return MaterialCheck.MaterialItemError;
		}
		if (UpdateCreateConfirmStart_MaterialArrayWork(_recipe.material4, _recipe.materialCount4)) {
			return MaterialCheck.MaterialItemError;
		}
		
		return MaterialCheck.Success;
	}

	void UpdateCreateConfirmStart()
	{
		// Default next state; each error branch below overrides it with CreateError.
		m_state = State.CreateConfirm;
		
		// 合成カスタマイズ中
		if (PlayerData.instance.ActiveCharacterData.weaponCustomStatus != 0) {
			string str = TextResourceManager.instance.GetString(TextResourceManager.TextGroup.MENU, 81);
			m_messageWindow = Instantiate(m_messageWindowPrefab) as MessageWindowNGUI;
			m_messageWindow.StartWindow(str, MessageWindowNGUI.MessageLevel.Normal, MessageWindowNGUI.MessageType.Ok);
			
			m_state = State.CreateError;
			return;
		}
		
		// ベース武器ID
		int baseWeaponID = m_recipe.baseWeaponID;
		
		MaterialCheck materialCheck = CheckMaterial(m_recipe);
		// IEエラー
		if (materialCheck == MaterialCheck.IEError) {
			string str = TextResourceManager.instance.GetString(TextResourceManager.TextGroup.MENU, 56);
			m_messageWindow = Instantiate(m_messageWindowPrefab) as MessageWindowNGUI;
			m_messageWindow.StartWindow(str, MessageWindowNGUI.MessageLevel.Normal, MessageWindowNGUI.MessageType.Ok);
			
			m_state = State.CreateError;
			return;
		}
		
		// 武器がないエラー
		if (materialCheck == MaterialCheck.MaterialWeaponError) {
			string str = TextResourceManager.instance.GetString(TextResourceManager.TextGroup.MENU, 74);
			string str2 = TextResourceManager.instance.GetString(TextResourceManager.TextGroup.WEAPON_NAME, baseWeaponID);
			// The "<Value>" placeholder in the message is replaced with the weapon name looked up
			// by baseWeaponID; the pattern holds no regex metacharacters.
			Regex re = new Regex("<Value>");
			str = re.Replace(str, str2);
			m_messageWindow = Instantiate(m_messageWindowPrefab) as MessageWindowNGUI;
			m_messageWindow.StartWindow(str, MessageWindowNGUI.MessageLevel.Normal, MessageWindowNGUI.MessageType.Ok);
			
			m_state = State.CreateError;
			return;
		}
		
		// 要求素材がない
		if (materialCheck == MaterialCheck.MaterialItemError) {
			string str = TextResourceManager.instance.GetString(TextResourceManager.TextGroup.MENU, 75);
			m_messageWindow = Instantiate(m_messageWindowPrefab) as MessageWindowNGUI;
			m_messageWindow.StartWindow(str, MessageWindowNGUI.MessageLevel.Normal, MessageWindowNGUI.MessageType.Ok);
			
			m_state = State.CreateError;
			return;
		}
		
		// 武器合作開始確認メッセージ
		string str3 = TextResourceManager.instance.GetString(TextResourceManager.TextGroup.MENU, 73);
		
		m_messageWindow = Instantiate(m_messageWindowPrefab) as MessageWindowNGUI;
		// OkCancel dialog; CreateConfirm reads its result.
		m_messageWindow.StartWindow(str3, MessageWindowNGUI.MessageLevel.Normal, MessageWindowNGUI.MessageType.OkCancel);
	}
	
	void UpdateCreateConfirm()
	{
		if (!m_messageWindow.isEnd) {
			return;
		}
		
		// Ok moves on to communication, and Cancel redraws the detail panel.
		switch (m_messageWindow.result) {
		case MessageWindowNGUI.Result.Ok:
			m_state = State.CreateCommStart;
			break;
		case MessageWindowNGUI.Result.Cancel:	// 何もしない
			m_state = State.RecipeDetailStart;
			break;
		}

		// Destroyed only after its result has been read.
		DestroyObject(m_messageWindow.gameObject);
	}

	void UpdateCreateCommStart()
	{
		// ベース武器ID
		int baseWeaponID = m_recipe.baseWeaponID;
		ItemBoxWeapon itemBoxWeapon = PlayerData.instance.itemBoxWeapon;
		// 素材武器IDを取得
		ItemBoxWeaponSingle material = null;

		// 通常は検索して構わない
		// しかし重複時は選択してもらうので、それを確認
		foreach (ItemBoxWeaponSingle bw in itemBoxWeapon) {
			if (bw.idBody != baseWeaponID) {
				continue;
			}
			material = bw;
			break;
		}
		
		// 重複があり、明示的に素材を選んだ場合
		if (m_materialWeapon1 != null) {
			if (m_materialWeapon1.idBody == baseWeaponID) {
				material = m_materialWeapon1;
			} else {
				DebugUtil.LogIxravio("重複素材のIDエラー");
			}
		} else {
			DebugUtil.LogIxravio("重複素材選択無し");
		}

		// With no matching weapon at all, no communication starts and the flow returns to the
		// detail panel.
		if (material == null) {
			DebugUtil.LogIxravio("素材が見つからないので合成キャンセル");
			
			m_state = State.RecipeDetailStart;
			return;
		}
		
		// 製作開始通信
		int customID = -1;
		// The chosen weapon's index, rather than its idBody, is passed so that a specific owned
		// copy is identified.
		m_shopCommCreate = ShopCommCreate.StartWeaponCreate(m_recipe, material.index, customID);
		m_state = State.CreateComm;

		string str4 = TextResourceManager.instance.GetString(TextResourceManager.TextGroup.MENU, 68);
		
		m_messageWindow = Instantiate(m_messageWindowPrefab) as MessageWindowNGUI;
		// An OutControl window stays up during communication; CreateComm destroys it.
		m_messageWindow.StartWindow(str4, MessageWindowNGUI.MessageLevel.Normal, MessageWindowNGUI.MessageType.OutControl);
	}
	
	void UpdateCreateComm()
	{
		// Once the communication object reports isEnd, the progress window is destroyed and
		// cleared, the detail panel is tweened out, and the flow ends in Init.
		if (!m_shopCommCreate.isEnd) {
			return;
		}

		DestroyObject(m_messageWindow.gameObject);
		m_messageWindow = null;
		
		// 合作成功
		DebugUtil.LogIxravio("合成通信完了");

        m_recipeDetailTween.Play(false);
		m_state = State.Init;
	}
	
	/// <summary>
	/// After the error window closes it is destroyed, and the detail panel is redrawn.
	/// </summary>
	void UpdateCreateError()
	{
		if (!m_messageWindow.isEnd) {
			return;
		}

		DestroyObject(m_messageWindow.gameObject);
		
		m_state = State.RecipeDetailStart;
	}

	void UpdateCreateStatusCheckStart()
	{
		// m_createCheck runs its own screen, and this component only waits for it.
		m_createCheck.Init();
		
		m_state = State.CreateStatusCheck;
	}
	void UpdateCreateStatusCheck()
	{
		if (m_createCheck.isEnd) {
			m_state = State.Init;
		}
	}

	/// <summary>
	/// The first selection wins until m_selectRecipe is reset, and later events in the meantime are
	/// ignored.
	/// </summary>
	void OnSelectRecipe(WeaponRecipe _recipe)
	{
		if (!m_selectRecipe) {
			m_selectRecipe = true;
			m_recipe = _recipe;
		}
	}

	/// <summary>
	/// Each callback only raises its flag; the state running on the next Update decides whether it
	/// means anything.
	/// </summary>
	void OnPushButtonBack(GameObject _sender)
	{
        m_pushBack = true;

	}
	
	void OnPushMaterialListbutton(GameObject _sender)
	{
        m_pushMaterialList = true;

	}
	void OnPushButtonDetailOk(GameObject _sender)
	{
        m_pushDetailOk = true;

	}

	void OnPushMaterialWeaponChoice(GameObject _sender)
	{
        m_pushMaterialWeaponChoice = true;

	}
	void OnPushMaterialWeaponSpec(GameObject _sender)
	{
        m_pushMaterialWeaponSpec = true;

	}
	void OnPushMaterialWeaponSpecBack(GameObject _sender)
	{
        m_pushMaterialWeaponSpecBack = true;

	}

}
