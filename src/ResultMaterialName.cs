/*
 * Fills a row of name labels and icons with the rewards that ResultComm reports, once its data has
 * been received. Recipes fill the slots first and items follow, both using one running slot index.
 * Filling stops when either the label array or the icon array runs out. Start loads the item-name
 * and menu text groups, and after one fill the component moves to an end state that does nothing.
 */
using UnityEngine;

public sealed class ResultMaterialName : MonoBehaviour
{
	public UILabel[] m_labelName = default;
	public UISprite[] m_spriteIcon = default;
	public UIAtlas m_atlasMaterial = default;
	public UIAtlas m_atlasRecipe = default;
	public UIAtlas m_atlasWeapon = default;

	private enum State
	{
		Wait,
		End,
	}

	State m_state = default;

	//=========================================================================
	//メソッド
	//=========================================================================
	/** @brief	開始時処理 */
	void Start()
	{
		TextResourceManager.instance.Load(TextResourceManager.TextGroup.ITEM_NAME);
		TextResourceManager.instance.Load(TextResourceManager.TextGroup.MENU);
	}

	/** @brief	更新処理 */
	void Update()
	{
		switch (m_state)
		{
			case State.Wait:
				UpdateWait();
				break;
			case State.End:
				UpdateEnd();
				break;
		}
	}

	void UpdateWait()
	{
		if (ResultComm.instance == null)
		{
			return;
		}

		if (!ResultComm.instance.isReceiveEnd)
		{
			return;
		}

		// Every icon is hidden first, so slots that receive no reward show no icon.
		foreach (var item in m_spriteIcon)
		{
			item.gameObject.active = false;
		}

		int index = 0;

		for (int i = 0; i < ResultComm.instance.recipeCount; i++)
		{
			int recipeID = ResultComm.instance.GetRecipeID(i);

			// Recipe IDs of zero or below are skipped and do not use up a slot.
			if (recipeID <= 0)
			{
				continue;
			}

			if (index >= m_labelName.Length || index >= m_spriteIcon.Length)
			{
				break;
			}

			var recipe = RecipeCollection.Get(recipeID);

			m_labelName[index].text = TextResourceManager.instance.GetString(
				TextResourceManager.TextGroup.RECIPE_NAME, recipeID);

			m_spriteIcon[index].gameObject.active = true;
			m_spriteIcon[index].atlas = m_atlasRecipe;
			m_spriteIcon[index].spriteName = recipe.iconName;
			index++;
		}

		for (int i = 0; i < ResultComm.instance.count; i++)
		{
			if (index >= m_labelName.Length || index >= m_spriteIcon.Length)
			{
				break;
			}

			if (m_labelName[index] == null)
			{
				continue;
			}

			var id = ResultComm.instance.GetItemID(i);

			var num = TextResourceManager.instance.GetString(
				TextResourceManager.TextGroup.MENU, 180);

			var item = TextResourceManager.instance.GetString(TextResourceManager.TextGroup.ITEM_NAME, (int)id);

			// The label shows the item name, menu text 180 and the count, so a count of 3 ends the
			// label with "3".
			m_labelName[index].text = item + num + ResultComm.instance.GetItemCount(i).ToString();

			// The icon is shown only when the item's parameters are found, but the slot index
			// advances either way.
			if (ItemParamCollection.instance.FindID(id))
			{
				var param = ItemParamCollection.instance.GetParam(id);

				m_spriteIcon[index].gameObject.active = true;

				m_spriteIcon[index].spriteName = param.iconName;
			}

			index++;
		}

		// Moving to End makes this fill run once.
		m_state = State.End;
	}

	void UpdateEnd()
	{
	}
}
