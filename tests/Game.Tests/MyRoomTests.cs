using System;
using UnityEngine;
using Xunit;
using static TestScenes;

/// <summary>
/// My room's item and weapon screens against the server stand-in, opened from my room's buttons and used by
/// NGUI's presses and drags on the builders' objects: item take-out both ways, box sort, weapon spec and slots.
/// </summary>
[Collection( "Engine" )]
public sealed class MyRoomTests : ServerTest
{
	const ItemParam.ID HEAL = ItemParam.ID.CONSUMABLES_HEAL_HP1;

	/// <summary>
	/// My room item: a box item dropped on the take-out button goes into the bag; after the mode change the bag
	/// item dropped on the other take-out button goes back into the box, here and on the server.
	/// </summary>
	[Fact]
	public void AnItemTakenOutOfTheBoxGoesIntoTheBagAndBack()
	{
		OpenLobby( "Roomer" );
		BuyItem( HEAL );
		MyRoomRootSceneItem room = OpenRoom<MyRoomRootSceneItem>( "OnButtonItemSettinPush", "myRoomItem" );
		PlayerDataItemPalette bag = PlayerData.instance.ActiveCharacterData.itemPalette;

		// BuyItem put exactly one HEAL in the box, so one drag leaves the box count at 0.
		Drag( IconHolding( room.m_guiItemBox, HEAL ), room.m_takeOutFromItemBoxButtonRoot.collider );
		Assert.True( bag.Exist( HEAL ) );
		Assert.Equal( 0, PlayerData.instance.itemBox.GetItemCount( HEAL ) );

		room.gameObject.SendMessage( "OnButtonChangeModePush", null );
		// The mode change swaps which list is selectable and which take-out button shows. Both
		// must hold before the bag icon is dragged.
		Wait( () => room.m_guiBag.enableSelect && room.m_takeOutFromBagButtonRoot.active, 5, "send mode" );
		Drag( IconAt( room.m_guiBag, bag.ExistIndex( HEAL ) ), room.m_takeOutFromBagButtonRoot.collider );
		Assert.False( bag.Exist( HEAL ) );
		// RefreshItemBox reads the box again from the server, so the count of 1 checks what the
		// server stored and not only the local copy.
		PlayerData.instance.RefreshItemBox();
		Assert.Equal( 1, PlayerData.instance.itemBox.GetItemCount( HEAL ) );
		AssertNoException();
	}

	/// <summary>
	/// My room item: a material dropped on the take-out button stays in the box, and the scene's warning closes
	/// with its OK.
	/// </summary>
	[Fact]
	public void AMaterialDroppedOnTheTakeOutButtonStaysInTheBoxWithAWarning()
	{
		OpenLobby( "Roomer" );
		// materials come from missions: one in the first box slot as the server stores it (id, count)
		OnlineBehaviour online = OnlineBehaviour.Instance();
		// This writes into the local ITEMBOX0 data and then asks for it to be written. The wait
		// for an empty comm queue makes sure the write has gone before the box is read back.
		new byte[] { (byte)ItemParam.ID.MATERIAL_1, 0, 1 }.CopyTo( online.getGameData( category_gamedata.ITEMBOX0 ), 0 );
		online.setGameDataWriteRequest( category_gamedata.ITEMBOX0 );
		Wait( () => online.getCommQueue() <= 0, 5, "store" );
		PlayerData.instance.RefreshItemBox();
		MyRoomRootSceneItem room = OpenRoom<MyRoomRootSceneItem>( "OnButtonItemSettinPush", "myRoomItem" );

		Drag( IconHolding( room.m_guiItemBox, ItemParam.ID.MATERIAL_1 ), room.m_takeOutFromItemBoxButtonRoot.collider );
		Wait( () => Find<MessageWindowNGUI>() != null, 5, "warning" );
		Assert.False( PlayerData.instance.ActiveCharacterData.itemPalette.Exist( ItemParam.ID.MATERIAL_1 ) );
		Assert.Equal( 1, PlayerData.instance.itemBox.GetItemCount( ItemParam.ID.MATERIAL_1 ) );
		Find<MessageWindowNGUI>().gameObject.SendMessage( "OnOk", null );
		Wait( () => Find<MessageWindowNGUI>() == null, 5, "warning closed" );
		AssertNoException();
	}

	/// <summary>
	/// My room item: dragging a warehouse icon onto another slot swaps the two, here and on the server
	/// (a new login reads the swapped box back).
	/// </summary>
	[Fact]
	public void DraggingABoxIconOntoAnotherSlotSwapsThemOnTheServer()
	{
		OpenLobby( "Roomer" );
		BuyItem( HEAL );
		// The source index is taken before the drag; afterwards it must be empty.
		int from = PlayerData.instance.itemBox.GetItemSingleIndex( HEAL );
		MyRoomRootSceneItem room = OpenRoom<MyRoomRootSceneItem>( "OnButtonItemSettinPush", "myRoomItem" );
		ItemBoxIcon source = IconHolding( room.m_guiItemBox, HEAL );
		// Slot 5 is any slot other than HEAL's. The NotEqual check keeps the drag from landing on
		// its own slot, which would leave nothing to swap.
		ItemBoxIcon target = IconAt( room.m_guiItemBox, 5 );
		Assert.NotEqual( source.slotNo, target.slotNo );

		Drag( source, target.collider );
		// slotNo is converted to the item box's index before the box is read.
		int to = ItemBox.GetABCDToIndex( 0, 0, target.slotNo );
		Assert.Equal( (int)HEAL, PlayerData.instance.itemBox.Get( to ).id );
		Assert.True( PlayerData.instance.itemBox.Get( from ).isEmpty );

		// the server kept the swap
		PlayerData.instance.RefreshItemBox();
		Assert.Equal( (int)HEAL, PlayerData.instance.itemBox.Get( to ).id );
		AssertNoException();
	}

	/// <summary>
	/// My room weapon: pressing a box weapon opens the spec window with that weapon's prices.
	/// </summary>
	[Fact]
	public void PressingABoxWeaponShowsItsSpec()
	{
		MyRoomWeaponScene scene;
		ItemBoxIcon icon = ShowSpec( out scene );
		EngineLoop.Run( 30 );
		Assert.Equal( MyRoomWeaponScene.State.WeaponDetail, scene.m_state );
		WeaponParam param = icon.weaponSingle.baseParam;
		Assert.Equal( param.buyPrice.ToString(), scene.m_weaponDetailWindow.m_labelBuyPrice.text );
		Assert.Equal( param.sellPrice.ToString(), scene.m_weaponDetailWindow.m_labelCost.text );
		AssertNoException();
	}

	/// <summary>
	/// My room weapon: after a spec was shown and closed, a box weapon dragged onto the empty slot 2 is equipped
	/// there, and slot 2 dragged onto slot 1 swaps the two slots, here and on the server.
	/// </summary>
	[Fact]
	public void AfterTheSpecSlotDragsSetTheWeapons()
	{
		MyRoomWeaponScene scene;
		ItemBoxIcon icon = ShowSpec( out scene );
		short id = icon.weaponSingle.idBody;
		scene.gameObject.SendMessage( "OnButtonBackPushDetail", null );
		// This waits until slot 2 accepts drags again after the spec closes.
		Wait( () => scene.m_weaponSlot[2].enableDrag, 5, "the box back in and the slots draggable" );

		Drag( icon, scene.m_weaponSlot[2].collider );
		CharacterData data = PlayerData.instance.ActiveCharacterData;
		Assert.Equal( id, data.GetWeaponSlot( 2 ).idBody );
		// Slot 1's weapon is taken before the swap, to check that it moves to slot 2.
		short first = data.GetWeaponSlot( 1 ).idBody;
		Drag( scene.m_weaponSlot[2], scene.m_weaponSlot[1].collider );
		Assert.Equal( id, data.GetWeaponSlot( 1 ).idBody );
		Assert.Equal( first, data.GetWeaponSlot( 2 ).idBody );
		Assert.Equal( MyRoomWeaponScene.State.SelectWeapon, scene.m_state );

		// the server keeps them there
		PlayerData.instance.RefreshWeaponBoxAndSlot();
		Assert.Equal( id, PlayerData.instance.ActiveCharacterData.GetWeaponSlot( 1 ).idBody );
		AssertNoException();
	}

	/// <summary>
	/// My room armor: a head armor bought into the box and dragged by the finger onto the head slot is worn (the head
	/// slot dragged onto the body slot wears nothing, not the head bought first); after the lobby's log out
	/// and a new log-in through the title the character still wears it (the server kept it).
	/// </summary>
	[Fact]
	public void AHeadArmorSetInMyRoomIsStillWornAfterLoggingOutAndIn()
	{
		const ItemParam.ID HEAD = ItemParam.ID.ARMOR_HEAD_002;
		OpenLobby( "Roomer" );
		// Another head is bought first, so after the slot-to-slot drag a wrong wear would show as
		// ARMOR_HEAD_003.
		BuyItem( ItemParam.ID.ARMOR_HEAD_003 );
		BuyItem( HEAD );
		MyRoomArmor room = OpenRoom<MyRoomArmor>( "OnButtonArmorSettingPush", "Scene/Menu/myRoomArmor" );
		// The box icons are indexed by the item box index, so this is HEAD's icon.
		MenuDragButton icon = room.m_guiItemBox.itemIcon[PlayerData.instance.itemBox.GetItemSingleIndex( HEAD )].dragButton;
		MenuDragButton head = room.transform.FindChild( "ButtonHead" ).GetComponent<MenuDragButton>();
		Drop( icon, head );
		Assert.Equal( (int)HEAD, PlayerData.instance.ActiveCharacterData.avatarHead );

		// a slot dragged onto a slot wears nothing: only the box's icons are worn
		Drop( head, room.transform.FindChild( "ButtonBody" ).GetComponent<MenuDragButton>() );
		Assert.Equal( (int)HEAD, PlayerData.instance.ActiveCharacterData.avatarHead );

		// back through my room to the lobby, log out, and in again through the title
		Push( room.m_backButton );
		Wait( () => Application.loadedLevelName == "myRoom" && Find<MyRoomRootScene>() != null, 10, "my room" );
		Find<MyRoomRootScene>().gameObject.SendMessage( "OnButtonBackPush", null );
		Wait( () => Application.loadedLevelName == "lobby" && Find<LobbySceneNGUI>() != null, 10, "lobby" );
		EngineLoop.Run( 2 );
		Find<LobbySceneNGUI>().gameObject.SendMessage( "OnPushButtonLogOut", null );
		Wait( () => Application.loadedLevelName == "menuTitle", 10, "log out" );
		EngineLoop.Run( 2 );
		// This waits for the title's information text before logging in again.
		Wait( () => GameObject.Find( "FontInfomationMessage" ).GetComponent<SystemFont>().enabled, 20, "information" );
		OpenLobby();
		Assert.Equal( (int)HEAD, PlayerData.instance.ActiveCharacterData.avatarHead );
		AssertNoException();
	}

	//------------------------------------------------------------------

	/// <summary>
	/// The old UI's drag: the finger (the input stand-in's mouse, read by InputTouchProxy) pressed on _dragged's
	/// sprite, slid onto _target's and lifted there; then the server's answer.
	/// </summary>
	private static void Drop( MenuDragButton _dragged, MenuDragButton _target )
	{
		Vector2 from = _dragged.spritePosition;
		BattleInput.Slide( from, (Vector2)_target.spritePosition - from, 10 );
		BattleInput.Lift();
		// The drop's store request is done once the comm queue is empty. The two steps after it
		// let the answer be applied.
		Wait( () => OnlineBehaviour.Instance().getCommQueue() == 0, 5, "store" );
		EngineLoop.Run( 2 );
	}

	/// <summary>Buys item _id into the warehouse box.</summary>
	private static void BuyItem( ItemParam.ID _id )
	{
		ShopCommBuy buy = ShopCommBuy.StartItemBuy( _id );
		Wait( () => buy.isEnd, 10, "item buy" );
	}

	/// <summary>My room by the lobby's button, then its button _handler that opens the screen _level.</summary>
	internal static T OpenRoom<T>( string _handler, string _level ) where T : Component
	{
		Find<LobbySceneNGUI>().gameObject.SendMessage( "OnPushButtonMyRoom", null );
		Wait( () => Find<MyRoomRootScene>() != null, 10, "my room" );
		Find<MyRoomRootScene>().gameObject.SendMessage( _handler, null );
		Wait( () => Application.loadedLevelName == _level && Find<T>() != null, 10, _level );
		EngineLoop.Run( 3 );
		return Find<T>();
	}

	internal static ItemBoxIcon IconHolding( ItemBoxContainer _box, ItemParam.ID _id )
	{
		foreach ( ItemBoxIcon icon in _box.GetComponentsInChildren<ItemBoxIcon>() ) {
			if ( icon.itemSingle != null && icon.itemSingle.id == (int)_id && !icon.itemSingle.isEmpty ) {
				return icon;
			}
		}
		throw new Exception( "no icon holds item " + _id );
	}

	private static ItemBoxIcon IconAt( ItemBoxContainer _box, int _slot )
	{
		return Array.Find( _box.GetComponentsInChildren<ItemBoxIcon>(), _icon => _icon.slotNo == _slot );
	}

	/// <summary>
	/// My room weapon with weapon 29 bought into the box (a new character's starter weapon is in its slot): its
	/// box icon pressed and released opens its spec.
	/// </summary>
	private static ItemBoxIcon ShowSpec( out MyRoomWeaponScene _scene )
	{
		OpenLobby( "Roomer" );
		ShopCommBuy buy = ShopCommBuy.StartWeaponBuy( 29 );
		Wait( () => buy.isEnd, 10, "weapon buy" );
		MyRoomWeaponScene scene = OpenRoom<MyRoomWeaponScene>( "OnButtonWeaponSettingPush", "myRoomWeapon" );
		ItemBoxIcon icon = Array.Find( scene.m_itemBoxGUI.GetComponentsInChildren<ItemBoxIcon>(), _icon => !_icon.weaponSingle.isEmpty );
		// Press and release come with no steps between them, so this is a press and not a drag
		// (see Drag's hold past pushTime). A press opens the spec.
		icon.gameObject.SendMessage( "OnPress", true );
		icon.gameObject.SendMessage( "OnPress", false );
		Wait( () => scene.m_state == MyRoomWeaponScene.State.WeaponDetail, 5, "spec" );
		_scene = scene;
		return icon;
	}

	/// <summary>
	/// NGUI's drag of _dragged onto _target: press, drag, held past the push time, the touch moved over _target
	/// (what UICamera's raycast found: lastHit), release there; then the server's answer.
	/// </summary>
	internal static void Drag( Component _dragged, Collider _target )
	{
		GameObject dragged = _dragged.gameObject;
		dragged.SendMessage( "OnPress", true );
		dragged.SendMessage( "OnDrag", Vector2.zero );
		EngineLoop.Run( 12 );	// held past InputTouchProxy.pushTime: a drag, not a press
		// lastHit is set between the two OnDrag messages, so the move and the release see _target
		// under the touch. It is cleared afterwards so later presses see no stale hit.
		SetLastHit( _target );
		dragged.SendMessage( "OnDrag", Vector2.zero );
		dragged.SendMessage( "OnPress", false );
		SetLastHit( null );
		Wait( () => OnlineBehaviour.Instance().getCommQueue() == 0, 5, "sort" );
		EngineLoop.Run( 2 );
	}

	/// <summary>What NGUI's raycast found under the touch (UICamera.lastHit).</summary>
	private static void SetLastHit( Collider _collider )
	{
		// RaycastHit is a struct, so it is boxed into an object first: reflection's SetValue then
		// changes the boxed copy, which is unboxed into lastHit. Calling SetValue on an unboxed
		// local would change only a temporary copy.
		object hit = new RaycastHit();
		typeof( RaycastHit ).GetProperty( "collider" ).SetValue( hit, _collider );
		UICamera.lastHit = (RaycastHit)hit;
	}

}
