using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static TestScenes;

/// <summary>
/// Boss 04 (iguana, map007_cave_lizard) and boss 05 (dinosaur, map005_desert_dino) in their maps, built by the
/// host's builders; the player's part is played through the HUD (BattleInput).
/// </summary>
[Collection( "Engine" )]
public sealed class Boss0405Tests : ServerTest
{
	/// <summary>
	/// Loads a boss map through the host's builder with no one logged in; _block (if any) is handed to the boss's state
	/// block before its first frame, the way BossComm hands over the host's actions. Runs until the local player is on
	/// the stage. The SoundManager the title scene leaves behind (DontDestroyOnLoad) is made first, and the room's
	/// mission is selected, as the game reaches a map only from a room.
	/// </summary>
	static T StartMap<T>( string _level, params int[] _block ) where T : MonoBehaviour
	{
		new GameObject( "SoundManager" ).AddComponent<SoundManager>();
		RoomMission.Select( MissionList.instance.Get( 0 ) );
		Application.LoadLevel( _level );
		EngineLoop.Step();
		T control = (T)UnityEngine.Object.FindObjectOfType( typeof( T ) );
		Assert.NotNull( control );
		foreach ( int state in _block ) {
			control.GetComponent<BossStateBlock>().AddBlock( new BossStateBlock.StateBlockInfo( state, 0, -1 ) );
		}
		Assert.True( EngineLoop.RunUntil( () => StageStatic.instance.playerCollection.length > 0, 300 ) );
		return control;
	}

	static int Count<T>( string _name ) where T : Component
	{
		return EngineLoop.FindAll<T>().Count( c => c.name.StartsWith( _name ) );
	}

	[Fact]
	public void Boss04RollsAlongTheCourseFromItsActionList()
	{
		boss04Control control = StartMap<boss04Control>( "map007_cave_lizard" );
		Vector3 start = control.transform.position;

		// every list of the first life state starts with a roll
		var rolls = new List<boss04Control.AIState> { boss04Control.AIState.RollStraight,
			boss04Control.AIState.RollCurve_L, boss04Control.AIState.RollBound_R };
		Assert.True( EngineLoop.RunUntil( () => rolls.Contains( control.Status ), 60 ) );
		boss04Control.AIState roll = control.Status;
		Assert.True( EngineLoop.RunUntil( () => control.Status != roll, 1200 ) );

		// it stops at an end of the route it rolled
		BossMoveNode route = BossMoveNodeCollection.instance.GetBossMoveNode( control.BeforeMoveNodeName );
		int end = route.GetNearNodeNo( control.transform.position );
		Assert.True( end == 0 || end == route.NodesCount - 1 );
		Assert.True( Vector3.Distance( route.GetNodePos( end ), control.transform.position ) < 30.0f );
		Assert.True( Vector3.Distance( start, control.transform.position ) > 500.0f );
	}

	/// <summary>
	/// The bound roll ends in a jump onto the stick, from where the beam (1.45 s into its clip, as the map's model
	/// carries it) fires both beams.
	/// </summary>
	[Fact]
	public void Boss04BoundsJumpsOntoTheStickAndFiresItsBeam()
	{
		boss04Control control = StartMap<boss04Control>( "map007_cave_lizard", (int)boss04StateDecide.ActionState.RollBound_R );

		Assert.True( EngineLoop.RunUntil( () => control.Status == boss04Control.AIState.RollJump, 900 ) );
		Assert.True( EngineLoop.RunUntil( () => control.Status == boss04Control.AIState.StickIdle, 900 ) );
		Assert.True( EngineLoop.RunUntil( () => control.Status == boss04Control.AIState.StickBeam, 300 ) );
		Assert.Equal( 0, Count<ShotBullet>( "Boss004BeamBlt" ) );
		Assert.True( EngineLoop.RunUntil( () => Count<ShotBullet>( "Boss004BeamBlt" ) == 2, 120 ) );
	}

	/// <summary>
	/// The iguana's fight in a room starts with the boss ahead of the player, off the player's start (from inside its
	/// hit spheres the player's bullets would miss them): the player's fire from the start, locked on to it, takes the
	/// server's life.
	/// </summary>
	[Fact]
	public void TheIguanaStartsAheadAndThePlayersFireFromTheStartTakesItsLife()
	{
		using ( BossRoom room = new BossRoom( BossRoom.Mission( GameConst.BossType.IGUANA ), "map007_cave_lizard" ) ) {
			BossStatus boss = room.boss;
			PlayerControl player = StageStatic.instance.GetLocalPlayer();
			Wait( () => boss.isLobby && boss.MaxLife > 1000, 10, "server life" );
			Assert.True( BattleInput.WaitForControl() );
			Assert.InRange( boss.transform.position.z - player.attachTransform.position.z, 200f, 600f );

			// (it rolls off on the server's first action: the player follows it, firing, from the start)
			Assert.True( BossFight.FireUntil( boss, () => boss.NowLife < boss.MaxLife, 30, true, true ), "the fire's damage" );
		}
	}

	/// <summary>
	/// The bosses off line, on their own decisions (StateDecide; in a room the server hands out their actions), fought
	/// from the player's start: the boss comes for the player, and the attack named (an attack collider or a bullet of the boss)
	/// reaches the player's Hit body and takes its life.
	/// </summary>
	[Theory]
	[InlineData( GameConst.BossType.DINOSAUR, SceneManager.MissionType.Dinaour, "map005_desert_dino", "AttackHitBody" )]
	[InlineData( GameConst.BossType.EAGLE, SceneManager.MissionType.Eagle, "map003_mountain_eagle", "AttackHitDive" )]
	public void OffLineTheBossesAttackReachesThePlayersBodyAndTakesItsLife( GameConst.BossType _boss, SceneManager.MissionType _type, string _level, string _attack )
	{
		BossFight.Start( _boss, _type, _level );
		Assert.Contains( _attack, BossAttack.Hitter( StageStatic.instance.GetLocalPlayer(), _attack, 60 ) );
	}

	[Fact]
	public void Boss05ChargesAndFiresItsMortar()
	{
		boss05Control control = StartMap<boss05Control>( "map005_desert_dino",
			(int)boss05StateDecide.ActionState.Charge1, (int)boss05StateDecide.ActionState.Cannon );
		boss05Attack attack = control.GetComponent<boss05Attack>();

		Assert.True( EngineLoop.RunUntil( () => control.Status == boss05Control.AIState.Charge1, 60 ) );
		Vector3 start = control.transform.position;
		Assert.True( EngineLoop.RunUntil( () => attack.isAttack, 600 ) );
		Assert.True( EngineLoop.RunUntil( () => control.Status == boss05Control.AIState.Cannon, 1200 ) );
		Assert.True( Vector3.Distance( start, control.transform.position ) > 20.0f );
		Assert.True( EngineLoop.RunUntil( () => Count<boss05Mortar>( "Boss005Mortar" ) > 0, 300 ) );
	}

	/// <summary>
	/// The player, locked on, fires at the dinosaur: the bullets hit its body (the builder's shot targets), its life
	/// goes through its states, items drop from it, and the result follows its death within a few seconds.
	/// </summary>
	[Fact]
	public void TheDinosaurShotDownEndsTheMissionWithSuccess()
	{
		BossStatus boss = BossFight.Start( GameConst.BossType.DINOSAUR, SceneManager.MissionType.Dinaour, "map005_desert_dino" );
		PlayerControl player = StageStatic.instance.GetLocalPlayer();
		CameraLockObject lockObject = boss.GetComponentInChildren<CameraLockObject>();
		bool locked = false;
		int items = 0;
		Func<BossStatus.LifeState, Func<bool>> reached = state => () => {
			locked |= player.cameraLock.lockObject == lockObject;
			items = Math.Max( items, EngineLoop.FindAll<BossItem>().Count() );
			return boss.NowState == state;
		};

		Assert.True( BossFight.FireUntil( boss, reached( BossStatus.LifeState.Middle ), 60 ), "life " + boss.NowLife );
		Assert.True( BossFight.FireUntil( boss, reached( BossStatus.LifeState.Pinch ), 60 ), "life " + boss.NowLife );
		Assert.True( BossFight.FireUntil( boss, () => boss.NowLife <= 0, 60 ), "life " + boss.NowLife );
		Assert.True( locked );
		Assert.True( items > 0 );

		// its death motion, or (at its last-attack rate) its last attack of some fifteen seconds, then the result
		Assert.True( EngineLoop.RunUntil( () => SceneManager.instance.missionResult.result != MissionResult.Result.Invalid, 30 * 40 ) );
		Assert.Equal( MissionResult.Result.Success, SceneManager.instance.missionResult.result );
	}

	/// <summary>
	/// Launched from a room through the screens (start, count-down, start; loading) the mission runs on the game
	/// server: the boss is joined to it (BossComm), has the server's life for the room's boss and rank, the player's
	/// fire takes that life there, and from the start, as the player fights on (then only keeps its distance, walking
	/// and stepping off it, so that its fire does not take the boss's whole life first), the boss runs the server's actions: the
	/// iguana stamps its tail (handed out before its bound roll) and, once the bound roll has taken it onto the stick
	/// (where only a down takes it off), fires its stick beam; the dinosaur charges and (with the player out from under
	/// it) fires its mortar.
	/// </summary>
	[Theory]
	[InlineData( GameConst.BossType.IGUANA, "map007_cave_lizard" )]
	[InlineData( GameConst.BossType.DINOSAUR, "map005_desert_dino" )]
	public void InARoomsMissionTheBossHasTheServersLifeAndActionsAndTheFireTakesIt( GameConst.BossType _boss, string _level )
	{
		LaunchRoom( _boss, _level );
		BossStatus boss = (BossStatus)UnityEngine.Object.FindObjectOfType( typeof( BossStatus ) );
		boss04Control iguana = boss.GetComponent<boss04Control>();
		boss05Control dinosaur = boss.GetComponent<boss05Control>();
		bool move = false, shot = false;
		Func<bool> acted = () => {
			move |= iguana != null ? iguana.Status == boss04Control.AIState.TailStamp
				: dinosaur.Status >= boss05Control.AIState.Charge1 && dinosaur.Status <= boss05Control.AIState.Charge3;
			shot |= iguana != null ? iguana.Status == boss04Control.AIState.StickBeam && Count<ShotBullet>( "Boss004BeamBlt" ) > 0
				: Count<boss05Mortar>( "Boss005Mortar" ) > 0;
			return move && shot;
		};

		Assert.True( boss.isLobby );
		Assert.Equal( GameServer.Tables.BossMaxLife( (int)_boss, MissionRoomComm.selectMission.rank ), boss.MaxLife );
		Assert.True( BossFight.FireUntil( boss, () => { acted(); return boss.NowLife < boss.MaxLife; }, 60 ), "life " + boss.NowLife );
		Assert.True( BossFight.FireUntil( boss, acted, 300, false ), "tail stamp or charge " + move + ", stick beam or mortar " + shot );
	}
}

/// <summary>
/// A boss fight as the player plays it: a boss map reached from a room, and the player's fire through the HUD.
/// </summary>
internal static class BossFight
{
	/// <summary>
	/// Logged in with a made Vanguard (its weapons), a room created with the first mission against _boss, and the map
	/// started by the title's mission start (judged offline: the boss has its inspector life); runs until the mission
	/// start animation hands the HUD control. Returns the boss's status.
	/// </summary>
	public static BossStatus Start( GameConst.BossType _boss, SceneManager.MissionType _type, string _level )
	{
		LogInWithCharacter( "Hunter" );
		CreateRoom( _boss );
		SceneManager.instance.missionType = _type;
		SceneManager.instance.OnTitleEnd();
		Assert.True( EngineLoop.RunUntil( () => Application.loadedLevelName == _level && StageStatic.instance != null, 60 * 60 ) );
		Assert.True( BattleInput.WaitForControl() );
		return (BossStatus)UnityEngine.Object.FindObjectOfType( typeof( BossStatus ) );
	}

	/// <summary>
	/// The attack panel held in bursts of a second (a hold locks on to the boss ahead and fires; a lift lets the
	/// weapon reload), the player walking aside while _boss is on top of it (and, with _follow, up to it while it is
	/// out of the weapon's reach), until _done, for at most _seconds seconds (with _fire false, only the walking and
	/// steps, off the boss beyond KEEP).
	/// </summary>
	public static bool FireUntil( BossStatus _boss, Func<bool> _done, int _seconds, bool _fire = true, bool _follow = false )
	{
		PlayerControl player = StageStatic.instance.GetLocalPlayer();
		for ( int i = 0; i < _seconds * 30 && !_done(); ++i ) {
			float distance = Vector3.Distance( player.attachTransform.position, _boss.transform.position );
			BattleInput.Walk( distance < ( _fire ? NEAR : KEEP ) ? new Vector2( 1f, 0f ) : Vector2.zero );
			if ( _follow && distance > FAR ) {
				BattleInput.WalkTo( _boss.transform.position );
			}
			if ( !_fire ) {
				// (not firing, it keeps off the boss's near band as a user keeps its distance: away from it, or aside
				// where it stands on the player, and a step off it twice a second)
				Vector3 away = player.attachTransform.position - _boss.transform.position;
				if ( distance < KEEP && new Vector2( away.x, away.z ).magnitude > NEAR / 10f ) {
					BattleInput.WalkTo( player.attachTransform.position + away );
				}
				if ( distance < KEEP && i % 15 == 0 ) {
					BattleInput.Step();
				}
				EngineLoop.Step();
				// (in real time, as TestScenes.Until: in a room the server hands out the boss's actions at its own pace)
				System.Threading.Thread.Sleep( 2 );
				continue;
			}
			BattleInput.Hold( BattleInput.hud.m_spriteAttackPanelPosition, 1 );
			if ( i % 30 == 29 ) {
				BattleInput.Lift();
			}
		}
		BattleInput.Walk( Vector2.zero );
		BattleInput.Lift();
		return _done();
	}

	/// <summary>Distance under which the player walks out from under the boss (its body's radius and more).</summary>
	const float NEAR = 150f;

	/// <summary>Distance over which the player walks up to the boss (about the reach of the starter rifle).</summary>
	const float FAR = 500f;

	/// <summary>Distance the player not firing keeps from the boss (past the near band of its actions, 200).</summary>
	const float KEEP = 300f;
}
