using UnityEngine;
using Xunit;
using static TestScenes;

/// <summary>
/// The mobs of the boss maps (EnemyLoopAvoidMob, sent in by the builders' EnemyLoopAvoidMobRespawn with the mob table
/// and prefab of their MobRespawnParamCollection), in a room's mission launched through the screens.
/// </summary>
[Collection( "Engine" )]
public sealed class MobTests : ServerTest
{
	/// <summary>
	/// In a rank-2 mission a mob comes at the table's appear time for the rank, takes the player as its target, closes
	/// in and fires at it, and the player's fire, locked on to it, takes its life until it dies.
	/// </summary>
	[Fact]
	public void InARank2MissionAMobComesAtItsTimeAttacksThePlayerAndDiesToItsFire()
	{
		LaunchRoom( GameConst.BossType.GORILLA, "map001_dome_gorilla", 2 );
		float start = Time.time;
		PlayerControl player = StageStatic.instance.GetLocalPlayer();

		// it comes at the appear time of the table's row for the room's rank, counted from the map's start (the
		// mission start animation before the HUD's control takes a few seconds of it)
		float appear = AppearTime( MissionRoomComm.selectMission.rank );
		Assert.True( EngineLoop.RunUntil( () => Mob() != null, (int)( appear / Time.deltaTime ) ), Errors() );
		Assert.True( Time.time - start > appear - 5f, "came at " + ( Time.time - start ) );
		EnemyLoopAvoidMob mob = Mob();
		Assert.Same( player, mob.TargetPlayer );

		// it closes in and attacks on its timer: its bullets fly at the player
		Assert.True( EngineLoop.RunUntil( () => Shot( mob, player ) != null, 30 * 15 ), Errors() );

		// the player's fire, locked on to it, hits its hit part until it dies
		BossStatus status = mob.GetComponent<BossStatus>();
		for ( int i = 0; i < 40 && mob != null && status.NowLife > 0; ++i ) {
			// (where its bullets have knocked the player down, the stick rocked to get up sooner, as a user does)
			for ( int j = 0; j < 60 && player.isDown; ++j ) {
				BattleInput.Walk( new Vector2( j % 2 == 0 ? -1f : 1f, 0f ) );
				EngineLoop.Step();
			}
			BattleInput.Walk( Vector2.zero );
			// (it circles the player: where it has gone out of the camera's view, a swipe turns the view to it)
			Vector3 view = BattleInput.hud.m_cameraControl.activeCamera.WorldToViewportPoint( mob.transform.position );
			if ( view.z <= 0f || view.x < 0.1f || view.x > 0.9f ) {
				BattleInput.TurnTo( mob.transform.position );
			}
			BattleInput.TapAt( mob.transform.position );
			BattleInput.Attack( 10 );
		}
		Assert.True( status.NowLife <= 0, "life " + status.NowLife );
		EngineLoop.Run( 2 );
		Assert.Null( Mob() );
		AssertNoException();
	}

	/// <summary>The appear time of the normal mob's row for _rank in the client's mob table.</summary>
	static float AppearTime( int _rank )
	{
		for ( int i = 0; i < MobRespawnParamListCollection.GetCount(); ++i ) {
			MobRespawnParamList row = MobRespawnParamListCollection.Get( i );
			if ( row.boss_id == (int)MobRespawnParamCollection.ParamID.NORMAL_MOB && row.boss_rank == _rank ) {
				return row.appear_time;
			}
		}
		return -1f;
	}

	static EnemyLoopAvoidMob Mob()
	{
		foreach ( EnemyLoopAvoidMob mob in EngineLoop.FindAll<EnemyLoopAvoidMob>() ) {
			return mob;
		}
		return null;
	}

	/// <summary>A bullet _mob fired (from its own weapons) at the player's lock target.</summary>
	static ShotBullet Shot( EnemyLoopAvoidMob _mob, PlayerControl _player )
	{
		GameObject target = _player.GetComponentInChildren<CameraLockObject>().gameObject;
		foreach ( ShotBullet bullet in EngineLoop.FindAll<ShotBullet>() ) {
			if ( bullet.target == target && Vector3.Distance( bullet.fireStartPosition, _mob.transform.position ) < 1f ) {
				return bullet;
			}
		}
		return null;
	}
}
