using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

[Collection( "Engine" )]
public sealed class Boss0203Tests : EngineTest
{
	/// <summary>
	/// Loads a boss map through the host's builder and runs until the local player (made by its PlayerInitializer,
	/// at the initializer's place) is on the stage. The SoundManager the title scene leaves behind (DontDestroyOnLoad)
	/// is made first, as the game starts there. The room's mission is selected first, as
	/// the game reaches a map only from a room; PlayerControl.Start puts the player on the stage.
	/// </summary>
	static T StartMap<T>( string _level ) where T : Component
	{
		new GameObject( "SoundManager" ).AddComponent<SoundManager>();
		RoomMission.Select( MissionList.instance.Get( 0 ) );
		Application.LoadLevel( _level );
		// One step builds the loaded scene, so the boss's control can be found before any frame
		// has run on it.
		EngineLoop.Step();
		T control = (T)Object.FindObjectOfType( typeof( T ) );
		Assert.NotNull( control );
		EngineLoop.Run( 2 );
		// Fails the test if the local player is not on the stage within 300 loop steps.
		Assert.True( EngineLoop.RunUntil( () => StageStatic.instance.playerCollection.length > 0, 300 ) );
		return control;
	}

	/// <summary>
	/// The units are copied into a list so the test can index them; it is called again on each poll
	/// to see the current set.
	/// </summary>
	static List<boss02chControl> Children()
	{
		List<boss02chControl> list = new List<boss02chControl>();
		foreach ( boss02chControl child in boss02chCollection.instance.boss02chObjAll ) {
			list.Add( child );
		}
		return list;
	}

	/// <summary>
	/// True while any one of the named clips is enabled on the first Animation under the boss.
	/// </summary>
	static bool Playing( Component _boss, params string[] _clips )
	{
		Animation animation = _boss.GetComponentInChildren<Animation>();
		return _clips.Any( clip => animation[clip].enabled );
	}

	[Fact]
	public void WormSetsItsChildUnitsAndBothPickAndRunStates()
	{
		boss02Control worm = StartMap<boss02Control>( "map005_desert" );
		PlayerControl player = StageStatic.instance.playerCollection[0];
		boss02chCollection children = boss02chCollection.instance;

		// no child is out yet: the worm sets its three child units first
		Assert.True( EngineLoop.RunUntil( () => children.boss02ChildCount == 3, 300 ) );

		// then it picks its target and attacks it (tackle, gatling or beam)
		Assert.True( EngineLoop.RunUntil( () => worm.Target == player.transform, 600 ) );
		// The worm may pick any of its three attacks, so the start clip of each one counts.
		Assert.True( EngineLoop.RunUntil( () => Playing( worm, "bs002_atk_press", "bs002_atk_gatling_st", "bs002_atk_beam_st" ), 1800 ) );

		// a child unit finds the player on its search path and shoots at it
		boss02chControl child = Children()[0];
		// Puts the player 100 units along the first unit's forward. For example, a unit at (0,0,0)
		// facing +z puts the player at (0,0,100), on its search path.
		player.transform.position = child.transform.position + child.transform.forward * 100.0f;
		// Any unit may take the player as its target, not only the one it was put in front of.
		Assert.True( EngineLoop.RunUntil( () => Children().Any( c => c.TargetPlayer == player && c.GetComponent<boss02chAttack>().isAttack ), 3600 ) );
	}

	[Fact]
	public void TigerPicksItsActionsAndThundersAtThePlayer()
	{
		boss03Control tiger = StartMap<boss03Control>( "map001_dome_tiger" );
		PlayerControl player = StageStatic.instance.playerCollection[0];

		Assert.True( EngineLoop.RunUntil( () => tiger.Target == player.transform, 600 ) );
		Assert.True( EngineLoop.RunUntil( () => EngineLoop.FindAll<boss03Thunder>().Any(), 3600 ) );
		boss03Thunder thunder = EngineLoop.FindAll<boss03Thunder>().First();
		// The thunder is set down at the player's place, less than 1 unit away.
		Assert.True( MathUtil.GetCircleDistance( thunder.transform.position, player.transform.position ) < 1.0f );

		// the thunder strikes, then goes
		Assert.True( EngineLoop.RunUntil( () => thunder == null, 300 ) );
	}

	[Fact]
	public void TigerOnlyEscapesFromItsTableOnceHurt()
	{
		boss03ActionList list = new boss03ActionList( 1 );
		int escape = (int)boss03Control.ActionState.Escape;

		// The full-life table never holds Escape; the middle and last tables do. SelectMany
		// flattens each table's ranges into one list of actions.
		Assert.DoesNotContain( list.FirstAction.SelectMany( range => range ), act => act.StateNo == escape );
		Assert.Contains( list.MiddleAction.SelectMany( range => range ), act => act.StateNo == escape );
		Assert.Contains( list.LastAction.SelectMany( range => range ), act => act.StateNo == escape );
	}
}
