/*
 * NGUI item detail panel whose labels, tween and back collider are assigned in the Inspector.
 * StartWindow activates the object, fills the name, detail text, buy price and sell price, and
 * plays the tween forward. Hide plays the tween in reverse and turns off the collider behind the
 * window.
 */
using UnityEngine;

/// <summary>
/// 買い物系のウィンドウクラス
/// </summary>
public sealed class ShopItemDetailWindowNGUI : MonoBehaviour
{
	//アイテム情報
	public UILabel m_fontItemName;			//アイテム名
	public UILabel m_fontItemDetail;		//アイテムの詳細
	public UILabel m_fontItemPrice;			//アイテムの値段
	public UILabel m_fontItemSellPrice;		//アイテムの販売値段
	public UITweener m_tween;				//出現ツイーン
	public GameObject m_backCollider;		//後ろにある防御コライダー

	/// <summary>
	/// テキスト情報のロード
	/// </summary>
	public static void LoadText()
	{
		TextResourceManager.instance.Load(TextResourceManager.TextGroup.ITEM_SHOP_DETAIL);
		TextResourceManager.instance.Load(TextResourceManager.TextGroup.ITEM_NAME);
	}
	/// <summary>
	/// スタート
	/// </summary>
	public void StartWindow(ItemParam _param)
	{
		UnityUtil.SetActiveRelativeGameObject(gameObject, true);
		Set(m_fontItemName, _param.itemName);
		Set(m_fontItemDetail, TextResourceManager.instance.GetString(TextResourceManager.TextGroup.ITEM_SHOP_DETAIL, (int)_param.id));
		Set(m_fontItemPrice, _param.buyPrice.ToString());
		Set(m_fontItemSellPrice, _param.sellPrice.ToString());
		// The tween, the collider and every label are optional; each one is null-checked before
		// use.
		if(m_tween != null)
		{
			m_tween.Play(true);
		}
	}
	/// <summary>
	/// 非表示
	/// </summary>
	public void Hide()
	{
		if(m_tween != null)
		{
			m_tween.Play(false);
		}
		if(m_backCollider != null)
		{
			m_backCollider.active = false;
		}
	}

	////////////////////////////////////////////////////////////////
	//内部
	////////////////////////////////////////////////////////////////
	private void Set(UILabel _label, string _text)
	{
		if(_label != null)
		{
			_label.text = _text;
		}
	}

	/// <summary>
	/// 初期化
	/// </summary>
	private void Awake()
	{
	}
}
