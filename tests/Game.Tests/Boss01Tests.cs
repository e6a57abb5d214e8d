using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static TestScenes;

[Collection( "Engine" )]
public sealed class Boss01Tests : ServerTest
{
	/// <summary>
	/// Loads boss 01's map through the host's builder and runs until the local player (made by its PlayerInitializer)
	/// is on the stage, 300 in front of the boss. The SoundManager the title scene leaves behind (DontDestroyOnLoad)
	/// is made first, as the game starts there. The room's mission is selected first, as
	/// the game reaches a map only from a room; PlayerControl.Start puts the player on the stage.
	/// </summary>
	static boss01Control StartMap()
	{
		new GameObject( "SoundManager" ).AddComponent<SoundManager>();
		RoomMission.Select( MissionList.instance.Get( 0 ) );
		Application.LoadLevel( "map001_dome_gorilla" );
		EngineLoop.Step();
		boss01Control control = (boss01Control)UnityEngine.Object.FindObjectOfType( typeof( boss01Control ) );
		Assert.NotNull( control );
		EngineLoop.Run( 2 );
		PlayerControl player = EngineLoop.FindAll<PlayerControl>().First();
		player.transform.position = control.transform.position + Vector3.forward * 300.0f;
		Assert.True( EngineLoop.RunUntil( () => StageStatic.instance.playerCollection.length > 0, 300 ) );
		return control;
	}

	[Fact]
	public void PicksThePlayerAndAttacks()
	{
		boss01Control control = StartMap();
		PlayerControl player = StageStatic.instance.playerCollection[0];
		boss01Attack attack = control.GetComponent<boss01Attack>();

		Assert.True( EngineLoop.RunUntil( () => control.Target == player.transform && attack.isAttack, 900 ) );
		Assert.Equal( BossStatus.LifeState.First, control.LifeState );
	}

	/// <summary>
	/// Each boss of 01-03 fought in a launched room: its life is the game server's and it runs the server's actions;
	/// the player, steered on the HUD, walks up to it, locks on and fires, the bullets hit its body and the server's
	/// life falls, and its damage drops items that come to the player and are caught; the other member's fire takes
	/// the server's life on through the life states to 0, in each later state the boss runs actions its first state's
	/// table (the client's) has not (the worm's child units find the player walking up to them and shoot), it dies,
	/// and the result follows (back to the lobby), counted in the mission's point by the mission's condition.
	/// </summary>
	[Theory]
	[InlineData( 0, "map001_dome_gorilla" )]
	[InlineData( 2, "map005_desert" )]
	[InlineData( 1, "map001_dome_tiger" )]
	public void TheRoomsFireTakesTheServersLifeThroughItsStatesToTheBossDeath( int _mission, string _level )
	{
		// the character has mission 1 complete and mission 2 (IE_COUNT, 300) at 299, as earlier missions left them
		using ( BossRoom room = new BossRoom( _mission, _level, () => ShopTests.Store( category_gamedata.OPE_GROUP, 0, 1, 0, 43, 1 ) ) ) {
			BossStatus status = room.boss;
			MissionList.MissionInfo mission = MissionList.instance.Get( _mission );
			Wait( () => status.isLobby && status.MaxLife == GameServer.Tables.BossMaxLife( (int)mission.bossType, mission.rank ), 10, "server life" );

			PlayerControl player = StageStatic.instance.GetLocalPlayer();
			Assert.True( BattleInput.WaitForControl() );
			// up to a few hundred in front of the boss
			if ( status.transform.position.z - player.transform.position.z > 600.0f ) {
				BattleInput.Stick( new Vector2( 0f, 1f ), 45 );
			}
			// the boss runs the actions the server hands out on its requests
			Wait( () => status.GetComponent<BossComm>().ActionNo > 0, 10, "the server's action" );
			bool locked = false, dropped = false;
			Wait( () => {
				// (a tap on the boss locks it rather than a child unit nearer the player)
				BattleInput.TapAt( status.transform.position );
				BattleInput.Hold( BattleInput.hud.m_spriteAttackPanelPosition, 30 );
				locked |= player.m_lockOn.isLock && status.GetComponentsInChildren<CameraLockObject>().Contains( player.m_lockOn.lockObject );
				dropped |= EngineLoop.FindAll<BossItem>().Any();
				return locked && dropped && status.NowLife < status.MaxLife;
			}, 20, "the player's fire" );
			BattleInput.Lift();
			// the items come down toward the player, into its catch area (the player walks up to them where the boss's
			// attacks have knocked it off them, and fires for more where they were lost before it reached them)
			Wait( () => {
				BossItem item = EngineLoop.FindAll<BossItem>().FirstOrDefault();
				BattleInput.Walk( item != null ? BattleInput.Toward( item.transform.position ) : Vector2.zero );
				if ( item == null ) {
					BattleInput.TapAt( status.transform.position );
					BattleInput.Hold( BattleInput.hud.m_spriteAttackPanelPosition, 30 );
					BattleInput.Lift();
				}
				return StageStatic.localItemElementCount > 0;
			}, 20, "a caught item" );
			BattleInput.Walk( Vector2.zero );

			BossActionList list = mission.bossType == GameConst.BossType.GORILLA ? new boss01ActionList( mission.rank )
				: mission.bossType == GameConst.BossType.WORM ? new boss02ActionList( mission.rank ) : new boss03ActionList( mission.rank );
			BossComm comm = status.GetComponent<BossComm>();
			foreach ( BossStatus.LifeState state in new[] { BossStatus.LifeState.Middle, BossStatus.LifeState.Pinch } ) {
				float rate = state == BossStatus.LifeState.Middle ? BossStatus.MIDDLE_RATE : BossStatus.PINCH_RATE;
				// (the player's fire still on its way to the server can take the life on past the state)
				Fire( room, state.ToString(), () => status.NowState >= state, status.NowLife - (int)( status.MaxLife * rate ) );
				int before = comm.ActionNo;
				bool next = false;
				Fire( room, state + " action", () => ( next |= comm.ActionNo != before )
					&& !list.FirstAction.Any( range => range.Any( act => act.StateNo == comm.ActionNo ) ), 0 );
				// the worm's child units (set whenever none is out) go for the member the server names and shoot at it
				if ( state == BossStatus.LifeState.Middle && status.GetComponent<boss02Control>() != null ) {
					Wait( () => EngineLoop.FindAll<boss02chControl>().Any(), 30, "child units" );
					Wait( () => {
						boss02chControl near = EngineLoop.FindAll<boss02chControl>().OrderBy( c => Vector3.Distance( c.transform.position, player.attachTransform.position ) ).First();
						Vector3 to = near.transform.position - player.attachTransform.position;
						BattleInput.Walk( to.magnitude > 100f ? BattleInput.Toward( near.transform.position ) : Vector2.zero );
						return EngineLoop.FindAll<boss02chControl>().Any( c => c.TargetPlayer == player && c.GetComponent<boss02chAttack>().isAttack );
					}, 60, "a child unit's shot" );
					BattleInput.Walk( Vector2.zero );
				}
			}
			Fire( room, "boss destroy", () => StageStatic.instance.isBossDestroy, status.NowLife );
			// the result follows, scoring the player's part of the damage, and its screen leads back to the lobby
			Wait( () => SceneManager.instance.missionResult.result == MissionResult.Result.Success
				&& Application.loadedLevelName == "menuMissionResult" && Find<ResultScene>() != null, 20, "result" );
			Assert.True( Find<ResultScene>().m_resultScoreDispAttack.m_setScore > 0 );
			int earned = StageStatic.localItemElementCount;
			FlowTests.ForwardToTheLobby();

			// the success counts for the mission by its condition: a destroy mission one, an IE_COUNT mission the IE its
			// result handed in; mission select's create window (an empty room's button) then offers operation 1-3 once
			// missions 1 and 2 are complete
			MissionList.MissionInfo info = MissionList.instance.Get( _mission );
			bool ie = info.conditions == MissionTargetManager.Factor.IE_COUNT;
			int stored = new[] { 1, 299, 0 }[_mission];
			Assert.Equal( stored + ( ie ? earned : 1 ), OnlineBehaviour.Instance().Get_mission_point()[info.missionNo - 1] );
			SceneManager.instance.PushMissionRoomSelect();
			Wait( () => Application.loadedLevelName == "missionSelect" && RoomList.instance != null && RoomList.instance.Get( 1 ).receiveEnd, 10, "mission select" );
			FlowTests.PushRoomButton( 1 );
			Wait( () => Find<MissionRoomCreate>().m_state == MissionRoomCreate.State.OperationSelect, 10, "the operation list" );
			Assert.Equal( ie, EngineLoop.FindAll<MissionSelectOperationButton>().Any(
				b => b.m_operationInfo.phase == 1 && b.m_operationInfo.operationNo == 3 ) );
		}
	}

	/// <summary>
	/// One player alone in a room, firing through the HUD at a rank-1 tiger (a tap on it locks it, the attack held,
	/// the player walking up to it where it has leapt far off), takes the server's life to the boss's death and the
	/// mission to Success within the map's time-up. The result lists the tiger's recipe (the server's third), which the
	/// shop's create list then offers with its base weapon and materials; the next mission's result, a time-up's
	/// failure, lists no recipe.
	/// </summary>
	[Fact]
	public void OnePlayerAloneFiringThroughTheHUDTakesARank1BossToSuccessWithinTheTimeUp()
	{
		LaunchRoom( GameConst.BossType.TIGER, "map001_dome_tiger" );
		PlayerControl player = StageStatic.instance.GetLocalPlayer();
		BossStatus status = EngineLoop.FindAll<BossStatus>().First( s => s.GetComponent<BossDamage>() != null );
		Wait( () => {
			Vector3 to = status.transform.position - player.transform.position;
			BattleInput.Walk( to.magnitude > 700f ? BattleInput.Toward( status.transform.position ) : Vector2.zero );
			BattleInput.TapAt( status.transform.position );
			BattleInput.Hold( BattleInput.hud.m_spriteAttackPanelPosition, 30 );
			return StageStatic.instance.isBossDestroy;
		}, 60, "the boss's death" );
		BattleInput.Lift();
		BattleInput.Walk( Vector2.zero );
		Assert.True( StageStatic.instance.stageTime < StageStatic.missionMaxTime, "at " + StageStatic.instance.stageTime );
		Wait( () => SceneManager.instance.missionResult.result == MissionResult.Result.Success
			&& Application.loadedLevelName == "menuMissionResult", 20, "result" );
		Wait( () => ResultComm.instance.isReceiveEnd, 20, "result comm" );
		Assert.Equal( new[] { 3 }, Enumerable.Range( 0, ResultComm.instance.recipeCount ).Select( ResultComm.instance.GetRecipeID ) );
		FlowTests.ForwardToTheLobby();

		Action<GameObject> tiger = SetTimeUp( "map001_dome_tiger", 1f );
		try {
			LaunchFromLobby( GameConst.BossType.TIGER, "map001_dome_tiger" );
			Wait( () => Application.loadedLevelName == "menuMissionResult" && ResultComm.instance != null
				&& ResultComm.instance.isReceiveEnd, 30, "the time-up's result" );
		} finally {
			SceneBuilders.MissionSetups["map001_dome_tiger"] = tiger;
		}
		Assert.Equal( MissionResult.Result.Failed, SceneManager.instance.missionResult.result );
		Assert.Equal( 0, ResultComm.instance.recipeCount );
		FlowTests.ForwardToTheLobby();

		WeaponRecipe recipe = RecipeCollection.Get( 3 );
		ShopCreate create = ShopTests.OpenCreateDetail( ShopTests.OpenShop(), recipe );
		create.gameObject.SendMessage( "OnPushMaterialListbutton", null );
		Wait( () => create.m_state == ShopCreate.State.MaterialList, 5, "the material list" );
		ShopRecipeMaterialList materials = create.m_materialList;
		Assert.Equal( WeaponParamCollection.instance.GetData( recipe.baseWeaponID, WeaponData.ActionType.ACT1 ).iconName,
			materials.m_iconMaterialWeapon1.spriteName );
		Assert.Equal( ItemParamCollection.instance.GetParam( (ItemParam.ID)recipe.material1 ).iconName, materials.m_materialIcon[0].spriteName );
		AssertNoException();
	}

	/// <summary>
	/// A player standing at the start of a rank-3 tiger's room, not firing, is hit until its life is gone: it lies
	/// dead (its dead action, no natural heal), and the server's boss info no longer names it the boss's target.
	/// </summary>
	[Fact]
	public void APlayerLeftStandingIsHitToItsDeathAndLiesDead()
	{
		LaunchRoom( GameConst.BossType.TIGER, "map001_dome_tiger", 3 );
		PlayerControl player = StageStatic.instance.GetLocalPlayer();
		BossComm comm = Find<BossComm>();
		Wait( () => player.isDead, 60, "death" );
		Wait( () => BossUtil.GetCommNoPlayer( comm.TargetNo ) != player, 10, "the server's target leaving it" );
		Assert.True( player.isDead && player.hitPoint <= 0f, "life " + player.hitPoint );
		AssertNoException();
	}

	/// <summary>
	/// Until _done: the other member's fire of _damage.
	/// </summary>
	static void Fire( BossRoom _room, string _what, Func<bool> _done, int _damage )
	{
		if ( _damage > 0 ) {
			_room.MemberFire( _damage );
		}
		Wait( _done, 20, _what );
	}

	/// <summary>
	/// Each boss fought in a room, on the server's actions, its life taken by the other member's fire to _life of it
	/// (the eagle's cyclone comes at half), the player at its start, walked up (by the direction keys) to _reach from
	/// it, or (a negative _reach) keeping away from it beyond -_reach: the boss comes for it, and the attack named (an
	/// attack collider or a bullet of the boss) reaches the player's Hit body and takes its life.
	/// </summary>
	[Theory]
	[InlineData( GameConst.BossType.GORILLA, "map001_dome_gorilla", 1f, 0f, "AttackHitBody" )]
	[InlineData( GameConst.BossType.GORILLA, "map001_dome_gorilla", 1f, -450f, "Missile" )]
	[InlineData( GameConst.BossType.WORM, "map005_desert", 1f, 250f, "efe_blt_normal" )]
	[InlineData( GameConst.BossType.TIGER, "map001_dome_tiger", 1f, 0f, "Thunder" )]
	[InlineData( GameConst.BossType.BEE, "map003_ruincity_bee", 1f, 0f, "AttackHitNeedle" )]
	[InlineData( GameConst.BossType.IGUANA, "map007_cave_lizard", 1f, 0f, "Boss004StoneBlt" )]
	[InlineData( GameConst.BossType.DINOSAUR, "map005_desert_dino", 1f, 0f, "AttackHitBody" )]
	[InlineData( GameConst.BossType.EAGLE, "map003_mountain_eagle", 0.5f, -450f, "Boss007FallRock" )]
	public void InARoomTheBossesAttackReachesThePlayersBodyAndTakesItsLife( GameConst.BossType _boss, string _level, float _life, float _reach, string _attack )
	{
		using ( BossRoom room = new BossRoom( BossRoom.Mission( _boss ), _level ) ) {
			PlayerControl player = StageStatic.instance.GetLocalPlayer();
			BossStatus status = room.boss;
			Transform boss = status.transform;
			Assert.True( BattleInput.WaitForControl() );
			if ( _life < 1f ) {
				Wait( () => status.isLobby && status.MaxLife > 1000, 10, "server life" );
				room.MemberFire( (int)( status.MaxLife * ( 1f - _life ) ) );
			}
			if ( _reach > 0f ) {
				BattleInput.Walk( new Vector2( 0f, 1f ) );
				Wait( () => Vector3.Distance( boss.position, player.attachTransform.position ) < _reach, 20, "walk up" );
				BattleInput.Walk( Vector2.zero );
			}
			Assert.Contains( _attack, BossAttack.Hitter( player, _attack, 60, _reach >= 0f ? null : ( () => {
				Vector3 away = player.attachTransform.position - boss.position;
				BattleInput.Walk( away.magnitude < -_reach ? BattleInput.Toward( player.attachTransform.position + away ) : Vector2.zero );
			} ) ) );
		}
	}

	[Fact]
	public void ActionListsKeepTheRubbleOutOfTheFirstStateAndTheGimmickApart()
	{
		boss01ActionList list = new boss01ActionList( 1 );

		foreach ( BossActionDecide.ActionDecide[] range in list.FirstAction ) {
			foreach ( BossActionDecide.ActionDecide act in range ) {
				Assert.NotEqual( (int)boss01StateDecide.ActionState.Gareki, act.StateNo );
			}
		}
		Assert.Contains( list.MiddleAction[0], act => act.StateNo == (int)boss01StateDecide.ActionState.Gareki );
		foreach ( BossActionDecide.ActionDecide[] range in list.GetGimmickAction() ) {
			Assert.NotEmpty( range );
			foreach ( BossActionDecide.ActionDecide act in range ) {
				Assert.True( act.StateNo == (int)boss01StateDecide.ActionState.Missile || act.StateNo == (int)boss01StateDecide.ActionState.GimmickJump );
			}
		}
	}
}

/// <summary>
/// A boss fight as a room plays it: the game's character (logged in through the title) creates a room for the
/// mission, a second member (a raw client) joins it, and the room's start button launches both through the game
/// server into the map; the member's fire reaches the server as its game info.
/// </summary>
internal sealed class BossRoom : IDisposable
{
	readonly RawClient m_member;
	readonly RawClient m_memberGame;
	int m_infoNo;

	/// <summary>The boss's status (the one with BossDamage).</summary>
	public BossStatus boss
	{
		get { return EngineLoop.FindAll<BossStatus>().First( s => s.GetComponent<BossDamage>() != null ); }
	}

	public BossRoom( int _mission, string _level, Action _inLobby = null )
	{
		new GameObject( "SoundManager" ).AddComponent<SoundManager>();
		LogInWithCharacter( "Fighter" );
		if ( _inLobby != null ) {
			_inLobby();
		}
		RoomInfo room = new RoomInfo();
		room.roomNo = 0;
		MissionRoomComm.CreateNewRoom( room );
		MissionRoomComm.MissionSettingNewRoom( MissionList.instance.Get( _mission ), string.Empty );
		Wait( () => MissionRoomComm.instance.isRoomInEnd, 10, "room" );
		m_member = new RawClient( "Member" );
		Assert.Equal( 127, m_member.Command( setComm_command.C_Cmake, 0 ) );
		Assert.Equal( 127, m_member.Command( setComm_command.C_Rmsel, unchecked( (byte)~0 ) ) );

		SceneManager.instance.PushMissionRoom();
		Wait( () => Application.loadedLevelName == "missionRoom" && Find<MissionRoomScene>() != null, 10, "mission room" );
		MissionRoomScene scene = Find<MissionRoomScene>();
		scene.gameObject.SendMessage( "OnPushButtonStart", scene.gameObject );
		Wait( () => m_member.client.CheckOutReq, 10, "redirect" );
		m_memberGame = RawClient.FollowRedirect( m_member.client );
		m_memberGame.SignalStart();
		Wait( () => MissionWaitSessionComm.instance.needCountDown, 10, "count-down" );
		scene.gameObject.SendMessage( "OnPushButtonStart", scene.gameObject );
		Wait( () => Application.loadedLevelName == _level && StageStatic.instance != null
			&& StageStatic.instance.GetLocalPlayer() != null, 30, "map" );
	}

	/// <summary>The number of the first mission against _boss (MissionList).</summary>
	public static int Mission( GameConst.BossType _boss )
	{
		int mission = 0;
		while ( MissionList.instance.Get( mission ).bossType != _boss ) {
			++mission;
		}
		return mission;
	}

	/// <summary>
	/// The member's fire: _damage to the boss reported to the game server.
	/// </summary>
	public void MemberFire( int _damage )
	{
		m_memberGame.SendDamage( ++m_infoNo, _damage );
	}

	public void Dispose()
	{
		m_memberGame.Close();
		m_member.Close();
	}
}

/// <summary>
/// What of a boss's attacks hits the player: its attack colliders (BossColliderHit: an attack's BossAttackHit while
/// active, a thunder, a rock) and its bullets (ShotBullet, gone as they hit).
/// </summary>
internal static class BossAttack
{
	/// <summary>
	/// Runs frames (in real time: the boss acts on the server's actions) until the player's life falls to the attack
	/// named _attack, for at most _seconds seconds, and names what of the boss's attack hit in the frames its life fell:
	/// the attack colliders there as each began and the bullets that went in it (empty when not hit). _each (if any) is
	/// the player's part before each frame.
	/// </summary>
	public static string Hitter( PlayerControl _player, string _attack, double _seconds, Action _each = null )
	{
		string hitter = string.Empty;
		float life = _player.hitPoint;
		List<string> colliders = new List<string>();
		Dictionary<ShotBullet, string> bullets = new Dictionary<ShotBullet, string>();
		TestScenes.Until( () => {
			if ( _player.hitPoint < life ) {
				hitter += string.Join( ",", colliders.Concat( bullets.Where( b => b.Key == null ).Select( b => b.Value ) ) ) + ";";
				if ( hitter.Contains( _attack ) ) {
					return true;
				}
			}
			life = _player.hitPoint;
			if ( _each != null ) {
				_each();
			}
			colliders = EngineLoop.FindAll<BossColliderHit>().Where( h => h.collider.enabled ).Select( h => h.name ).ToList();
			bullets = EngineLoop.FindAll<ShotBullet>().ToDictionary( b => b, b => b.name );
			return false;
		}, _seconds );
		return hitter;
	}
}
