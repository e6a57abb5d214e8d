using System;
using System.Reflection;
using UnityEngine;
using Xunit;
using static TestScenes;

/// <summary>
/// My room and the shop against the server stand-in: buy, sell, stat growth, custom.
/// Each test logs in through the title, makes a character on the server and opens the screen through its builder.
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
		LogInWithCharacter();
		ShopScene shop = OpenShop();
		int ieBefore = PlayerData.instance.ActiveCharacterData.itemElement;

		ShopBuyWeaponMenu buy = BuyItem( shop );
		ItemParam.ID bought = FirstItemOnSale();
		Assert.Equal( ieBefore - ServerPrice( bought ), PlayerData.instance.ActiveCharacterData.itemElement );
		Assert.Equal( 1, PlayerData.instance.itemBox.GetItemCount( bought ) );
		Assert.Equal( ShopBuyWeaponMenu.State.Main, buy.m_state );
	}

	/// <summary>
	/// Shop → Item → Sell: pressing the bought item in the box and confirming gives its sell price and empties it.
	/// </summary>
	[Fact]
	public void SellingTheBoughtItemBackGivesItsSellPriceAndEmptiesTheSlot()
	{
		LogInWithCharacter();
		ShopScene shop = OpenShop();
		BuyItem( shop );
		ItemParam.ID bought = FirstItemOnSale();
		int ieAfterBuy = PlayerData.instance.ActiveCharacterData.itemElement;

		// back to the buy/sell choice, then sell
		shop.m_buyWeaponMenu.gameObject.SendMessage( "OnPushButtonBack", null );
		Assert.True( Until( () => shop.m_state == ShopScene.State.BuySellSelect, 5 ) );
		shop.gameObject.SendMessage( "OnPushButtonSell", null );
		Assert.True( Until( () => shop.m_sellMenu.m_state == ShopSellScene.State.Main, 5 ) );

		ItemBoxIcon icon = IconHolding( shop.m_sellMenu.m_guiItemBox, (int)bought );
		Press( icon );
		Assert.True( Until( () => shop.m_sellMenu.m_state == ShopSellScene.State.Detail, 5 ) );
		shop.m_sellMenu.gameObject.SendMessage( "OnPushButtonDetailSell", null );
		Answer( "OnOk" );
		Assert.True( Until( () => shop.m_sellMenu.m_state == ShopSellScene.State.SellEndMessage, 10 ) );
		Answer( "OnOk" );

		Assert.Equal( ieAfterBuy + ServerSell( bought ), PlayerData.instance.ActiveCharacterData.itemElement );
		Assert.Equal( 0, PlayerData.instance.itemBox.GetItemCount( bought ) );
	}

	/// <summary>
	/// My room param: with growth points from a mission result, MaxHP's up button and OK spends one point and
	/// the server's answer is shown (success raises MaxHP by one, a failure keeps it).
	/// </summary>
	[Fact]
	public void RaisingMaxHPSpendsAGrowthPoint()
	{
		LogInWithCharacter();
		OnlineBehaviour.Instance().Add_result( 5, 0 );
		Assert.True( Until( () => OnlineBehaviour.Instance().getCommQueue() == 0, 5 ) );
		PlayerData.instance.RefreshGrowthPoint();
		int points = PlayerData.instance.ActiveCharacterData.growthPoint;
		Assert.Equal( 5, points );
		int hp = PlayerData.instance.ActiveCharacterData.baseStatus.GetParam( GameConst.PlayerParamKind.MaxHP );

		SceneManager.instance.PushRoomParam();
		Assert.True( Until( () => Application.loadedLevelName == "myRoomParam" && Find<MyRoomParamScene>() != null, 10 ) );
		MyRoomParamScene scene = Find<MyRoomParamScene>();
		Assert.True( Until( () => scene.m_state == MyRoomParamScene.State.Main, 10 ) );
		scene.gameObject.SendMessage( "OnButtonUpPushMaxHP", null );
		Answer( "OnOk" );
		Assert.True( Until( () => scene.m_state == MyRoomParamScene.State.Main, 15 ) );

		CharacterData data = PlayerData.instance.ActiveCharacterData;
		Assert.Equal( points - 1, data.growthPoint );
		int hpAfter = data.baseStatus.GetParam( GameConst.PlayerParamKind.MaxHP );
		Assert.True( hpAfter == hp || hpAfter == hp + 1 );
		Assert.Equal( hpAfter.ToString(), scene.m_fontBefore[(int)GameConst.PlayerParamKind.MaxHP].text );
	}

	/// <summary>
	/// Shop → Custom: a weapon with the burst part of another starts a custom on the server (both weapons are
	/// used up and the custom is in the making).
	/// </summary>
	[Fact]
	public void CombiningABurstPartStartsACustomAndUsesUpBothWeapons()
	{
		LogInWithCharacter();
		// the weapon to customise and the one to take the burst part from
		BuyWeapon( 2 );
		BuyWeapon( 29 );
		Assert.Equal( 2, CountWeapons() );

		ShopCommWeaponCustom comm = ShopCommWeaponCustom.StartWeaponCustom( FirstWeapon().index, SecondWeapon().index,
			ShopCommWeaponCustom.eCombinePartsSelect.BURST );
		Assert.True( Until( () => comm.IsEnd, 10 ) );
		Assert.Equal( enumERR_CODE.COMMAND_SUCCESS, comm.Result );
		Assert.Equal( 0, CountWeapons() );
		Assert.Equal( CharacterData.WeaponCreateStatus.CREATING, PlayerData.instance.ActiveCharacterData.weaponCustomStatus );
	}

	/// <summary>
	/// Shop → Custom → Upgrade: the reinforce request (the debug menu's 100 % switch on) raises the weapon's
	/// first parameter by one on the server, and the next cost shown by ShopReinforceParam grows with it.
	/// </summary>
	[Fact]
	public void ReinforcingAWeaponParameterRaisesItsCount()
	{
		LogInWithCharacter();
		ShopScene shop = OpenShop();
		typeof( ShopScene ).GetField( "m_reinforceDebug", BindingFlags.Instance | BindingFlags.NonPublic ).SetValue( shop, true );
		BuyWeapon( 2 );
		ItemBoxWeaponSingle weapon = FirstWeapon();
		int ieCost = ShopReinforceParam.GetReloadIE( weapon, WeaponData.ActionType.ACT1, ShopReinforceParam.IE_CATEGORY.MECHA );

		GameObject connectObject = (GameObject)UnityEngine.Object.Instantiate( shop.m_upgradeMenu.m_reinforceConnectPrefab );
		ShopWeaponReinforceConnect connect = connectObject.GetComponent<ShopWeaponReinforceConnect>();
		connect.InitNormal( weapon, ShopWeaponReinforceConnect.ParamUpStatus.First, WeaponData.ActionType.ACT1 );
		Assert.True( Until( () => connect.isEnd, 10 ) );

		Assert.Equal( ShopWeaponReinforceConnect.Result.Success, connect.result );
		ItemBoxWeaponSingle after = FirstWeapon();
		Assert.Equal( 1, after.GetReinforceCount( WeaponData.ActionType.ACT1 ) );
		// the starter rifle's first parameter is its reload time: its next cost is the second step
		Assert.Equal( 2 * ieCost, ShopReinforceParam.GetReloadIE( after, WeaponData.ActionType.ACT1, ShopReinforceParam.IE_CATEGORY.MECHA ) );
	}

	/// <summary>
	/// Recipe shop: buying recipe 1 spends its price and makes it developable (new mark on).
	/// </summary>
	[Fact]
	public void BuyingARecipeSpendsItsPriceAndMakesItDevelopable()
	{
		LogInWithCharacter();
		int ieBefore = PlayerData.instance.ActiveCharacterData.itemElement;
		Assert.False( PlayerData.instance.ActiveCharacterData.CanDevelopRecipeNo( 1 ) );

		ShopCommRecipeBuy comm = ShopCommRecipeBuy.StartRecipeBuy( 1 );
		Assert.True( Until( () => comm.isEnd, 10 ) );

		CharacterData data = PlayerData.instance.ActiveCharacterData;
		Assert.True( data.CanDevelopRecipeNo( 1 ) );
		Assert.True( data.NeedDevelopRecipeNewMark( 1 ) );
		Assert.Equal( ieBefore - GameServer.Tables.Recipes[GameServer.Tables.FindRecipe( 1 )].price, data.itemElement );
	}

	/// <summary>
	/// Create: with recipe 1 bought, a create spends its create price and puts the weapon in the making; asking
	/// for it before its make time has passed is refused as incomplete and leaves it in the making. Once the
	/// server's make time has passed (moved to now, as recipe 1 takes 300 s of real time), the receive puts the
	/// recipe's weapon into the warehouse box and nothing is in the making any more.
	/// </summary>
	[Fact]
	public void ACreateIsRefusedEarlyAndReceivedWhenFinished()
	{
		LogInWithCharacter();
		ShopCommRecipeBuy recipeBuy = ShopCommRecipeBuy.StartRecipeBuy( 1 );
		Assert.True( Until( () => recipeBuy.isEnd, 10 ) );
		int ieBefore = PlayerData.instance.ActiveCharacterData.itemElement;

		ShopCommCreate create = ShopCommCreate.StartWeaponCreate( RecipeCollection.Get( 1 ), -1, -1 );
		Assert.True( Until( () => create.isEnd, 10 ) );
		CharacterData data = PlayerData.instance.ActiveCharacterData;
		Assert.Equal( CharacterData.WeaponCreateStatus.CREATING, data.weaponCreateStatus );
		Assert.Equal( 1, data.weaponCreateRecipeNo );
		Assert.Equal( ieBefore - GameServer.Tables.Recipes[GameServer.Tables.FindRecipe( 1 )].createPrice, data.itemElement );

		ShopCommCreateReceive receive = ShopCommCreateReceive.StartWeaponCreateReceive();
		Assert.True( Until( () => receive.isEnd, 10 ) );
		Assert.Equal( enumERR_CODE.ERR_INCOMPLETE, receive.result );
		Assert.Equal( CharacterData.WeaponCreateStatus.CREATING, PlayerData.instance.ActiveCharacterData.weaponCreateStatus );
		Assert.Null( FirstWeapon() );

		m_server.FinishCreationsNow();
		receive = ShopCommCreateReceive.StartWeaponCreateReceive();
		Assert.True( Until( () => receive.isEnd, 10 ) );
		Assert.Equal( enumERR_CODE.COMMAND_SUCCESS, receive.result );
		ItemBoxWeaponSingle received = FirstWeapon();
		Assert.NotNull( received );
		Assert.Equal( GameServer.Tables.Recipes[GameServer.Tables.FindRecipe( 1 )].weaponID, (int)received.idBody );
		Assert.Equal( CharacterData.WeaponCreateStatus.NONE, PlayerData.instance.ActiveCharacterData.weaponCreateStatus );
	}

	//------------------------------------------------------------------

	private static void LogInWithCharacter()
	{
		TestScenes.LogInWithCharacter( "Shopper" );
		PlayerData.instance.CharacterSelectRequest( 0 );
		Assert.True( Until( () => PlayerData.instance.isCommEnd && PlayerData.instance.ActiveCharacterData != null, 10 ) );
	}

	/// <summary>Buys weapon _id into the warehouse box (a new character's starter weapon is in its slot, not the box).</summary>
	private static void BuyWeapon( int _id )
	{
		ShopCommBuy buy = ShopCommBuy.StartWeaponBuy( _id );
		Assert.True( Until( () => buy.isEnd, 10 ) );
	}

	private static ShopScene OpenShop()
	{
		SceneManager.instance.PushShop();
		Assert.True( Until( () => Application.loadedLevelName == "menuShop" && Find<ShopScene>() != null, 10 ) );
		ShopScene shop = Find<ShopScene>();
		Assert.True( Until( () => shop.m_state == ShopScene.State.CategorySelect, 5 ) );
		return shop;
	}

	/// <summary>Item → Buy → the first item → buy → OK, and the closing message's OK.</summary>
	private static ShopBuyWeaponMenu BuyItem( ShopScene _shop )
	{
		_shop.gameObject.SendMessage( "OnPushButtonItem", null );
		Assert.True( Until( () => _shop.m_state == ShopScene.State.BuySellSelect, 5 ) );
		_shop.gameObject.SendMessage( "OnPushButtonBuy", null );
		ShopBuyWeaponMenu buy = _shop.m_buyWeaponMenu;
		Assert.True( Until( () => buy.m_state == ShopBuyWeaponMenu.State.Main, 5 ) );

		ShopBuyWeaponButton first = buy.m_itemListRootItem.GetComponentsInChildren<ShopBuyWeaponButton>()[0];
		first.gameObject.SendMessage( "OnPushButton", null );
		Assert.True( Until( () => buy.m_state == ShopBuyWeaponMenu.State.Detail, 5 ) );
		buy.gameObject.SendMessage( "OnPushWeaponBuy", null );
		Answer( "OnOk" );
		Assert.True( Until( () => buy.m_state == ShopBuyWeaponMenu.State.BuyEndMessageWait, 10 ) );
		Answer( "OnOk" );
		Assert.True( Until( () => buy.m_state == ShopBuyWeaponMenu.State.Main, 5 ) );
		return buy;
	}

	/// <summary>The first item the buy list shows (ItemParam.ID order, shopEnable).</summary>
	private static ItemParam.ID FirstItemOnSale()
	{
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
			if ( icon.itemSingle != null && icon.itemSingle.id == _id && !icon.itemSingle.isEmpty ) {
				return icon;
			}
		}
		throw new Exception( "no icon holds item " + _id );
	}

	private static ItemBoxWeaponSingle FirstWeapon()
	{
		for ( int i = 0; i < ItemBoxWeapon.MAX_ITEM; ++i ) {
			if ( !PlayerData.instance.itemBoxWeapon.Get( i ).isEmpty ) {
				return PlayerData.instance.itemBoxWeapon.Get( i );
			}
		}
		return null;
	}

	private static ItemBoxWeaponSingle SecondWeapon()
	{
		bool first = true;
		for ( int i = 0; i < ItemBoxWeapon.MAX_ITEM; ++i ) {
			if ( !PlayerData.instance.itemBoxWeapon.Get( i ).isEmpty ) {
				if ( !first ) {
					return PlayerData.instance.itemBoxWeapon.Get( i );
				}
				first = false;
			}
		}
		return null;
	}

	private static int CountWeapons()
	{
		int count = 0;
		for ( int i = 0; i < ItemBoxWeapon.MAX_ITEM; ++i ) {
			if ( !PlayerData.instance.itemBoxWeapon.Get( i ).isEmpty ) {
				++count;
			}
		}
		return count;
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
		Assert.True( Until( () => Find<MessageWindowNGUI>() != null, 10 ) );
		Find<MessageWindowNGUI>().gameObject.SendMessage( _handler, null );
		EngineLoop.Run( 2 );
	}
}
