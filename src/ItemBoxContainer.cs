/*
 * Drives a grid of child ItemBoxIcon objects that show warehouse items, the active character's
 * item bag or weapons, chosen by calling InitItem, InitBag or InitWeapon. Init collects the icons
 * in hierarchy order, numbers them, gives them and the page buttons a back reference, and fills
 * them from PlayerData for the current page pair. Icons report presses, drag start and end, and
 * drops back here. A press becomes the matching event. A drop swaps entries in PlayerData along
 * with the online object. A drag end repaints. Page buttons only store new page numbers.
 */
using UnityEngine;

/// <summary>
/// アイテムボックスの表示 (倉庫アイテム・アイテムバッグ・武器)
///	子に置いた ItemBoxIcon と ItemBoxPageButton をまとめ、押下・ドラッグ・入れ替えを受ける
///	マイルーム、売却、強化、カスタムで共通に使います
/// </summary>
[AddComponentMenu("NGUI Script/shop/ItemBoxContainer")]
public sealed class ItemBoxContainer : MonoBehaviour
{
	//--------------------------------------------------
	// 定義
	//--------------------------------------------------
	public enum BoxType
	{
		Item,		// 倉庫のアイテム
		ItemBag,	// アイテムバッグ
		Weapon,		// 武器
	}

	// 選択不可アイコンの判定方法
	public enum DisableIconType
	{
		NONE,			// 出さない
		MENU_CUSTOMIZE,	// カスタム画面 (合成済み・出血系・ワイヤーは不可)
	}

	public delegate void PushWeaponEvent(ItemBoxWeaponSingle weapon);
	public delegate bool NeedDisableIcon(ItemBoxWeaponSingle weapon);

	//--------------------------------------------------
	// [インスペクタ上設置]
	//--------------------------------------------------
	public UIAtlas[] m_atlas;		// アイコンのアトラス (ItemParam.ICON_ATLAS_* 順)

	public bool enableSelect = true;		// 押下・ドラッグを受け付けるか
	public bool enableDragOnly = true;		// ドラッグでの移動を受け付けるか
	public DisableIconType disableIconType = DisableIconType.NONE;

	//--------------------------------------------------
	// イベント
	//--------------------------------------------------
	public System.Action<ItemBoxSingle> pushItemEvent;	// 倉庫アイテムが押された
	public System.Action<int> pushItemBagEvent;			// バッグの何番目が押された
	public PushWeaponEvent pushWeaponEvent;				// 武器が押された
	public NeedDisableIcon needDisableIcon;				// 選択不可アイコンを出すか
	public NeedDisableIcon needSelectedFilter;			// 選択済みフィルタを出すか

	//--------------------------------------------------
	// 必要変数
	//--------------------------------------------------
	BoxType m_boxType;
	/// <summary>
	/// The array starts empty so that UpdateIcons and OnSwap can run before Init.
	/// </summary>
	ItemBoxIcon[] m_icons = new ItemBoxIcon[0];
	int m_page12345;
	int m_pageABCD;
	/// <summary>
	/// A value of -1 means no drag is in progress, which lets OnDragEnd ignore an end that had no
	/// start.
	/// </summary>
	int m_dragSlot = -1;	// ドラッグ中のアイコン番号

	//--------------------------------------------------
	// プロパティ
	//--------------------------------------------------
	public BoxType boxType { get { return m_boxType; } }

	public int page12345
	{
		get { return m_page12345; }
		set { m_page12345 = value; }
	}

	public int pageABCD
	{
		get { return m_pageABCD; }
		set { m_pageABCD = value; }
	}

	//--------------------------------------------------
	// 初期化
	//--------------------------------------------------

	/// <summary>
	/// 倉庫のアイテムを表示する
	/// </summary>
	public void InitItem()
	{
		Init(BoxType.Item);
	}

	/// <summary>
	/// アイテムバッグを表示する
	/// </summary>
	public void InitBag()
	{
		Init(BoxType.ItemBag);
	}

	/// <summary>
	/// 武器ボックスを表示する
	/// </summary>
	public void InitWeapon()
	{
		Init(BoxType.Weapon);
	}

	void Init(BoxType _type)
	{
		m_boxType = _type;
		m_dragSlot = -1;

		// Inactive icons are included. Each icon's slot number is its position in this array.
		m_icons = GetComponentsInChildren<ItemBoxIcon>(true);
		for (int i = 0; i < m_icons.Length; i++)
		{
			m_icons[i].Init(this, i);
		}
		foreach (ItemBoxPageButton button in GetComponentsInChildren<ItemBoxPageButton>(true))
		{
			button.Init(this);
		}
		UpdateIcons();
	}

	// 今のページの中身でアイコンを更新
	void UpdateIcons()
	{
		for (int i = 0; i < m_icons.Length; i++)
		{
			switch (m_boxType)
			{
			case BoxType.Item:
				// The item and weapon boxes are indexed by both page numbers plus the slot. The
				// bag uses only the slot, so page changes do not affect it.
				m_icons[i].UpdateItem(PlayerData.instance.itemBox.Get(m_pageABCD, m_page12345, i));
				break;
			case BoxType.ItemBag:
				m_icons[i].UpdateItemBag(PlayerData.instance.ActiveCharacterData.itemPalette.Get(i));
				break;
			case BoxType.Weapon:
				m_icons[i].UpdateWeapon(PlayerData.instance.itemBoxWeapon.Get(m_pageABCD, m_page12345, i));
				break;
			}
		}
	}

	/// <summary>
	/// アイコンのアトラスを返す
	/// </summary>
	public UIAtlas GetAtlas(int _atlasType)
	{
		// There is no range check here, so _atlasType must be a valid index into m_atlas.
		return m_atlas[_atlasType];
	}

	//--------------------------------------------------
	// アイコンからの連絡
	//--------------------------------------------------

	/// <summary>
	/// アイコンが押された
	/// </summary>
	public void OnPress(ItemBoxIcon _icon)
	{
		switch (m_boxType)
		{
		case BoxType.Item:
			if (pushItemEvent != null)
			{
				pushItemEvent(_icon.itemSingle);
			}
			break;
		case BoxType.ItemBag:
			if (pushItemBagEvent != null)
			{
				pushItemBagEvent(_icon.slotNo);
			}
			break;
		case BoxType.Weapon:
			if (pushWeaponEvent != null)
			{
				pushWeaponEvent(_icon.weaponSingle);
			}
			break;
		}
	}

	/// <summary>
	/// ドラッグが始まった。_copy はドラッグ元の場所に残るコピーで、以後その番号のアイコンになる
	/// </summary>
	public void OnDragStart(int _slotNo, ItemBoxIcon _copy)
	{
		// The copy left in place takes over the slot number and the array entry, so later repaints
		// draw into it rather than into the icon being dragged.
		_copy.Init(this, _slotNo);
		m_icons[_slotNo] = _copy;
		m_dragSlot = _slotNo;
	}

	/// <summary>
	/// ドラッグが終わった。入れ替えの結果を表示に反映する
	/// </summary>
	public void OnDragEnd()
	{
		// An end without a matching start, such as a second call in a row, changes nothing.
		if (m_dragSlot < 0)
		{
			return;
		}
		m_dragSlot = -1;
		UpdateIcons();
	}

	/// <summary>
	/// _src を _dst の上に落とした: 同じボックス内なら中身を入れ替えてサーバーにも送る
	/// </summary>
	public void OnSwap(ItemBoxIcon _src, ItemBoxIcon _dst)
	{
		// Only _dst is checked for membership in this container.
		if (System.Array.IndexOf(m_icons, _dst) < 0)
		{
			return;	// 別のボックスのアイコン
		}

		// Both icons are turned into flat box indices from their page pair and slot. Dropping an
		// icon onto its own position gives equal indices and does nothing.
		int index1 = ItemBox.GetABCDToIndex(_src.pageABCD, _src.page12345, _src.slotNo);
		int index2 = ItemBox.GetABCDToIndex(_dst.pageABCD, _dst.page12345, _dst.slotNo);
		if (index1 == index2)
		{
			return;
		}

		switch (m_boxType)
		{
		case BoxType.Item:
			// No repaint happens here. The icons change only when UpdateIcons next runs, for
			// example from OnDragEnd.
			PlayerData.instance.itemBox.Swap(index1, index2, OnlineBehaviour.Instance());
			break;
		case BoxType.ItemBag:
			// The bag swaps by slot numbers, not by the flat indices.
			PlayerData.instance.ActiveCharacterData.itemPalette.Swap(_src.slotNo, _dst.slotNo, OnlineBehaviour.Instance());
			break;
		case BoxType.Weapon:
			PlayerData.instance.itemBoxWeapon.Swap(index1, index2, OnlineBehaviour.Instance());
			break;
		}
	}

	//--------------------------------------------------
	// ボタンイベント
	//--------------------------------------------------

	// ページボタンが押された
	void OnPushPageButton(GameObject _button)
	{
		ItemBoxPageButton button = _button.GetComponent<ItemBoxPageButton>();
		if (button == null)
		{
			return;
		}
		// The button's m_pageABCD flag chooses which page number its m_pageCount replaces. The
		// icons are not redrawn here.
		if (button.m_pageABCD)
		{
			m_pageABCD = button.m_pageCount;
		}
		else
		{
			m_page12345 = button.m_pageCount;
		}
	}
}
