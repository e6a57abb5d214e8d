/*
 * One row of the recipe list. Init shows the recipe's name, rank, icon and price, and shows the
 * check box only when the active character cannot develop the recipe. Update refreshes the New
 * mark every frame. A press reports the recipe to the parent list first and then to the scene.
 */
using UnityEngine;

/// <summary>
/// 開発リスト一つ分情報クラス
/// </summary>
public sealed class ShopRecipeLabel : MonoBehaviour
{
	//見た目用部品
	public UISprite			m_spriteIcon;		//アイコン
	public UISprite			m_spriteNew;		//Newアイコンの色変更のため
	public UILabel			m_labelName;		//武器名
	public UILabel			m_labelRank;		//武器ランク
	public UILabel			m_labelPrice;		//値段
	public GameObject		m_recipeCheckBox;	//チェック用オブジェクト
	public string			m_notBuyColorHeader;//購入不可文字色ヘッダー

	//内部部品
	private WeaponRecipe	m_recipe;			//レシピ情報
	/// <summary>
	/// Set by Init, whereas m_parentList is set only through the parentList property; the list
	/// passed to Init is used only to choose which price to show.
	/// </summary>
	private ShopRecipeScene m_parent;			//親
	private ShopRecipeList	m_parentList;		//親リスト

	/// <summary>
	/// リストを紐付け
	/// </summary>
	public ShopRecipeList parentList
	{
		get
		{
			return m_parentList;
		}
		set
		{
			m_parentList = value;
		}
	}
	/// <summary>
	/// 開発可能フラグを調査
	/// </summary>
	public bool canDeploy
	{
		get
		{
			// Evaluated on every read, not cached.
			return PlayerData.instance.ActiveCharacterData.CanDevelopRecipe(m_recipe);
		}
	}
	/// <summary>
	/// チェック表示自体をON/OFF
	/// </summary>
	public bool dispCheckBox
	{
		set
		{
			//表示非表示の更新
			if(m_recipeCheckBox != null)
			{
				UnityUtil.SetActiveRelativeGameObject(m_recipeCheckBox, value);
			}
		}
	}

	/// <summary>
	/// 情報更新
	/// </summary>
	private void Update()
	{
		// Reads m_recipe, so Init must run before the first Update.
		m_spriteNew.enabled = PlayerData.instance.ActiveCharacterData.NeedDevelopRecipeNewMark(m_recipe.id);
	}

	/// <summary>
	/// 初期化
	/// </summary>
	/// <param name="_parent">親</param>
	/// <param name="_recipeList">親リスト</param>
	/// <param name="_recipe">レシピ</param>
	public void Init(ShopRecipeScene _parent, ShopRecipeList _recipeList, WeaponRecipe _recipe)
	{
		WeaponParam param = WeaponParamCollection.instance.GetData(_recipe.weaponID, WeaponData.ActionType.ACT1);
		//レシピ設定
		m_recipe = _recipe;
		m_parent = _parent;
		m_spriteNew.enabled = PlayerData.instance.ActiveCharacterData.NeedDevelopRecipeNewMark(_recipe.id);
		DebugUtil.LogIxravio("initialize waeponID "
			+ _recipe.weaponID + " レシピId" + _recipe.id + " CanDevelop = "
			+ PlayerData.instance.ActiveCharacterData.CanDevelopRecipe(_recipe)
			+ " newIcon=" + m_spriteNew.enabled);
		//部品に反映
		m_labelName.text = TextResourceManager.instance.GetString(TextResourceManager.TextGroup.RECIPE_NAME, _recipe.id);
		m_labelRank.text = GUIMyRoomWeaponSpecWindow.WeaponClassToString(param.weaponClass);
		if(m_spriteIcon != null)
		{
			//アイコンを取得
			m_spriteIcon.spriteName = param.iconName;
		}
		//金額
		int price = _recipe.price;
		// Lists of type BoughtRecipe show createPrice instead of the purchase price.
		if(_recipeList.listType == ShopRecipeList.ListType.BoughtRecipe)
		{
			//生産では「生産に必要な料金」を表示する
			price = _recipe.createPrice;
		}
		// When itemElement is below the price, the header is prepended: with 500 against a price
		// of 800 the label is the header followed by 800, while an equal amount shows the plain
		// number.
		if(PlayerData.instance.ActiveCharacterData.itemElement < price)
		{
			m_labelPrice.text = m_notBuyColorHeader + price.ToString();
		}
		else
		{
			m_labelPrice.text = price.ToString();
		}
		//表示非表示の更新
		UnityUtil.SetActiveRelativeGameObject(m_recipeCheckBox, !PlayerData.instance.ActiveCharacterData.CanDevelopRecipe(_recipe));
	}
	/// <summary>
	/// A missing list is only logged; the scene is still notified.
	/// </summary>
	private void OnLabelButtonPush(GameObject _sender)
	{
		//このレシピが選択されたことを通知
		if(m_parentList != null)
		{
			m_parentList.OnSelectRecipe(m_recipe);
		}
		else
		{
			DebugUtil.LogIxravio("parentListが未設定");
		}
		DebugUtil.LogIxravio("レシピ id: " + m_recipe.id + " を選択");
		//親は親で処理があるみたい
		if(m_parent != null)
		{
			m_parent.OnSelectList(m_recipe);
		}
	}
}
