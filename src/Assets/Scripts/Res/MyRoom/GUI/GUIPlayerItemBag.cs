/**
	GUIPlayerItemBag.cs
	プレイヤーのアイテム袋表示＆移動
*/

//#################################################################################################
// ▼インポート
//#################################################################################################

using UnityEngine;

//#################################################################################################
// ▼クラスの定義
//#################################################################################################

// プレイヤーのアイテム袋表示＆移動
public sealed class GUIPlayerItemBag : MonoBehaviour
{
	//=============================================================================================
	// [define]
	//=============================================================================================

	private const int BAG_DISP_ICON_HORIZON = 6;
	/// <summary>
	/// The bag grid is six icons wide and three rows tall, so up to 18 positions can be laid out.
	/// CreateItemIcon stops sooner once the palette's usable count is reached.
	/// </summary>
	private const int BAG_DISP_ICON_VERTICAL = 3;

	//=================================================================================================
	// [enum]
	//=================================================================================================

	// ステート
	private enum State
	{
		/// <summary>
		/// The component stays in this state until the icons have been built, which needs
		/// m_iconTexture. Update checks for it every frame while in this state.
		/// </summary>
		First,	// 初期化前
		Main,	// 通常
	}

	//=============================================================================================
	// [public]
	//=============================================================================================
	
	public GUIMyRoomItemSettingIconTexture m_iconTexture = null;	// アイコンのテクスチャ
	/// <summary>
	/// This is added to this object's world position to place the top-left icon. Every other icon
	/// steps 107 units right per column and 107 units down per row from it.
	/// </summary>
	public Vector3 m_leftUpIconOffset = Vector3.zero;				// 左上アイコンのオフセット位置
	/// <summary>
	/// spriteManagerPosition reads and moves this manager's attach transform, so it must be
	/// assigned before that property is used.
	/// </summary>
	public SpriteManager m_spriteManager = null;

	// Is Active
	public bool isActive
	{
		set
		{
			// This setter is write-only. It skips null entries and only reaches icons that already
			// exist, not ones created afterwards.
			foreach(GUIMyRoomItemSettingIcon icon in m_icon){
				if(icon != null){
					icon.isActive = value;
				}
			}
		}
	}

	// iconTextureホルダーを見つける
	public GUIMyRoomItemSettingIconTexture iconHolder
	{
		// Assigning the texture holder lets Update, while still in First, build the icons on its
		// next frame.
		set{ m_iconTexture = value; }
	}

	// スプライトマネージャーの位置
	public Vector3 spriteManagerPosition
	{
		get
		{
			return m_spriteManager.attachTransform.position; 
		}
		set
		{
			m_spriteManager.attachTransform.position = value; 
		}
	}

	// ボタンの優先度
	public int buttonPriority
	{
		set
		{
			// The priority is applied to the icons already in m_icon only.
			foreach(GUIMyRoomItemSettingIcon icon in m_icon){
				icon.dragButton.priority = value;
			}
		}
	}
	//---------------------------------------------------------------------
	// ボタンを押下した際のイベントリスナを追加
	//---------------------------------------------------------------------
	public bool AddOnPushIcon( MenuDragButton.ButtonEvent _event )
	{
		// m_icon is null only before Awake has run. Returning false tells the caller that no
		// handler was attached.
		if( m_icon == null )
		{
			return false;
		}
		// The handler is attached to existing icons only, so calling this before CreateItemIcon
		// has run leaves the later icons without it.
		foreach(GUIMyRoomItemSettingIcon icon in m_icon)
		{
			icon.dragButton.onPush += _event;
		}
		return true;
	}

	//---------------------------------------------------------------------
	// アイコンを指定
	//---------------------------------------------------------------------
	public int itemNo2
	{
		set
		{
			// This stamps the bag's number on every existing icon. It also keeps the number in
			// m_itemNo2, so icons created later get the same value and OnDragItemBag can compare
			// against it.
			foreach(GUIMyRoomItemSettingIcon icon in m_icon){
				icon.dragButton.itemNo2 = value;
			}
			m_itemNo2 = value;
		}
	}

	//=============================================================================================
	// [private]
	//=============================================================================================


	private FlexArray< GUIMyRoomItemSettingIcon > m_icon;	// アイコン
	private int m_itemNo2;
	private OnlineBehaviour m_onlineBehaviour = null;		// オンライン
	private State m_state = State.First;	// ステート

	//---------------------------------------------------------------------
	// 初期化
	//---------------------------------------------------------------------
	private void Awake()
	{
		// This is the starting size of the icon list. The grid can address 18 positions, but the
		// palette's usable count limits how many icons are actually made.
		const int ICON_MAX_NUM = 15;
		m_icon = new FlexArray< GUIMyRoomItemSettingIcon >( ICON_MAX_NUM );
	}

	//---------------------------------------------------------------------
	// 初期化
	//---------------------------------------------------------------------
	private void Start()
	{
		// This looks up the shared online object by name. If the object is missing,
		// m_onlineBehaviour stays null, and that null is what palette swaps receive.
		const string GUI_OBJ_NAME = "COMMObject";
		GameObject guiObj = GameObject.Find( GUI_OBJ_NAME );
		if(guiObj != null)
		{
			m_onlineBehaviour = (OnlineBehaviour)guiObj.GetComponent( "OnlineBehaviour" );
		}
	
		// Without a texture the icons cannot be built yet. The state stays First and Update
		// retries every frame.
		if(m_iconTexture != null)
		{
			CreateItemIcon();
			m_state = State.Main;
		}
		// This runs even when no icons exist yet; the loop in UpdateIcon then does nothing.
		UpdateIcon();
	}
	//---------------------------------------------------------------------
	// アイテムアイコンの作成
	//---------------------------------------------------------------------
	private void CreateItemIcon()
	{
		const float SPACE_X = 107.0f;
		const float SPACE_Y = -107.0f;
		// Layout starts from the top-left offset in world space. posStartX lets each new row
		// return to the left edge.
		Vector3 pos = m_leftUpIconOffset + transform.position;
		float posStartX = pos.x;

		int itemNo = 0;
		for(int vertical = 0; vertical < BAG_DISP_ICON_VERTICAL; ++vertical)
		{
			pos.x = posStartX;
			for(int horizon = 0; horizon < BAG_DISP_ICON_HORIZON; ++horizon)
			{
				// This break leaves only the inner loop, but itemNo stays at the limit, so every
				// later row breaks at once too. Example: with a usable count of 8, row 0 gets
				// itemNo 0-5, row 1 gets 6 and 7, and row 2 creates nothing.
				if(itemNo >= PlayerData.instance.ActiveCharacterData.itemPalette.MaxUsefulCount())
				{
					break;
				}
				GameObject obj = new GameObject( "palette" + vertical.ToString() + "_" + horizon.ToString() );
				GUIMyRoomItemSettingIcon settingIcon =  obj.AddComponent(typeof(GUIMyRoomItemSettingIcon)) as GUIMyRoomItemSettingIcon;
				// Each icon starts empty, as the invalid item with a count of 0. UpdateIcon fills
				// in the real palette contents afterwards.
				const ItemParam.ID ITEM_INVALID = ItemParam.ID.INVALID;
				ItemParam param = ItemParamCollection.instance.GetParam( ITEM_INVALID );
				const int ITEM_COUNT = 0;
				settingIcon.Init( m_iconTexture, pos, param, null, ITEM_COUNT, true);
				MenuDragButton button = settingIcon.dragButton;
				// itemNo is the palette index for both the drag source (the button) and the drop
				// target (dragReceiver). Example: the icon at row 1, column 2 gets itemNo 8 and
				// sits 214 units right of and 107 units below the first icon.
				button.itemNo = itemNo;
				// The bag's number is copied onto each icon so drop handlers can tell this bag's
				// icons from others.
				button.itemNo2 = m_itemNo2;
				button.enableDragEvent = true;
				button.dragReceiver.itemNo = itemNo;
				++itemNo;
				button.onDrag += OnDragItemBag;

				obj.transform.parent = transform;	// 親に設定
				m_icon.PushBack(settingIcon);		// アイコンの追加
				pos.x += SPACE_X;
			}
			pos.y += SPACE_Y;
		}
	}
	//---------------------------------------------------------------------
	// アイコンの更新
	//---------------------------------------------------------------------
	public void UpdateIcon()
	{
		PlayerDataItemPalette palette = PlayerData.instance.ActiveCharacterData.itemPalette;
		for(int iconNo = 0; iconNo < m_icon.Length; ++iconNo)
		{
			GUIMyRoomItemSettingIcon icon = m_icon[iconNo];
			// Icon i shows palette entry i. This holds because CreateItemIcon numbers the icons in
			// the same order.
			PlayerDataItemPalette.PaletteSingle single = palette.Get(iconNo);
			const ItemParam.ID ITEM_INVALID = ItemParam.ID.INVALID;
			ItemParam param = ItemParamCollection.instance.GetParam(ITEM_INVALID);
			// A slot whose count is 0 is drawn as the invalid item, even if it still holds an id.
			if(single.count > 0)
			{
				param = ItemParamCollection.instance.GetParam(single.id);
			}
			icon.UpdateSpriteItem(param, single.count, true);
		}
	}
	//---------------------------------------------------------------------
	// アップデート
	//---------------------------------------------------------------------
	private void Update()
	{
		switch(m_state)
		{
		case State.First:
			// This covers a texture holder that is assigned after Start. Once the state is Main,
			// this branch never runs again.
			if(m_iconTexture != null)
			{
				CreateItemIcon();
				m_state = State.Main;
				UpdateIcon();
			}
			break;
		default:
			break;
		}
	}

	//---------------------------------------------------------------------
	// アイコンがドロップされました
	//---------------------------------------------------------------------
	private void OnDragItemBag(MenuDragTarget _targetReceiver, MenuDragButton _dragSenderButton)
	{
		DebugUtil.LogIxravio( "OnDragItemBag" );

		// itemNo2はこのコンポーネントをアタッチしているオブジェクトの一意な番号
		if( _dragSenderButton.itemNo2 != m_itemNo2 )
		{
			DebugUtil.LogIxravio( _dragSenderButton.itemNo2 + "はアイテムパレット内アイコンではありません itemNo2 = " + _dragSenderButton.itemNo2 + " myNo = " + m_itemNo2 );
		}
		// The receiver and the sender both carry palette indices, so Swap exchanges those two
		// palette entries. It passes m_onlineBehaviour, which is null if COMMObject was not found.
		int destination	= _targetReceiver.itemNo;	// ドロップされた先
		int dragSrcNo = _dragSenderButton.itemNo;		// ドラッグされているアイコンのインデックス
		PlayerData.instance.ActiveCharacterData.itemPalette.Swap(destination, dragSrcNo, m_onlineBehaviour);
		// Every icon is redrawn, since the swap changes two entries.
		UpdateIcon();				// とりあえず更新しておこう
		
	}
}
