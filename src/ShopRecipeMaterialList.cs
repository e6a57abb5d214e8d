/*
 * Shows the materials a weapon recipe needs: the base weapon's spec, icon and 3D model, plus four
 * material slots with needed and owned counts. Init fills the whole view from the recipe and
 * switches the internal state to Main. Update then waits for the back button, after which the
 * state becomes End and result becomes Cancel for the caller to poll. Material names and the base
 * weapon name get m_materialNameNotEnoughHeader as a prefix when the player holds too few.
 */
using UnityEngine;

//--------------------------------------------------
/// <summary>
/// レシピ素材一覧制御スクリプト
/// </summary>
//--------------------------------------------------
public sealed class ShopRecipeMaterialList : MonoBehaviour
{
  /// <summary>
  /// 演出状態
  /// </summary>
  private enum State
  {
    Init,				// 初期化
    Main,				// 実行中
    End,				// 終了
  };

  /// <summary>
  /// Read by the owning scene through result. It stays Cancel after the back button until the next
  /// Init resets it to None.
  /// </summary>
  public enum Result
  {
    None,				// 無効
    Cancel,			// キャンセル
  }

  public GameObject       m_rootObject                = null;
  public ShopRecipeWeaponSpec m_specMaterialWeapon1   = null;
  public ShopRecipeWeaponSpec m_specMaterialWeapon2   = null;
  public PlayerWeaponModel  m_weaponModelNewWeapon    = null;
  public PlayerWeaponModel  m_weaponModelMaterialWeapon   = null;
  public Transform          m_weaponModelParentNewWeapon  = null;
  /// <summary>
  /// Used instead of m_weaponModelParentNewWeapon for bazooka-motion weapons. Init falls back to
  /// the normal parent when this is unassigned.
  /// </summary>
  public Transform          m_weaponModelParentNewWeaponUnder  = null;
  public Transform          m_weaponModelParentMaterialWeapon  = null;
  public UISprite           m_iconMaterialWeapon1         = null;
  /// <summary>
  /// These four arrays are indexed by slot 0 to 3, so each needs at least four entries.
  /// </summary>
  public GameObject[]       m_materialNoneSprite          = null;
  public UILabel[]          m_materialName                = null;
  public UILabel[]          m_materialCount               = null;
  public UISprite[]         m_materialIcon                = null;
  public string             m_materialNameNotEnoughHeader = string.Empty;

  private State             m_state                       = State.Init;
  private Result            m_result                      = Result.None;
  /// <summary>
  /// Set by the back button and acted on by UpdateMain while the state is Main.
  /// </summary>
  private bool              m_pushEnd                     = false;

  public Result result
  {
    get
    {
      return m_result;
    }
  }

  #region Init
  public void Init( WeaponRecipe _recipe, ItemBoxWeaponSingle _materialWeapon1 = null )
  {
    if (m_weaponModelParentNewWeaponUnder == null)
    {
      m_weaponModelParentNewWeaponUnder = m_weaponModelParentNewWeapon;
    }
    if ( m_rootObject != null )
    {
      m_rootObject.SetActiveRecursively( true );
    }
    
    // The base weapon's ACT1 parameters supply the icon, model number and motion type whether or
    // not _materialWeapon1 is given.
    WeaponParam baseWeapon    = WeaponParamCollection.instance.GetData( _recipe.baseWeaponID, WeaponData.ActionType.ACT1 );
    

    ShopRecipeWeaponSpec.WeaponSpec baseWeaponSpec;
    
    baseWeaponSpec = new ShopRecipeWeaponSpec.WeaponSpec();

    m_iconMaterialWeapon1.spriteName = baseWeapon.iconName;

    // A concrete owned weapon, when given, drives the displayed spec. Otherwise the catalog
    // parameters of the base weapon do.
    if( _materialWeapon1 != null )
    {
      baseWeaponSpec.InitWeaponParam( _materialWeapon1, WeaponData.ActionType.ACT1 );
    }
    else
    {
      baseWeaponSpec.InitWeaponParam( baseWeapon, null );
    }

    if( m_specMaterialWeapon1 == null )
    {
      DebugUtil.LogWarning( "m_specMaterialWeapon1 = null" );
    }
    
    // Owning at least one weapon with the base ID clears the name prefix. Owning none marks the
    // name as not enough.
    if( PlayerData.instance.itemBoxWeapon.FindCountBaseId( _recipe.baseWeaponID ) >= 1 )
    {
      m_specMaterialWeapon1.weaponNameHeader = string.Empty;
    }
    else
    {
      m_specMaterialWeapon1.weaponNameHeader = m_materialNameNotEnoughHeader;
    }
     
    m_specMaterialWeapon1.Init( baseWeaponSpec );
    
    // Resetting these lets one instance be reused. Otherwise a Cancel left from an earlier visit
    // would be read again at once by ShopRecipeScene, which polls result right after calling Init.
    m_pushEnd     = false;
    m_result      = ShopRecipeMaterialList.Result.None;
    m_state = State.Main;
    
    Transform parent = m_weaponModelParentNewWeapon;
    if (baseWeapon.playerMotionType == WeaponParam.PlayerMotionType.MOTION_BAZOOKA)
    {
      parent = m_weaponModelParentNewWeaponUnder;
    }

    // ユニークナンバー周りは未対応
    m_weaponModelNewWeapon.Init( parent, baseWeapon.uniqueNo, 
      -1, -1 );
    
    // Children under both model parents are set back to unit scale after the model is created.
    foreach( Transform target in m_weaponModelParentMaterialWeapon )
    {
      target.localScale = Vector3.one;
    }

    foreach (Transform target in parent )
    {
      target.localScale = Vector3.one;
    }

    // Applies the layer to the chosen parent and its children together.
    UnityUtil.SetLayerRelativeGameObject( parent.gameObject, 25 );
    
    // 材料セット
    SetMaterialCount( 0, _recipe.material1, _recipe.materialCount1 );
    SetMaterialCount( 1, _recipe.material2, _recipe.materialCount2 );
    SetMaterialCount( 2, _recipe.material3, _recipe.materialCount3 );
    SetMaterialCount( 3, _recipe.material4, _recipe.materialCount4 );

    m_specMaterialWeapon2.Hide();
  }

  private void SetMaterialCount( int _index, int _materialNo, int _count )
  {
    // A material number of zero or below means an empty slot: the placeholder sprite is shown and
    // the name, count and icon are cleared.
    if( _materialNo <= 0 )
    {
      m_materialNoneSprite[_index].active = true;
      m_materialName[_index].text   = string.Empty;
      m_materialCount[_index].text  = string.Empty;
      m_materialIcon[_index].gameObject.active    = false;
    }
    else
    {
      string  nameHeader  = string.Empty;
      
      m_materialNoneSprite[_index].active = false;
      string labelString =
        TextResourceManager.instance.GetString(TextResourceManager.TextGroup.MENU, 72);

      System.Text.RegularExpressions.Regex needCount =
        new System.Text.RegularExpressions.Regex("<NeedCount>");
      System.Text.RegularExpressions.Regex currentCount =
        new System.Text.RegularExpressions.Regex("<CurrentCount>");

      // The owned count comes from the item box. With need 3 and have 1, the name gets the
      // not-enough prefix, <NeedCount> becomes 3 and <CurrentCount> becomes 1.
      int have = PlayerData.instance.itemBox.GetItemCount( ( ItemParam.ID )_materialNo );
      if( have < _count )
      {
        nameHeader  = m_materialNameNotEnoughHeader;
      }

      labelString = needCount.Replace( labelString, _count.ToString() );
      labelString = currentCount.Replace( labelString, have.ToString() );
      
      m_materialCount[_index].text  = labelString;
      m_materialName[_index].text   = nameHeader + TextResourceManager.instance.GetString( TextResourceManager.TextGroup.ITEM_NAME, _materialNo );
      m_materialIcon[_index].gameObject.active    = true;
      
      // The icon sprite changes only for IDs found in the item catalog. For an unknown ID the slot
      // keeps whatever sprite it had.
      if( ItemParamCollection.instance.FindID( ( ItemParam.ID )_materialNo ) )
      {
        ItemParam attachItemParam = ItemParamCollection.instance.GetParam( ( ItemParam.ID )_materialNo );
        m_materialIcon[_index].spriteName = attachItemParam.iconName;
      }
    }
  }
  
  #endregion
  
  void Update ()
  {
    // The Init state does nothing until Init is called. End also idles, so the component stays
    // there until Init sets Main again.
    switch( m_state )
    {
      case State.Init:
        UpdateInit();
        break;
      case State.Main:
        UpdateMain();
        break;
      case State.End:
        UpdateEnd();
        break;
    }
  }
  
  private void UpdateInit()
  {
  }
  
  private void UpdateMain()
  {
    if( m_pushEnd )
    {
      m_state     = State.End;
      m_result    = Result.Cancel;
      return;
    }
  }
  
  private void UpdateEnd()
  {
  }
  
  
  /**
   * ボタン
   */
  private void OnPushButtonBack(GameObject _sender)
  {
    // Only flags the press; the state change happens in the next UpdateMain.
    m_pushEnd = true;
  }
}
