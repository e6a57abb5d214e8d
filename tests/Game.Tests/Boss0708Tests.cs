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
	/// The bee fought in a room: the other member's fire takes the server's life to half, where the server's actions
	/// include the flash bomb; the bee charges it (three turns of its loop) and fires its bombs, which start their attack.
	/// </summary>
	[Fact]
	public void AtHalfLifeTheBeeChargesAndFiresItsFlashBomb()
	{
		using ( BossRoom room = new BossRoom( BossRoom.Mission( GameConst.BossType.BEE ), "map003_ruincity_bee" ) ) {
			BossStatus status = room.boss;
			Assert.Empty( EngineLoop.FindAll<boss08FlashBomb>() );
			Wait( () => status.isLobby && status.MaxLife > 1000, 10, "server life" );
			room.MemberFire( status.MaxLife / 2 );
			Wait( () => status.NowState == BossStatus.LifeState.Middle, 10, "half life" );
			Wait( () => EngineLoop.FindAll<boss08FlashBomb>().Any( b => b.m_attack.isAttack ), 120, "flash bomb" );
			// the bomb fires its own bullets
			Wait( () => EngineLoop.FindAll<ShotBullet>().Any( b => b.name.Contains( "FlashBombBlt" ) ), 10, "flash bomb bullets" );
		}
	}
}
