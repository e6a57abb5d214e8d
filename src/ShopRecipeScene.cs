/*
 * Runs the recipe shop screen as a per-frame state machine covering the recipe list, a detail
 * window for the chosen recipe, its material list, and the buy request. Init starts it from the
 * idle Init state. Each Start state sets up and animates its panel once, and the matching state
 * then polls a flag or a child's result and moves on. Button and list callbacks only set flags,
 * which Update clears after every pass. Backing out of the list puts the machine in Init again,
 * and isEnd reports that.
 */
using UnityEngine;

//--------------------------------------------------
/// <summary>
/// レシピショップ画面制御スクリプト
/// </summary>
//--------------------------------------------------
public sealed class ShopRecipeScene : MonoBehaviour
{
	public enum State
	{
		Init,                   // 初期化
		RecipeListStart,
		RecipeList,
    RecipeDetailStart,
    RecipeDetail,
    MaterialListStart,
    MaterialList,
    BuyCommStart,
    BuyComm,
		Fade,                   // フェイド
		End,                    // 終了
	};

  public ShopRecipeLabel[] m_recipeLabel      = null;
  public UITweener        m_uiTween           = null;
  public UITweener        m_uiTweenWeaponDetail = null;
  public UITweener        m_uiTweenMaterialList = null;
  public UITweener        m_uiTweenBackButton = null;
  public GameObject       m_rootWeaponDetail  = null;
  public GameObject       m_rootRecipeList    = null;
  public GameObject       m_rootMaterialList  = null;
  public ShopRecipeWeaponDetail m_detailWindow        = null;
  public ShopRecipeMaterialList m_materialList        = null;
  public ShopRecipeList   m_recipeList        = null;
  public UITweener        m_rootParamTween    = null;

  private WeaponRecipe    m_selectRecipe      = null;
  private State           m_state             = State.Init;
  private ShopCommRecipeBuy       m_shopCommBuy           = null;
  private bool            m_pushBack          = false;
  private bool            m_selectRecipeEnable = false;
  private float           m_timer             = 0.0f;       // タイマー
	
  /// <summary>
  /// True both before Init is called and after backing out of the recipe list, since both leave the
  /// state at Init.
  /// </summary>
  public bool isEnd
  {
    get
    {
      return ( m_state == State.Init );
    }
  }

  public void Init()
  {
    // Calls in any other state are ignored, so a running screen is not restarted.
    if( m_state == State.Init )
    {
      m_state = State.RecipeListStart;
    }
  }
	
  void Awake()
  {
    // テキストの読み込み
    TextResourceManager.instance.Load(TextResourceManager.TextGroup.MENU);
    TextResourceManager.instance.Load(TextResourceManager.TextGroup.WEAPON_NAME);
    TextResourceManager.instance.Load(TextResourceManager.TextGroup.WEAPON_NAME_SUB);
    TextResourceManager.instance.Load(TextResourceManager.TextGroup.WEAPON_NAME_CHARGE);
    TextResourceManager.instance.Load(TextResourceManager.TextGroup.ITEM_NAME);
  }
  
  void Start()
  {
    LoadingDisp.needDispRequest = false;

  }
	
	// Update is called once per frame
	void Update ()
	{
		switch( m_state )
		{
			case State.Init:
				UpdateInit();
				break;
      case State.RecipeListStart:
        UpdateRecipeListStart();
        break;
			case State.RecipeList:
				UpdateRecipeList();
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
      case State.BuyCommStart:
        UpdateBuyCommStart();
        break;
      case State.BuyComm:
        UpdateBuyComm();
        break;
      case State.Fade:
        UpdateFade();
        break;
			case State.End:
				break;
		}

    // Input flags last for one Update pass. If the current state does not act on them they are
    // discarded, so a press made during another state has no later effect.
    m_pushBack            = false;
    m_selectRecipeEnable  = false;
	}
  
  private void UpdateInit()
  {
  }
  
  private void UpdateRecipeListStart()
  {
    DebugUtil.LogIxravio( "レシピ一覧表示開始" );
    // Re-entered after a detail cancel and after a purchase. Labels are not rebuilt here; InitList
    // only shows the selected phase again and refreshes its check boxes from canDeploy.
    m_state = State.RecipeList;
    m_uiTween.Play( true );
    m_uiTweenBackButton.Play( true );
    m_rootParamTween.Play( false );
    m_recipeList.InitList();
  }
  
  // レシピ一覧
	private void UpdateRecipeList()
	{
    // A selection wins over back when both arrive before the same Update.
    if( m_selectRecipeEnable )
    {
      m_uiTween.Play( false );
      m_recipeList.HideList();
      m_state = State.RecipeDetailStart;
      return;
    }
    if( m_pushBack )
    {
      // Back returns to the idle Init state, which isEnd reports to the caller, and the parameter
      // panel tween plays forward again.
      m_state = State.Init;
      m_uiTween.Play( false );
      m_rootParamTween.Play( true );
      m_recipeList.HideList();
      return;
    }
  }
  
  // レシピ詳細にいく
  private void UpdateRecipeDetailStart()
  {
    UnityUtil.SetActiveRelativeGameObject( m_rootWeaponDetail, true );
    m_uiTweenWeaponDetail.Play( true );
    m_uiTweenBackButton.Play( false );
    // This also runs when coming back from the material list, so the detail window is
    // re-initialised for the same recipe.
    m_detailWindow.Init( m_selectRecipe );
    m_state = State.RecipeDetail;
  }
  
  // レシピ詳細
  private void UpdateRecipeDetail()
  {
    // Any other result leaves the state unchanged, so the window is polled every frame until it
    // reports one of these three.
    switch( m_detailWindow.result )
    {
      case ShopRecipeWeaponDetail.Result.Cancel:
        m_uiTweenWeaponDetail.Play( false );
        m_state             = State.RecipeListStart;
        break;
      case ShopRecipeWeaponDetail.Result.MaterialList:
        m_uiTweenWeaponDetail.Play( false );
        m_state = State.MaterialListStart;
        break;
      case ShopRecipeWeaponDetail.Result.Buy:
        m_uiTweenWeaponDetail.Play( false );
        m_state = State.BuyCommStart;
        break;
    }
  }
  
  // 素材一覧表示開始
  private void UpdateMaterialListStart()
  {
    m_uiTweenMaterialList.Play( true );
    UnityUtil.SetActiveRelativeGameObject( m_rootMaterialList, true );
    // No material weapon is passed, so the list shows the base weapon's catalog parameters.
    m_materialList.Init( m_selectRecipe );
    
    m_state = State.MaterialList;
  }
  
  // 素材一覧
  private void UpdateMaterialList()
  {
    switch( m_materialList.result )
    {
      case ShopRecipeMaterialList.Result.Cancel:
        m_uiTweenMaterialList.Play( false );
        // Goes back through RecipeDetailStart, which re-activates and re-initialises the detail
        // window.
        m_state = State.RecipeDetailStart;
        break;
    }
    
  }

  // レシピ購入開始
  private void UpdateBuyCommStart()
  {
    // Sends the ID of the recipe chosen in the list. The returned request is polled in
    // UpdateBuyComm.
    m_shopCommBuy = ShopCommRecipeBuy.StartRecipeBuy( m_selectRecipe.id );
    m_state = State.BuyComm;
    DebugUtil.LogIxravio( "レシピ購入の通信待ち......" );
  }

  // レシピ購入通信待ち
  private void UpdateBuyComm()
  {
    // Waits each frame until the request reports it has ended, then returns to the list without
    // reading any outcome here.
    if( m_shopCommBuy.isEnd == false )
    {
      return;
    }

    DebugUtil.LogIxravio( "レシピ購入しました" );
    m_state = State.RecipeListStart;
  }
  
  /**
   * 画面フェイド処理
   */
  private void UpdateFade()
  {
    // Counts m_timer down by frame time. Once it reaches zero the state becomes End, which Update
    // ignores, and the scene is popped.
    m_timer -= Time.deltaTime;
    if( m_timer <= 0.0f )
    {
      m_state = State.End;
      SceneManager.instance.PopScene();
    }
  }
  
  
  /**
   * ボタン
   */
  public void OnSelectList(WeaponRecipe _recipe)
  {
    // Selections outside the list state are ignored. The flag is acted on by UpdateRecipeList
    // during the next Update.
    if( m_state == State.RecipeList )
    {
      m_selectRecipe      = _recipe;
      m_selectRecipeEnable = true;
    }
  }

  private void OnPushButtonBack(GameObject _sender)
  {
    m_pushBack = true;
  }
}
