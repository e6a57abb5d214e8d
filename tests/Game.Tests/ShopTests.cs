using System;
using System.Linq;
using UnityEngine;
using Xunit;
using static TestScenes;

/// <summary>
/// The shop against the server stand-in: buy, sell, recipe buy, create, reinforce, custom. Each test logs in
/// through the title, makes a character on the server and goes through the screens by their buttons, as NGUI sends
/// them; no screen job logs an exception.
/// </summary>
[Collection( "Engine" )]
public sealed class ShopTests : ServerTest
{
	/// <summary>
	/// Shop → Item → Buy: picking the first item and confirming spends its server price in item element and
	/// puts one more of it into the warehouse box.
	/// </summary>
	[Fact]
	public void BuyingAnItemSpendsItemElementAndPutsItInTheBox()
	{
		OpenLobby( "Shopper" );
		ShopScene shop = OpenShop();
		// Read once the shop is open, so only the purchase can change it.
		int ieBefore = PlayerData.instance.ActiveCharacterData.itemElement;

		ShopBuyWeaponMenu buy = BuyItem( shop );
		ItemParam.ID bought = FirstItemOnSale();
		// The price comes from the server's own shop table, so a client-side price would not
		// satisfy this.
		Assert.Equal( ieBefore - ServerPrice( bought ), PlayerData.instance.ActiveCharacterData.itemElement );
		Assert.Equal( 1, PlayerData.instance.itemBox.GetItemCount( bought ) );
		Assert.Equal( ShopBuyWeaponMenu.State.Main, buy.m_state );
		AssertNoException();
	}

	/// <summary>
	/// Shop → Item → Sell: pressing the bought item in the box and confirming gives its sell price and empties it.
	/// </summary>
	[Fact]
	public void SellingTheBoughtItemBackGivesItsSellPriceAndEmptiesTheSlot()
	{
		OpenLobby( "Shopper" );
		ShopScene shop = OpenShop();
		BuyItem( shop );
		ItemParam.ID bought = FirstItemOnSale();
		int ieAfterBuy = PlayerData.instance.ActiveCharacterData.itemElement;

		// back to the buy/sell choice, then sell
		shop.m_buyWeaponMenu.gameObject.SendMessage( "OnPushButtonBack", null );
		Assert.True( Until( () => shop.m_state == ShopScene.State.BuySellSelect, 5 ) );
		shop.gameObject.SendMessage( "OnPushButtonSell", null );
		Assert.True( Until( () => shop.m_sellMenu.m_state == ShopSellScene.State.Main, 5 ) );

		// The icon is found by the item's id as an int.
		ItemBoxIcon icon = IconHolding( shop.m_sellMenu.m_guiItemBox, (int)bought );
		Press( icon );
		Assert.True( Until( () => shop.m_sellMenu.m_state == ShopSellScene.State.Detail, 5 ) );
		shop.m_sellMenu.gameObject.SendMessage( "OnPushButtonDetailSell", null );
		// Confirms the sale; the second OK below closes the end message.
		Answer( "OnOk" );
		Assert.True( Until( () => shop.m_sellMenu.m_state == ShopSellScene.State.SellEndMessage, 10 ) );
		Answer( "OnOk" );

		// The sell price is also taken from the server's table.
		Assert.Equal( ieAfterBuy + ServerSell( bought ), PlayerData.instance.ActiveCharacterData.itemElement );
		Assert.Equal( 0, PlayerData.instance.itemBox.GetItemCount( bought ) );
		AssertNoException();
	}

	/// <summary>
	/// Recipe shop: pressing recipe 1 in the list, then buy and OK in its detail, spends its price and makes it
	/// developable (new mark on); the list is shown again.
	/// </summary>
	[Fact]
	public void BuyingARecipeSpendsItsPriceAndMakesItDevelopable()
	{
		OpenLobby( "Shopper" );
		ShopScene shop = OpenShop();
		int ieBefore = PlayerData.instance.ActiveCharacterData.itemElement;
		// Not developable before, so the purchase is what makes it so.
		Assert.False( PlayerData.instance.ActiveCharacterData.CanDevelopRecipeNo( 1 ) );

		BuyRecipe( shop, 1 );

		CharacterData data = PlayerData.instance.ActiveCharacterData;
		Assert.True( data.CanDevelopRecipeNo( 1 ) );
		Assert.True( data.NeedDevelopRecipeNewMark( 1 ) );
		Assert.Equal( ieBefore - RecipeCollection.Get( 1 ).price, data.itemElement );
		AssertNoException();
	}

	/// <summary>
	/// Create: with recipe 1 and its base weapon bought, the create list holds only that recipe. Without its
	/// materials OK is refused on the screen and nothing is spent; with them the create spends its create price and
	/// uses up the base weapon and the materials. The open view counts down and, once the server's make time is over, shows the weapon finished;
	/// its OK puts the recipe's weapon into the warehouse box.
	/// </summary>
	[Fact]
	public void ACreateIsRefusedWithoutMaterialsMadeWithThemAndReceivedInTheOpenView()
	{
		OpenLobby( "Shopper" );
		ShopScene shop = OpenShop();
		BuyRecipe( shop, 1 );
		WeaponRecipe recipe = RecipeCollection.Get( 1 );
		BuyWeapon( shop, recipe.baseWeaponID );
		BackToCategories( shop );
		ShopCreate create = OpenCreateDetail( shop, recipe );
		// Only the bought recipe with its base weapon may be listed.
		Assert.Single( create.m_recipeList.GetComponentsInChildren<ShopRecipeLabel>() );

		// no materials: OK is refused on the screen and the server keeps nothing in the making
		int ieBefore = PlayerData.instance.ActiveCharacterData.itemElement;
		create.gameObject.SendMessage( "OnPushButtonDetailOk", null );
		Wait( () => create.m_state == ShopCreate.State.CreateError, 5, "refusal" );
		Answer( "OnOk" );
		Wait( () => create.m_state == ShopCreate.State.RecipeDetail, 5, "back to the detail" );
		// This reloads the value from the server, so an unchanged value shows nothing was spent
		// there.
		PlayerData.instance.RefreshItemElement();
		Assert.Equal( ieBefore, PlayerData.instance.ActiveCharacterData.itemElement );

		// with the materials
		Store( category_gamedata.ITEMBOX0, 0, (byte)recipe.material1, 0, (byte)recipe.materialCount1,
			(byte)recipe.material2, 0, (byte)recipe.materialCount2 );
		// Back to the list and the label pressed again, as on the first open.
		create.gameObject.SendMessage( "OnPushButtonBack", null );
		Wait( () => create.m_state == ShopCreate.State.RecipeList, 5, "recipe list" );
		PressLabel( create.m_recipeList, recipe );
		Answer( "OnOk" );	// the detail's tips
		Wait( () => create.m_state == ShopCreate.State.RecipeDetail, 5, "detail" );
		create.gameObject.SendMessage( "OnPushButtonDetailOk", null );
		Answer( "OnOk" );
		Wait( () => create.isEnd, 10, "create" );
		CharacterData data = PlayerData.instance.ActiveCharacterData;
		Assert.Equal( CharacterData.WeaponCreateStatus.CREATING, data.weaponCreateStatus );
		Assert.Equal( ieBefore - recipe.createPrice, data.itemElement );
		Assert.Null( FirstWeapon() );
		Assert.Equal( 0, PlayerData.instance.itemBox.GetItemCount( (ItemParam.ID)recipe.material1 ) );
		Assert.Equal( 0, PlayerData.instance.itemBox.GetItemCount( (ItemParam.ID)recipe.material2 ) );

		// the open view counts down; the server's time up, it sees the weapon finished and OK receives it
		Wait( () => shop.m_state == ShopScene.State.CustomizeSelect, 5, "customize select" );
		shop.gameObject.SendMessage( "OnPushCustomCreate", null );
		ShopCreateCheck check = create.m_createCheck;
		Wait( () => check.m_state == ShopCreateCheck.State.CreatingDisp, 5, "creating view" );
		// The count-down must be within 5 seconds under the recipe's make time.
		Assert.InRange( ShopCreateCountDown.lostSecond, recipe.makeTime - 5, recipe.makeTime );
		m_server.FinishCreationsNow();
		Wait( () => check.m_state == ShopCreateCheck.State.CreateEndMessage, 40, "finished" );
		Answer( "OnOk" );
		// SendMessage matches by exact name. This handler ends in "OK", unlike the create detail's
		// "Ok".
		check.gameObject.SendMessage( "OnPushButtonDetailOK", null );
		Wait( () => check.isEnd, 10, "receive" );
		Assert.Equal( recipe.weaponID, FirstWeapon().idBody );
		Assert.Equal( CharacterData.WeaponCreateStatus.NONE, PlayerData.instance.ActiveCharacterData.weaponCreateStatus );
		AssertNoException();
	}

	/// <summary>
	/// Custom → Upgrade: the starter rifle in its slot, its detail's upgrade button, its first parameter and OK
	/// raise that parameter's count by one on the server for its price. With less item element than the price,
	/// the screen refuses and nothing is sent.
	/// </summary>
	[Fact]
	public void ReinforcingAWeaponParameterRaisesItsCountAndIsRefusedWithoutItsPrice()
	{
		OpenLobby( "Shopper" );
		ShopScene shop = OpenShop();
		ShopReinforce reinforce = shop.m_upgradeMenu;
		ShopUpgradeParamButton first = OpenReinforceParams( shop );
		ItemBoxWeaponSingle weapon = PlayerData.instance.ActiveCharacterData.GetWeaponSlot( 0 );
		// The price is read at reinforce count 0, before the first step changes it.
		int price = ShopReinforceParam.GetReloadIE( weapon, WeaponData.ActionType.ACT1, ShopReinforceParam.IE_CATEGORY.MECHA );
		int ieBefore = PlayerData.instance.ActiveCharacterData.itemElement;

		first.gameObject.SendMessage( "OnPushButton", null );
		Answer( "OnOk" );
		Wait( () => reinforce.m_state == ShopReinforce.State.ParamUpEffect, 10, "reinforce" );
		Assert.Equal( 1, PlayerData.instance.ActiveCharacterData.GetWeaponSlot( 0 ).GetReinforceCount( WeaponData.ActionType.ACT1 ) );
		Assert.Equal( ieBefore - price, PlayerData.instance.ActiveCharacterData.itemElement );

		// the next step costs more than is left
		Wait( () => reinforce.m_state == ShopReinforce.State.UpParamSelect, 10, "parameters again" );
		// Item element is set to exactly the first step's price. A refusal then shows the next
		// step costs more than that.
		SetItemElement( price );
		first.gameObject.SendMessage( "OnPushButton", null );
		Wait( () => reinforce.m_state == ShopReinforce.State.UpgradeNotEnoughIE, 5, "refusal" );
		Answer( "OnOk" );
		Wait( () => reinforce.m_state == ShopReinforce.State.UpParamSelect, 5, "parameters after the refusal" );
		PlayerData.instance.RefreshWeaponBoxAndSlot();
		Assert.Equal( 1, PlayerData.instance.ActiveCharacterData.GetWeaponSlot( 0 ).GetReinforceCount( WeaponData.ActionType.ACT1 ) );
		// The refusal sent nothing, so the stored value stays at price.
		Assert.Equal( price, PlayerData.instance.ActiveCharacterData.itemElement );
		AssertNoException();
	}

	/// <summary>
	/// Custom → Custom: rifle 2 as the base, sniper 29 as the material, its burst part, combine and OK. The server
	/// takes the price the combine view shows, uses up both weapons and makes for the time it shows; once made, the
	/// custom's view receives the rifle with the sniper's burst part (102) as the screen showed it.
	/// </summary>
	[Fact]
	public void ACustomTakesThePriceShownAndStoresThePartShown()
	{
		OpenLobby( "Shopper" );
		// 30000 covers the custom's cost.
		SetItemElement( 30000 );
		ShopScene shop = OpenShop();
		ShopWeaponCustom custom = OpenCombine( shop );
		// Read before combining, so the stored part is compared with what the screen showed.
		int shownPart = custom.SpecPartsBurstWeaponParam.uniqueNo;	// the combined weapon the view shows
		UILabel price = custom.m_WeaponSpec.transform.Find( "StateCombine/label_price" ).GetComponent<UILabel>();
		Assert.Equal( custom.Cost.ToString(), price.text );
		Assert.True( custom.Cost > 0 && custom.Time > 0 );
		int ieBefore = PlayerData.instance.ActiveCharacterData.itemElement;
		PressCustom( custom, custom.m_WeaponSpec.transform.Find( "StateCombine/button_combine" ) );
		Answer( "OnOk" );
		Wait( () => custom.IsEnd, 10, "custom" );

		CharacterData data = PlayerData.instance.ActiveCharacterData;
		// The price is parsed from the label, so the server must take exactly the shown amount.
		Assert.Equal( ieBefore - int.Parse( price.text ), data.itemElement );
		Assert.Equal( CharacterData.WeaponCreateStatus.CREATING, data.weaponCustomStatus );
		// E.g. a Time of 3 allows 175 to 180.
		Assert.InRange( data.weaponCustomLostTime, custom.Time * 60 - 5, custom.Time * 60 );
		Assert.Null( FirstWeapon() );

		m_server.FinishCreationsNow();
		Wait( () => shop.m_state == ShopScene.State.CustomizeSelect, 5, "customize select" );
		shop.gameObject.SendMessage( "OnPushCustomCustom", null );
		Wait( () => PlayerData.instance.ActiveCharacterData.weaponCustomStatus == CharacterData.WeaponCreateStatus.END, 40, "made" );
		Answer( "OnOk" );
		PressCustom( custom, custom.m_WeaponSpec.transform.Find( "StateDeveloping/button_receive" ) );
		Wait( () => custom.IsEnd, 10, "receive" );
		ItemBoxWeaponSingle made = FirstWeapon();
		Assert.Equal( 2, made.idBody );
		Assert.Equal( 102, shownPart );
		Assert.Equal( shownPart, made.idPartsB );
		// The charge part stays the body's default.
		Assert.Equal( WeaponParamCollection.instance.GetData( 2, WeaponData.ActionType.ACT1 ).defaultChargeParts, made.idPartsC );
		AssertNoException();
	}

	/// <summary>
	/// Custom without its price (a new character's item element after buying the two weapons): the server refuses,
	/// the screen says so and stays on the combine view, and both weapons and the item element are kept.
	/// </summary>
	[Fact]
	public void ACustomWithoutItsPriceIsRefusedAndKeepsBothWeapons()
	{
		OpenLobby( "Shopper" );
		ShopScene shop = OpenShop();
		ShopWeaponCustom custom = OpenCombine( shop );
		int ie = PlayerData.instance.ActiveCharacterData.itemElement;
		// Precondition: the fresh character cannot pay, or no refusal would come.
		Assert.True( ie < custom.Cost );

		PressCustom( custom, custom.m_WeaponSpec.transform.Find( "StateCombine/button_combine" ) );
		Answer( "OnOk" );
		Answer( "OnOk" );	// the refusal
		EngineLoop.Run( 3 );
		Assert.False( custom.IsEnd );
		// Both reloads read from the server, so the kept weapons and item element are the
		// server's.
		PlayerData.instance.RefreshWeaponBoxAndSlot();
		PlayerData.instance.RefreshItemElement();
		Assert.Equal( ie, PlayerData.instance.ActiveCharacterData.itemElement );
		Assert.Equal( 2, FirstWeapon().idBody );
		Assert.Equal( CharacterData.WeaponCreateStatus.NONE, PlayerData.instance.ActiveCharacterData.weaponCustomStatus );
		AssertNoException();
	}

	//------------------------------------------------------------------

	internal static ShopScene OpenShop()
	{
		Find<LobbySceneNGUI>().gameObject.SendMessage( "OnPushButtonShop", null );
		Assert.True( Until( () => Application.loadedLevelName == "menuShop" && Find<ShopScene>() != null, 10 ) );
		ShopScene shop = Find<ShopScene>();
		Assert.True( Until( () => shop.m_state == ShopScene.State.CategorySelect, 5 ) );
		return shop;
	}

	/// <summary>Item → Buy → the first item → buy → OK, and the closing message's OK.</summary>
	internal static ShopBuyWeaponMenu BuyItem( ShopScene _shop )
	{
		ShopBuyWeaponMenu buy = OpenBuy( _shop, "OnPushButtonItem" );
		// The first button is the item FirstItemOnSale finds.
		Buy( buy, buy.m_itemListRootItem.GetComponentsInChildren<ShopBuyWeaponButton>()[0] );
		return buy;
	}

	/// <summary>Weapon → Buy (unless the weapon list is open) → weapon _id's button → buy → OK, OK.</summary>
	internal static void BuyWeapon( ShopScene _shop, int _id )
	{
		ShopBuyWeaponMenu buy = _shop.m_buyWeaponMenu;
		// Successive calls stay in the open weapon list instead of reopening it.
		if ( _shop.m_state != ShopScene.State.BuyWeapon ) {
			buy = OpenBuy( _shop, "OnPushButtonWeapon" );
		}
		string icon = WeaponParamCollection.instance.GetData( _id, WeaponData.ActionType.ACT1 ).iconName;
		// The button is matched by the weapon's icon name; First throws when none shows it.
		Buy( buy, buy.m_itemListRootWeapon.GetComponentsInChildren<ShopBuyWeaponButton>().First( b => b.m_spriteWeapon.spriteName == icon ) );
	}

	private static ShopBuyWeaponMenu OpenBuy( ShopScene _shop, string _category )
	{
		_shop.gameObject.SendMessage( _category, null );
		Assert.True( Until( () => _shop.m_state == ShopScene.State.BuySellSelect, 5 ) );
		_shop.gameObject.SendMessage( "OnPushButtonBuy", null );
		ShopBuyWeaponMenu buy = _shop.m_buyWeaponMenu;
		Assert.True( Until( () => buy.m_state == ShopBuyWeaponMenu.State.Main, 5 ) );
		return buy;
	}

	private static void Buy( ShopBuyWeaponMenu _buy, ShopBuyWeaponButton _button )
	{
		_button.gameObject.SendMessage( "OnPushButton", null );
		Assert.True( Until( () => _buy.m_state == ShopBuyWeaponMenu.State.Detail, 5 ) );
		_buy.gameObject.SendMessage( "OnPushWeaponBuy", null );
		Answer( "OnOk" );
		// After the confirm, the menu waits on the end message that the second OK closes.
		Assert.True( Until( () => _buy.m_state == ShopBuyWeaponMenu.State.BuyEndMessageWait, 10 ) );
		Answer( "OnOk" );
		Assert.True( Until( () => _buy.m_state == ShopBuyWeaponMenu.State.Main, 5 ) );
	}

	/// <summary>From the buy list back to the buy/sell choice and the categories.</summary>
	internal static void BackToCategories( ShopScene _shop )
	{
		_shop.m_buyWeaponMenu.gameObject.SendMessage( "OnPushButtonBack", null );
		Wait( () => _shop.m_state == ShopScene.State.BuySellSelect, 5, "buy/sell choice" );
		_shop.gameObject.SendMessage( "OnPushButtonBack", null );
		Wait( () => _shop.m_state == ShopScene.State.CategorySelect, 5, "categories" );
	}

	/// <summary>Recipe shop → recipe _id's label → buy → OK; back in the list, its back button.</summary>
	private static void BuyRecipe( ShopScene _shop, int _id )
	{
		_shop.gameObject.SendMessage( "OnPushButtonRecipeShop", null );
		Wait( () => _shop.m_state == ShopScene.State.RecipeShop, 5, "recipe shop" );
		ShopRecipeScene recipes = _shop.m_recipeShop;
		PressLabel( recipes.m_recipeList, RecipeCollection.Get( _id ) );
		recipes.m_detailWindow.gameObject.SendMessage( "OnPushButtonBuy", null );
		Answer( "OnOk" );
		// Waits until the server has granted the recipe.
		Wait( () => PlayerData.instance.ActiveCharacterData.CanDevelopRecipeNo( _id ), 10, "recipe buy" );
		EngineLoop.Run( 3 );	// the list again
		recipes.gameObject.SendMessage( "OnPushButtonBack", null );
		Wait( () => _shop.m_state == ShopScene.State.CategorySelect, 5, "categories" );
	}

	/// <summary>NGUI's press on the label of _recipe in _list.</summary>
	private static void PressLabel( ShopRecipeList _list, WeaponRecipe _recipe )
	{
		string name = TextResourceManager.instance.GetString( TextResourceManager.TextGroup.RECIPE_NAME, _recipe.id );
		Wait( () => _list.GetComponentsInChildren<ShopRecipeLabel>().Length > 0, 5, "recipe list" );
		// The price shown depends on the list: the recipe shop shows the price, the create list
		// the create price. EndsWith allows text before the number.
		ShopRecipeLabel label = _list.GetComponentsInChildren<ShopRecipeLabel>().First( l => l.m_labelName.text == name
			&& l.m_labelPrice.text.EndsWith( ( _list.listType == ShopRecipeList.ListType.RecipeShop ? _recipe.price : _recipe.createPrice ).ToString() ) );
		label.gameObject.SendMessage( "OnLabelButtonPush", null );
		EngineLoop.Run( 3 );
	}

	/// <summary>Custom → _handler (upgrade, create, custom) from the category choice.</summary>
	private static void OpenCustomize( ShopScene _shop, string _handler )
	{
		Wait( () => _shop.m_state == ShopScene.State.CategorySelect, 5, "categories" );
		_shop.gameObject.SendMessage( "OnPushButtonCustom", null );
		Wait( () => _shop.m_state == ShopScene.State.CustomizeSelect, 5, "customize select" );
		_shop.gameObject.SendMessage( _handler, null );
	}

	/// <summary>Custom → Create → the tips → _recipe's label in the create list: its detail is open.</summary>
	internal static ShopCreate OpenCreateDetail( ShopScene _shop, WeaponRecipe _recipe )
	{
		OpenCustomize( _shop, "OnPushCustomCreate" );
		ShopCreate create = _shop.m_createMenu;
		Answer( "OnOk" );
		Wait( () => create.m_state == ShopCreate.State.RecipeList, 5, "create list" );
		PressLabel( create.m_recipeList, _recipe );
		Answer( "OnOk" );
		Wait( () => create.m_state == ShopCreate.State.RecipeDetail, 5, "create detail" );
		return create;
	}

	/// <summary>Custom → Upgrade → the tips → the weapon in slot 0 → the tips → upgrade: its parameter buttons.</summary>
	private static ShopUpgradeParamButton OpenReinforceParams( ShopScene _shop )
	{
		OpenCustomize( _shop, "OnPushCustomUpgrade" );
		ShopReinforce reinforce = _shop.m_upgradeMenu;
		Answer( "OnOk" );
		Wait( () => reinforce.m_state == ShopReinforce.State.WeaponSelect, 5, "weapon select" );
		MyRoomWeaponSlotIcon slot = reinforce.m_weaponSlot[0];
		// A press and release, as NGUI sends for a tap.
		slot.gameObject.SendMessage( "OnPress", true );
		slot.gameObject.SendMessage( "OnPress", false );
		Answer( "OnOk" );
		Wait( () => reinforce.m_state == ShopReinforce.State.PartsSelect, 5, "parts select" );
		reinforce.gameObject.SendMessage( "OnPushDetailUpgradeButton", null );
		Wait( () => reinforce.m_state == ShopReinforce.State.UpParamSelect, 5, "parameter select" );
		return reinforce.m_upgradeParamButton[0];
	}

	/// <summary>
	/// Buys rifle 2 and sniper 29; Custom → Custom → the guidance's tips → rifle 2 as the base, sniper 29 as the
	/// material (each: its icon, entry, tips) → OK → the tips → burst → OK → the tips: the combine view is shown.
	/// </summary>
	private static ShopWeaponCustom OpenCombine( ShopScene _shop )
	{
		BuyWeapon( _shop, 2 );
		BuyWeapon( _shop, 29 );
		BackToCategories( _shop );
		ShopWeaponCustom custom = _shop.m_customMenu;
		OpenCustomize( _shop, "OnPushCustomCustom" );
		Answer( "OnOk" );
		PressWeaponIcon( custom.m_ItemBoxContainer, 2 );
		PressCustom( custom, custom.m_WeaponSpec.transform.Find( "StateMaterialEntry/button_entry" ) );
		Answer( "OnOk" );
		PressWeaponIcon( custom.m_ItemBoxContainer, 29 );
		PressCustom( custom, custom.m_WeaponSpec.transform.Find( "StateMaterialEntry/button_entry" ) );
		PressCustom( custom, custom.m_MaterialSelect.transform.Find( "button_ok" ) );
		Answer( "OnOk" );
		PressCustom( custom, custom.m_PartsSelect.transform.Find( "button_burst" ) );
		PressCustom( custom, custom.m_PartsSelect.transform.Find( "button_ok" ) );
		Answer( "OnOk" );
		return custom;
	}

	/// <summary>NGUI's press on a custom screen button: its message with the button to the custom's object.</summary>
	private static void PressCustom( ShopWeaponCustom _custom, Transform _button )
	{
		// Buttons are pressed only when the view's animation is over and no message window is
		// open.
		Wait( () => _custom.IsEndAnm && Find<MessageWindowNGUI>() == null, 5, "custom view" );
		_custom.gameObject.SendMessage( "OnPushButtonMessage", _button.gameObject );
		EngineLoop.Run( 3 );
	}

	/// <summary>Presses the box icon holding weapon _id.</summary>
	private static void PressWeaponIcon( ItemBoxContainer _box, int _id )
	{
		// Icons without a weapon are skipped.
		Wait( () => _box.GetComponentsInChildren<ItemBoxIcon>().Any( i => i.weaponSingle != null && i.weaponSingle.idBody == _id ), 5, "weapon icon" );
		Press( _box.GetComponentsInChildren<ItemBoxIcon>().First( i => i.weaponSingle != null && i.weaponSingle.idBody == _id ) );
	}

	/// <summary>
	/// The character's block _category holds _bytes from its start (what missions or the post would have put
	/// there), written to the server as the client writes its blocks, and read back into the client's boxes.
	/// </summary>
	internal static void Store( category_gamedata _category, int _at, params byte[] _bytes )
	{
		OnlineBehaviour online = OnlineBehaviour.Instance();
		// The bytes go into the client's own block buffer at _at; CopyTo throws when they run past
		// its end.
		_bytes.CopyTo( online.getGameData( _category ), _at );
		online.setGameDataWriteRequest( _category );
		// An empty queue means the write has reached the server.
		Wait( () => online.getCommQueue() <= 0, 5, "store" );
		PlayerData.instance.RefreshItemBox();
		PlayerData.instance.RefreshWeaponBoxAndSlot();
	}

	/// <summary>The character has _ie item element (stored as Store does).</summary>
	private static void SetItemElement( int _ie )
	{
		// BitConverter gives the int's 4 bytes in the machine's byte order.
		Store( category_gamedata.ITEM_ELEMENT, 0, BitConverter.GetBytes( _ie ) );
		PlayerData.instance.RefreshItemElement();
	}

	/// <summary>No screen job logged an exception.</summary>

	/// <summary>The first item the buy list shows (ItemParam.ID order, shopEnable).</summary>
	private static ItemParam.ID FirstItemOnSale()
	{
		// Starts at 1; INVALID when no item is on sale.
		for ( int i = 1; i < (int)ItemParam.ID.MAX; ++i ) {
			ItemParam.ID id = (ItemParam.ID)i;
			if ( ItemParamCollection.instance.FindID( id ) && ItemParamCollection.instance.GetParam( id ).shopEnable != 0 ) {
				return id;
			}
		}
		return ItemParam.ID.INVALID;
	}

	private static int ServerPrice( ItemParam.ID _id )
	{
		return GameServer.Tables.Shop[GameServer.Tables.FindShop( 0, (int)_id )].price;
	}

	private static int ServerSell( ItemParam.ID _id )
	{
		return GameServer.Tables.Shop[GameServer.Tables.FindShop( 0, (int)_id )].sell;
	}

	private static ItemBoxIcon IconHolding( ItemBoxContainer _box, int _id )
	{
		foreach ( ItemBoxIcon icon in _box.GetComponentsInChildren<ItemBoxIcon>() ) {
			// Empty slots are skipped even when their id matches.
			if ( icon.itemSingle != null && icon.itemSingle.id == _id && !icon.itemSingle.isEmpty ) {
				return icon;
			}
		}
		// Throws rather than returning null, so a missing icon fails at the lookup.
		throw new Exception( "no icon holds item " + _id );
	}

	private static ItemBoxWeaponSingle FirstWeapon()
	{
		// Returns null when the box holds no weapon, which the tests use to check the weapons were
		// used up.
		for ( int i = 0; i < ItemBoxWeapon.MAX_ITEM; ++i ) {
			if ( !PlayerData.instance.itemBoxWeapon.Get( i ).isEmpty ) {
				return PlayerData.instance.itemBoxWeapon.Get( i );
			}
		}
		return null;
	}

	/// <summary>NGUI's press and release on an icon (OnPress true, then false with nothing under the touch).</summary>
	private static void Press( ItemBoxIcon _icon )
	{
		_icon.gameObject.SendMessage( "OnPress", true );
		_icon.gameObject.SendMessage( "OnPress", false );
		EngineLoop.Run( 2 );
	}

	/// <summary>Waits for the message window and answers it the way its button does.</summary>
	private static void Answer( string _handler )
	{
		// The window may open some frames later; this waits up to 10 for it.
		Assert.True( Until( () => Find<MessageWindowNGUI>() != null, 10 ) );
		Find<MessageWindowNGUI>().gameObject.SendMessage( _handler, null );
		EngineLoop.Run( 2 );
	}
}
