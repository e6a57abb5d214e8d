/*
 * Builds one scrollable recipe list per phase, from phase 1 up to the active character's phase,
 * and shows only the list of the selected phase. Awake clones the m_scrollSet template once for
 * every phase that has at least one recipe, fills the clone with label prefabs filtered by
 * m_listType, and then hides the template. The arrays m_listCollection, m_listUITween and
 * m_allRecipeLabelCollection share one index, phase minus m_minPhase, and hold null for phases
 * without recipes. InitList plays the selected list's tween forward and the others in reverse,
 * HideList reverses them all, and the phase buttons move the selection before calling InitList.
 * Label clicks come back through OnSelectRecipe to whatever m_recipeEvent holds.
 */
using UnityEngine;

//--------------------------------------------------
/// <summary>
/// ショップレシピリストスクリプト
/// </summary>
//--------------------------------------------------
public sealed class ShopRecipeList : MonoBehaviour
{
  public enum ListType
  {
    RecipeShop,																// レシピショップ
    BoughtRecipe,															// 購入済みのレシピ
  }

  /// <summary>
  /// Signature of the callback that OnSelectRecipe hands the chosen recipe to.
  /// </summary>
  public delegate void RecipeEvent(WeaponRecipe _recipe);

  public GameObject     m_rootObject;
  public ListType       m_listType;
  public GameObject     m_labelPrefab       = null;
  /// <summary>
  /// Awake overwrites this with the "list" child of each clone in turn. Once Awake ends it holds
  /// the last built phase's list, or its inspector value if no phase had recipes.
  /// </summary>
  public Transform      m_scrollList        = null;
  /// <summary>
  /// Template that Awake clones once per phase. At the end of Awake it is detached from its parent
  /// and deactivated.
  /// </summary>
  public GameObject     m_scrollSet         = null;
  public GameObject     m_listTemplate;
  public UIScrollBar    m_scrollBar         = null;
  public UIDraggablePanel  m_draggablePanel = null;

  /// <summary>
  /// Added to the position after each label, so labels in one list sit at m_labelPosition,
  /// m_labelPosition + offset, m_labelPosition + 2 * offset, and so on.
  /// </summary>
  public Vector3        m_labelOffset       = Vector3.zero;
  public Vector3        m_labelPosition     = Vector3.zero;

  public ShopRecipeScene  m_parent          = null;

  public GameObject     m_buttonPhasePrev   = null;
  public GameObject     m_buttonPhaseNext   = null;
  
  public UILabel        m_labelPhase        = null;

  /// <summary>
  /// Every label object created in Awake, across all phases.
  /// </summary>
  private FlexArray<GameObject> m_labelGameObject; //ラベルのゲームオブジェクト
  /// <summary>
  /// Labels per phase, indexed by phase minus m_minPhase. An entry stays null when that phase has
  /// no recipes.
  /// </summary>
  private FlexArray<ShopRecipeLabel>[]  m_allRecipeLabelCollection;

  /// <summary>
  /// Selected phase, kept between m_minPhase and m_maxPhase by the button handlers.
  /// </summary>
  private int           m_selectPhase               = 0;
  private int           m_minPhase                  =  0;
  private int           m_maxPhase                  = 0;
  private GameObject    m_scrollListOriginal        = null;

  private RecipeEvent m_recipeEvent       = null;   // レシピイベント
  
  ///	リストコレクション
  private GameObject[] m_listCollection = null;
  ///	UItween用
  private UITweener[] m_listUITween = null;


  public ListType listType
  {
    get { return m_listType; }
  }

  public RecipeEvent recipeEvent
  {
    get { return m_recipeEvent; }
    set { m_recipeEvent = value; }
  }

  // Use this for initialization
  void Awake()
  {
    // テキストの読み込み
    TextResourceManager.instance.Load(TextResourceManager.TextGroup.MENU);
    TextResourceManager.instance.Load(TextResourceManager.TextGroup.WEAPON_NAME);
    TextResourceManager.instance.Load(TextResourceManager.TextGroup.WEAPON_NAME_SUB);
    TextResourceManager.instance.Load(TextResourceManager.TextGroup.WEAPON_NAME_CHARGE);
    TextResourceManager.instance.Load(TextResourceManager.TextGroup.ITEM_NAME);

    ///ここでフェイズの最大値リストを用意する
    m_minPhase                  = 1;
    // The character's phase caps the lists. A value below 1 is raised to 1 so that at least one
    // slot exists.
    m_maxPhase                  = PlayerData.instance.ActiveCharacterData.phase;
    if( m_maxPhase < 1 )
    {
      m_maxPhase = 1;
    }
    m_selectPhase               = m_minPhase;
    //レシピボタンの生成用
    m_labelGameObject = new FlexArray<GameObject>();

    // Inclusive range size: with m_maxPhase 3 this gives 3 slots, for phases 1, 2 and 3.
    int spriteCount = m_maxPhase - m_minPhase + 1;
    //リスト用のオブジェクトを作る
    m_listCollection = new GameObject[ spriteCount ];
    //UITween用の配列
    m_listUITween = new UITweener[ spriteCount ];

    //フェイズごとのレシピラベルの配列
    m_allRecipeLabelCollection       = new FlexArray<ShopRecipeLabel>[ spriteCount ];
    // Clones are parented where the template sits and take its scale and world position, so each
    // list lands on top of the template.
    Transform scrollList = m_scrollSet.transform.parent;

    Vector3 scale = m_scrollSet.transform.localScale;
    Vector3 pos = m_scrollSet.transform.position;

    CharacterData characterData = PlayerData.instance.ActiveCharacterData;

    for( int ix = 0; ix < spriteCount; ++ix )
    {
      bool active = false;
      int phase = m_minPhase + ix;
      //このフェイズのレシピがあるか調べる
      for( int j = 0; j < WeaponRecipeCollection.GetCount(); ++j )
      {
        WeaponRecipe recipe = WeaponRecipeCollection.Get( j );
        if( recipe.phase == phase )
        {
           active = true;
           break;
        }
      }

      // A phase with no recipes gets no clone, label array or tween. Its slots stay null and are
      // skipped by InitList and HideList.
      if( active == false )
      {
        continue;
      }

      m_allRecipeLabelCollection[ix]       = new FlexArray<ShopRecipeLabel>();
      m_listCollection[ix] = Object.Instantiate(m_scrollSet) as GameObject;

      // This phase's labels are parented under this child of the clone.
      m_scrollList = m_listCollection[ix].transform.FindChild("list");
      m_listUITween[ix] = m_listCollection[ix].transform.GetComponent<UITweener>();

      m_listCollection[ix].transform.parent = scrollList;
      m_listCollection[ix].transform.localScale = scale;
      m_listCollection[ix].transform.position = pos;


      // Only logs. A clone without a UITweener still gets labels, but InitList and HideList skip
      // it because its tween is null.
      if( m_listUITween[ix] == null )
      {
        DebugUtil.LogWarning( m_listCollection[ix].name + "にUITweenerが含まれていません" );
      }
      else
      {
        DebugUtil.Log( m_listCollection[ix].name + "にUITweenerがありました" );
      }

      //下に伸ばしていくのを見やすくするための座標
      Vector3 labelPosition = m_labelPosition;

      //レシピの数だけ作る。消すのも忘れない。
      for( int jx = 0; jx < WeaponRecipeCollection.GetCount(); ++jx )
      {
        WeaponRecipe  recipe = WeaponRecipeCollection.Get( jx );

        if( recipe.phase != phase )
        {
          continue;
        }

        // Recipes of this phase that fail the filter for the list type get no label, so a clone
        // can end up empty.
        if( m_listType == ListType.RecipeShop && recipe.shopBuy == 0 )
        {
          // レシピショップはショップで購入できないレシピは表示しない
          continue;
        }
        else if( m_listType == ListType.BoughtRecipe && ! characterData.CanDevelopRecipe( recipe ) )
        {
          // 購入済みのレシピはプレイヤーが開発できるレシピのみ
          continue;
        }
        

        // ラベル生成
        GameObject labelObject = Object.Instantiate( m_labelPrefab ) as GameObject;
        ShopRecipeLabel recipeLabel = labelObject.GetComponentInChildren<ShopRecipeLabel>();
        recipeLabel.parentList = this;

        m_allRecipeLabelCollection[ix].PushBack(recipeLabel);

        m_labelGameObject.PushBack(labelObject);

        // アイテム共通表示部の初期化
        if( recipeLabel != null )
        {
          recipeLabel.Init( m_parent, this, recipe );
        }
        labelObject.transform.parent = m_scrollList;
        labelObject.transform.localPosition = labelPosition;
        labelPosition += m_labelOffset;
      }//end for

      // ここで選択中じゃないスクロール用のオブジェクトはアクティブを切る
      if( phase == m_selectPhase )
      {
        // Only the list of m_selectPhase, which is still m_minPhase here, starts active.
        UnityUtil.SetActiveRelativeGameObject( m_listCollection[ix], true );
      }
      else
      {
        UnityUtil.SetActiveRelativeGameObject( m_listCollection[ix], false );
      }
    }//end for

    //原本は念のために非表示にしておく
    m_scrollListOriginal = m_scrollSet;
    // Setting the parent to null takes the template out of the hierarchy the clones were placed
    // in.
    m_scrollListOriginal.transform.parent = null;
    UnityUtil.SetActiveRelativeGameObject( m_scrollListOriginal, false );
  }

  void Start()
  {
    // Equals m_minPhase, so the selection starts on the first phase, matching the list that Awake
    // left active.
    m_selectPhase = 1;
    UpdatePhaseSelectButton();
  }

  public void HideList()
  {
    // Null only before Awake has run.
    if( m_listUITween == null )
    {
      return;
    }

    for( int i = 0; i < m_listUITween.Length; ++i )
    {
      if( m_listUITween[i] == null )
      {
        continue;
      }
      // Play(false) runs the tween in reverse, the same call InitList uses for lists that are not
      // selected.
      m_listUITween[i].Play( false );
    }
  }
  //--------------------------------------------------
  /// <summary>
  /// リスト初期化
  /// </summary>
  //--------------------------------------------------
  public void InitList()
  {
    if ( m_rootObject != null )
    {
      m_rootObject.SetActiveRecursively( true );
    }

    //--------------------
    //ここで選択フェイズだけ演出を掛ける
    //--------------------
    for( int i = 0; i < m_listUITween.Length; ++i )
    {
      // A non-null tween implies that a clone and its label array were created for this index, so
      // the foreach below never meets a null collection.
      if( m_listUITween[i] == null )
      {
        continue;
      }

      int phase = m_minPhase + i;

      if( phase == m_selectPhase )
      {
        UnityUtil.SetActiveRelativeGameObject( m_listCollection[i], true );
        m_listUITween[i].Play( true );
        DebugUtil.LogIxravio(  m_listUITween[i].name + " を起動" );
        //ここでチェックボックスの表示する/しないを切り替える
        foreach( ShopRecipeLabel recipe in m_allRecipeLabelCollection[i]  )
        {
          // Labels of the shown phase display their check box only where canDeploy is true. Labels
          // of other phases keep their previous setting.
          recipe.dispCheckBox = recipe.canDeploy;
        }
      }
      else
      {
        m_listUITween[i].Play( false );
      }
    }

    // MENU text 50 is a template with <Current> and <Max> markers. Regex.Replace changes every
    // occurrence, and the angle brackets match literally. For a template like "<Current>/<Max>"
    // with phase 2 selected and character phase 3, the result is "2/3".
    string labelString =
      TextResourceManager.instance.GetString(TextResourceManager.TextGroup.MENU, 50);
    System.Text.RegularExpressions.Regex currentCount = new System.Text.RegularExpressions.Regex("<Current>");
    System.Text.RegularExpressions.Regex maxCount = new System.Text.RegularExpressions.Regex("<Max>");
    labelString = currentCount.Replace( labelString, m_selectPhase.ToString() );
    // <Max> takes the character's phase as stored, not m_maxPhase, so a stored phase below 1
    // appears here unchanged.
    labelString = maxCount.Replace( labelString, PlayerData.instance.ActiveCharacterData.phase.ToString() );

    m_labelPhase.text = labelString;
  }


  void Update ()
  {
  }

  private void UpdatePhaseSelectButton()
  {
  }
  private void OnPushButtonPrevPhase(GameObject _sender)
  {
    --m_selectPhase;
    // Clamping makes a press at the first phase leave the value unchanged. InitList still runs and
    // replays the current list's tween.
    m_selectPhase = Mathf.Clamp( m_selectPhase, m_minPhase, m_maxPhase );
    InitList(); 
    UpdatePhaseSelectButton();
  }

  private void OnPushButtonNextPhase(GameObject _sender)
  {
    DebugUtil.LogIxravio( "OnPushButtonNextPhase" );
    ++m_selectPhase;
    // With m_maxPhase 3 and phase 3 selected, the increment gives 4, which clamps back to 3.
    m_selectPhase = Mathf.Clamp( m_selectPhase, m_minPhase, m_maxPhase );
    InitList();
    UpdatePhaseSelectButton();
  }

  // レシピ選択
  public void OnSelectRecipe( WeaponRecipe _recipe )
  {
    // With no callback assigned, the selection is dropped.
    if( m_recipeEvent != null ) {
      m_recipeEvent( _recipe );
    }
  }
  
}
