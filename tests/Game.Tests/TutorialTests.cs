using System;
using System.Linq;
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
		// The basic tutorial starts with three targets.
		Assert.Equal( 3, TargetCount() );
		AttackUntil( () => TargetCount() == 0 );
		BackToTheList();

		Pick( 4, 3 );
		TutorialFlowWeaponChange flow = Find<TutorialFlowWeaponChange>();
		AttackUntil( () => flow.m_state != TutorialFlowWeaponChange.State.First );
		// Two frames let the next targets appear before they are counted.
		EngineLoop.Run( 2 );
		Assert.Equal( 2, TargetCount() );
		// 300 frames of rifle fire must leave both targets standing and no result set.
		BattleInput.Attack( 300 );
		Assert.Equal( 2, TargetCount() );
		Assert.Equal( MissionResult.Result.Invalid, SceneManager.instance.missionResult.result );
		// Index 1 is the second weapon.
		BattleInput.ChangeWeapon( 1 );
		AttackUntil( () => TargetCount() == 0 );
		BackToTheList();
		TestScenes.AssertNoException();
	}

	/// <summary>
	/// Targets only one attack breaks stand the rifle's plain shots, and break under that attack, which ends the
	/// tutorial: the burst (002: the attack panel held until the target is locked, then a flick up-left), the charge
	/// (003: a flick down-right held, then let go), the over boost (006: its gauge full from the start, a slide from
	/// the jump panel, then the rifle).
	/// </summary>
	[Theory]
	[InlineData( 2, 4, "burst" )]
	[InlineData( 3, 4, "charge" )]
	[InlineData( 6, 6, "overBoost" )]
	public void TargetsOnlyOneAttackBreaksStandTheRifleAndBreakUnderThatAttack( int _entry, int _lines, string _attack )
	{
		ToTheList();
		Pick( _entry, _lines );
		// Counted before any fire, so the check holds for each tutorial's own number of targets.
		int targets = TargetCount();
		BattleInput.Attack( 300 );
		Assert.Equal( targets, TargetCount() );
		// Burst is the default: the attack panel held 30 frames, then the special attack.
		Action attack = () => { BattleInput.Hold( BattleInput.hud.m_spriteAttackPanelPosition, 30 ); BattleInput.SpecialAttack(); };
		if ( _attack == "charge" ) {
			attack = () => BattleInput.ChargeAttack( 90 );
		} else if ( _attack == "overBoost" ) {
			attack = () => { BattleInput.OverBoost(); BattleInput.Attack( 90 ); };
		}
		AttackUntil( () => TargetCount() == 0, attack );
		BackToTheList();
		TestScenes.AssertNoException();
	}

	/// <summary>
	/// The step tutorial (005): its target stands every shot and fires at the player every few seconds; the player
	/// steps aside, and the tutorial ends when its time is up.
	/// </summary>
	[Fact]
	public void TheStepTutorialsTargetFiresAtThePlayerUntilTheTimeIsUp()
	{
		ToTheList();
		Pick( 5, 3 );
		PlayerControl player = StageStatic.instance.GetLocalPlayer();
		Assert.True( EngineLoop.RunUntil( () => EngineLoop.FindAll<ShotBullet>().Any( b => b.target == player.myLockTarget ), 30 * 5 ),
			"no shot at the player" );
		// The step is tried only once the gauge allows it.
		Assert.True( EngineLoop.RunUntil( () => player.enoughStepActionGauge, 30 * 10 ) );
		Vector3 before = player.attachTransform.position;
		BattleInput.Walk( new Vector2( 1f, 0f ) );
		BattleInput.Step();
		EngineLoop.Run( 10 );
		// The stick is released so later input does not keep walking.
		BattleInput.Walk( Vector2.zero );
		Assert.True( player.attachTransform.position.x - before.x > 50f, "stepped to " + player.attachTransform.position );
		BattleInput.Attack( 300 );
		Assert.Equal( 1, TargetCount() );
		BackToTheList();
		TestScenes.AssertNoException();
	}

	/// <summary>
	/// The HUD's escape button, confirmed in its window, leaves a tutorial before its end: back to the list.
	/// </summary>
	[Fact]
	public void TheEscapeButtonLeavesATutorialForTheList()
	{
		ToTheList();
		Pick( 1, 5 );
		MessageWindowNGUI window = BattleInput.Escape();
		Assert.NotNull( window );
		window.gameObject.SendMessage( "OnOk", null );
		BackToTheList();
		TestScenes.AssertNoException();
	}

	//------------------------------------------------------------------

	/// <summary>
	/// A player with a character: title, start, character select's log-in to the lobby, its Tutorial button pressed.
	/// </summary>
	static void ToTheList()
	{
		OpenLobby( "Tutor" );
		Find<LobbySceneNGUI>().gameObject.SendMessage( "OnPushButtonTutorial", null );
		// This also waits for the list's first showing.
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
		// The scene name is built as "tutorial_00" + _entry, which fits entries 1 to 9 only.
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
	/// Turned to a target if none is on screen, _attack (else the attack panel held, locking on and firing) and a
	/// while let go (an empty magazine reloads), again and again until _cond holds.
	/// </summary>
	static void AttackUntil( Func<bool> _cond, Action _attack = null )
	{
		// At most 20 rounds of at least 90 frames each; the assert below then reports the log.
		for ( int i = 0; i < 20 && !_cond(); ++i ) {
			TurnToATarget();
			if ( _attack != null ) {
				_attack();
			} else {
				BattleInput.Attack( 90 );
			}
			EngineLoop.Run( 90 );
		}
		Assert.True( _cond(), Last( 15 ) );
	}

	/// <summary>
	/// When no target is on screen, the stick pushed toward one for a moment: the player turns to it, the camera
	/// behind it.
	/// </summary>
	static void TurnToATarget()
	{
		Camera camera = BattleInput.hud.m_cameraControl.activeCamera;
		TutorialTarget[] targets = EngineLoop.FindAll<TutorialTarget>().ToArray();
		// A target whose viewport x lies between 0.1 and 0.9 counts as on screen, and the player
		// is not turned.
		if ( targets.Length == 0 || targets.Any( t => Mathf.Abs( camera.WorldToViewportPoint( t.transform.position ).x - 0.5f ) < 0.4f ) ) {
			return;
		}
		Vector3 to = targets[0].transform.position - camera.transform.position;
		Vector3 right = camera.transform.right;
		// Stick x is the offset along the camera's right; y is the offset along Cross(right, up),
		// the camera's flat forward. A target straight ahead gives (0, positive).
		BattleInput.Stick( new Vector2( Vector3.Dot( to, right ), Vector3.Dot( to, Vector3.Cross( right, Vector3.up ) ) ), 10 );
	}

	static int TargetCount()
	{
		return EngineLoop.FindAll<TutorialTarget>().Count();
	}
}
