using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// The local player in a mission scene (the host's mission builder), built by PlayerInitializer from a player base
/// prefab that carries what PlayerControl's code looks up, driven frame by frame with the control info the HUD
/// (GUIPlayerController) hands it each frame.
/// </summary>
[Collection( "Engine" )]
public sealed class PlayerTests : ServerTest
{
	[Fact]
	public void ItMovesWhereItIsSteeredAndStepsAside()
	{
		PlayerControl player = PlayerScene.Start();
		Vector3 start = player.attachTransform.position;
		for ( int i = 0; i < 30; ++i ) {
			PlayerScene.Drive( player, new Vector2( 0f, 1f ), false, false, false );
		}
		Vector3 walked = player.attachTransform.position - start;
		Assert.True( walked.z > 50f, "walked " + walked );
		Assert.True( Mathf.Abs( walked.x ) < 1f, "walked " + walked );

		// a step to the right once the gauge allows it: faster than walking, and it costs gauge
		Assert.True( PlayerScene.RunUntil( player, () => player.enoughStepActionGauge, 600 ) );
		float gauge = player.overBoost.gaugeRate;
		Vector3 before = player.attachTransform.position;
		PlayerScene.Drive( player, new Vector2( 1f, 0f ), true, false, false );
		for ( int i = 0; i < 5; ++i ) {
			PlayerScene.Drive( player, new Vector2( 1f, 0f ), false, false, false );
		}
		Vector3 stepped = player.attachTransform.position - before;
		Assert.True( player.overBoost.gaugeRate < gauge, "gauge " + gauge + " -> " + player.overBoost.gaugeRate );
		Assert.True( stepped.x > walked.z / 30f * 6f, "stepped " + stepped + " walked " + walked );
		PlayerScene.AssertNoPlayerErrors();
	}

	[Fact]
	public void ItLocksOnToATargetAheadAndFiresAtIt()
	{
		GameObject target = null;
		PlayerControl player = PlayerScene.Start( root => {
			target = SceneBuilders.Node( "Target", root, typeof( CameraLockObject ) );
			target.GetComponent<CameraLockObject>().m_type = CameraLockObject.Type.Enemy;
			target.transform.position = new Vector3( 0f, 100f, 1500f );
		} );
		target.transform.position = player.attachTransform.position + new Vector3( 0f, 100f, 1500f );
		PlayerWeaponSingle weapon = player.weaponManager.activeWeapon.GetWeaponSingle( WeaponData.ActionType.ACT1 );
		int ammo = weapon.magazineAmmo;

		// the attack button held: the target ahead is locked after the lock time, and the rifle's bullets fly at it
		Assert.True( PlayerScene.RunUntil( player, () => player.cameraLock.isLock, 60, attack: true ) );
		Assert.Same( target.GetComponent<CameraLockObject>(), player.cameraLock.lockObject );
		Assert.True( PlayerScene.RunUntil( player, () => Aimed( target ) != null, 60, attack: true ) );
		Assert.True( weapon.magazineAmmo < ammo );
		ShotBullet shot = Aimed( target );
		Vector3 from = shot.transform.position;
		EngineLoop.Run( 3 );
		Assert.True( ( target.transform.position - shot.transform.position ).magnitude < ( target.transform.position - from ).magnitude );
		PlayerScene.AssertNoPlayerErrors();
	}

	static ShotBullet Aimed( GameObject _target )
	{
		foreach ( ShotBullet bullet in EngineLoop.FindAll<ShotBullet>() ) {
			if ( bullet.target == _target ) {
				return bullet;
			}
		}
		return null;
	}

	[Fact]
	public void AnItemFromThePadHealsItAndIsUsedUp()
	{
		PlayerControl player = PlayerScene.Start();
		PlayerItemPaletteSingle heal = player.playerItemPalette.GetItemSingle( 0 );
		Assert.Equal( PlayerScene.HEAL_ITEMS, heal.count );
		player.GetComponentInChildren<PlayerLife>().Damage( player.hitPointMax * 0.5f );
		float hurt = player.hitPoint;

		// as the pad's icon does when it is released on the use area
		player.playerItemPalette.ItemUse( heal );
		Assert.True( PlayerScene.RunUntil( player, () => player.hitPoint > hurt, 120 ) );
		Assert.Equal( PlayerScene.HEAL_ITEMS - 1, heal.count );
		PlayerScene.AssertNoPlayerErrors();
	}

	[Fact]
	public void ItsOverBoostGaugeFillsThenBurnsOutIntoOverHeat()
	{
		PlayerControl player = PlayerScene.Start();
		PlayerOverBoost boost = player.overBoost;
		Assert.True( boost.gaugeRate < 1f );
		Assert.True( PlayerScene.RunUntil( player, () => boost.gaugeRate >= 1f, 1800 ) );

		Assert.True( PlayerScene.RunUntil( player, () => boost.isActive, 60, boost: true ) );
		Assert.True( PlayerScene.RunUntil( player, () => !boost.isActive, 1800 ) );
		Assert.True( boost.overHeat );
		Assert.Equal( 0f, boost.gaugeRate );
		Assert.True( PlayerScene.RunUntil( player, () => !boost.overHeat, 300 ) );
		PlayerScene.AssertNoPlayerErrors();
	}
}

/// <summary>
/// A mission scene through SceneBuilders.BuildMission whose local PlayerInitializer gets the host's player base
/// prefab with this test's PlayerBaseParam values, and the scene tables it reads.
/// </summary>
internal static class PlayerScene
{
	/// <summary>Heal items the character carries in its first palette slot.</summary>
	public const int HEAL_ITEMS = 3;

	/// <summary>
	/// As the game reaches a mission: logged in with a made Vanguard (the scene tables the title and menus leave),
	/// heal items set in its palette; then the map.
	/// </summary>
	public static PlayerControl Start( Action<GameObject> _extra = null )
	{
		new GameObject( "SoundManager" ).AddComponent<SoundManager>();
		// the weapon table scene object with the bullet prefabs its Awake hands to the weapon parameters
		GameObject table = SceneBuilders.Node( "WeaponParamCollection", null, typeof( WeaponParamCollection ) );
		WeaponParamCollection weapons = table.GetComponent<WeaponParamCollection>();
		GameObject bullet = EngineLoop.CreatePrefab( "Bullet", typeof( ShotBullet ) );
		foreach ( string field in new string[] { "m_bulletPrefabNormal", "m_bulletPrefabNormal1", "m_bulletPrefabNormal2", "m_bulletPrefabNormal3",
			"m_bulletPrefabNormal4", "m_bulletPrefabNormal5", "m_bulletPrefabNormal6", "m_bulletPrefabNormal7" } ) {
			typeof( WeaponParamCollection ).GetField( field ).SetValue( weapons, bullet );
		}
		table.active = true;
		new GameObject( "ItemParamCollection" ).AddComponent<ItemParamCollection>();
		TestScenes.LogInAsTheTitleDoes();
		TestScenes.MakeCharacter( "Player", PlayerBaseParam.Job.Vanguard, true );
		Assert.Equal( PlayerData.Result.Success, PlayerData.instance.characterCreateResult );
		PlayerData.instance.ActiveCharacterData.itemPalette.AddItem( 0, ItemParam.ID.CONSUMABLES_HEAL_HP1, HEAL_ITEMS );

		// the room it launched from: the desert's first mission
		RoomInfo room = new RoomInfo();
		room.roomNo = 0;
		MissionRoomComm.CreateNewRoom( room );
		MissionRoomComm.MissionSettingNewRoom( MissionList.instance.GetMissionByMissionNo( 2 ), string.Empty );
		TestScenes.Wait( () => MissionRoomComm.instance.m_state == MissionRoomComm.State.Active, 10, "room" );

		SceneBuilders.BuildMission( "playerTest", false, _extra );
		Assert.True( EngineLoop.RunUntil( () => StageStatic.instance != null && StageStatic.instance.playerCollection.length > 0, 30 ), Errors() + "\n" + TestScenes.Last( 10 ) );
		EngineLoop.Run( 5 );
		return StageStatic.instance.playerCollection[0];
	}

	/// <summary>
	/// One frame with the control info the HUD would hand the player: the stick, the step, attack and over-boost
	/// buttons, the camera looking along +z.
	/// </summary>
	public static void Drive( PlayerControl _player, Vector2 _move, bool _step, bool _attack, bool _boost )
	{
		PlayerControl.PlayerControlInfo info = new PlayerControl.PlayerControlInfo();
		info.moveVec = _move;
		info.direction = Vector3.forward;
		info.step = _step;
		info.attackTrig = _attack;
		info.overBoost = _boost;
		_player.UpdatePlayerControl( info );
		EngineLoop.Step();
	}

	/// <summary>
	/// Frames with no stick input (the buttons held as given) until _cond holds.
	/// </summary>
	public static bool RunUntil( PlayerControl _player, Func<bool> _cond, int _frames, bool attack = false, bool boost = false )
	{
		for ( int i = 0; i < _frames && !_cond(); ++i ) {
			Drive( _player, Vector2.zero, false, attack, boost );
		}
		return _cond();
	}

	/// <summary>
	/// No exception was logged by the player's own classes (the HUD and camera placeholders carry no parts).
	/// </summary>
	public static void AssertNoPlayerErrors()
	{
		string errors = Errors();
		Assert.True( errors == "", errors );
	}

	/// <summary>
	/// The exceptions the game logged (the loop logs them and goes on).
	/// </summary>
	public static string Errors()
	{
		List<string> errors = new List<string>();
		foreach ( string line in UnityEngine.Debug.Messages ) {
			if ( line.Contains( "Exception" ) && !line.Contains( "at GUIPlayerController." ) && !line.Contains( "at CameraControl." )
				&& !line.Contains( "at SystemFont." ) ) {
				errors.Add( line.Length > 600 ? line.Substring( 0, 600 ) : line );
			}
		}
		return string.Join( "\n----\n", errors.GetRange( 0, Math.Min( 5, errors.Count ) ) );
	}
}
