using System;
using UnityEngine;
using Xunit;
using static TestScenes;

/// <summary>
/// The tutorial missions (tutorial_001..006), picked in the tutorial list reached from the lobby, played through the
/// battle HUD by the input stand-in (BattleInput) until their own end rule ends them and SceneManager pops back to
/// the list.
/// </summary>
[Collection( "Engine" )]
public sealed class TutorialTests : ServerTest
{
	/// <summary>
	/// Lobby -> Tutorial -> the basic tutorial picked in the list: its targets broken by the rifle end it and the list
	/// shows again; there the weapon change tutorial is picked: the rifle breaks the first targets, but not the ones
	/// that come next (only the second weapon breaks them), the weapon change does, and the tutorial ends.
	/// No exception is logged on the way.
	/// </summary>
	[Fact]
	public void TwoTutorialsPickedInTheListArePlayedToTheirEndAndPopBackToTheList()
	{
		ToTheList();

		Pick( 1, 5 );
		Assert.Equal( 3, TargetCount() );
		AttackUntil( () => TargetCount() == 0 );
		BackToTheList();

		Pick( 4, 3 );
		TutorialFlowWeaponChange flow = Find<TutorialFlowWeaponChange>();
		AttackUntil( () => flow.m_state != TutorialFlowWeaponChange.State.First );
		EngineLoop.Run( 2 );
		Assert.Equal( 2, TargetCount() );
		BattleInput.Attack( 300 );
		Assert.Equal( 2, TargetCount() );
		Assert.Equal( MissionResult.Result.Invalid, SceneManager.instance.missionResult.result );
		BattleInput.ChangeWeapon( 1 );
		AttackUntil( () => TargetCount() == 0 );
		BackToTheList();
		AssertNoException();
	}

	//------------------------------------------------------------------

	/// <summary>
	/// Logged in with a character, in the lobby (as character select's log-in leaves it), its Tutorial button pressed.
	/// </summary>
	static void ToTheList()
	{
		LogInWithCharacter( "Tutor" );
		SceneManager.instance.ChangeLobby();
		Wait( () => Application.loadedLevelName == "lobby" && Find<LobbySceneNGUI>() != null, 10, "lobby" );
		EngineLoop.Run( 2 );
		Find<LobbySceneNGUI>().gameObject.SendMessage( "OnPushButtonTutorial", null );
		BackToTheList();
	}

	/// <summary>
	/// Entry _entry of the list pressed, its explanation (_lines) read to the end, "to the mission" pressed; returns
	/// once the tutorial's HUD has control.
	/// </summary>
	static void Pick( int _entry, int _lines )
	{
		Push( GameObject.Find( "buttonList" + _entry ).GetComponent<MenuDragButton>() );
		for ( int i = 0; i < _lines; ++i ) {
			Push( GameObject.Find( "buttonNext" ).GetComponent<MenuDragButton>() );
		}
		Push( GameObject.Find( "DetailNextList1Button" ).GetComponent<MenuDragButton>() );
		Wait( () => Application.loadedLevelName == "tutorial_00" + _entry && MissionScene.instance != null, 10, "tutorial " + _entry );
		Assert.True( BattleInput.WaitForControl(), Last( 15 ) );
	}

	/// <summary>
	/// The list shown again (its buttons answer once it has run a frame).
	/// </summary>
	static void BackToTheList()
	{
		Assert.True( EngineLoop.RunUntil( () => Application.loadedLevelName == "tutorial_list" && Find<TutorialSelectScene>() != null, 60 * 30 ),
			Application.loadedLevelName + "\n" + Last( 15 ) );
		EngineLoop.Run( 2 );
	}

	/// <summary>
	/// The attack panel held (locking on, firing) and let go for a while (an empty magazine reloads), again and again
	/// until _cond holds.
	/// </summary>
	static void AttackUntil( Func<bool> _cond )
	{
		for ( int i = 0; i < 20 && !_cond(); ++i ) {
			BattleInput.Attack( 90 );
			EngineLoop.Run( 90 );
		}
		Assert.True( _cond(), Last( 15 ) );
	}

	static int TargetCount()
	{
		return new System.Collections.Generic.List<TutorialTarget>( EngineLoop.FindAll<TutorialTarget>() ).Count;
	}

	static void AssertNoException()
	{
		string[] exceptions = Array.FindAll( UnityEngine.Debug.Messages, m => m.StartsWith( "Exception" ) );
		Assert.True( exceptions.Length == 0, string.Join( "\n", exceptions ) );
	}
}
