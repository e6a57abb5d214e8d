/*
 * Draws one slot of an item box grid and lets the player drag it. Each frame, Update reads the
 * slot's entry from PlayerData: a weapon, a box item or an item-bag palette entry, chosen by the
 * container's boxType and read at the icon's pages, with bag entries read by slot only. It calls
 * UpdateWeapon, UpdateItem or UpdateItemBag only when the id, count, empty state or page differs
 * from what was last drawn. The first OnDrag on a filled slot moves this object under the
 * container, makes a clone at the same spot and hands the clone to the container through
 * OnDragStart; the clone shows as empty while its origin page is shown. On release, Drop puts this
 * object back and either swaps with a hit icon or sends a drop message to another collider;
 * OnPress then destroys the dragged object and leaves the clone.
 */
#define DEBUG_ENABLE

using UnityEngine;

/**
 * アイテムボックスのアイコン機能
 *	プレハブとして置いて使います
 */
[AddComponentMenu("NGUI Script/shop/ItemBoxIcon")]
public sealed class ItemBoxIcon : MonoBehaviour
{
	//--------------------------------------------------
	// [インスペクタ上設置]preafabのGameObjectが持つ変数
	//--------------------------------------------------
	public UISprite m_spriteIconWeapon;
	public UISprite m_spriteIconItem;
	public UISprite m_spriteCount_1;
	public UISprite	m_spriteCount_10;
	public UISprite m_spriteDisableSelect;		// 選択不可のアイコン
	public UISprite m_spriteSelectedFilter;		// 選択済みのフィルタ
	
	/// <summary>
	/// When set, drag deltas are scaled by its manualHeight over the screen height, so the icon
	/// moves in UI units.
	/// </summary>
	public UIRoot	m_root;

	//--------------------------------------------------
	// 必要変数
	//--------------------------------------------------
	Transform m_trans;

	/// <summary>
	/// True only on the object being moved. It is set by the first OnDrag on a filled slot, and
	/// OnPress reads it to destroy this object on release.
	/// </summary>
	bool		m_IsDragging;	// ドラッグ中か
	/// <summary>
	/// Parent and world position saved at drag start. Drop restores both before any swap or drop
	/// message is sent.
	/// </summary>
	Transform	m_Parent = null;
	Vector3		m_dragSvaePosition = new Vector3(0.0f, 0.0f, 0.0f);
	
	/// <summary>
	/// Id and count last drawn by UpdateItem. Update redraws when the polled entry differs in
	/// either.
	/// </summary>
	int m_oldID = -1;
	int m_oldCount = -1;
	
	public int m_slotNo;						// 何番目のアイテムか
	ItemBoxContainer m_container = null;		// 親
	ItemBoxWeaponSingle m_weaponSingle = null;	// 現在の武器
	ItemBoxSingle		m_itemSingle = null;	// 現在のアイテム
	/// <summary>
	/// Palette entry last drawn by UpdateItemBag. Update compares the polled count against its
	/// count.
	/// </summary>
	PlayerDataItemPalette.PaletteSingle m_bagSingle;

	/// <summary>
	/// Overwritten in Update with the id of the polled box item, for viewing in the inspector.
	/// </summary>
	public ItemParam.ID m_debugItemID = ItemParam.ID.INVALID;	// デバッグ用
	/// <summary>
	/// Weapon body id last drawn by UpdateWeapon, compared in Update.
	/// </summary>
	short m_oldWeaponID;

	/// <summary>
	/// Reset to zero at drag start and advanced by Time.deltaTime in Update. Drop adds
	/// InputTouchProxy.pushTime when the icon lands anywhere but on its own copy, so OnPress then
	/// treats the release as a drag rather than a tap.
	/// </summary>
	float m_pushTimer;	// ドラッグとプッシュの判定用

	// ドラッグ開始時の情報を保存
	int m_page12345Drag;
	/// <summary>
	/// Pages shown when the drag began. The page properties return these while dragging, and the
	/// clone compares them in isEmptyDisp.
	/// </summary>
	int m_pageABCDDrag;
	
	bool m_dragStart;
	/// <summary>
	/// Set only on the clone made in OnDrag. OnExitDrag clears it when the dragged original drops.
	/// </summary>
	bool m_cloneIsDragging = false;

	/// <summary>
	/// Empty-display state at the last redraw. Update redraws when isEmptyDisp no longer matches
	/// it, for example when the clone's origin page is left or shown again.
	/// </summary>
	bool m_oldEmpty = false;

	ItemParam.ID m_oldBagItemID;

	/// <summary>
	/// Drop uses it to tell a drop on the own clone, which can still be a tap, from a drop
	/// elsewhere.
	/// </summary>
	ItemBoxIcon m_copyIcon = null;	// ドラッグ中のアイコンコピー

	// オプション
	int m_oldPage12345 = -1;
	/// <summary>
	/// Pages at the last redraw. Starting at -1 makes the first weapon or item Update differ from
	/// any page of 0 or more, so it redraws.
	/// </summary>
	int m_oldPageABCD = -1;

	/// <summary>
	/// Collider object under the dragged icon that was last sent OnDragItemBoxIconEnter. LeaveIcon
	/// sends it OnDragItemBoxIconLeave.
	/// </summary>
	GameObject m_iconStay = null;
	/// <summary>
	/// Mirrors CheckNotSelectedFilter each frame, for viewing in the inspector.
	/// </summary>
	public bool m_debugFilter;

	//--------------------------------------------------
	// プロパティ
	//--------------------------------------------------
	public ItemBoxSingle itemSingle { get { return m_itemSingle; } }
	public ItemBoxWeaponSingle weaponSingle { get { return m_weaponSingle; } }

	//--------------------------------------------------
	// ゲッター・セッター
	//--------------------------------------------------
	public int	slotNo	{ get{ return m_slotNo; } }

	//--------------------------------------------------
	// メソッド
	//--------------------------------------------------

	// ドラッグ終了時に呼ばれる
	void OnExitDrag()
	{
		// Lets the clone show its contents again. Its next Update sees that isEmptyDisp no longer
		// matches m_oldEmpty and redraws.
		m_cloneIsDragging = false;	// コピーのドラッグを終了
	}

	// ボックスのページ情報
	public int page12345 
	{
		// While dragging, this returns the page saved at drag start. A page change made by
		// hovering a page button then does not move this icon's source entry. Otherwise it returns
		// the container's current page.
		get {
			if (m_IsDragging)	// ドラッグ中か
			{
				return (m_page12345Drag);
			}
			else
			{
				return (m_container.page12345);
			}
		}
	}

	/// <summary>
	/// Same rule as page12345, for the ABCD page.
	/// </summary>
	public int pageABCD
	{
		get {
			if (m_IsDragging)	// ドラッグ中か
			{
				return (m_pageABCDDrag);
			}
			else
			{
				return (m_container.pageABCD);
			}
		}
	}

	// 表示用の空のチェック
	bool isEmptyDisp
	{
		// The slot is drawn empty when its entry is empty. It is also drawn empty when this is the
		// clone of a dragged icon and the container shows the page the drag began on, so the
		// source slot looks vacated only on that page.
		get {
			if (isEmpty)
			{
				return (true);	// 空だよ
			}

			// ドラッグ中のコピーで、ドラッグ時のページにいるか
			if (m_cloneIsDragging &&
				m_page12345Drag == m_container.page12345 &&
				m_pageABCDDrag == m_container.pageABCD)
			{
				return (true);	// 空だよ
			}
			return (false);
		}
	}

	// 空チェック
	public bool isEmpty
	{
		get {
			// Reads the entry that matches the container's box type, so m_container must already
			// be set by Init. An unknown type logs a warning and counts as empty.
			switch (m_container.boxType)
			{
			case ItemBoxContainer.BoxType.Weapon:
				return (m_weaponSingle.isEmpty);
			case ItemBoxContainer.BoxType.Item:
				return (m_itemSingle.isEmpty);
			case ItemBoxContainer.BoxType.ItemBag:
				return (m_bagSingle.isEmpty);
			default:
				DebugUtil.LogWarning("UnknownType");
				break;
			}
			return (true);	// 空だよ
		}
	}

	// ボックスのセットアップ
	public void Init(ItemBoxContainer _parent, int _slot)
	{
		// A null parent is only logged, and setup continues.
		if (_parent == null)
		{
			DebugUtil.LogError("parentがnullになってます");
		}
		// 非表示
		SetVisible(m_spriteIconWeapon, false);
		SetVisible(m_spriteIconItem, false);
		SetVisible(m_spriteCount_1, false);
		SetVisible(m_spriteCount_10, false);

		// This must be set before the first Update, which reads the container's box type and
		// pages.
		m_container = _parent;
		m_slotNo = _slot;	// 登録されれる番号
	}

	// 武器の更新
	public void UpdateWeapon(ItemBoxWeaponSingle _single)
	{
		// Records the id and pages that Update compares before deciding to redraw.
		m_oldWeaponID = _single.idBody;
		m_weaponSingle = _single;

		m_oldPage12345 = m_container.page12345;
		m_oldPageABCD = m_container.pageABCD;

		// 皿は必ず見えない
		SetVisible(m_spriteIconItem, false);
		SetVisible(m_spriteCount_1, false);
		SetVisible(m_spriteCount_10, false);

		if (m_spriteIconWeapon != null)
		{
			// An empty display or a missing base param hides the weapon icon and marks the slot as
			// drawn empty.
			if (isEmptyDisp)
			{
				SetVisible(m_spriteIconWeapon, false);
				m_oldEmpty = true;
			}
			else
			{
				// アイコン武器が変更になったので更新
				WeaponParam param = _single.baseParam;
				if (param != null)
				{
					SetVisible(m_spriteIconWeapon, true);
					m_spriteIconWeapon.spriteName = param.iconName;
					m_oldEmpty = false;
				}
				else
				{
					SetVisible(m_spriteIconWeapon, false);
					m_oldEmpty = true;
				}
			}
		}
	}

	// アイテムバッグ
	public void UpdateItemBag(PlayerDataItemPalette.PaletteSingle _single)
	{
		// The param is fetched before the count check, but its icon name is used only when the
		// slot is drawn filled.
		ItemParam param = ItemParamCollection.instance.GetParam(_single.id);

		SetVisible(m_spriteCount_1, false);
		SetVisible(m_spriteCount_10, false);

		m_oldBagItemID = _single.id;

		m_oldPage12345 = m_container.page12345;
		m_oldPageABCD = m_container.pageABCD;

		// The slot is drawn filled only with a positive count and when it is not shown as empty.
		if (m_spriteIconItem != null && _single.count > 0 && !isEmptyDisp)
		{
			// アイコンアイテムが変更になったので更新
			m_spriteIconItem.spriteName = param.iconName;
			SetVisible(m_spriteIconItem, true);
			SetCount(_single.count);
			m_oldEmpty = false;
		}
		else
		{
			SetVisible(m_spriteIconItem, false);
			m_oldEmpty = true;
		}

		// Stored last, so isEmptyDisp above still reads the palette entry stored before.
		m_bagSingle = _single;
	}

	/// <summary>
	/// Shows the count as digit sprites: the ones digit always, the tens sprite only from 10 up.
	/// For 37 this sets item_num_7 and item_num_3; for 5 it sets item_num_5 and hides the tens
	/// sprite.
	/// </summary>
	void SetCount(int _count)
	{
		// シングルアイテムの数更新
		SetVisible(m_spriteCount_1, true);
		SetSpriteName(m_spriteCount_1, "item_num_" + (_count % 10 ).ToString());
		if (_count >= 10)
		{
			// ダブル表示
			SetVisible(m_spriteCount_10, true);
			SetSpriteName(m_spriteCount_10, "item_num_" + (_count / 10).ToString() );
		}
		else
		{
			// ダブル表示非表示
			SetVisible(m_spriteCount_10, false);
		}
	}

	// アイテムの更新
	public void UpdateItem(ItemBoxSingle _single)
	{
		// Records the entry, id, count and pages that Update compares to decide on a redraw.
		m_itemSingle = _single;
		m_oldID = _single.id;
		m_oldCount = _single.count;

		m_oldPage12345 = m_container.page12345;
		m_oldPageABCD = m_container.pageABCD;

		// Cポーチ数
		SetVisible(m_spriteCount_1, false);
		SetVisible(m_spriteCount_10, false);

		if (m_spriteIconWeapon != null)
		{
			// Item boxes never show the weapon icon.
			m_spriteIconWeapon.gameObject.active = false;
			m_oldEmpty = true;
		}

		if (m_spriteIconItem != null)
		{
			if (isEmptyDisp)
			{
				m_spriteIconItem.gameObject.active = false;
				m_oldEmpty = true;
			}
			else
			{
				// アイコンアイテムが変更になったので更新
				ItemParam param = _single.itemParam;
				if (param != null)
				{
					m_spriteIconItem.gameObject.active = true;
					// The atlas is set from the container by the param's atlas type before the
					// sprite name, because the name is looked up in that atlas.
					m_spriteIconItem.atlas = m_container.GetAtlas(param.iconAtlasType);
					m_spriteIconItem.spriteName = param.iconName;
					m_oldEmpty = false;
				}
				// The count is drawn whenever the slot is not shown empty, even if no param was
				// found.
				SetCount(_single.count);
			}
		}
	}

	//-----------------------------------------
	// 外部メッセージ
	// ドロップした
	//-----------------------------------------
	void OnDropWeaponSlotSingle(ItemBoxWeaponSingle _single)
	{
		// Handles a weapon dropped here from the character's weapon slot. The dropped entry's
		// local index is the slot to clear, and this icon's entry gives the box container number
		// and index the weapon goes to.
		int srcIndex		= _single.containerLocalIndex;
		int dstIndex		= m_weaponSingle.containerLocalIndex;
		int dstContainerNo	= m_weaponSingle.containerNo;
		
		DebugUtil.LogIxravio("武器スロから解除");
		PlayerData.instance.ActiveCharacterData.RemoveFromWeaponSlot(srcIndex,
																	 PlayerData.instance.itemBoxWeapon,
																	 dstContainerNo,
																	 dstIndex,
																	 OnlineBehaviour.Instance());
	}

	// Use this for initialization
	void Awake()
	{
		// Starts as INVALID, so on the first ItemBag Update any palette entry with another id
		// differs and is drawn.
		m_oldBagItemID = ItemParam.ID.INVALID;
		m_trans = transform;

		// Sprites not wired in the inspector are looked up among the children by name. A missing
		// child leaves the field null, which SetVisible and SetSpriteName tolerate.
		if (m_spriteCount_1 == null)
		{
			m_spriteCount_1 = SearchChild("SpriteCount_1");
		}
		if (m_spriteCount_10 == null)
		{
			m_spriteCount_10 = SearchChild("SpriteCount_10");
		}
		if (m_spriteDisableSelect == null)
		{
			m_spriteDisableSelect = SearchChild("SpriteDisableIcon");
		}
		if (m_spriteSelectedFilter == null)
		{
			m_spriteSelectedFilter = SearchChild("SpriteSelectedFilter");
		}
	}

	// 子オブジェクト内で指定された名前のSpriteObjectを探して返す
	UISprite SearchChild(string _name)
	{
		Transform findTrs = transform.FindChild(_name);
		if (findTrs != null)
		{
			return findTrs.GetComponent<UISprite>();
		}
		else
		{
			return (null);
		}
	}

	// 見えるか設定
	void SetVisible(UISprite _sprite, bool _visible)
	{
		if (_sprite != null)
		{
			_sprite.gameObject.active = _visible;
		}
	}

	// スプライト名設定
	void SetSpriteName(UISprite _sprite, string _name)
	{
		if (_sprite != null)
		{
			_sprite.spriteName = _name;
		}
	}

	//-----------------------------------------
	// ドラッグ処理
	//-----------------------------------------
	void OnDrag(Vector2 delta)
	{
		// ドラッグ開始
		if (!m_IsDragging)
		{
			// Start of a drag: an empty slot cannot be dragged.
			if (isEmpty)
			{
				return;	// 空ならドラッグしない
			}

			// ページ情報を保存
			m_page12345Drag = m_container.page12345;
			m_pageABCDDrag = m_container.pageABCD;

			DebugUtil.LogIxravio("DragStart currentTouchID = " + UICamera.currentTouchID);

			// Restarts the timer that OnPress uses to tell a tap from a drag.
			m_pushTimer = 0.0f;	// プッシュタイマーリセット

			// 状態退避
			m_dragSvaePosition = m_trans.position;
			// ドラッグ中フラグをオン
			m_IsDragging = true;

			// 親を付け替え
			m_Parent = m_trans.parent;
			// Reparented to the container for the drag. Drop puts back the saved parent and
			// position.
			m_trans.parent = m_container.transform;
			
			m_trans.BroadcastMessage("CheckParent", SendMessageOptions.DontRequireReceiver);

			// ドラッグを子に伝え続けないとスクロールが止まる。
			{
				// インスタンス作成
				GameObject cloneObj = Instantiate(gameObject) as GameObject;

				// The clone is parented to the container, as this object now is, with the same
				// position, scale and rotation.
				Transform trs = cloneObj.transform;
				trs.parent = m_trans.parent;
				trs.position	= m_trans.position;
				trs.localScale	= m_trans.localScale;
				trs.rotation	= m_trans.rotation;

				cloneObj.collider.enabled = true;	// 一応もどす

				cloneObj.name = name;

				// ドラッグでクローンにコンポネント渡す。
				ItemBoxIcon icon = cloneObj.GetComponent<ItemBoxIcon>();
				// The clone gets the drag pages, the same entries and slot, and INVALID as its
				// last bag id, so its first ItemBag Update redraws.
				icon.m_cloneIsDragging	= true;	// ドラッグ中のもの
				icon.m_page12345Drag	= m_container.page12345;
				icon.m_pageABCDDrag		= m_container.pageABCD;
				icon.m_weaponSingle		= m_weaponSingle;
				icon.m_itemSingle		= m_itemSingle;
				icon.m_bagSingle		= m_bagSingle;
				icon.m_slotNo			= m_slotNo;
				icon.m_oldBagItemID		= ItemParam.ID.INVALID;
				// The clone's overlays are set at once from this icon's checks, which now read the
				// saved drag pages.
				if (m_spriteDisableSelect != null && icon.m_spriteDisableSelect != null)
				{
					icon.m_spriteDisableSelect.gameObject.active	= CheckDisableIcon();
				}
				if (icon.m_spriteSelectedFilter != null)
				{
					icon.m_spriteSelectedFilter.gameObject.active	= CheckNotSelectedFilter();
				}

				// Kept so Drop can tell a drop on the own clone from a drop elsewhere and can end
				// the clone's drag state.
				m_copyIcon = icon;	// コピーを保存
				m_container.OnDragStart(m_slotNo, icon);	// ドラッグ開始を親に教える

				// Recorded before the redraw, so the clone's next Update compares against it.
				icon.m_oldEmpty = icon.isEmptyDisp;
				// This object, not the clone, is redrawn from its current entry.
				switch (m_container.boxType)
				{
				case ItemBoxContainer.BoxType.Weapon:
					// クローンを更新
					UpdateWeapon(m_weaponSingle);
					break;
				case ItemBoxContainer.BoxType.Item:
					UpdateItem(m_itemSingle);
					break;
				case ItemBoxContainer.BoxType.ItemBag:
					UpdateItemBag(m_bagSingle);
					break;
				}
			}
		}
		else
		{
			// 選択できなかったらドラッグ終わり
			if (!m_container.enableSelect || !m_container.enableDragOnly)
			{
				return;
			}

			Vector3 transDelta = delta;
			if (m_root != null)
			{
				// Converts screen pixels to UIRoot units. With manualHeight 640 on a
				// 1280-pixel-high screen, a delta of (10, 4) moves the icon by (5, 2).
				transDelta = delta * ((float)m_root.manualHeight / (float)Screen.height);
			}
			m_trans.localPosition	+= transDelta;	// 位置を更新

			// The collider under the pointer gets an enter message on every drag frame. When that
			// collider changes, the previous one gets a leave message first.
			Collider hitCollider = UICamera.lastHit.collider;
			if (hitCollider != null)
			{
				if (hitCollider.gameObject != m_iconStay)
				{
					LeaveIcon();
				}
				hitCollider.gameObject.SendMessage("OnDragItemBoxIconEnter" , this, SendMessageOptions.DontRequireReceiver);
				m_iconStay = hitCollider.gameObject;
			}
		}
	}

	//-------------------------------------------------
	// 外部メッセージ&ボタンイベント
	//! プッシュでプレスメッセージが来た
	//-------------------------------------------------
	void OnPress(bool isPressed)
	{
		// 非表示の時は反応しない
		if (isEmpty || !m_container.enableSelect)
		{
			return;
		}

		// ドラッグ中に当たり判定を無視する
		Collider sphereCollider = collider;
		// The icon's collider is off while held, so the pointer's hit test finds what lies beneath
		// it. It is on again after release.
		if (sphereCollider != null)
		{
			sphereCollider.enabled = !isPressed;
		}

		// 離したら
		if (isPressed == false)
		{
			// Drop runs before the tap check because it may add pushTime to the timer.
			Drop();
		}

		// 押された判定
		bool push = true;
		// A release counts as a tap unless the icon was dragged and the timer exceeds pushTime.
		// With pushTime 0.3, a 0.1 s drag released on the own clone is a tap. The same drag
		// released on another icon adds 0.3 and reaches 0.4, so it is not a tap.
		if (m_IsDragging && m_pushTimer > InputTouchProxy.pushTime)
		{
			// ドラッグとして扱われてる時は、更に押されていたら押し判定しない
			push = false;
		}

		// プッシュ
		if (m_container != null && isPressed == false)
		{
			if (push)
			{
				// 押された＾＾
				SoundManager.instance.Play(SoundID.SE_SYSTEM_DECIDE);
				m_container.OnPress(this); 
			}
			// The container is told the drag ended on every release, tap or not.
			m_container.OnDragEnd();
		}

		// ドラッグ用のインスタンス荒業
		if (m_IsDragging)
		{
			// The dragged object is destroyed, and the clone made at drag start is left in the
			// scene.
			Destroy(gameObject);
		}
	}

	void LeaveIcon()
	{
		if (m_iconStay != null)
		{
			m_iconStay.SendMessage("OnDragItemBoxIconLeave", this, SendMessageOptions.DontRequireReceiver);
			m_iconStay = null;
		}
	}

	//-------------------------------------------
	// ドロップ処理
	//-------------------------------------------
	void Drop()
	{
		// Clears any hover before the drop is resolved.
		LeaveIcon();

		// ドラッグ中のドロップ
		if (m_IsDragging)
		{
			// The hit is whatever lies under the pointer at release, since this object's own
			// collider is off while pressed.
			Collider hitCollider = UICamera.lastHit.collider;
			ItemBoxIcon hitIcon = hitCollider != null ? hitCollider.gameObject.GetComponent<ItemBoxIcon>() : null;
			if (hitCollider != null)
			{
				DebugUtil.LogIxravio("IconHit " + hitCollider.gameObject.name);
			}
			else
			{
				DebugUtil.LogIxravio("何もない場所にドロップしました");
			}

			// ドラッグ中の親子付け変更前処理
			// 座標と親を元に戻す
			if (m_IsDragging)
			{
				// Parent and position are restored before the swap or drop message is sent.
				m_trans.parent = m_Parent;
				m_trans.position = m_dragSvaePosition;
			}

			// ヒットしたのはボックス
			if (hitIcon != null)
			{
				// Dropping on any item box icon, including the own clone, asks the container to
				// swap the two.
				if (m_container != null)
				{
					// 入れ替え処理
					m_container.OnSwap(this, hitIcon);
				}
				DebugUtil.LogIxravio("何か発見" + hitCollider.gameObject.name);
				// 自分のコピー以外にドロップしたらプッシュ扱いにしない
				if (hitIcon != m_copyIcon)
				{
					m_pushTimer += InputTouchProxy.pushTime;
				}
			}
			else if (hitCollider != null && hitCollider.gameObject != null)
			{
				// 何かにドロップした時の処理
				m_pushTimer += InputTouchProxy.pushTime;
				// On any other collider the drop counts as a drag. The target is sent the entry
				// that matches the box type: the weapon or item entry, or the slot number for a
				// bag.
				switch (m_container.boxType)
				{
				case ItemBoxContainer.BoxType.Weapon:
					if (m_weaponSingle != null) hitCollider.gameObject.SendMessage("OnDropWeaponBoxSingle", m_weaponSingle, SendMessageOptions.DontRequireReceiver);
					break;
				case ItemBoxContainer.BoxType.Item:
					if (m_itemSingle != null) hitCollider.gameObject.SendMessage("OnDropItemBoxSingle", m_itemSingle, SendMessageOptions.DontRequireReceiver);
					break;
				case ItemBoxContainer.BoxType.ItemBag:
					hitCollider.gameObject.SendMessage("OnDropItemBagSingle", m_slotNo, SendMessageOptions.DontRequireReceiver);
					break;
				}
			}
		}

		// Runs for taps too; the clone leaves its drag state and shows its contents again.
		if (m_copyIcon != null)
		{
			m_copyIcon.OnExitDrag();	// コピーの状態をもどすための連絡
		}
		// 親の挿入状態を調べにいくよ
		BroadcastMessage("CheckParent", SendMessageOptions.DontRequireReceiver);
	}

	/// <summary>
	/// The filter shows only in weapon boxes, and only when the container's needSelectedFilter
	/// delegate accepts the weapon at this icon's pages and slot. An empty display or a missing
	/// delegate gives false.
	/// </summary>
	bool CheckNotSelectedFilter()
	{
		if (isEmptyDisp)
		{
			return false;
		}
		switch (m_container.boxType)
		{
		case ItemBoxContainer.BoxType.Weapon:
			ItemBoxWeaponSingle weaponSingle = PlayerData.instance.itemBoxWeapon.Get(pageABCD, page12345, m_slotNo);

			if (m_container.needSelectedFilter != null)
			{
				return (m_container.needSelectedFilter(weaponSingle));
			}

			break;
		}

		return (false);
	}

	// 無効アイコンの更新
	bool CheckDisableIcon()
	{
		// Only the MENU_CUSTOMIZE type can mark a slot, and item and bag slots are never marked. A
		// weapon slot is marked when the delegate says so, when the weapon is combined, or when
		// its base param is bleed or trap. Empty slots are never marked.
		if (m_container.disableIconType == ItemBoxContainer.DisableIconType.NONE)
		{
			return (false);
		}

		if (isEmptyDisp)
		{
			return false;
		}
		if (m_container.disableIconType == ItemBoxContainer.DisableIconType.MENU_CUSTOMIZE)
		{
			switch (m_container.boxType)
			{
			case ItemBoxContainer.BoxType.Item:
			case ItemBoxContainer.BoxType.ItemBag:
				return (false);
			case ItemBoxContainer.BoxType.Weapon:
				// Re-reads the weapon from PlayerData at this icon's pages rather than using
				// m_weaponSingle.
				ItemBoxWeaponSingle weaponSingle = PlayerData.instance.itemBoxWeapon.Get(pageABCD, page12345, m_slotNo);
				if (weaponSingle.isEmpty)
				{
					return (false);
				}

				if (m_container.needDisableIcon != null)
				{
					if (m_container.needDisableIcon(weaponSingle))
					{
						return (true);
					}
				}
				// 合成してるのは選択できない
				if (weaponSingle.isCombined)
				{
					return (true);
				}
				WeaponParam wepParam = weaponSingle.baseParam;
				if (wepParam != null)
				{
					// 出血系武器は装備できない
					if (wepParam.isBleed)
					{
						return (true);
					}
					// ワイヤーは無効
					if (wepParam.isTrap)
					{
						return (true);
					}
				}
				break;
			}
		}

		return (false);
	}

	void Update()
	{
		// プッシュタイマー加算
		m_pushTimer += Time.deltaTime;

		// 無効アイコンの更新
		if (m_spriteDisableSelect != null)
		{
			// Both overlays are recomputed every frame, so they follow changes in the data or the
			// container's delegates.
			m_spriteDisableSelect.gameObject.active	= CheckDisableIcon();
		}
		if (m_spriteSelectedFilter != null)
		{
			m_spriteSelectedFilter.gameObject.active	= CheckNotSelectedFilter();
		}
		// 余計な処理かもしれないけど一応ね
		{
			m_debugFilter = CheckNotSelectedFilter();
		}
		// Each box type polls its own store in PlayerData for this slot.
		switch (m_container.boxType)
		{
		case ItemBoxContainer.BoxType.Weapon:
			ItemBoxWeaponSingle single = PlayerData.instance.itemBoxWeapon.Get(pageABCD, page12345, m_slotNo);

			// Redraws when the weapon id, the empty display or either page changed since the last
			// redraw.
			if ( m_oldWeaponID != single.idBody ||
				isEmptyDisp != m_oldEmpty ||
				m_oldPage12345 != page12345 || 
				m_oldPageABCD != pageABCD)	// 前回と違ったら更新
			{
				UpdateWeapon(single);
			}
			break;
		case ItemBoxContainer.BoxType.Item:
			ItemBoxSingle singleItem = PlayerData.instance.itemBox.Get(pageABCD, page12345, m_slotNo);
			// When there is no item entry, this frame ends without a redraw.
			if (singleItem == null)
			{
				return;
			}
			m_debugItemID = (ItemParam.ID)singleItem.id;
			bool isUpdate = false;
			// A different entry object, a changed empty display or page, or a changed id or count
			// each trigger UpdateItem.
			if (singleItem != m_itemSingle ||
				isEmptyDisp != m_oldEmpty ||
				m_oldPage12345 != page12345 || 
				m_oldPageABCD != pageABCD)	// 前回と違ったら更新
			{
				isUpdate = true;
			}
			if (singleItem.id != m_oldID || singleItem.count != m_oldCount)
			{
				isUpdate = true;
			}
			if (isUpdate)
			{
				UpdateItem(singleItem);
			}
			break;
		case ItemBoxContainer.BoxType.ItemBag:
			PlayerDataItemPalette.PaletteSingle singleBagItem
				= PlayerData.instance.ActiveCharacterData.itemPalette.Get(m_slotNo);

			// Bag entries ignore pages; only the id, count and empty display are compared.
			if (singleBagItem.id != m_oldBagItemID
				|| singleBagItem.count != m_bagSingle.count
				|| isEmptyDisp != m_oldEmpty)	// 空状態が変わった
			{
				// アイテムバッグ更新
				UpdateItemBag(singleBagItem);
			}
			break;
		default:
			break;
		}
	}
}
