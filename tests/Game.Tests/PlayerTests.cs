using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using System.Threading;
using UnityEngine;
using Xunit;

/// <summary>
/// The local player in a mission scene (the host's mission builder), built by PlayerInitializer from a player base
/// prefab that carries what PlayerControl's code looks up, driven frame by frame with the control info the HUD
/// (GUIPlayerController) hands it each frame.
/// </summary>
[Collection( "Engine" )]
public sealed class PlayerTests : EngineTest, IDisposable
{
	private readonly GameServer.Server m_server = PlayerScene.StartServer();

	void IDisposable.Dispose()
	{
		Dispose();
		m_server.Stop();
	}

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
/// A mission scene through SceneBuilders.BuildMission whose local PlayerInitializer gets a complete player base
/// prefab, the nodes of the player model that PlayerControl finds by path, and the scene tables it reads.
/// </summary>
internal static class PlayerScene
{
	/// <summary>Bone paths PlayerControl and the weapon manager look up under the model's Animation.</summary>
	static readonly string[] MODEL_NODES = {
		"n_under/kosi_position/n_upper/nc_b_hara/nc_b_mune/n_boost_l",
		"n_under/kosi_position/n_upper/nc_b_hara/nc_b_mune/n_boost_r",
		"n_under/nc_b_kosi",
		"n_under/kosi_position/n_upper/nc_b_hara/nc_b_mune/nc_b_L_sakotu/nc_b_L_ude01/nc_b_L_ude02/nc_b_L_te",
		"n_under/kosi_position/n_upper/nc_b_hara/nc_b_mune/nc_b_R_sakotu/nc_b_R_ude01/nc_b_R_ude02/nc_b_R_te/nc_b_weapon",
	};

	/// <summary>Heal items the character carries in its first palette slot.</summary>
	public const int HEAL_ITEMS = 3;

	public static GameServer.Server StartServer()
	{
		foreach ( Type type in typeof( SceneManager ).Assembly.GetTypes() ) {
			FieldInfo field = type.GetField( "s_destroy", BindingFlags.Static | BindingFlags.NonPublic );
			if ( field != null && field.FieldType == typeof( bool ) ) {
				field.SetValue( null, false );
			}
		}
		Environment.SetEnvironmentVariable( "GAME_SERVER_HOST", "127.0.0.1" );
		return GameServer.Server.Start( "127.0.0.1", 51510 );
	}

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
		OnlineBehaviour online = OnlineBehaviour.Instance();
		online.Login_lock = 0;
		online.setCommQueue( 1, 0 );
		new GameObject( "PlayerData" ).AddComponent<PlayerData>();
		Wait( () => online.Get_loginresult() == 127 && PlayerData.instance.isCommEnd );
		PlayerData.instance.AllCharacterDataLoadRequest();
		Wait( () => PlayerData.instance.enableCharacterCount && PlayerData.instance.isCommEnd );
		CharacterData data = new CharacterData();
		data.name = "Player";
		data.job = (int)PlayerBaseParam.Job.Vanguard;
		data.isMale = true;
		PlayerData.instance.writeCharacterData( data );
		Wait( () => PlayerData.instance.isCommEnd );
		Assert.Equal( PlayerData.Result.Success, PlayerData.instance.characterCreateResult );
		PlayerData.instance.ActiveCharacterData.itemPalette.AddItem( 0, ItemParam.ID.CONSUMABLES_HEAL_HP1, HEAL_ITEMS );

		// the room it launched from: the desert's first mission
		RoomInfo room = new RoomInfo();
		room.roomNo = 0;
		MissionRoomComm.CreateNewRoom( room );
		MissionRoomComm.MissionSettingNewRoom( MissionList.instance.GetMissionByMissionNo( 2 ), string.Empty );
		Wait( () => MissionRoomComm.instance.m_state == MissionRoomComm.State.Active );

		SceneBuilders.BuildMission( "playerTest", false, root => {
			foreach ( PlayerInitializer init in root.GetComponentsInChildren<PlayerInitializer>( true ) ) {
				init.m_prefabPlayerBase = PlayerBase();
			}
			if ( _extra != null ) {
				_extra( root );
			}
		} );
		Assert.True( EngineLoop.RunUntil( () => StageStatic.instance != null && StageStatic.instance.playerCollection.length > 0, 30 ), Errors() + "\n" + Last() );
		EngineLoop.Run( 5 );
		return StageStatic.instance.playerCollection[0];
	}

	/// <summary>
	/// PlayerBase: the player (CharacterController, PlayerControl, its weapon manager, life, hit, lock-on, over
	/// boost, danger catch, item catch, name plate, shadow) and the camera target beside it.
	/// </summary>
	static GameObject PlayerBase()
	{
		GameObject playerBase = EngineLoop.CreatePrefab( "PlayerBase" );
		GameObject obj = PrefabNode( "Player", playerBase, typeof( CharacterController ), typeof( PlayerControl ),
			typeof( PlayerWeaponManager ), typeof( LockOnOwner ), typeof( PlayerLockOn ), typeof( PlayerOverBoost ) );
		PrefabNode( "CameraTarget", playerBase, typeof( CameraTargetPlayer ) );
		PlayerControl control = obj.GetComponent<PlayerControl>();
		control.m_transForm = obj.transform;
		control.m_characterController = obj.GetComponent<CharacterController>();
		control.m_weaponManager = obj.GetComponent<PlayerWeaponManager>();
		control.m_owner = obj.GetComponent<LockOnOwner>();
		control.m_lockOn = obj.GetComponent<PlayerLockOn>();
		control.m_playerOverBoost = obj.GetComponent<PlayerOverBoost>();
		control.m_baseParam = BaseParam();
		for ( int i = 0; i < control.m_avatarParam.Length; ++i ) {
			control.m_avatarParam[i] = new PlayerParam();
		}
		control.m_damageHit = PrefabNode( "Hit", obj, typeof( PlayerHit ) ).GetComponent<PlayerHit>();
		PrefabNode( "Life", obj, typeof( PlayerLife ) );
		PrefabNode( "DangerCatch", obj, typeof( PlayerDangerCatch ) );
		PrefabNode( "ItemCatch", obj, typeof( BossItemCatch ) );
		PrefabNode( "OverBoostEffect", obj, typeof( PlayerOverBoostEffect ) );
		GameObject plate = PrefabNode( "NamePlatePosition", obj, typeof( GUIPlayerNamePlate ) );
		plate.GetComponent<GUIPlayerNamePlate>().m_target = control;
		PrefabNode( "font", plate, typeof( TextMesh ), typeof( MeshRenderer ), typeof( SystemFont ) );
		// four weapon slots (PlayerWeaponManager fills them from the character's weapons)
		PlayerWeaponManager weapons = control.m_weaponManager;
		for ( int i = 0; i < PlayerWeaponManager.WEAPON_MAX; ++i ) {
			weapons.m_weapon[i] = PrefabNode( "Weapon" + i, obj, typeof( PlayerWeapon ) ).GetComponent<PlayerWeapon>();
			weapons.m_weapon[i].m_owner = obj;
			weapons.m_weaponModel[i] = PrefabNode( "WeaponModel" + i, obj, typeof( PlayerWeaponModel ) ).GetComponent<PlayerWeaponModel>();
			weapons.m_weaponSetting[i] = new PlayerWeaponSetting();
		}

		control.m_shadow = PrefabNode( "Shadow", obj );
		PrefabNode( "LockTarget", obj, typeof( CameraLockObject ) ).GetComponent<CameraLockObject>().m_type = CameraLockObject.Type.Player;

		// the avatar: PlayerAvatar with the model's Animation and its bones
		GameObject avatar = EngineLoop.CreatePrefab( "Avatar", typeof( PlayerAvatar ) );
		GameObject model = PrefabNode( "Model", avatar, typeof( Animation ) );
		foreach ( string path in MODEL_NODES ) {
			GameObject node = model;
			foreach ( string name in path.Split( '/' ) ) {
				Transform child = node.transform.FindChild( name );
				node = child != null ? child.gameObject : PrefabNode( name, node );
			}
		}
		control.m_avatarPrefab = avatar;
		control.m_baseModelPrefab = EngineLoop.CreatePrefab( "BaseModel" );
		return playerBase;
	}

	static void Wait( Func<bool> _cond )
	{
		Stopwatch watch = Stopwatch.StartNew();
		while ( watch.Elapsed.TotalSeconds < 10 && !_cond() ) {
			EngineLoop.Step();
			Thread.Sleep( 2 );
		}
		Assert.True( _cond(), Last() );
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
	/// The player prefab's inspector values of PlayerBaseParam (life, heal, over boost, Vanguard's move and step).
	/// </summary>
	static PlayerBaseParam BaseParam()
	{
		PlayerBaseParam param = new PlayerBaseParam();
		param.m_lifeBase = 1000f;
		param.m_lifeRate = 1f;
		param.m_lifeRateVanguard = 1f;
		param.m_healBase = 10f;
		param.m_healDevide = 1f;
		param.m_healIntervalSecond = 1f;
		param.m_actionHealStartTime = 0f;
		param.m_actionHealBase = 0.5f;
		param.m_actionHealRate = 0f;
		param.m_overBoostBase = 3f;
		param.m_overBoostRate = 1f;
		param.m_moveSpeedVanguard = 300f;
		param.m_stepMoveDistanceVanguard = 300f;
		param.m_stepActionRateVanguard = 0.3f;
		param.m_stepTimeBase = 0.5f;
		param.m_stepTimeMin = 0.2f;
		param.m_overBoostMoveRateBase = 1.5f;
		param.m_overBoostMoveRateMax = 2f;
		param.m_attackAnimRotMax = 30f;
		param.m_attackAnimRotLockMax = 30f;
		return param;
	}

	/// <summary>
	/// A child of a prefab: outside the scene like its parent (no callbacks until it is instantiated).
	/// </summary>
	public static GameObject PrefabNode( string _name, GameObject _parent, params Type[] _components )
	{
		GameObject obj = EngineLoop.CreatePrefab( _name, _components );
		obj.transform.parent = _parent.transform;
		return obj;
	}

	public static string Last()
	{
		string[] log = UnityEngine.Debug.Messages;
		return string.Join( "\n", log, Math.Max( 0, log.Length - 10 ), Math.Min( 10, log.Length ) );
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
