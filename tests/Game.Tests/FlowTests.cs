using System;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using Xunit;
using static TestScenes;

/// <summary>
/// The screens around a mission, run through the host's builders and SceneManager, against the server stand-in.
/// </summary>
[Collection( "Engine" )]
public sealed class FlowTests : ServerTest
{
	/// <summary>
	/// A room created by a second client (a raw LanClient: OnlineBehaviour is one per process) shows in the game's
	/// room list with its owner, and the game joins it through the list and the join window into the mission room,
	/// which then lists both members.
	/// </summary>
	[Fact]
	public void ARoomCreatedByAnotherClientIsListedAndJoined()
	{
		RawClient other = new RawClient( "RawOwner" );
		// The raw client is closed even on failure, so its connection does not stay open on the
		// shared server.
		try {
			JoinTheRoomOf( other );
		} finally {
			other.Close();
		}
	}

	/// <summary>
	/// _other makes a character and creates a room with a mission set; the game logs in as "Joiner" and joins it
	/// through the room list and the join window, into the mission room that lists both members.
	/// </summary>
	private static void JoinTheRoomOf( RawClient other )
	{
		{
			OpenRoomOf( other );

			LogInWithCharacter( "Joiner" );
			SceneManager.instance.PushMissionRoomSelect();
			// Waits until room 0's data has been received, not just until the scene has loaded.
			Assert.True( Until( () => Application.loadedLevelName == "missionSelect" && RoomList.instance != null
				&& RoomList.instance.Get( 0 ).receiveEnd, 10 ) );
			RoomInfo listed = RoomList.instance.Get( 0 );
			Assert.True( listed.enable );
			// Names arrive in fixed-size buffers padded with '\0', so the padding is trimmed
			// before comparing.
			Assert.Equal( "RawOwner", listed.ownerName.TrimEnd( '\0' ) );
			Assert.Equal( 1, listed.currentCount );

			// its button in the list, then join in the room window
			PushRoomButton();
			Assert.True( Until( () => Find<MissionRoomJoin>().m_state == MissionRoomJoin.State.Main, 5 ) );
			// SendMessage calls the window's handler the way its button press does.
			Find<MissionRoomJoin>().gameObject.SendMessage( "OnPushButtonJoin", Find<MissionRoomJoin>().gameObject );

			Assert.True( Until( () => Application.loadedLevelName == "missionRoom" && Find<MissionRoomScene>() != null, 10 ) );
			Assert.NotNull( MissionWaitSessionComm.instance );
			// Waits for the second name to be filled before checking both names.
			Assert.True( Until( () => Find<MissionRoomScene>().m_charaName[1].text.TrimEnd( '\0' ) != string.Empty, 10 ) );
			Assert.Equal( "RawOwner", Find<MissionRoomScene>().m_charaName[0].text.TrimEnd( '\0' ) );
			Assert.Equal( "Joiner", Find<MissionRoomScene>().m_charaName[1].text.TrimEnd( '\0' ) );
		}
	}

	/// <summary>
	/// _owner makes a character and creates room 0 with the gorilla's first mission set.
	/// </summary>
	private static void OpenRoomOf( RawClient _owner )
	{
		Assert.Equal( 127, _owner.Command( setComm_command.C_Cmake, 0 ) );
		Assert.Equal( 127, _owner.Command( setComm_command.C_Rmsel, unchecked( (byte)~(0 + 32) ) ) );
		Assert.Equal( 0, (byte)~_owner.client.getxRoom() );
		byte[] room = _owner.client.RoomDataA[0];
		// The buffer is cleared so every byte not written below is zero.
		Array.Clear( room, 0, room.Length );
		room[1] = 4;
		room[16] = (byte)GameConst.BossType.GORILLA;
		room[17] = 1;
		room[18] = 1;
		// The name is written as UTF-16 from byte 64, so "RawOwner" fills bytes 64..79.
		Encoding.Unicode.GetBytes( "RawOwner" ).CopyTo( room, 64 );
		Assert.Equal( 127, _owner.Command( setComm_command.C_Setrm, 0 ) );
	}

	/// <summary>
	/// Presses room _room's button in the room list (room 0's by default), once the room select waits for it.
	/// </summary>
	internal static void PushRoomButton( int _room = 0 )
	{
		// Inactive buttons and the one named "roomButton" are skipped. ElementAt throws if fewer
		// than _room + 1 remain.
		MissionSelectRoomButtonNGUI button = EngineLoop.FindAll<MissionSelectRoomButtonNGUI>()
			.Where( b => b.gameObject.active && b.name != "roomButton" ).ElementAt( _room );
		Assert.True( Until( () => Find<MissionSelectScene>().m_state == MissionSelectScene.State.RoomSelect, 5 ) );
		button.gameObject.SendMessage( "OnPushButton", button.gameObject );
	}

	/// <summary>
	/// Mission select from the lobby: the button of a room four others fill gives the "room is full" message,
	/// whose OK goes back to the room list; once one of them leaves, the room's join window opens, and its close
	/// goes back to the list.
	/// </summary>
	[Fact]
	public void MissionSelectRefusesAFullRoomAndClosesTheJoinWindow()
	{
		// The owner plus three others give the four members the room is full with.
		RawClient[] members = { new RawClient( "RawOwner" ), new RawClient( "Raw2" ), new RawClient( "Raw3" ), new RawClient( "Raw4" ) };
		try {
			OpenRoomOf( members[0] );
			for ( int i = 1; i < members.Length; ++i ) {
				Assert.Equal( 127, members[i].Command( setComm_command.C_Cmake, 0 ) );
				Assert.Equal( 127, members[i].Command( setComm_command.C_Rmsel, unchecked( (byte)~0 ) ) );
			}
			OpenLobby( "Chooser" );
			Find<LobbySceneNGUI>().gameObject.SendMessage( "OnPushButtonMission", null );
			Assert.True( Until( () => Application.loadedLevelName == "missionSelect" && RoomList.instance != null
				&& RoomList.instance.Get( 0 ).receiveEnd, 10 ) );
			// All four members must be listed before the button is pressed.
			Assert.Equal( 4, RoomList.instance.Get( 0 ).currentCount );

			PushRoomButton();
			Assert.True( Until( () => Find<MissionRoomJoin>().m_state == MissionRoomJoin.State.ErrorFull && Find<MessageWindowNGUI>() != null, 5 ) );
			Find<MessageWindowNGUI>().gameObject.SendMessage( "OnOk", null );
			Assert.True( Until( () => Find<MissionSelectScene>().m_state == MissionSelectScene.State.RoomSelect, 5 ) );

			Assert.Equal( 127, members[3].Command( setComm_command.C_Rmsel, 0 ) );
			// Joining is tried again only after the list shows 3 members.
			Assert.True( Until( () => RoomList.instance.Get( 0 ).receiveEnd && RoomList.instance.Get( 0 ).currentCount == 3, 20 ) );
			PushRoomButton();
			Assert.True( Until( () => Find<MissionRoomJoin>().m_state == MissionRoomJoin.State.Main, 5 ) );
			Find<MissionRoomJoin>().gameObject.SendMessage( "OnPushButtonClose", Find<MissionRoomJoin>().gameObject );
			Assert.True( Until( () => Find<MissionSelectScene>().m_state == MissionSelectScene.State.RoomSelect, 5 ) );
			Assert.Equal( "missionSelect", Application.loadedLevelName );
			string errors = Errors();
			// The collected errors are passed as the message, so a failure shows them.
			Assert.True( errors == string.Empty, errors );
		} finally {
			foreach ( RawClient member in members ) {
				member.Close();
			}
		}
	}

	/// <summary>
	/// Both members of a room launch into the mission: the game's start button checks in (131) at the lobby, which
	/// redirects every member to the game server; the other member (a raw client) checks in there and signals its
	/// start, the game's MissionWaitSessionComm sends STUN then START until the server starts the mission, and the
	/// game goes through the loading scene (with GameComm talking to the game server) into the map.
	/// </summary>
	[Fact]
	public void BothMembersOfARoomLaunchThroughLoadingIntoTheMission()
	{
		RawClient other = new RawClient( "RawOwner" );
		RawClient otherGame = null;
		try {
			otherGame = Launch( other );
			Assert.True( GameComm.instance.MemberInfo( out GameComm.ServerMemberInfo info ) );
			Assert.Equal( 2, info.n_members );
			// Clears the log so only errors from the next 60 steps count.
			UnityEngine.Debug.ClearMessages();
			EngineLoop.Run( 60 );
			string errors = Errors();
			Assert.True( errors == string.Empty, errors );
		} finally {
			if ( otherGame != null ) {
				otherGame.Close();
			}
			other.Close();
		}
	}

	/// <summary>
	/// A finished mission on the game server: the host member reports success, the server credits the members
	/// (their item post filled) and tells the game, the result screen shows and ResultComm ends, and the result
	/// screen's forward button leads back to the lobby.
	/// </summary>
	[Fact]
	public void AFinishedMissionShowsTheResultAndReturnsToTheLobby()
	{
		RawClient other = new RawClient( "RawOwner" );
		RawClient otherGame = null;
		try {
			otherGame = Launch( other );
			// the host (the room's owner, first member) judges the mission: it reports the boss destroyed
			Assert.False( GameComm.instance.IsHost() );
			// The owner's raw client is the host, not the game, so the raw client reports the
			// result.
			otherGame.SendResult( MissionResult.Result.Success );
			Assert.True( Until( () => GameComm.instance.receiveMissionResultEnable, 10 ), "no result from the server\n" + Errors() );
			Assert.True( Until( () => SceneManager.instance.missionResult.result != MissionResult.Result.Invalid, 10 ), "not decided " + MissionScene.instance.m_state + "\n" + Errors() );
			Assert.True( Until( () => Application.loadedLevelName == "menuMissionResult" && Find<ResultScene>() != null, 20 ),
				"no result: " + Application.loadedLevelName + "\n" + Errors() );
			Assert.Equal( MissionResult.Result.Success, SceneManager.instance.missionResult.result );
			Assert.True( Until( () => ResultComm.instance.isReceiveEnd, 20 ), "result comm\n" + Errors() );

			ForwardToTheLobby();
		} finally {
			if ( otherGame != null ) {
				otherGame.Close();
			}
			other.Close();
		}
	}

	/// <summary>
	/// Presses the result screen's forward button until it leads back to the lobby.
	/// </summary>
	internal static void ForwardToTheLobby()
	{
		ResultScene result = Find<ResultScene>();
		// Presses forward on each poll while the result scene exists, until the lobby is reached.
		Assert.True( Until( () => {
			if ( Find<ResultScene>() != null ) {
				result.gameObject.SendMessage( "OnPushForwardButton", result.gameObject );
			}
			return BackInTheLobby();
		}, 20 ), "no lobby: " + Application.loadedLevelName + "\n" + Errors() );
	}

	/// <summary>
	/// Joins _other's room and launches both into the mission (the map loaded, its local player running);
	/// returns _other's connection to the game server.
	/// </summary>
	private static RawClient Launch( RawClient _other )
	{
		JoinTheRoomOf( _other );
		MissionRoomScene room = Find<MissionRoomScene>();
		room.gameObject.SendMessage( "OnPushButtonStart", room.gameObject );
		Assert.True( Until( () => _other.client.CheckOutReq, 10 ), "no redirect\n" + Errors() );
		RawClient otherGame = RawClient.FollowRedirect( _other.client );
		otherGame.SignalStart();
		// checked in at the game server: the count-down shows, and the start button pressed again starts the mission
		Assert.True( Until( () => MissionWaitSessionComm.instance.needCountDown, 10 ), "no count-down\n" + Errors() );
		// The second press, after the count-down shows, is the one that starts the mission.
		room.gameObject.SendMessage( "OnPushButtonStart", room.gameObject );
		Assert.True( Until( () => Application.loadedLevelName == "missionLoading", 20 ), "no loading: " + Application.loadedLevelName + "\n" + Errors() );
		Assert.NotNull( GameComm.instance );
		Assert.True( Until( () => Application.loadedLevelName == "map001_dome_gorilla" && StageStatic.instance != null
			&& StageStatic.instance.playerCollection.length > 0, 20 ), "no map: " + Application.loadedLevelName + "\n" + Errors() );
		return otherGame;
	}

	/// <summary>
	/// MissionFactor's rules end a mission with the right result: time up (a failure factor) ends it Failed, and
	/// SceneManager goes on to the result screen through the empty load scene; the server answers the item post
	/// with nothing in it, and the result screen's forward button leads back to the lobby.
	/// </summary>
	[Fact]
	public void TimeUpEndsTheMissionFailedAndItsResultReturnsToTheLobby()
	{
		LogInWithCharacter( "TimeUp" );
		CreateRoom();
		// A 1 s limit; the setup is removed in finally, even on failure.
		SetTimeUp( "map002_savanna_lizard", 1f );
		try {
			StartMission( SceneManager.MissionType.SavannaLizard, "map002_savanna_lizard" );
			// judged offline on the stage's own clock: counted in frames, however slowly they run
			Assert.True( EngineLoop.RunUntil( () => SceneManager.instance.missionResult.result != MissionResult.Result.Invalid, 60 * 60 ) );
			Assert.Equal( MissionResult.Result.Failed, SceneManager.instance.missionResult.result );
			Assert.True( EngineLoop.RunUntil( () => Application.loadedLevelName == "menuMissionResult" && Find<ResultScene>() != null, 60 * 60 ) );
			Assert.True( Until( () => ResultComm.instance.isReceiveEnd, 20 ), "result comm\n" + Errors() );
			// On a failed mission the server's item post must hold nothing.
			Assert.Equal( 0, ResultComm.instance.count );
			ForwardToTheLobby();
		} finally {
			SceneBuilders.MissionSetups.Remove( "map002_savanna_lizard" );
		}
	}

	/// <summary>
	/// Missions one after another in one session, as a user plays without logging out: a room's mission that ends (time
	/// up) through its result back to the lobby; then the next room's mission loads its map and plays (the boss on the
	/// server's actions), and after an escape from it (the HUD's escape button) the third one does too.
	/// </summary>
	[Fact]
	public void TheNextMissionsOfASessionLoadAndPlayAfterAResultAndAfterAnEscape()
	{
		// The previous setup is kept and put back in finally, so the gorilla mission launched
		// again below does not time up after 1 s.
		Action<GameObject> gorilla = SetTimeUp( "map001_dome_gorilla", 1f );
		try {
			LaunchRoom( GameConst.BossType.GORILLA, "map001_dome_gorilla" );
			Wait( () => Application.loadedLevelName == "menuMissionResult" && Find<ResultScene>() != null, 30, "result" );
			Wait( () => ResultComm.instance.isReceiveEnd, 20, "result comm" );
		} finally {
			SceneBuilders.MissionSetups["map001_dome_gorilla"] = gorilla;
		}
		ForwardToTheLobby();
		foreach ( GameConst.BossType boss in new[] { GameConst.BossType.TIGER, GameConst.BossType.GORILLA } ) {
			LaunchFromLobby( boss, boss == GameConst.BossType.TIGER ? "map001_dome_tiger" : "map001_dome_gorilla" );
			// Escaping waits for the server's first action, so the boss is running on the server
			// before the player leaves.
			Wait( () => Find<BossComm>().ActionNo > 0, 10, "the server's action" );
			BattleInput.Escape().gameObject.SendMessage( "OnOk", null );
			Wait( BackInTheLobby, 20, "lobby" );
		}
		AssertNoException();
	}

	/// <summary>
	/// A map loaded through the host runs its local player (built by PlayerInitializer from the map's player
	/// prefabs: the player, its HUD and camera) frame after frame without an exception.
	/// </summary>
	[Theory]
	[InlineData( SceneManager.MissionType.SavannaLizard, "map002_savanna_lizard" )]
	[InlineData( SceneManager.MissionType.Desert, "map005_desert" )]
	[InlineData( SceneManager.MissionType.DomeGorilla, "map001_dome_gorilla" )]
	[InlineData( SceneManager.MissionType.Eagle, "map003_mountain_eagle" )]
	public void TheMapRunsItsLocalPlayerWithoutErrors( SceneManager.MissionType _type, string _level )
	{
		LogInWithCharacter( "Runner" );
		CreateRoom();
		StartMission( _type, _level );
		EngineLoop.Run( 10 );
		Assert.True( StageStatic.instance.playerCollection.length > 0 && Find<CameraControl>() != null, Errors() );
		EngineLoop.Run( 600 );
		string errors = Errors();
		Assert.True( errors == string.Empty, errors );
	}

	/// <summary>
	/// The exceptions and errors the game logged (the loop logs them and goes on).
	/// </summary>
	private static string Errors()
	{
		StringBuilder errors = new StringBuilder();
		System.Collections.Generic.HashSet<string> seen = new System.Collections.Generic.HashSet<string>();
		foreach ( string line in UnityEngine.Debug.Messages ) {
			// Lines are cut to 600 characters and deduplicated on the cut text, so an error logged
			// every frame shows once.
			string shortLine = line.Length > 600 ? line.Substring( 0, 600 ) : line;
			if ( ( line.Contains( "Exception" ) || line.Contains( "Error" ) ) && seen.Add( shortLine ) ) {
				errors.AppendLine( shortLine );
			}
		}
		return errors.ToString();
	}

	/// <summary>
	/// Ranking shows the scores the server sent. From the lobby's button, a character with no score yet is told so
	/// by a message whose OK leads back to the lobby; growth the server then credited to the character (sent here by
	/// a second connection of the same player) is listed with its name on the ranking screen.
	/// </summary>
	[Fact]
	public void RankingShowsTheScoresTheServerSent()
	{
		OpenLobby( "Ranker" );
		Find<LobbySceneNGUI>().gameObject.SendMessage( "OnPushButtonRanking", null );
		Assert.True( Until( () => Application.loadedLevelName == "ranking" && Find<MessageWindow>() != null, 10 ) );
		MessageWindow window = Find<MessageWindow>();
		window.gameObject.SendMessage( "OnPushOK", window.transform.FindChild( "ButtonOK" ).GetComponent<MenuDragButton>() );
		Assert.True( Until( BackInTheLobby, 10 ) );
		EngineLoop.Run( 2 );

		// The same host name makes this a second connection of the same player.
		RawClient other = new RawClient( OnlineBehaviour.Instance().clientHostName );
		try {
			other.client.ADD_GROWTH_POINT = 4321;
			other.client.ADD_ITEM_ELEMENT = 0;
			Assert.Equal( 127, other.Command( setComm_command.C_Add_result, 0 ) );
		} finally {
			other.Close();
		}

		Find<LobbySceneNGUI>().gameObject.SendMessage( "OnPushButtonRanking", null );
		Assert.True( Until( () => Application.loadedLevelName == "ranking" && Find<RankingScene>() != null, 10 ) );
		Assert.True( Until( () => {
			foreach ( RankingLabel label in EngineLoop.FindAll<RankingLabel>() ) {
				// "#,0" groups with the current culture's separator, for example 4321 gives
				// "4,321".
				if ( label.m_fontName.m_text.TrimEnd( '\0' ) == "Ranker" && label.m_fontScore.m_text == 4321.ToString( "#,0" ) ) {
					return true;
				}
			}
			return false;
		}, 10 ) );
	}

	/// <summary>
	/// A dropped connection (the server goes away) sends the game to serverError; its OK leads back to the title.
	/// </summary>
	[Fact]
	public void DroppedConnectionShowsServerErrorThenTheTitle()
	{
		LogInWithCharacter( "Dropped" );
		// Stopping the server while logged in drops the connection the game holds.
		m_server.Stop();
		Assert.True( Until( () => Application.loadedLevelName == "serverError" && Find<MessageWindow>() != null, 10 ) );

		MessageWindow window = Find<MessageWindow>();
		window.gameObject.SendMessage( "OnPushOK", window.transform.FindChild( "ButtonOK" ).GetComponent<MenuDragButton>() );
		Assert.True( Until( () => Application.loadedLevelName == "menuTitle", 10 ) );
	}

	/// <summary>
	/// Starts a mission the way the title's test start does (no loading scene, no game server: judged offline).
	/// </summary>
	private static void StartMission( SceneManager.MissionType _type, string _level )
	{
		SceneManager.instance.missionType = _type;
		SceneManager.instance.OnTitleEnd();
		Assert.True( EngineLoop.RunUntil( () => Application.loadedLevelName == _level && MissionScene.instance != null
			&& StageStatic.instance != null, 60 * 60 ) );
	}

	//------------------------------------------------------------------
}

/// <summary>
/// The mission the room chose. The game reaches a map only from a room, and MissionRoomComm keeps that room's
/// mission for the map (the player's start position reads its rank); tests that load a map without going through a
/// room select one the same way.
/// </summary>
internal static class RoomMission
{
	public static void Select( MissionList.MissionInfo _mission )
	{
		// Sets the private static field by name; if the field is renamed, GetField returns null
		// and the SetValue call throws.
		typeof( MissionRoomComm ).GetField( "s_selectMission", BindingFlags.Static | BindingFlags.NonPublic ).SetValue( null, _mission );
	}
}
