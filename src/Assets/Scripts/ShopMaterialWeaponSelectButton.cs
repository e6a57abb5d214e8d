/*
 * One button in the material weapon list. Init binds it to its window and a weapon box entry and
 * writes its upgrade label. A press passes that entry back to the window.
 */
using UnityEngine;
using System.Text.RegularExpressions;

/// <summary>
/// 武器選択ボタン
/// </summary>
public sealed class ShopMaterialWeaponSelectButton : MonoBehaviour
{
	public UISprite			m_spriteIcon;
	public UISprite			m_spriteBase;
	public UILabel			m_labelUpgradeCount;
	//リスト、ボタンを管理するクラス
	public ShopMaterialWeaponSelectWindow m_parent;

	//ボタンが対象としてる武器箱内容
	private ItemBoxWeaponSingle	m_single;

	/// <summary>
	/// 色の設定
	/// </summary>
	/// <param name="_color">色</param>
	public void SetColor(Color _color)
	{
		m_spriteBase.color = _color;
	}

	/// <summary>
	/// ボタンを初期化
	/// </summary>
	/// <param name="_parent">親</param>
	/// <param name="_single">武器箱の中身</param>
	public void Init(ShopMaterialWeaponSelectWindow _parent, ItemBoxWeaponSingle _single)
	{
		// The stored parent is the one OnPushButton reports to, replacing any value assigned in
		// the Inspector.
		m_parent = _parent;
		m_single = _single;
		DebugUtil.LogIxravio("buttonInit index = " + _single.index
			+ ", reinforceCount = " + _single.GetReinforceCount(WeaponData.ActionType.ACT1));
		// In the MENU text, <Count> is replaced by the entry's current ACT1 reinforce count and
		// <Max> by its base parameter's reinforceCount; with 2 and 5 the placeholders read 2 and
		// 5.
		string format = TextResourceManager.instance.GetString(TextResourceManager.TextGroup.MENU, 111);
		Regex match1 = new Regex("<Count>");
		Regex match2 = new Regex("<Max>");
		WeaponParam param = _single.baseParam;
		format = match1.Replace(format, _single.GetReinforceCount(WeaponData.ActionType.ACT1).ToString());
		format = match2.Replace(format, param.reinforceCount.ToString());
		m_labelUpgradeCount.text = format;
	}

	/// <summary>
	/// ボタンが押された
	/// </summary>
	/// <param name="_sender"></param>
	private void OnPushButton(GameObject _sender)
	{
		m_parent.OnPushButton(m_single);
	}
}
