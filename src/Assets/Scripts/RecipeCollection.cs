/// <summary>
/// レシピ番号から武器開発レシピを引く（WeaponRecipeCollection の検索）
/// </summary>
public class RecipeCollection
{
	private RecipeCollection()
	{
	}

	/// <summary>
	/// レシピ番号でレシピを取得（無ければ null）
	/// </summary>
	public static WeaponRecipe Get(int _recipeID)
	{
		// Linear scan in table order; if two recipes share an id, the first one wins.
		for( int i = 0; i < WeaponRecipeCollection.GetCount(); i++ )
		{
			WeaponRecipe recipe = WeaponRecipeCollection.Get(i);
			if( recipe.id == _recipeID )
			{
				return recipe;
			}
		}

		DebugUtil.LogWarning("未知のレシピ番号:" + _recipeID);
		return null;
	}

	/// <summary>
	/// 最大のレシピ番号
	/// </summary>
	public static int GetMaxRecipeID()
	{
		// Starts at 0, so an empty table, or one with only non-positive ids, returns 0.
		int max = 0;
		for( int i = 0; i < WeaponRecipeCollection.GetCount(); i++ )
		{
			WeaponRecipe recipe = WeaponRecipeCollection.Get(i);
			if( recipe.id > max )
			{
				max = recipe.id;
			}
		}
		return max;
	}
}
