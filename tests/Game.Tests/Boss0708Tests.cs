using System.Linq;
using UnityEngine;
using Xunit;
using static TestScenes;

/// <summary>
/// Boss 07 (eagle, map003_mountain_eagle) and boss 08 (bee, map003_ruincity_bee) in their maps, built by the host's
/// builders, fought by the player through the HUD (BossFight): what each does on its own.
/// </summary>
[Collection( "Engine" )]
public sealed class Boss0708Tests : ServerTest
{
	/// <summary>
	/// The eagle flies at its height and dives at the player, whose fire takes its life as it comes down.
	/// </summary>
	[Fact]
	public void TheEagleFliesAndDivesIntoThePlayersFire()
	{
		BossStatus status = BossFight.Start( GameConst.BossType.EAGLE, SceneManager.MissionType.Eagle, "map003_mountain_eagle" );
		boss07Control eagle = status.GetComponent<boss07Control>();
		Assert.True( eagle.MoveControl.Flying );
		Assert.InRange( eagle.transform.position.y, eagle.InitPosY - 5f, eagle.InitPosY + 5f );

		bool dived = false;
		Assert.True( BossFight.FireUntil( status, () => {
			dived |= eagle.Motion.NowRequestState == (int)boss07Motion.AnimeRequestState.Dive_St;
			return dived && status.NowLife < status.MaxLife;
		}, 120 ), "life " + status.NowLife );
	}

	/// <summary>
	/// In the eagle's room, the view tilted up by a swipe, the attack held locks the eagle (the lock camera) and the
	/// player walks in under it, firing; let go there, the lock camera hands back to the default camera with the eagle
	/// high overhead: the player stepping back, the view still shows it and the attack locks it again.
	/// </summary>
	[Fact]
	public void AfterTheLockCameraHandsBackUnderTheEagleTheAttackStillLocksIt()
	{
		LaunchRoom( GameConst.BossType.EAGLE, "map003_mountain_eagle" );
		PlayerControl player = StageStatic.instance.GetLocalPlayer();
		Transform eagle = Find<boss07Control>().transform;
		CameraControl camera = BattleInput.hud.m_cameraControl;
		BattleInput.Slide( new Vector2( 0f, -100f ), new Vector2( 0f, 200f ), 10 );
		BattleInput.Lift();
		for ( int i = 0; i < 900 && ( MathUtil.GetCircleDistance( eagle.position, player.attachTransform.position ) > 100f
			|| camera.cameraType != CameraControl.CameraType.Lock ); ++i ) {
			BattleInput.WalkTo( eagle.position );
			BattleInput.Hold( BattleInput.hud.m_spriteAttackPanelPosition, 1 );
		}
		Assert.Equal( CameraControl.CameraType.Lock, camera.cameraType );
		BattleInput.Walk( Vector2.zero );
		BattleInput.Lift();
		Assert.True( EngineLoop.RunUntil( () => camera.cameraType == CameraControl.CameraType.Main, 30 ) );

		BattleInput.Stick( new Vector2( 0f, -1f ), 60 );
		bool locked = false;
		Assert.True( BossFight.FireUntil( eagle.GetComponent<BossStatus>(), () => locked |= player.m_lockOn.isLock, 10 ), "view " + camera.activeCamera.transform.forward );
	}

	/// <summary>
	/// The bee flies over, sets a generator down (1.4 s into its clip, as the map's model carries it) and collects it
	/// when its time is up.
	/// </summary>
	[Fact]
	public void TheBeeSetsAndCollectsItsGenerators()
	{
		BossStatus status = BossFight.Start( GameConst.BossType.BEE, SceneManager.MissionType.RuincityBee, "map003_ruincity_bee" );
		boss08Control bee = status.GetComponent<boss08Control>();

		Assert.True( EngineLoop.RunUntil( () => boss08Collection.instance.GeneratorArray.Length > 0, 30 * 60 ) );
		Assert.True( EngineLoop.RunUntil( () => bee.Motion.NowRequestState == (int)boss08Motion.AnimeRequestState.CollectGenerator_St, 30 * 90 ) );
		Assert.True( EngineLoop.RunUntil( () => boss08Collection.instance.GeneratorArray.Length == 0, 30 * 5 ) );
	}

	/// <summary>
	/// The eagle and the bee fought in a room: the other member's fire takes the server's life to half, and the boss
	/// runs the server's actions: the eagle flies off from where it hovered and dives; the bee sets its generators on
	/// the server's instruction and collects them when their time is up, and at half life, where its actions include
	/// the flash bomb, charges it (three turns of its loop) and fires its bombs, which start their attack.
	/// </summary>
	[Theory]
	[InlineData( GameConst.BossType.EAGLE, "map003_mountain_eagle" )]
	[InlineData( GameConst.BossType.BEE, "map003_ruincity_bee" )]
	public void InARoomAtHalfLifeTheBossRunsTheServersActions( GameConst.BossType _boss, string _level )
	{
		// the bee's half-life actions set and collect its generators before a flash bomb comes, at times past the
		// map's 600 s: its time-up, not what is watched here, is put off
		SetTimeUp( _level, 1800f );
		using ( BossRoom room = new BossRoom( BossRoom.Mission( _boss ), _level ) ) {
			BossStatus status = room.boss;
			Assert.Empty( EngineLoop.FindAll<boss08FlashBomb>() );
			Wait( () => status.isLobby && status.MaxLife > 1000, 10, "server life" );
			boss07Control eagle = status.GetComponent<boss07Control>();
			boss08Control bee = status.GetComponent<boss08Control>();
			Vector3 start = status.transform.position;
			if ( bee != null ) {
				// while no generator stands, the server instructs the bee to set a formation of them
				Wait( () => boss08Collection.instance.GeneratorArray.Length > 0, 30, "generators set" );
			}
			room.MemberFire( status.MaxLife / 2 );
			Wait( () => status.NowState == BossStatus.LifeState.Middle, 10, "half life" );
			if ( eagle != null ) {
				bool flown = false, dived = false;
				Wait( () => {
					flown |= MathUtil.GetCircleDistance( start, eagle.transform.position ) > 300f;
					dived |= eagle.Motion.NowRequestState == (int)boss07Motion.AnimeRequestState.Dive_St;
					return flown && dived;
				}, 120, "flight and dive" );
			} else {
				// it collects them when their time is up
				Wait( () => bee.Motion.NowRequestState == (int)boss08Motion.AnimeRequestState.CollectGenerator_St, 60, "generators collected" );
				Wait( () => boss08Collection.instance.GeneratorArray.Length == 0, 10, "generators gone" );
				// (the flash bomb is among its actions from 200 away: the player steps back whenever it comes over them)
				PlayerControl player = StageStatic.instance.GetLocalPlayer();
				Wait( () => {
					if ( Vector3.Distance( status.transform.position, player.transform.position ) < 150f ) {
						BattleInput.Stick( new Vector2( 0f, -1f ), 20 );
					}
					return EngineLoop.FindAll<boss08FlashBomb>().Any( b => b.m_attack.isAttack );
				}, 300, "flash bomb" );
				// the bomb fires its own bullets
				Wait( () => EngineLoop.FindAll<ShotBullet>().Any( b => b.name.Contains( "FlashBombBlt" ) ), 10, "flash bomb bullets" );
			}
		}
	}
}
