using System;
using System.Reflection;
using UnityEngine;

/// <summary>
/// My room (root, item, param, weapon, armor), the shop and the weapon custom scene (shared/jobs.md §1.5-1.12).
/// </summary>
public static partial class SceneBuilders
{
	/// <summary>Slots on one page of the item/weapon box (ItemBox.MAX_ITEM_ALPHA).</summary>
	const int SHOP_BOX_ICONS = 24;

	/// <summary>Slots of the item bag (PlayerDataItemPalette.MaxUsefulCount).</summary>
	const int SHOP_BAG_ICONS = 6;

	static void RegisterShop()
	{
		EngineLoop.RegisterLevel( "myRoom", BuildMyRoom );
		EngineLoop.RegisterLevel( "myRoomItem", BuildMyRoomItem );
		EngineLoop.RegisterLevel( "myRoomParam", BuildMyRoomParam );
		EngineLoop.RegisterLevel( "myRoomWeapon", BuildMyRoomWeapon );
		EngineLoop.RegisterLevel( "Scene/Menu/myRoomArmor", BuildMyRoomArmor );
		EngineLoop.RegisterLevel( "menuShop", BuildMenuShop );
		EngineLoop.RegisterLevel( "menuWeaponCustom", BuildMenuWeaponCustom );
	}

	// ---- shared pieces ----

	static T ShopPrefab<T>( string _name ) where T : Component
	{
		return EngineLoop.CreatePrefab( _name, typeof( T ) ).GetComponent<T>();
	}

	/// <summary>A node with component T (a weapon detail window with the parts its Init uses, see ShopDetailParts).</summary>
	static T ShopNode<T>( string _name, GameObject _parent ) where T : Component
	{
		T component = Node( _name, _parent, typeof( T ) ).GetComponent<T>();
		ShopDetailParts( component as ShopRecipeWeaponDetail );
		return component;
	}

	static T[] ShopNodes<T>( string _name, GameObject _parent, int _count ) where T : Component
	{
		T[] nodes = new T[_count];
		for ( int i = 0; i < _count; ++i ) {
			nodes[i] = ShopNode<T>( _name + i, _parent );
		}
		return nodes;
	}

	static UILabel[] ShopLabels( string _name, GameObject _parent, int _count )
	{
		return ShopNodes<UILabel>( _name, _parent, _count );
	}

	/// <summary>The MessageWindowNGUI prefab with the label and buttons StartWindow switches.</summary>
	static MessageWindowNGUI ShopMessageWindowPrefab()
	{
		GameObject prefab = EngineLoop.CreatePrefab( "MessageWindowNGUI" );
		MessageWindowNGUI window = prefab.AddComponent<MessageWindowNGUI>();
		window.m_label = ShopNode<UILabel>( "Label", prefab );
		window.m_normalButtonOk = Node( "ButtonOk", prefab );
		window.m_normalButtonCancel = Node( "ButtonCancel", prefab );
		window.m_okOnlyButtonOk = Node( "ButtonOkOnly", prefab );
		return window;
	}

	/// <summary>An ItemBoxContainer with _icons ItemBoxIcon children (with the collider their drag switches).</summary>
	static ItemBoxContainer ShopItemBox( string _name, GameObject _parent, int _icons )
	{
		GameObject box = Node( _name, _parent, typeof( ItemBoxContainer ) );
		for ( int i = 0; i < _icons; ++i ) {
			Node( "Icon" + i, box, typeof( ItemBoxIcon ), typeof( SphereCollider ) );
		}
		return box.GetComponent<ItemBoxContainer>();
	}

	// ---- my room ----

	static void BuildMyRoom()
	{
		GameObject root = Node( "MyRoomRootScene", null, typeof( MyRoomRootScene ) );
		root.active = true;
	}

	/// <summary>The item and weapon tables (scene objects the screens read; no code creates them).</summary>
	static void ShopTables()
	{
		Node( "WeaponParamCollection", null, typeof( WeaponParamCollection ) ).active = true;
		Node( "ItemParamCollection", null, typeof( ItemParamCollection ) ).active = true;
	}

	static void BuildMyRoomItem()
	{
		ShopTables();
		GameObject root = Node( "MyRoomRootSceneItem", null, typeof( MyRoomRootSceneItem ) );
		MyRoomRootSceneItem scene = root.GetComponent<MyRoomRootSceneItem>();
		scene.m_messageBoxPrefab = ShopMessageWindowPrefab();
		scene.m_itemDetailWindow = ShopNode<ShopItemDetailWindowNGUI>( "ItemDetailWindow", root );
		scene.m_guiItemBox = ShopItemBox( "ItemBox", root, SHOP_BOX_ICONS );
		scene.m_guiBag = ShopItemBox( "ItemBag", root, SHOP_BAG_ICONS );
		scene.m_tweenModeChange = ShopTween( "TweenModeChange", root, "OnModeChangeEnd" );
		scene.m_takeOutFromBagButtonRoot = ShopTakeOutButton( "TakeOutFromBag", root );
		scene.m_takeOutFromBagButtonRoot.active = false;	// the send mode shows it
		scene.m_takeOutFromItemBoxButtonRoot = ShopTakeOutButton( "TakeOutFromItemBox", root );
		root.active = true;
	}

	/// <summary>A tween under _receiver that calls _handler on it when it ends (NGUI's Event Receiver, Call When Finished).</summary>
	static UITweener ShopTween( string _name, GameObject _receiver, string _handler )
	{
		UITweener tween = ShopNode<UITweener>( _name, _receiver );
		tween.eventReceiver = _receiver;
		tween.callWhenFinished = _handler;
		return tween;
	}

	/// <summary>A take-out button with the collider an icon is dropped on; a material dropped on it warns the scene.</summary>
	static GameObject ShopTakeOutButton( string _name, GameObject _root )
	{
		MyRoomItemTakeOutButton button = Node( _name, _root, typeof( MyRoomItemTakeOutButton ), typeof( SphereCollider ) ).GetComponent<MyRoomItemTakeOutButton>();
		button.m_warningObject = _root;
		button.m_warningFunction = "OnTakeWarning";
		return button.gameObject;
	}

	static void BuildMyRoomParam()
	{
		GameObject root = Node( "MyRoomParamScene", null, typeof( MyRoomParamScene ) );
		MyRoomParamScene scene = root.GetComponent<MyRoomParamScene>();
		MyRoomParamUpConnect connect = ShopPrefab<MyRoomParamUpConnect>( "MyRoomParamUpConnect" );
		ShopFill( connect, 0 );
		scene.m_paramUpConnectPrefab = connect;
		scene.m_MessageWindowNGUIPrefab = ShopMessageWindowPrefab().gameObject;
		scene.m_fontBefore = ShopLabels( "Before", root, 4 );
		scene.m_fontAfter = ShopLabels( "After", root, 4 );
		scene.m_fontGrowthPoint = ShopLabels( "GrowthPoint", root, 4 );
		scene.m_fontRate = ShopLabels( "Rate", root, 4 );
		root.active = true;
	}

	static void BuildMyRoomWeapon()
	{
		ShopTables();
		GameObject root = Node( "MyRoomWeaponScene", null, typeof( MyRoomWeaponScene ) );
		MyRoomWeaponScene scene = root.GetComponent<MyRoomWeaponScene>();
		scene.m_weaponCamera = ShopNode<Camera>( "WeaponCamera", root );
		scene.m_itemBoxGUI = ShopItemBox( "ItemBox", root, SHOP_BOX_ICONS );
		scene.m_itemBoxTween = ShopTween( "ItemBoxTween", root, "OnItemBoxTweenEnd" );
		scene.m_backButtonTween = ShopNode<UITweener>( "BackButtonTween", root );
		scene.m_weaponDetailWindow = ShopNode<ShopRecipeWeaponDetail>( "WeaponDetail", root );
		scene.m_weaponDetailTween = ShopNode<UITweener>( "WeaponDetailTween", root );
		scene.m_weaponSlot = new MyRoomWeaponSlotIcon[4];
		for ( int i = 0; i < scene.m_weaponSlot.Length; ++i ) {
			scene.m_weaponSlot[i] = Node( "WeaponSlot" + i, root, typeof( MyRoomWeaponSlotIcon ), typeof( SphereCollider ) ).GetComponent<MyRoomWeaponSlotIcon>();
			scene.m_weaponSlot[i].m_slotNo = i;
			ShopFill( scene.m_weaponSlot[i], 0 );
		}
		root.active = true;
	}

	static void BuildMyRoomArmor()
	{
		ShopTables();
		GameObject root = Node( "MyRoomArmor", null, typeof( MyRoomArmor ) );
		MyRoomArmor scene = root.GetComponent<MyRoomArmor>();
		string[] slots = { "Head", "Body", "Leg" };
		for ( int i = 0; i < slots.Length; ++i ) {
			// the slots down the right of the screen, as the prefab lays them out: a worn armor's icon, or the slot's own
			// (empty) sprite, is where the finger drops a box icon
			Vector3 at = new Vector3( 380f, 150f - 150f * i, 0f );
			MenuDragButton slot = StartButton( "Button" + slots[i], root );
			slot.transform.position = at;
			slot.m_sprite.m_dispWidth = slot.m_sprite.m_dispHeight = 85f;
			Node( "SpriteArmorIcon" + slots[i], root, typeof( SpriteObject ) ).transform.position = at;
		}
		Node( "ButtonBlank", root, typeof( MenuDragButton ) );
		scene.m_guiItemBox = ShopArmorItemBox( root );
		scene.m_iconTexture = ShopNode<GUIMyRoomItemSettingIconTexture>( "IconTexture", root );
		scene.m_armorSpecWindow = ShopArmorSpecWindow( root );
		scene.m_statusChange = ShopNode<GUIMYRoomPlayerStatucChange>( "StatusChange", root );
		foreach ( string name in new string[] { "MaxHP", "Heal", "Reload", "Critical", "OverBoost" } ) {
			Node( "FontCurrent" + name, scene.m_statusChange.gameObject, typeof( TextMesh ), typeof( MeshRenderer ) );
			Node( "FontNew" + name, scene.m_statusChange.gameObject, typeof( TextMesh ), typeof( MeshRenderer ) );
		}
		Node( "SpriteBase", scene.m_statusChange.gameObject, typeof( SpriteObject ) );
		scene.m_backButton = ShopNode<MenuDragButton>( "ButtonBack", root );
		scene.m_messageWindowPrefab = ShopPrefab<MessageWindow>( "MessageWindow" ).gameObject;
		root.active = true;
	}

	/// <summary>The old warehouse box of the armor screen with the textures, sprites and page buttons its Awake/Start look up.</summary>
	static GUIMyRoomItemSetting ShopArmorItemBox( GameObject _root )
	{
		GUIMyRoomItemSetting box = ShopNode<GUIMyRoomItemSetting>( "ItemBox", _root );
		box.m_boxType = GUIMyRoomItemSetting.ItemBoxType.Item;	// the prefab's box type: MyRoomArmor never calls Init
		GameObject go = box.gameObject;
		Node( "TextureWeaponSetting", go, typeof( SpriteManager ) );
		Node( "TextureMenuCommon", go, typeof( SpriteManager ) );
		Node( "SpriteBase", go, typeof( SpriteObject ) );
		Node( "SpriteSelectIcon", go, typeof( SpriteObject ) );
		for ( int i = 1; i <= 5; ++i ) {
			Node( "SpritePageIcon" + i, go, typeof( SpriteObject ) );
			Node( "SpritePageSelect" + i + "Base", go, typeof( SpriteObject ) );
		}
		foreach ( string page in new string[] { "A", "B", "C", "D" } ) {
			Node( "SpritePageIcon" + page, go, typeof( SpriteObject ) );
			Node( "ButtonPageSelect" + page, go, typeof( MenuDragButton ) );
		}
		box.m_iconTextureHolder = ShopNode<GUIMyRoomItemSettingIconTexture>( "IconTextureHolder", go );
		// the item box shows counts: the places of the count digits 0-9 on the (blank) count texture
		box.m_iconTextureHolder.m_textureLeftUpCount = new Vector2[10];
		box.m_iconTextureHolder.m_textureLeftUpCountMax = new Vector2[10];
		return box;
	}

	/// <summary>The armor spec window: the avatar prefab it instantiates (with the animation it plays) and its named sprites and fonts.</summary>
	static GUIMyRoomArmorSpecWindow ShopArmorSpecWindow( GameObject _root )
	{
		GUIMyRoomArmorSpecWindow window = ShopNode<GUIMyRoomArmorSpecWindow>( "ArmorSpecWindow", _root );
		GameObject go = window.gameObject;
		GameObject avatar = EngineLoop.CreatePrefab( "Avatar", typeof( PlayerAvatar ) );
		Node( "Model", avatar, typeof( Animation ) );
		window.m_avatarPrefab = avatar;
		window.m_baseModelPrefab = EngineLoop.CreatePrefab( "BaseModel" );
		Node( "SpriteArmorSpecBase", go, typeof( SpriteObject ) );
		Node( "Param", go );
		foreach ( string name in new string[] { "Name", "Position", "MaxHP", "Heal", "Critical", "Reload", "OverBoost" } ) {
			Node( "FontArmor" + name, go, typeof( TextMesh ), typeof( MeshRenderer ) );
		}
		return window;
	}

	// ---- shop ----

	/// <summary>
	/// Gives every empty public field a component of _c declares (Game's own fields) a blank placeholder: a child
	/// node with the field's component (its own fields filled the same way, _depth levels down), a child node for
	/// GameObject/Transform, a prefab for *Prefab GameObjects and MessageWindowNGUI. Arrays and Object-typed prefab
	/// fields are left to the caller.
	/// </summary>
	static void ShopFill( Component _c, int _depth )
	{
		foreach ( FieldInfo field in _c.GetType().GetFields( BindingFlags.Public | BindingFlags.Instance ) ) {
			Type type = field.FieldType;
			if ( field.DeclaringType.Assembly != typeof( ShopScene ).Assembly || !ReferenceEquals( field.GetValue( _c ), null ) ) {
				continue;
			}
			if ( type == typeof( MessageWindowNGUI ) ) {
				field.SetValue( _c, ShopMessageWindowPrefab() );
			} else if ( type == typeof( GameObject ) ) {
				field.SetValue( _c, field.Name.Contains( "Prefab" ) ? EngineLoop.CreatePrefab( field.Name ) : Node( field.Name, _c.gameObject ) );
			} else if ( type == typeof( Transform ) ) {
				field.SetValue( _c, Node( field.Name, _c.gameObject ).transform );
			} else if ( typeof( Component ).IsAssignableFrom( type ) && !type.IsAbstract ) {
				// an arrow effect's Awake takes the sprite on its own object
				Type[] components = type == typeof( ShopUpgradeArrowEffect ) ? new Type[] { type, typeof( UISprite ) } : new Type[] { type };
				Component child = Node( field.Name, _c.gameObject, components ).GetComponent( type );
				field.SetValue( _c, child );
				ShopDetailParts( child as ShopRecipeWeaponDetail );
				ShopMaterialParts( child as ShopRecipeMaterialList );
				if ( _depth > 0 && type.Assembly == typeof( ShopScene ).Assembly ) {
					ShopFill( child, _depth - 1 );
				}
			}
		}
	}

	/// <summary>
	/// What a weapon detail window's Init and Update use beyond its plain fields: the three part buttons (shown,
	/// not shown, no part, their sprites), the base model it clones for the avatar, and an avatar whose animated
	/// model holds the weapon bone the avatar's weapon is put on. Its other fields are filled as ShopFill does.
	/// </summary>
	static void ShopDetailParts( ShopRecipeWeaponDetail _detail )
	{
		if ( _detail == null ) {
			return;
		}
		GameObject go = _detail.gameObject;
		_detail.m_activeButton = ShopObjects( "ActiveButton", go, 3 );
		_detail.m_nonActiveButton = ShopObjects( "NonActiveButton", go, 3 );
		_detail.m_emptyButton = ShopObjects( "EmptyButton", go, 3 );
		_detail.m_partsButtonSprite = ShopNodes<UISprite>( "PartsButtonSprite", go, 3 );
		_detail.m_baseModelPrefab = EngineLoop.CreatePrefab( "BaseModel" );
		GameObject avatar = Node( "Avatar", go );
		GameObject bone = Node( "Model", avatar, typeof( Animation ) );
		foreach ( string name in "n_under/kosi_position/n_upper/nc_b_hara/nc_b_mune/nc_b_R_sakotu/nc_b_R_ude01/nc_b_R_ude02/nc_b_R_te/nc_b_weapon".Split( '/' ) ) {
			bone = Node( name, bone );
		}
		_detail.m_avatar = avatar.AddComponent<PlayerAvatar>();
		ShopFill( _detail, 1 );
	}

	/// <summary>The four material places a recipe's material list sets: its none sprite, name, count and icon.</summary>
	static void ShopMaterialParts( ShopRecipeMaterialList _list )
	{
		if ( _list == null ) {
			return;
		}
		GameObject go = _list.gameObject;
		_list.m_materialNoneSprite = ShopObjects( "MaterialNone", go, 4 );
		_list.m_materialName = ShopLabels( "MaterialName", go, 4 );
		_list.m_materialCount = ShopLabels( "MaterialCount", go, 4 );
		_list.m_materialIcon = ShopNodes<UISprite>( "MaterialIcon", go, 4 );
	}

	static GameObject[] ShopObjects( string _name, GameObject _parent, int _count )
	{
		GameObject[] nodes = new GameObject[_count];
		for ( int i = 0; i < _count; ++i ) {
			nodes[i] = Node( _name + i, _parent );
		}
		return nodes;
	}

	static void ShopArray<T>( string _name, GameObject _parent, int _count, T[] _array ) where T : Component
	{
		for ( int i = 0; i < _count; ++i ) {
			_array[i] = ShopNode<T>( _name + i, _parent );
			ShopFill( _array[i], 1 );
		}
	}

	static void BuildMenuShop()
	{
		ShopTables();
		GameObject root = Node( "ShopScene", null, typeof( ShopScene ) );
		ShopScene scene = root.GetComponent<ShopScene>();
		scene.m_buyWeaponMenu = ShopBuyMenu( root );
		scene.m_sellMenu = ShopSellMenu( root );
		scene.m_upgradeMenu = ShopReinforceMenu( root );
		scene.m_createMenu = ShopCreateMenu( root );
		scene.m_customMenu = ShopCustomMenu( "CustomMenu", root );
		scene.m_recipeShop = ShopRecipeMenu( root );
		ShopCreateWatch( root );
		ShopFill( scene, 0 );
		root.active = true;
	}

	/// <summary>The buy list: the two button templates sit under their list roots (the clones go beside them).</summary>
	static ShopBuyWeaponMenu ShopBuyMenu( GameObject _root )
	{
		ShopBuyWeaponMenu buy = ShopNode<ShopBuyWeaponMenu>( "BuyWeaponMenu", _root );
		buy.m_itemListRootWeapon = Node( "ItemListRootWeapon", buy.gameObject );
		buy.m_itemListRootItem = Node( "ItemListRootItem", buy.gameObject );
		buy.m_buttonTemplate = Node( "ButtonTemplate", buy.m_itemListRootWeapon, typeof( ShopBuyWeaponButton ) );
		buy.m_buttonTemplateItem = Node( "ButtonTemplateItem", buy.m_itemListRootItem, typeof( ShopBuyWeaponButton ) );
		ShopFill( buy.m_buttonTemplate.GetComponent<ShopBuyWeaponButton>(), 0 );
		ShopFill( buy.m_buttonTemplateItem.GetComponent<ShopBuyWeaponButton>(), 0 );
		ShopFill( buy, 2 );
		buy.gameObject.active = false;	// StartSelect shows it
		return buy;
	}

	static ShopSellScene ShopSellMenu( GameObject _root )
	{
		ShopSellScene sell = ShopNode<ShopSellScene>( "SellMenu", _root );
		sell.m_guiItemBoxRoot = Node( "SellItemBoxRoot", sell.gameObject );
		sell.m_guiItemBox = ShopItemBox( "SellItemBox", sell.m_guiItemBoxRoot, SHOP_BOX_ICONS );
		ShopFill( sell, 2 );
		sell.gameObject.active = false;	// StartItem/StartWeapon show it
		sell.m_guiItemBoxRoot.active = false;
		return sell;
	}

	static ShopReinforce ShopReinforceMenu( GameObject _root )
	{
		ShopReinforce reinforce = ShopNode<ShopReinforce>( "UpgradeMenu", _root );
		GameObject go = reinforce.gameObject;
		reinforce.m_itemBoxRoot = Node( "UpgradeItemBoxRoot", go );
		reinforce.m_itemBoxRoot.active = false;	// StartSelect shows it
		reinforce.m_itemBox = ShopItemBox( "UpgradeItemBox", reinforce.m_itemBoxRoot, SHOP_BOX_ICONS );
		reinforce.m_reinforceConnectPrefab = EngineLoop.CreatePrefab( "ShopWeaponReinforceConnect", typeof( ShopWeaponReinforceConnect ) );
		reinforce.m_upgradeParamButton = new ShopUpgradeParamButton[3];
		ShopArray( "UpgradeParamButton", go, 3, reinforce.m_upgradeParamButton );
		reinforce.m_weaponSlot = new MyRoomWeaponSlotIcon[4];
		ShopArray( "WeaponSlot", go, 4, reinforce.m_weaponSlot );
		for ( int i = 0; i < reinforce.m_weaponSlot.Length; ++i ) {
			reinforce.m_weaponSlot[i].m_slotNo = i;
		}
		reinforce.m_partsArrow = new GameObject[3];
		for ( int i = 0; i < reinforce.m_partsArrow.Length; ++i ) {
			reinforce.m_partsArrow[i] = Node( "PartsArrow" + i, go );
		}
		ShopFill( reinforce, 2 );
		return reinforce;
	}

	/// <summary>
	/// A recipe list of _type for _parent (the recipe shop it tells of a pressed recipe; the create list has none
	/// and tells its recipeEvent): the scroll set it clones per phase (a tween and its "list" child, under the
	/// scroll parent), the label prefab it clones per recipe and the phase label.
	/// </summary>
	static ShopRecipeList ShopRecipeListNode( GameObject _root, ShopRecipeList.ListType _type, ShopRecipeScene _parent )
	{
		ShopRecipeList list = ShopNode<ShopRecipeList>( "RecipeList", _root );
		list.m_listType = _type;
		list.m_parent = _parent;
		GameObject scrollParent = Node( "ScrollParent", list.gameObject );
		list.m_scrollSet = Node( "ScrollSet", scrollParent, typeof( UITweener ) );
		Node( "list", list.m_scrollSet );
		GameObject label = EngineLoop.CreatePrefab( "RecipeLabel" );
		ShopFill( Node( "Label", label, typeof( ShopRecipeLabel ) ).GetComponent<ShopRecipeLabel>(), 0 );
		list.m_labelPrefab = label;
		list.m_labelPhase = ShopNode<UILabel>( "LabelPhase", list.gameObject );
		return list;
	}

	static ShopCreate ShopCreateMenu( GameObject _root )
	{
		ShopCreate create = ShopNode<ShopCreate>( "CreateMenu", _root );
		// the list lists the recipes bought when it wakes: when its root is first shown
		create.m_recipeListRoot = Node( "RecipeListRoot", create.gameObject );
		create.m_recipeListRoot.active = false;
		create.m_recipeList = ShopRecipeListNode( create.m_recipeListRoot, ShopRecipeList.ListType.BoughtRecipe, null );
		create.m_weaponChoiceRoot = Node( "WeaponChoiceRoot", create.gameObject );
		create.m_weaponChoiceTemplate = Node( "WeaponChoiceTemplate", create.m_weaponChoiceRoot );
		ShopFill( create, 2 );
		return create;
	}

	static ShopRecipeScene ShopRecipeMenu( GameObject _root )
	{
		ShopRecipeScene recipe = ShopNode<ShopRecipeScene>( "RecipeShop", _root );
		recipe.m_recipeList = ShopRecipeListNode( recipe.gameObject, ShopRecipeList.ListType.RecipeShop, recipe );
		ShopFill( recipe, 2 );
		return recipe;
	}

	/// <summary>ShopWeaponCustom with the panels, tweens and sprites its scenes switch.</summary>
	static ShopWeaponCustom ShopCustomMenu( string _name, GameObject _root )
	{
		ShopWeaponCustom custom = ShopNode<ShopWeaponCustom>( _name, _root );
		custom.m_ItemBox = Node( "ItemBoxPanel", custom.gameObject );
		custom.m_ItemBox.active = false;	// SetPanelEnable shows it
		custom.m_ItemBoxContainer = ShopItemBox( "CustomItemBox", custom.m_ItemBox, SHOP_BOX_ICONS );
		custom.m_PrefabMessageWindow = ShopMessageWindowPrefab().gameObject;
		custom.m_PrefabTipsWIndow = ShopMessageWindowPrefab().gameObject;
		ShopFill( custom, 1 );
		// the buttons (their names tell the scenes which was pressed), states and labels the scenes find by name
		ShopChildren( custom.m_MaterialSelect, "button_ok", "button_ng", "button_cancel", "button_left_spec", "button_left_select",
			"button_right_spec", "button_right_select" );
		ShopNode<UILabel>( "label_confirm", custom.m_MaterialSelect );
		ShopChildren( custom.m_ItemBox, "button_cancel" );
		ShopChildren( custom.m_PartsSelect, "button_ok", "button_cancel", "button_burst", "button_charge" );
		GameObject spec = custom.m_WeaponSpec;
		ShopChildren( spec, "button_cancel", "button_main", "button_burst", "button_charge" );
		ShopNode<UILabel>( "label_custom_count", spec );
		ShopChildren( Node( "StateMaterialEntry", spec ), "button_entry" );
		GameObject combine = Node( "StateCombine", spec );
		ShopChildren( combine, "button_combine" );
		ShopNode<UILabel>( "label_price", combine );
		ShopNode<UILabel>( "label_time", combine );
		GameObject developing = Node( "StateDeveloping", spec );
		ShopChildren( developing, "button_receive", "time_develop" );
		ShopNode<UILabel>( "label_develop_time", developing );
		return custom;
	}

	static void ShopChildren( GameObject _parent, params string[] _names )
	{
		foreach ( string name in _names ) {
			Node( name, _parent );
		}
	}

	/// <summary>
	/// The create/custom countdown that the create and custom views read the time left from, and the check that
	/// asks the server when it has run out (scene objects: no code creates them).
	/// </summary>
	static void ShopCreateWatch( GameObject _root )
	{
		Node( "CreateCountDown", _root, typeof( ShopCreateCountDown ), typeof( ShopCommAutoUpdateCheck ) );
	}

	static void BuildMenuWeaponCustom()
	{
		ShopTables();
		ShopWeaponCustom custom = ShopCustomMenu( "ShopWeaponCustom", null );
		ShopCreateWatch( custom.gameObject );
		custom.gameObject.active = true;
	}
}
