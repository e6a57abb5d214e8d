using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static TestScenes;

/// <summary>
/// The local player in a mission map, played the user's way: the finger on the HUD (BattleInput through the input
/// stand-in) once the mission start animation has handed over control. One map is reached through the mission room
/// and the loading scene; the others are built by the host's mission builder from a room, as the program does.
/// </summary>
[Collection( "Engine" )]
public sealed class PlayerTests : ServerTest
{
	/// <summary>
	/// Launched alone from a mission room (from the lobby with a character of each job) through the loading scene
	/// into the gorilla's map: the stick walks the player back at the speed its job's Move rank gives.
	/// </summary>
	[Theory]
	[InlineData( PlayerBaseParam.Job.Vanguard, 300f )]
	[InlineData( PlayerBaseParam.Job.Jaganote, 240f )]
	[InlineData( PlayerBaseParam.Job.Scout, 360f )]
	[InlineData( PlayerBaseParam.Job.Strider, 270f )]
	public void LaunchedFromTheRoomEachJobWalksAtItsPace( PlayerBaseParam.Job _job, float _speed )
	{
		PlayerControl player = PlayerScene.Launch( _job );
		Vector3 start = player.attachTransform.position;
		BattleInput.Stick( new Vector2( 0f, -1f ), 30 );
		// The stick is held down for 30 frames, so the walk is along -z and start minus end is
		// positive. Each job's pace must land within 15 of its figure, e.g. 285 to 315 for the
		// Vanguard.
		Assert.InRange( ( start - player.attachTransform.position ).z, _speed - 15f, _speed + 15f );
		TestScenes.AssertNoException();
	}

	/// <summary>
	/// Launched from a room through the screens, the view turned a quarter round by a swipe across the screen: the stick
	/// pushed up walks the player into the screen, toward the point the view has turned to (not along the map's +z).
	/// </summary>
	[Fact]
	public void AfterASwipeTurnsTheViewTheStickWalksIntoTheScreen()
	{
		PlayerControl player = PlayerScene.Launch();
		Vector3 start = player.attachTransform.position;
		Vector3 aside = start + new Vector3( 1000f, 0f, 0f );
		BattleInput.TurnTo( aside );
		BattleInput.Stick( new Vector2( 0f, 1f ), 15 );
		Vector3 walked = player.attachTransform.position - start;
		// Both the length and the direction are checked. A walk along +z would be about 90 degrees
		// off the line to the aside point and fail the 15 degree bound.
		Assert.True( walked.magnitude > 100f && Vector3.Angle( walked, aside - start ) < 15f, "walked " + walked );
		TestScenes.AssertNoException();
	}

	/// <summary>
	/// The Jaganote's starter missiles (weapon 40), launched from a room through the screens into the gorilla's map: the
	/// player walked aside and the view turned to the boss, the attack held locks it and the missiles, leaving toward
	/// it (not along the map's +z) and homing, take its life while it stands well off the map's +z from the player.
	/// </summary>
	[Fact]
	public void TheJaganotesMissilesTakeTheLifeOfALockedBossOffTheMapsZ()
	{
		PlayerControl player = PlayerScene.Launch( PlayerBaseParam.Job.Jaganote );
		Assert.Equal( WeaponParam.WeaponType.MISSILE, player.weaponManager.activeWeapon.GetWeaponParam( WeaponData.ActionType.ACT1 ).weaponType );
		BossStatus boss = Find<BossStatus>();
		// Walking aside for 40 frames, then stopping before the view turns, puts the boss off the
		// map's +z from the player.
		BattleInput.Walk( new Vector2( 1f, 0f ) );
		EngineLoop.Run( 40 );
		BattleInput.Walk( Vector2.zero );
		BattleInput.TurnTo( boss.transform.position );
		Assert.True( BossFight.FireUntil( boss, () => boss.NowLife < boss.MaxLife, 30 ), "life " + boss.NowLife );
		Vector3 to = boss.transform.position - player.attachTransform.position;
		// This is checked after the hit. More than 45 degrees off +z on the ground plane means
		// missiles flying straight along +z would not have reached the boss.
		Assert.True( Vector3.Angle( Vector3.forward, new Vector3( to.x, 0f, to.z ) ) > 45f, "the boss at " + to );
	}

	/// <summary>
	/// In the gorilla's map, standing off in front of the boss: its bullets, flying at the player, hit the player's
	/// Hit body and take its life.
	/// </summary>
	[Fact]
	public void TheBossBulletsHitThePlayersBodyAndTakeItsLife()
	{
		PlayerControl player = PlayerScene.StartWithBoss();
		// Full life at the start, so any drop StandOffUntilHit sees comes from the boss.
		Assert.Equal( player.hitPointMax, player.hitPoint );
		Assert.True( PlayerScene.StandOffUntilHit( player, 1800 ), "not hit" );
		TestScenes.AssertNoException();
	}

	/// <summary>
	/// A heal item bought in the shop and taken out into the bag in my room shows in the HUD's item pad; after boss
	/// hits, its icon tapped on the pad uses it (tapped again when a hit breaks the use off): one fewer, and the
	/// life restored in the frame it is used (its share of the life is more than the hits took).
	/// </summary>
	[Fact]
	public void AnItemTakenIntoTheBagIsUsedFromThePadAndHeals()
	{
		PlayerControl player = PlayerScene.StartWithBoss( () => {
			PlayerScene.Shop( _shop => ShopTests.BuyItem( _shop ) );
			MyRoomRootSceneItem room = MyRoomTests.OpenRoom<MyRoomRootSceneItem>( "OnButtonItemSettinPush", "myRoomItem" );
			MyRoomTests.Drag( MyRoomTests.IconHolding( room.m_guiItemBox, ItemParam.ID.CONSUMABLES_HEAL_HP1 ), room.m_takeOutFromItemBoxButtonRoot.collider );
		} );
		// The item's palette index is also its place on the HUD pad; UseItem and GetItemSingle
		// both take it.
		int order = PlayerData.instance.ActiveCharacterData.itemPalette.ExistIndex( ItemParam.ID.CONSUMABLES_HEAL_HP1 );
		PlayerItemPaletteSingle heal = player.playerItemPalette.GetItemSingle( order );
		Assert.Equal( 1, heal.count );

		Assert.True( PlayerScene.StandOffUntilHit( player, 1800 ), "not hit" );
		// a hit breaks the use off (the boss fires in volleys): the user taps it again
		float before = 0f;
		// Up to 5 taps. Each run ends when the item is used up or the use action is broken off by
		// a hit.
		for ( int i = 0; i < 5 && heal.count > 0; ++i ) {
			BattleInput.UseItem( order );
			EngineLoop.RunUntil( () => {
				if ( heal.count > 0 ) {
					// This is recorded only while the item is unused. After the loop it holds the
					// life in the last frame before the heal.
					before = player.hitPoint;
				}
				return heal.count == 0 || !( player.action is PlayerActionItemUse );
			}, 60 );
		}
		Assert.Equal( 0, heal.count );
		// before below max proves the hits took life. Full life afterwards proves the heal
		// restored at least that much.
		Assert.True( before < player.hitPointMax );
		Assert.Equal( player.hitPointMax, player.hitPoint );
		TestScenes.AssertNoException();
	}

	/// <summary>
	/// A weapon bought in the shop and set in slot 1 in my room is the HUD's second weapon: the weapon change
	/// window's slot 1 makes it the active weapon.
	/// </summary>
	[Fact]
	public void AWeaponSetInMyRoomIsChangedToOnTheHud()
	{
		PlayerControl player = PlayerScene.Launch( PlayerBaseParam.Job.Vanguard, () => {
			PlayerScene.Shop( _shop => ShopTests.BuyWeapon( _shop, 29 ) );
			MyRoomWeaponScene scene = MyRoomTests.OpenRoom<MyRoomWeaponScene>( "OnButtonWeaponSettingPush", "myRoomWeapon" );
			// The drop only lands once slot 1 accepts drags. The first icon holding a weapon is
			// taken.
			Wait( () => scene.m_weaponSlot[1].enableDrag, 5, "slots draggable" );
			ItemBoxIcon icon = Array.Find( scene.m_itemBoxGUI.GetComponentsInChildren<ItemBoxIcon>(), _icon => !_icon.weaponSingle.isEmpty );
			MyRoomTests.Drag( icon, scene.m_weaponSlot[1].collider );
		} );
		PlayerWeaponManager weapons = player.weaponManager;
		// Slot 0 stays active until the change window picks slot 1.
		Assert.Equal( 0, weapons.activeWeaponIndex );
		Assert.NotNull( weapons.GetWeapon( 1 ) );

		BattleInput.ChangeWeapon( 1 );
		EngineLoop.Run( 2 );
		Assert.Equal( 1, weapons.activeWeaponIndex );
		Assert.Equal( WeaponParam.WeaponType.SNIPER_RIFLE, weapons.activeWeapon.GetWeaponParam( WeaponData.ActionType.ACT1 ).weaponType );
		TestScenes.AssertNoException();
	}

	/// <summary>
	/// A tap on the jump panel while the keys hold right: a step aside, farther than walking in the same time,
	/// paid from the over boost gauge.
	/// </summary>
	[Fact]
	public void TheJumpPanelStepsAsideFasterThanAWalkForSomeGauge()
	{
		PlayerControl player = PlayerScene.Start();
		Vector3 before = player.attachTransform.position;
		BattleInput.Walk( new Vector2( 1f, 0f ) );
		EngineLoop.Run( 15 );
		float walked = player.attachTransform.position.x - before.x;
		EngineLoop.Run( 15 );

		float gauge = player.overBoost.gaugeRate;
		before = player.attachTransform.position;
		BattleInput.Step();
		EngineLoop.Run( 11 );
		BattleInput.Walk( Vector2.zero );
		float stepped = player.attachTransform.position.x - before.x;
		// The step's distance in 11 frames must exceed 1.5 times the walk's distance in 15 frames,
		// e.g. more than 150 when the walk covered 100.
		Assert.True( stepped > walked * 1.5f, "stepped " + stepped + " walked " + walked );
		Assert.True( player.overBoost.gaugeRate < gauge );
		TestScenes.AssertNoException();
	}

	/// <summary>
	/// The attack panel held: the enemy ahead is locked on and the rifle's bullets fly at it, using up its magazine.
	/// </summary>
	[Fact]
	public void TheAttackPanelLocksOnTheEnemyAheadAndFiresAtIt()
	{
		GameObject target = null;
		PlayerControl player = PlayerScene.Start( root => target = PlayerScene.Enemy( root ) );
		// The enemy is placed after Start, since the player's position is only known once the map
		// runs.
		target.transform.position = player.attachTransform.position + PlayerScene.AHEAD;
		PlayerWeaponSingle weapon = player.weaponManager.activeWeapon.GetWeaponSingle( WeaponData.ActionType.ACT1 );
		int ammo = weapon.magazineAmmo;

		BattleInput.Hold( BattleInput.hud.m_spriteAttackPanelPosition, 30 );
		Assert.Same( target.GetComponent<CameraLockObject>(), player.cameraLock.lockObject );
		ShotBullet shot = Aimed( target );
		Assert.NotNull( shot );
		Vector3 from = shot.transform.position;
		// One more frame moves the shot, so its position against from gives a flight direction.
		BattleInput.Hold( BattleInput.hud.m_spriteAttackPanelPosition, 1 );
		BattleInput.Lift();
		Assert.True( weapon.magazineAmmo < ammo );
		// its flight line passes through the target
		Vector3 line = ( shot.transform.position - from ).normalized;
		Vector3 toTarget = target.transform.position - from;
		// This is the distance from the target to the shot's line: toTarget minus its projection
		// on the line must be under 50.
		Assert.True( ( toTarget - line * Vector3.Dot( toTarget, line ) ).magnitude < 50f, "from " + from + " to " + shot.transform.position );
		TestScenes.AssertNoException();
	}

	/// <summary>
	/// A tap on an enemy shown off the middle of the screen picks it: the attack held right after locks on to it,
	/// not to the enemy in the middle the attack alone would pick.
	/// </summary>
	[Fact]
	public void ATapOnAnEnemyOnTheScreenPicksItForTheLock()
	{
		GameObject middle = null;
		GameObject side = null;
		PlayerControl player = PlayerScene.Start( root => {
			middle = PlayerScene.Enemy( root );
			side = PlayerScene.Enemy( root );
		} );
		middle.transform.position = player.attachTransform.position + PlayerScene.AHEAD;
		// The side enemy is 120 to +x of the middle one, at the same depth.
		side.transform.position = player.attachTransform.position + PlayerScene.AHEAD + new Vector3( 120f, 0f, 0f );

		BattleInput.TapAt( side.transform.position );
		BattleInput.Hold( BattleInput.hud.m_spriteAttackPanelPosition, 20 );
		Assert.Same( side.GetComponent<CameraLockObject>(), player.cameraLock.lockObject );
		BattleInput.Lift();
		TestScenes.AssertNoException();
	}

	/// <summary>
	/// Returns the first bullet aimed at _target, or null when none is.
	/// </summary>
	static ShotBullet Aimed( GameObject _target )
	{
		foreach ( ShotBullet bullet in EngineLoop.FindAll<ShotBullet>() ) {
			if ( bullet.target == _target ) {
				return bullet;
			}
		}
		return null;
	}

	/// <summary>
	/// Each job's weapon fires its charge attack (ACT3: a flick down-right on the attack panel, held to charge,
	/// released to fire) at the enemy ahead: the Vanguard's missiles, the Jaganote's and Scout's laser (the Strider's
	/// trap weapon sets off its traps there).
	/// </summary>
	[Theory]
	[InlineData( PlayerBaseParam.Job.Vanguard )]
	[InlineData( PlayerBaseParam.Job.Jaganote )]
	[InlineData( PlayerBaseParam.Job.Scout )]
	public void EachJobFiresItsChargeAttack( PlayerBaseParam.Job _job )
	{
		GameObject target = null;
		PlayerControl player = PlayerScene.Start( root => target = PlayerScene.Enemy( root ), _job );
		target.transform.position = player.attachTransform.position + PlayerScene.AHEAD;

		WeaponParam charge = player.weaponManager.activeWeapon.GetWeaponParam( WeaponData.ActionType.ACT3 );
		BattleInput.ChargeAttack( 45 );
		// RunUntil gives false when no bullet of the ACT3 parameters appears within 30 frames.
		Assert.True( EngineLoop.RunUntil( () => Fired( charge ), 30 ), charge.weaponType + " fired nothing" );
		TestScenes.AssertNoException();
	}

	/// <summary>
	/// The Strider's starter bomb trap, launched from a room through the screens into the gorilla's map: walked up to
	/// the boss, the special flick (ACT2) sets a trap where the player stands once the job's trap set time is over;
	/// with the boss in its blast the charge flick (ACT3) sets it off: it takes the server's life of the boss, not the
	/// player's. A flick that the boss's fire breaks off (the player flinching) is flicked again.
	/// </summary>
	[Fact]
	public void TheStridersTrapSetByTheSpecialFlickAndSetOffByTheChargeFlickTakesTheBossLife()
	{
		PlayerControl player = PlayerScene.Launch( PlayerBaseParam.Job.Strider );
		// Only the BossStatus carrying a BossDamage is taken; other BossStatus objects on the map
		// are skipped.
		BossStatus boss = EngineLoop.FindAll<BossStatus>().First( s => s.GetComponent<BossDamage>() != null );
		BattleInput.Walk( new Vector2( 0f, 1f ) );
		Assert.True( EngineLoop.RunUntil( () => Vector3.Distance( boss.transform.position, player.attachTransform.position ) < 200f, 150 ) );
		BattleInput.Walk( Vector2.zero );
		// Up to 20 flicks until a trap exists. Each waits up to 150 frames for the action to end,
		// whether set or broken off.
		for ( int i = 0; i < 20 && !EngineLoop.FindAll<Trap>().Any(); ++i ) {
			BattleInput.SpecialAttack();
			EngineLoop.RunUntil( () => player.action == null, 150 );
		}
		Assert.True( EngineLoop.FindAll<Trap>().Any(), "no trap set" );
		Vector3 trap = EngineLoop.FindAll<Trap>().First().transform.position;
		// The trap only counts once the boss comes within 250 of it.
		Assert.True( EngineLoop.RunUntil( () => Vector3.Distance( boss.transform.position, trap ) < 250f, 300 ), "the boss keeps off" );

		int life = boss.NowLife;
		float playerLife = 0f;
		for ( int i = 0; i < 100 && EngineLoop.FindAll<Trap>().Any(); ++i ) {
			EngineLoop.RunUntil( () => player.action == null, 60 );
			// Recorded just before each flick, so after the loop it is the life at the flick that
			// set the trap off.
			playerLife = player.hitPoint;
			BattleInput.ChargeAttack( 1 );
		}
		Assert.False( EngineLoop.FindAll<Trap>().Any(), "not set off" );
		// its blast would take the trap's attack power from the player too
		Assert.True( player.hitPoint > playerLife - player.weaponManager.activeWeapon.GetWeaponParam( WeaponData.ActionType.ACT2 ).attackPower );
		// The boss's life comes from the server, so it may change some frames after the blast.
		Wait( () => boss.NowLife < life, 10, "the boss's life" );
		TestScenes.AssertNoException();
	}

	/// <summary>
	/// A flick up-left on the attack panel fires the weapon's special attack (ACT2) at the enemy ahead.
	/// </summary>
	[Fact]
	public void AFlickUpLeftFiresTheSpecialAttack()
	{
		GameObject target = null;
		PlayerControl player = PlayerScene.Start( root => target = PlayerScene.Enemy( root ) );
		target.transform.position = player.attachTransform.position + PlayerScene.AHEAD;

		WeaponParam special = player.weaponManager.activeWeapon.GetWeaponParam( WeaponData.ActionType.ACT2 );
		BattleInput.SpecialAttack();
		Assert.True( EngineLoop.RunUntil( () => Fired( special ), 30 ), special.weaponType + " fired nothing" );
		TestScenes.AssertNoException();
	}

	/// <summary>
	/// True when any bullet in flight carries exactly _param.
	/// </summary>
	static bool Fired( WeaponParam _param )
	{
		foreach ( ShotBullet bullet in EngineLoop.FindAll<ShotBullet>() ) {
			if ( bullet.weaponParam == _param ) {
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// With the gauge full, a slide up from the jump panel starts the over boost: faster than walking once its start
	/// motion is over; held to the end it burns out into over heat, which passes.
	/// </summary>
	[Fact]
	public void TheOverBoostSlideBoostsThenBurnsOutIntoOverHeat()
	{
		PlayerControl player = PlayerScene.Start();
		PlayerOverBoost boost = player.overBoost;
		// The over boost only starts with a full gauge; it refills for up to 1800 frames.
		Assert.True( EngineLoop.RunUntil( () => boost.gaugeRate >= 1f, 1800 ) );

		BattleInput.OverBoost();
		Assert.True( boost.isActive );
		// Thirty frames let the start motion end before the speed is measured.
		EngineLoop.Run( 30 );
		Vector3 start = player.attachTransform.position;
		BattleInput.Stick( new Vector2( 0f, 1f ), 15 );
		// The bound is 20% over moveSpeed * 0.5, e.g. more than 180 for a moveSpeed of 300.
		Assert.True( player.attachTransform.position.z - start.z > player.moveSpeed * 0.5f * 1.2f, "boosted " + ( player.attachTransform.position - start ) );

		Assert.True( EngineLoop.RunUntil( () => !boost.isActive, 1800 ) );
		Assert.True( boost.overHeat );
		// Over heat must clear within 300 frames of the burn-out.
		Assert.True( EngineLoop.RunUntil( () => !boost.overHeat, 300 ) );
		TestScenes.AssertNoException();
	}

	/// <summary>
	/// The escape button opens the warning; its OK leaves the mission for the lobby.
	/// </summary>
	[Fact]
	public void TheEscapeButtonsOkLeavesTheMissionForTheLobby()
	{
		PlayerScene.Launch();
		MessageWindowNGUI window = BattleInput.Escape();
		Assert.NotNull( window );
		// OnOk is sent as the OK button sends it.
		window.gameObject.SendMessage( "OnOk", window.gameObject );
		Assert.True( Until( BackInTheLobby, 20 ), Application.loadedLevelName );
	}
}

/// <summary>
/// The player's maps: a mission map through SceneBuilders.BuildMission, reached as the game reaches one (logged in
/// with the scene tables the title leaves, a made character of the job, a room with the first mission), or launched
/// through the screens; and the enemies the tests put before the player.
/// </summary>
internal static class PlayerScene
{
	/// <summary>
	/// The map (with _extra's objects added to its root) and a character of _job, run until the HUD has control;
	/// returns the local player.
	/// </summary>
	public static PlayerControl Start( Action<GameObject> _extra = null, PlayerBaseParam.Job _job = PlayerBaseParam.Job.Vanguard )
	{
		new GameObject( "SoundManager" ).AddComponent<SoundManager>();
		// the title scene's weapon and item tables (PlayerData reads them when the characters load)
		SceneBuilders.Node( "WeaponParamCollection", null, typeof( WeaponParamCollection ) ).active = true;
		new GameObject( "ItemParamCollection" ).AddComponent<ItemParamCollection>();
		LogInAsTheTitleDoes();
		MakeCharacter( "Player", _job, true );
		Assert.Equal( PlayerData.Result.Success, PlayerData.instance.characterCreateResult );
		CreateRoom();

		SceneBuilders.BuildMission( "playerTest", false, _extra );
		// Errors() gives the failure text when the player never appears.
		Assert.True( EngineLoop.RunUntil( () => StageStatic.instance != null && StageStatic.instance.playerCollection.length > 0, 30 ), Errors() );
		Assert.True( BattleInput.WaitForControl() );
		// The local player is the first in the collection.
		return StageStatic.instance.playerCollection[0];
	}

	/// <summary>
	/// As the user launches alone: from the lobby (through the title and character select, with a made character
	/// of _job; _inLobby then plays what the user does from there first), a room created, the mission room's start
	/// button, the count-down, start again; through the loading scene into the gorilla's map, run until the HUD has
	/// control. Returns the local player.
	/// </summary>
	public static PlayerControl Launch( PlayerBaseParam.Job _job = PlayerBaseParam.Job.Vanguard, Action _inLobby = null )
	{
		OpenLobby( "Launcher", _job );
		if ( _inLobby != null ) {
			_inLobby();
		}
		CreateRoom();
		SceneManager.instance.PushMissionRoom();
		Wait( () => Application.loadedLevelName == "missionRoom" && Find<MissionRoomScene>() != null, 10, "mission room" );
		MissionRoomScene room = Find<MissionRoomScene>();
		// The room gets 5 frames to settle before its start button is pressed.
		EngineLoop.Run( 5 );
		// Start is pressed twice: the first press begins the count-down, the second starts the
		// mission.
		room.gameObject.SendMessage( "OnPushButtonStart", room.gameObject );
		Wait( () => MissionWaitSessionComm.instance.needCountDown, 10, "count-down" );
		room.gameObject.SendMessage( "OnPushButtonStart", room.gameObject );
		Wait( () => Application.loadedLevelName == "map001_dome_gorilla" && StageStatic.instance != null
			&& StageStatic.instance.playerCollection.length > 0, 30, "map" );
		Assert.True( BattleInput.WaitForControl() );
		return StageStatic.instance.playerCollection[0];
	}

	/// <summary>
	/// The gorilla's map as the title's test start reaches a map (no loading scene, no game server: the boss decides
	/// its own actions): from the lobby (with a made Vanguard; _inLobby first) and a room, run until the HUD has
	/// control. Returns the local player.
	/// </summary>
	public static PlayerControl StartWithBoss( Action _inLobby = null )
	{
		OpenLobby( "Fighter" );
		if ( _inLobby != null ) {
			_inLobby();
		}
		CreateRoom();
		// The mission type must be set before OnTitleEnd, which takes the map from it.
		SceneManager.instance.missionType = SceneManager.MissionType.DomeGorilla;
		SceneManager.instance.OnTitleEnd();
		Wait( () => Application.loadedLevelName == "map001_dome_gorilla" && StageStatic.instance != null
			&& StageStatic.instance.playerCollection.length > 0, 30, "map" );
		Assert.True( BattleInput.WaitForControl() );
		return StageStatic.instance.playerCollection[0];
	}

	/// <summary>
	/// The shop from the lobby's button, _buy done there, then back through its categories to the lobby.
	/// </summary>
	public static void Shop( Action<ShopScene> _buy )
	{
		ShopScene shop = ShopTests.OpenShop();
		_buy( shop );
		ShopTests.BackToCategories( shop );
		shop.gameObject.SendMessage( "OnPushButtonBack", null );
		Wait( () => Application.loadedLevelName == "lobby" && Find<LobbySceneNGUI>() != null, 10, "lobby" );
		// Two more frames let the lobby come up fully before the caller goes on.
		EngineLoop.Run( 2 );
	}

	/// <summary>
	/// Keeps the player (the direction keys, along the view) about STAND_OFF in front of the map's boss, in reach of
	/// its guns, until the player is hit; false when it is not within _frames.
	/// </summary>
	public static bool StandOffUntilHit( PlayerControl _player, int _frames )
	{
		Transform boss = Find<BossStatus>().transform;
		bool hit = EngineLoop.RunUntil( () => {
			// off is how far the player is from STAND_OFF in front of the boss on z. E.g. boss z
			// 1000, player z 300: off is 100, so the player walks forward; within 50 it stands.
			float off = boss.position.z - _player.attachTransform.position.z - STAND_OFF;
			BattleInput.Walk( new Vector2( 0f, Mathf.Abs( off ) < 50f ? 0f : ( off > 0f ? 1f : -1f ) ) );
			return _player.hitPoint < _player.hitPointMax;
		}, _frames );
		// The keys are released whether or not a hit came.
		BattleInput.Walk( Vector2.zero );
		return hit;
	}

	/// <summary>How far in front of the boss StandOffUntilHit keeps the player.</summary>
	const float STAND_OFF = 600f;

	/// <summary>Where a test puts its enemy, from the player: ahead, inside the view camera's sight.</summary>
	public static readonly Vector3 AHEAD = new Vector3( 0f, 0f, 300f );

	/// <summary>
	/// An enemy to lock on to (a CameraLockObject of type Enemy) on the map's root.
	/// </summary>
	public static GameObject Enemy( GameObject _root )
	{
		// The node goes under the map's root so the mission build takes it in. Its Enemy type is
		// what the lock picks.
		GameObject target = SceneBuilders.Node( "Target", _root, typeof( CameraLockObject ) );
		target.GetComponent<CameraLockObject>().m_type = CameraLockObject.Type.Enemy;
		return target;
	}
}
