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

	static T ShopNode<T>( string _name, GameObject _parent ) where T : Component
	{
		return Node( _name, _parent, typeof( T ) ).GetComponent<T>();
	}

	static UILabel[] ShopLabels( string _name, GameObject _parent, int _count )
	{
		UILabel[] labels = new UILabel[_count];
		for ( int i = 0; i < _count; ++i ) {
			labels[i] = ShopNode<UILabel>( _name + i, _parent );
		}
		return labels;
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
		foreach ( string name in new string[] { "ButtonHead", "ButtonBody", "ButtonLeg", "ButtonBlank" } ) {
			Node( name, root, typeof( MenuDragButton ) );
		}
		foreach ( string name in new string[] { "SpriteArmorIconHead", "SpriteArmorIconBody", "SpriteArmorIconLeg" } ) {
			Node( name, root, typeof( SpriteObject ) );
		}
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
				Component child = Node( field.Name, _c.gameObject, type ).GetComponent( type );
				field.SetValue( _c, child );
				if ( _depth > 0 && type.Assembly == typeof( ShopScene ).Assembly ) {
					ShopFill( child, _depth - 1 );
				}
			}
		}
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
	/// A recipe list: the scroll set it clones per phase (a tween and its "list" child, under the scroll parent)
	/// and the label prefab it clones per recipe.
	/// </summary>
	static ShopRecipeList ShopRecipeListNode( string _name, GameObject _parent )
	{
		ShopRecipeList list = ShopNode<ShopRecipeList>( _name, _parent );
		GameObject scrollParent = Node( "ScrollParent", list.gameObject );
		list.m_scrollSet = Node( "ScrollSet", scrollParent, typeof( UITweener ) );
		Node( "list", list.m_scrollSet );
		GameObject label = EngineLoop.CreatePrefab( "RecipeLabel" );
		ShopFill( Node( "Label", label, typeof( ShopRecipeLabel ) ).GetComponent<ShopRecipeLabel>(), 0 );
		list.m_labelPrefab = label;
		ShopFill( list, 0 );
		return list;
	}

	static ShopCreate ShopCreateMenu( GameObject _root )
	{
		ShopCreate create = ShopNode<ShopCreate>( "CreateMenu", _root );
		create.m_recipeList = ShopRecipeListNode( "RecipeList", create.gameObject );
		create.m_weaponChoiceRoot = Node( "WeaponChoiceRoot", create.gameObject );
		create.m_weaponChoiceTemplate = Node( "WeaponChoiceTemplate", create.m_weaponChoiceRoot );
		ShopFill( create, 2 );
		return create;
	}

	static ShopRecipeScene ShopRecipeMenu( GameObject _root )
	{
		ShopRecipeScene recipe = ShopNode<ShopRecipeScene>( "RecipeShop", _root );
		recipe.m_recipeList = ShopRecipeListNode( "RecipeList", recipe.gameObject );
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
		return custom;
	}

	static void BuildMenuWeaponCustom()
	{
		ShopTables();
		ShopWeaponCustom custom = ShopCustomMenu( "ShopWeaponCustom", null );
		custom.gameObject.active = true;
	}
}
