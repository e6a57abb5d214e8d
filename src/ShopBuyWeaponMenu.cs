/*
 * Runs a shop screen where the player picks a weapon or an item from a scrolling list, views its
 * details and buys it. Start clones one list button per shop-enabled weapon and item. Each button
 * forwards its stored parameter to the menu, which records it and raises a flag. Update runs one
 * handler per frame according to m_state and then clears every push flag, so UI callbacks only
 * request changes and the state handlers apply them. A purchase goes through a money check, a
 * confirm dialog, a ShopCommBuy request with a minimum message time, and a completion message,
 * then returns to the list.
 */
using UnityEngine;
using System.Text.RegularExpressions;

using MessageType = MessageWindowNGUI.MessageType;

/// <summary>
/// One list entry. The Init overload called last decides m_buttonType and which callback
/// OnPushButton fires.
/// </summary>
public sealed class ShopBuyWeaponButton : MonoBehaviour
{
	public delegate void WeaponEvent( WeaponParam _param );
	public delegate void ItemEvent( ItemParam _item );

	public UILabel m_price;
	public UILabel m_name;
	public UISprite m_spriteWeapon;
	public UISprite m_spriteItem;

	enum ButtonType
	{
		INVALID,
		WEAPON,
		ITEM,
	}

	WeaponEvent m_pushWeapon = null;
	ItemEvent m_pushItem = null;
	/// <summary>
	/// Stays INVALID until an Init call, and the switch in OnPushButton has no INVALID case, so
	/// presses before Init do nothing.
	/// </summary>
	ButtonType m_buttonType = ButtonType.INVALID;
	WeaponParam m_weaponParam = null;
	ItemParam m_itemParam = null;

	/// <summary>
	/// The menu subscribes with +=, so this property is read, combined with the new handler and
	/// written back.
	/// </summary>
	public WeaponEvent onPushWeapon
	{
		set
		{
			m_pushWeapon = value;
		}
		get
		{
			return m_pushWeapon;
		}
	}

	public ItemEvent onPushItem
	{
		set
		{
			m_pushItem = value;
		}
		get
		{
			return m_pushItem;
		}
	}

	/// <summary>
	/// The name comes from the WEAPON_NAME text group keyed by uniqueNo, which the menu's Awake
	/// loads before its Start creates buttons.
	/// </summary>
	public void Init( WeaponParam _param )
	{
		string name = TextResourceManager.instance.GetString( TextResourceManager.TextGroup.WEAPON_NAME, _param.uniqueNo );

		m_name.text = name;
		m_price.text = _param.buyPrice.ToString();
		m_buttonType = ButtonType.WEAPON;
		m_weaponParam = _param;

		//デフォルト無効
		SetWeaponIconVisible( false );
		SetItemIconVisible( false );

		//アイコンスライス
		if( m_spriteWeapon != null )
		{
			m_spriteWeapon.spriteName = _param.iconName;

			SetWeaponIconVisible( true );
		}
	}

	/// <summary>
	/// Unlike the weapon overload, the name is taken straight from itemName rather than from the
	/// text table.
	/// </summary>
	public void Init( ItemParam _item )
	{
		string name = _item.itemName;

		SetWeaponIconVisible( false );
		SetItemIconVisible( false );

		if( m_spriteItem != null )
		{
			m_spriteItem.spriteName = _item.iconName;
		}

		m_name.text = name;
		m_price.text = _item.buyPrice.ToString();
		m_buttonType = ButtonType.ITEM;
		m_itemParam = _item;
	}

	public bool visible
	{
		set
		{
			
		}
	}

	// Use this for initialization
	void Awake()
	{
	}

	/// <summary>
	/// The null check lets a template leave out either sprite; the item template can omit the
	/// weapon sprite and the other way round.
	/// </summary>
	void SetWeaponIconVisible( bool _visible )
	{
		if( m_spriteWeapon != null )
		{
			m_spriteWeapon.gameObject.SetActive( _visible );
		}
	}

	void SetItemIconVisible( bool _visible )
	{
		if( m_spriteItem != null )
		{
			m_spriteItem.gameObject.SetActive( _visible );
		}
	}
	
	/// <summary>
	/// The sender is ignored; the parameter stored by Init is passed to the callback matching the
	/// button type, and a missing callback makes the press a no-op.
	/// </summary>
	void OnPushButton( GameObject _sender )
	{
		switch( m_buttonType )
		{
			case ButtonType.WEAPON:
				if( m_pushWeapon != null )
				{
					m_pushWeapon( m_weaponParam );
				}
				break;

			case ButtonType.ITEM:
				if( m_pushItem != null )
				{
					m_pushItem( m_itemParam );
				}
				break;
		}
	}
}

public sealed class ShopBuyWeaponMenu : MonoBehaviour
{
	/// <summary>
	/// Z position forced onto every message window StartMessage creates.
	/// </summary>
	const float MESSAGE_POS_Z = -1.0f;
	/// <summary>
	/// Seconds the communicating message stays up at least, even if the purchase request finishes
	/// sooner.
	/// </summary>
	const float MESSAGE_DISP_MIN = 1.0f;

	/// <summary>
	/// Init also means finished: Update does nothing in it and isEnd reports true.
	/// </summary>
	public enum State
	{
		Init,
		Start,
		Main,
		DetailStart,
		Detail,
		BuyError,

		BuyConfirmStart,
		BuyConfirm,
		BuyCommStart,
		BuyCommWait,
		BuyEndMessageWait,

		NotEnoughMoneyDisp,
	}

	public MessageWindowNGUI m_messageBoxPrefab;

	public GameObject m_buttonTemplate;
	public GameObject m_buttonTemplateItem;
	public GameObject m_itemListRootWeapon;
	public GameObject m_itemListRootItem;
	public Vector3 m_interval;
	public UIDraggablePanel m_listDragPanel;
	public UIDraggablePanel m_listDragPanelItem;

	public UITweener m_listWindowTween;
	public UITweener m_detailWindowTween;
	public UITweener m_detailWindowTweenItem;
	public UITweener m_backButtonTween;
	public UITweener m_rootParamTween;
	public Transform m_detailTransform;
	public ShopRecipeWeaponDetail m_weaponDetail;
	public ShopItemDetailWindowNGUI m_itemDetailWindow;

	public State m_state;
	/// <summary>
	/// Any value other than Item takes the weapon path in every branch below.
	/// </summary>
	ShopScene.CategorySelect m_selectClass;

	/// <summary>
	/// Only weapon buttons are stored here; item buttons are parented but not kept.
	/// </summary>
	private FlexArray<GameObject> m_buttonGameObject = new FlexArray<GameObject>();

	Transform m_buttonParent;

	Vector3 m_buttonFirstPos;
	Vector3 m_buttonFirstLocalPos;

	/// <summary>
	/// Set by UI callbacks and cleared at the end of every Update, so a press is seen only by the
	/// state handler running in that frame.
	/// </summary>
	bool m_pushDetailButton = false;
	bool m_pushBack = false;

	bool m_pushDetailCancel = false;
	bool m_pushDetailBuy = false;

	/// <summary>
	/// Parameter of the last pressed button, used by the detail and purchase states.
	/// </summary>
	WeaponParam m_weaponParam = null;
	ItemParam m_itemParam = null;

	MessageWindowNGUI m_messgeWindow = null;

	float m_timer = 0;

	ShopCommBuy m_shopCommBuy = null;

	/* ---------------------------------------------------------------------- */


	public void StartSelect( ShopScene.CategorySelect _selectClass )
	{ 
		// Setting Start makes the next Update run UpdateStart; activating the object lets Update
		// run if the menu was hidden.
		m_selectClass = _selectClass;
		m_state = State.Start;

		DebugUtil.LogIxravio("ShopBuyMenuStart class = " + m_selectClass );

		gameObject.SetActive( true );
	}

	public bool isEnd
	{
		get
		{
			return m_state == State.Init;
		}
	}

	/// <summary>
	/// Loads every text group the buttons and purchase messages read; Awake runs before Start, so
	/// names exist when Start builds buttons.
	/// </summary>
	void Awake()
	{
		TextResourceManager.instance.Load( TextResourceManager.TextGroup.ITEM_NAME );
		TextResourceManager.instance.Load( TextResourceManager.TextGroup.ITEM_SHOP_DETAIL );
		TextResourceManager.instance.Load( TextResourceManager.TextGroup.WEAPON_NAME );
		TextResourceManager.instance.Load( TextResourceManager.TextGroup.WEAPON_NAME_SUB );
		TextResourceManager.instance.Load( TextResourceManager.TextGroup.WEAPON_NAME_CHARGE );
	}

	// Use this for initialization
	void Start()
	{
		//---------------/
		//武器リスト作成
		//---------------/
		{
			// Clones share the template's parent and start from its position, read now because the
			// template is detached at the end of Start.
			m_buttonParent = m_buttonTemplate.transform.parent;

			m_buttonFirstPos = m_buttonTemplate.transform.position;
			m_buttonFirstLocalPos = m_buttonTemplate.transform.localPosition;

			Vector3 next = Vector3.zero;

			foreach( WeaponParam weaponParam in WeaponParamCollection.instance.collection )
			{
				// Only ACT1 weapons with enableShop set are listed.
				if( weaponParam.actionType != WeaponData.ActionType.ACT1 )
				{
					continue;
				}
				if( weaponParam.enableShop == false )
				{
					continue;
				}

				GameObject sac = Instantiate( m_buttonTemplate ) as GameObject;
				ShopBuyWeaponButton sabwb = sac.GetComponent<ShopBuyWeaponButton>();
				sac.transform.parent = m_buttonParent;
				sac.transform.localScale = Vector3.one;
				sac.transform.position = m_buttonFirstPos;

				// The local offset grows by m_interval per clone; with an interval of (0,-80,0)
				// the third button sits at the template position plus (0,-160,0).
				sac.transform.localPosition = m_buttonFirstLocalPos + next;
				sac.transform.rotation = Quaternion.identity;

				sabwb.Init( weaponParam );
				sabwb.onPushWeapon += new ShopBuyWeaponButton.WeaponEvent( OnPushWeapon );

				next += m_interval;

				m_buttonGameObject.PushBack( sac );
			}

			// Scrollbars are refreshed after all clones are parented so the panel measures the
			// full list.
			m_listDragPanel.UpdateScrollbars(true);
		}


		//--------------/
		//アイテムリスト
		//--------------/
		{
			Transform buttonParent = m_buttonTemplateItem.transform.parent;

			Vector3 first = m_buttonTemplateItem.transform.position;
			Vector3 firstLocal = m_buttonTemplateItem.transform.localPosition;

			Vector3 next = Vector3.zero;

			// Walks IDs from 0 to MAX-1 in order, skipping INVALID, IDs missing from the
			// collection and entries whose shopEnable is 0.
			for( int i = 0 ; i < (int)ItemParam.ID.MAX ; ++i )
			{
				ItemParam.ID itemID = (ItemParam.ID)i;

				if( itemID == ItemParam.ID.INVALID )
				{
					continue;
				}
				if( ItemParamCollection.instance.FindID(itemID) == false )
				{
					continue;
				}

				ItemParam item = ItemParamCollection.instance.GetParam( itemID );

				if( item.shopEnable == 0 )
				{
					continue;
				}

				//---------/
				//ポップ
				//---------/
				GameObject sac = Instantiate( m_buttonTemplateItem ) as GameObject;
				ShopBuyWeaponButton sabwb = sac.GetComponent<ShopBuyWeaponButton>();
				sac.transform.parent = buttonParent;
				sac.transform.localScale = Vector3.one;
				sac.transform.position = first;

				sac.transform.localPosition = firstLocal + next;
				sac.transform.rotation = Quaternion.identity;

				sabwb.Init( item );
				sabwb.onPushItem += new ShopBuyWeaponButton.ItemEvent( OnPushItem );

				next += m_interval;
			}
		}
		m_listDragPanelItem.UpdateScrollbars(true);

		//------------/
		//生成用を非表示
		//------------/
		m_buttonTemplate.transform.parent = null;
		m_buttonTemplateItem.transform.parent = null;
		UnityUtil.SetActiveRelativeGameObject( m_buttonTemplate.gameObject, false );
		UnityUtil.SetActiveRelativeGameObject( m_buttonTemplateItem.gameObject, false );

		UnityUtil.SetActiveRelativeGameObject( m_itemListRootWeapon, false );
		UnityUtil.SetActiveRelativeGameObject( m_itemListRootItem, false );
	}

	// Update is called once per frame
	void Update()
	{
		switch( m_state )
		{
			case State.Init:
				break;

			case State.Start:
				UpdateStart();
				break;

			case State.Main:
				UpdateMain();
				break;

			case State.DetailStart:
				UpdateDetailStart();
				break;
			case State.Detail:
				UpdateDetail();
				break;
			case State.BuyConfirmStart:
				UpdateBuyConfirmStart();
				break;
			case State.BuyConfirm:
				UpdateBuyConfirm();
				break;
			case State.BuyCommStart:
				UpdateBuyCommStart();
				break;
			case State.BuyCommWait:
				UpdateBuyCommWait();
				break;
			case State.BuyError:
				UpdateBuyError();
				break;

			case State.BuyEndMessageWait:
				UpdateBuyEndMessageWait();
				break;

			case State.NotEnoughMoneyDisp:
				UpdateNotEnoughMoneyDisp();
				break;
		}

		// Flags are cleared after the handler so a press never carries into a later state.
		m_pushDetailButton = false;
		m_pushBack = false;
		m_pushDetailCancel = false;
		m_pushDetailBuy = false;
	}

	/// <summary>
	/// Runs for a single frame: plays the list, back button and root tweens forward, shows the
	/// weapon or item root and moves to Main.
	/// </summary>
	void UpdateStart()
	{
		DebugUtil.LogIxravio("SelectClass = " + m_selectClass);

		m_listWindowTween.Play( true );
		m_backButtonTween.Play( true );

		//ここで武器タイトルリストとアイテムリストを入れ替える
		m_rootParamTween.Play( true );

		//武器かアイテムのルート表示
		if( m_selectClass != ShopScene.CategorySelect.Item )
		{
			UnityUtil.SetActiveRelativeGameObject( m_itemListRootWeapon, true );
			UnityUtil.SetActiveRelativeGameObject( m_itemListRootItem, false );
		}
		else
		{
			UnityUtil.SetActiveRelativeGameObject( m_itemListRootWeapon, false );
			UnityUtil.SetActiveRelativeGameObject( m_itemListRootItem, true );
		}

		m_state = State.Main;
	}

	/// <summary>
	/// A detail press is checked first, so it wins over back in the same frame; back sets Init,
	/// which ends the menu through isEnd.
	/// </summary>
	void UpdateMain()
	{
		if( m_pushDetailButton )
		{
			m_state = State.DetailStart;
			return;
		}
		
		if( m_pushBack )
		{
			m_state = State.Init;
			m_listWindowTween.Play( false );
		}
	}

	void SetSpecVisible( bool _visible )
	{
	}

	/// <summary>
	/// State is set before opening, so this runs once; weapons use the detail transform and tween,
	/// items use the item detail window.
	/// </summary>
	void UpdateDetailStart()
	{
		m_state = State.Detail;

		if( m_selectClass != ShopScene.CategorySelect.Item )
		{
			UnityUtil.SetActiveRelativeGameObject( m_detailTransform.gameObject, true );
			m_detailWindowTween.Play( true );

			m_weaponDetail.Init( m_weaponParam );

			m_rootParamTween.Play( false );
		}
		else
		{
			m_itemDetailWindow.StartWindow( m_itemParam );
		}

		m_listWindowTween.Play( false );
		m_backButtonTween.Play( false );
	}

	void DetailHide()
	{
		if( m_selectClass != ShopScene.CategorySelect.Item )
		{
			m_detailWindowTween.Play( false );
		}
		else
		{
			m_detailWindowTweenItem.Play( false );
		}
	}

	/// <summary>
	/// Cancel goes back to Start, which replays the list tweens and reaches Main again next frame.
	/// </summary>
	void UpdateDetail()
	{
		if( m_pushDetailCancel )
		{
			m_state = State.Start;
			DetailHide();
			m_listWindowTween.Play( true );
			return;
		}

		if( m_pushDetailBuy )
		{
			m_state = State.BuyConfirmStart;
		}
	}

	/// <summary>
	/// For weapons, the job/trap check runs before the ShopCommBuy check; either failure shows an
	/// Ok message and goes to BuyError.
	/// </summary>
	void UpdateBuyConfirmStart()
	{
		//武器なら, ショット多段可能だったらエラー
		if( m_selectClass != ShopScene.CategorySelect.Item )
		{
			WeaponParam weaponParam = m_weaponParam;
			ShopCommBuy.BuyCheckResult checkResult = ShopCommBuy.CheckWeaponBuy(weaponParam);

			if( PlayerData.instance.ActiveCharacterData.job == PlayerDefine.Job.SUPPORT && weaponParam.weaponType == WeaponParam.WeaponType.TRAP_SET )
			{
				//忍法が取得できません
				string disp = TextResourceManager.instance.GetString( TextResourceManager.TextGroup.MENU, 64 );

				StartMessage( disp, MessageWindowNGUI.MessageType.Ok );
				m_state = State.BuyError;
				return;
			}

			if( checkResult != ShopCommBuy.BuyCheckResult.SUCCESS )
			{
				string disp = TextResourceManager.instance.GetString( TextResourceManager.TextGroup.MENU, 60 );

				//「今の技では効果が出ない」
				StartMessage( disp, MessageWindowNGUI.MessageType.Ok );
				m_state = State.BuyError;
				return;
			}
		}

		int price = 0;
		// itemElement is the amount compared with the price.
		int playerMoney = PlayerData.instance.ActiveCharacterData.itemElement;

		if( m_selectClass != ShopScene.CategorySelect.Item )
		{
			price = m_weaponParam.buyPrice;
		}
		else
		{
			price = m_itemParam.buyPrice;
		}

		m_state = State.BuyConfirm;

		string disp2 = TextResourceManager.instance.GetString( TextResourceManager.TextGroup.MENU, 53 );

		// With money 200 and price 300 the shortage message is shown and no confirm dialog opens.
		if( playerMoney < price )
		{
			disp2 = TextResourceManager.instance.GetString( TextResourceManager.TextGroup.MENU, 55 );
			StartMessage( disp2, MessageType.Ok );
			m_state = State.NotEnoughMoneyDisp;
		}
		else
		{
			string itemName = string.Empty;

			if( m_selectClass == ShopScene.CategorySelect.Item )
			{
				itemName = TextResourceManager.instance.GetString( TextResourceManager.TextGroup.ITEM_NAME, (int)m_itemParam.id );
			}
			else
			{
				itemName = TextResourceManager.instance.GetString( TextResourceManager.TextGroup.WEAPON_NAME, m_weaponParam.uniqueNo );
			}

			// The patterns are plain tags; Replace substitutes every occurrence. With money 500
			// and price 300 the text gets the name, 500 and 200.
			Regex nameRegex = new Regex("<Name>");
			Regex moneyRegex = new Regex("<Before>");
			Regex youMoneyRegex = new Regex("<After>");
			int finalMoney = playerMoney - price;

			disp2 = nameRegex.Replace( disp2, itemName );
			disp2 = moneyRegex.Replace( disp2, playerMoney.ToString() );
			disp2 = youMoneyRegex.Replace( disp2, finalMoney.ToString() );

			StartMessage( disp2, MessageType.OkCancel );
		}
	}

	/// <summary>
	/// Each call creates a new window and overwrites m_messgeWindow, so callers destroy the
	/// previous one before calling again.
	/// </summary>
	void StartMessage( string _message, MessageType _type )
	{
		m_messgeWindow = Instantiate( m_messageBoxPrefab ) as MessageWindowNGUI;
		m_messgeWindow.StartWindow( _message, MessageWindowNGUI.MessageLevel.Normal, _type );

		Vector3 pos = m_messgeWindow.transform.position;
		pos.z = MESSAGE_POS_Z;
		m_messgeWindow.transform.position = pos;
	}

	/// <summary>
	/// Polls until the dialog closes; Ok starts the request, Cancel returns to Detail.
	/// </summary>
	void UpdateBuyConfirm()
	{
		if( m_messgeWindow.isEnd == false )
		{
			return;
		}

		switch( m_messgeWindow.result )
		{
			case MessageWindowNGUI.Result.Ok:
				m_state = State.BuyCommStart;
				break;
			case MessageWindowNGUI.Result.Cancel:
				m_state = State.Detail;
				break;
		}

		Destroy( m_messgeWindow.gameObject );
	}

	/// <summary>
	/// The communicating message and the request start in the same frame, and m_timer is reset for
	/// the minimum display time.
	/// </summary>
	void UpdateBuyCommStart()
	{
		//通信中メッセージ
		string disp = TextResourceManager.instance.GetString( TextResourceManager.TextGroup.MENU, 68 );

		StartMessage( disp, MessageType.OutControl );

		m_timer = 0.0f;

		//メッセージ表示中に通信
		if( m_selectClass == ShopScene.CategorySelect.Item )
		{
			m_shopCommBuy = ShopCommBuy.StartItemBuy( m_itemParam.id );
		}
		else
		{
			m_shopCommBuy = ShopCommBuy.StartWeaponBuy( m_weaponParam.uniqueNo );
		}

		m_state = State.BuyCommWait;
	}

	/// <summary>
	/// Both conditions must hold: the timer passes MESSAGE_DISP_MIN and the request reports isEnd.
	/// A request ending after 0.3 seconds still leaves the message up until the timer passes 1.0.
	/// </summary>
	void UpdateBuyCommWait()
	{
		m_timer += Time.deltaTime;
		if( m_timer <= MESSAGE_DISP_MIN)
		{
			return;
		}

		if( m_shopCommBuy.isEnd == false )
		{
			return;
		}

		//メッセージビュー削除
		if( m_messgeWindow != null )
		{
			Destroy( m_messgeWindow.gameObject );
			m_messgeWindow = null;
		}

		DebugUtil.LogIxravio("ショップでの購入通信完了");
		Destroy( m_shopCommBuy.gameObject );
		m_shopCommBuy = null;

		m_state = State.BuyEndMessageWait;

		//購入完了メッセージ
		string disp = TextResourceManager.instance.GetString( TextResourceManager.TextGroup.MENU, 59 );

		StartMessage( disp, MessageType.Ok );
	}

	/// <summary>
	/// A shortage keeps the detail view open so the player can cancel or try again.
	/// </summary>
	void UpdateNotEnoughMoneyDisp()
	{
		if( m_messgeWindow.isEnd == false )
		{
			return;
		}
		Destroy( m_messgeWindow.gameObject );
		m_messgeWindow = null;

		m_state = State.Detail;
	}

	/// <summary>
	/// After an error the detail view is hidden and the list comes back through Start.
	/// </summary>
	void UpdateBuyError()
	{
		if( m_messgeWindow.isEnd == false )
		{
			return;
		}
		Destroy( m_messgeWindow.gameObject );
		m_messgeWindow = null;

		m_state = State.Start;
		m_listWindowTween.Play( true );
		DetailHide();
	}

	/// <summary>
	/// After a completed purchase the flow returns to the list, just as after an error.
	/// </summary>
	void UpdateBuyEndMessageWait()
	{
		if( m_messgeWindow.isEnd == false )
		{
			return;
		}
		Destroy( m_messgeWindow.gameObject );
		m_messgeWindow = null;

		DetailHide();

		m_state = State.Start;
		m_listWindowTween.Play( true );
	}

	/// <summary>
	/// Callbacks only record the parameter and raise a flag; the state change happens in the next
	/// Update.
	/// </summary>
	void OnPushWeapon( WeaponParam _param )
	{
		m_weaponParam = _param;
		m_pushDetailButton = true;
	}

	void OnPushItem( ItemParam _param )
	{
		m_itemParam = _param;
		m_pushDetailButton = true;
	}

	void OnPushWeaponBuy( GameObject _sender )
	{
		m_pushDetailBuy = true;
	}

	void OnPushButtonBack( GameObject _sender )
	{
		m_pushBack = true;
	}

	void OnPushButtonDetailCancel( GameObject _sender )
	{
		m_pushDetailCancel = true;
	}

	void OnPushButtonDetailBuy( MenuDragButton _button )
	{
		m_pushDetailBuy = true;
	}

	/// <summary>
	/// Any touch counts as a back press, which only has an effect while the state is Main.
	/// </summary>
	void OnPushButtonAnyTouch( MenuDragButton _button )
	{
		m_pushBack = true;
	}
}
