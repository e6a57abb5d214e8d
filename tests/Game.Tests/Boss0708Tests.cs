using System.Linq;
using UnityEngine;
using Xunit;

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
}
