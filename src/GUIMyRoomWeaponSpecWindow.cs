/*
 * Static helpers for the my-room weapon spec window. One loads the four weapon text groups, and
 * the other turns a weapon class into its rank text.
 */
using UnityEngine;

/// <summary>
/// マイルーム武器の性能表示ウィンドウ
///	武器名・説明のテキスト読み込みと、武器クラスの表示文字列
/// </summary>
public class GUIMyRoomWeaponSpecWindow : MonoBehaviour
{
	/// <summary>
	/// 表示に使うテキスト (武器名・サブ・チャージ・説明) を読み込む
	/// </summary>
	public static void LoadText()
	{
		TextResourceManager.instance.Load(TextResourceManager.TextGroup.WEAPON_NAME);
		TextResourceManager.instance.Load(TextResourceManager.TextGroup.WEAPON_NAME_SUB);
		TextResourceManager.instance.Load(TextResourceManager.TextGroup.WEAPON_NAME_CHARGE);
		TextResourceManager.instance.Load(TextResourceManager.TextGroup.WEAPON_DETAIL);
	}

	/// <summary>
	/// 武器クラスのランク表示 (ENTRY=1 … SUPER_RARE=5、無効は "-")
	/// </summary>
	public static string WeaponClassToString(WeaponParam.WeaponClass _class)
	{
		// Anything at or below INVALID, or at or above MAX, shows "-". A valid class prints its
		// enum value, so ENTRY, with a value of 1, prints "1".
		if (_class <= WeaponParam.WeaponClass.INVALID || _class >= WeaponParam.WeaponClass.MAX)
		{
			return "-";
		}
		return ((int)_class).ToString();
	}
}
