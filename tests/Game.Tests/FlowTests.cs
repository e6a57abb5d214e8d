using System;
using System.Diagnostics;
using System.Reflection;
using System.Text;
using System.Threading;
using UnityEngine;
using Xunit;

/// <summary>
/// The screens around a mission, run through the host's builders and SceneManager, against the server stand-in.
/// </summary>
[Collection( "Engine" )]
public sealed class FlowTests : EngineTest, IDisposable
{
	private readonly GameServer.Server m_server;

	public FlowTests()
	{
		ClearDestroyedSingletons();
		Environment.SetEnvironmentVariable( "GAME_SERVER_HOST", "127.0.0.1" );
		m_server = GameServer.Server.Start( "127.0.0.1", 51510 );
	}

	void IDisposable.Dispose()
	{
		Dispose();
		m_server.Stop();
	}

	/// <summary>
	/// A room created by a second client (a raw LanClient: OnlineBehaviour is one per process) shows in the game's
	/// room list with its owner, and the game joins it through the list and the join window into the mission room,
	/// which then lists both members.
	/// </summary>
	[Fact]
	public void ARoomCreatedByAnotherClientIsListedAndJoined()
	{
		RawClient other = new RawClient( "RawOwner" );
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
			Assert.Equal( 127, other.Command( setComm_command.C_Cmake, 0 ) );
			Assert.Equal( 127, other.Command( setComm_command.C_Rmsel, unchecked( (byte)~(0 + 32) ) ) );
			Assert.Equal( 0, (byte)~other.client.getxRoom() );
			byte[] room = other.client.RoomDataA[0];
			Array.Clear( room, 0, room.Length );
			room[1] = 4;
			room[16] = (byte)GameConst.BossType.GORILLA;
			room[17] = 1;
			room[18] = 1;
			Encoding.Unicode.GetBytes( "RawOwner" ).CopyTo( room, 64 );
			Assert.Equal( 127, other.Command( setComm_command.C_Setrm, 0 ) );

			LogInWithCharacter( "Joiner" );
			SceneManager.instance.PushMissionRoomSelect();
			Assert.True( Until( () => Application.loadedLevelName == "missionSelect" && RoomList.instance != null
				&& RoomList.instance.Get( 0 ).receiveEnd, 10 ) );
			RoomInfo listed = RoomList.instance.Get( 0 );
			Assert.True( listed.enable );
			Assert.Equal( "RawOwner", listed.ownerName.TrimEnd( '\0' ) );
			Assert.Equal( 1, listed.currentCount );

			// its button in the list, then join in the room window
			MissionSelectRoomButtonNGUI button = null;
			foreach ( MissionSelectRoomButtonNGUI b in EngineLoop.FindAll<MissionSelectRoomButtonNGUI>() ) {
				if ( b.gameObject.active && b.name != "roomButton" && button == null ) {
					button = b;
				}
			}
			Assert.True( Until( () => Find<MissionSelectScene>().m_state == MissionSelectScene.State.RoomSelect, 5 ) );
			button.gameObject.SendMessage( "OnPushButton", button.gameObject );
			Assert.True( Until( () => Find<MissionRoomJoin>().m_state == MissionRoomJoin.State.Main, 5 ) );
			Find<MissionRoomJoin>().gameObject.SendMessage( "OnPushButtonJoin", Find<MissionRoomJoin>().gameObject );

			Assert.True( Until( () => Application.loadedLevelName == "missionRoom" && Find<MissionRoomScene>() != null, 10 ) );
			Assert.NotNull( MissionWaitSessionComm.instance );
			Assert.True( Until( () => Find<MissionRoomScene>().m_charaName[1].text.TrimEnd( '\0' ) != string.Empty, 10 ) );
			Assert.Equal( "RawOwner", Find<MissionRoomScene>().m_charaName[0].text.TrimEnd( '\0' ) );
			Assert.Equal( "Joiner", Find<MissionRoomScene>().m_charaName[1].text.TrimEnd( '\0' ) );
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
			otherGame.SendResult( MissionResult.Result.Success );
			Assert.True( Until( () => GameComm.instance.receiveMissionResultEnable, 10 ), "no result from the server\n" + Errors() );
			Assert.True( Until( () => SceneManager.instance.missionResult.result != MissionResult.Result.Invalid, 10 ), "not decided " + MissionScene.instance.m_state + "\n" + Errors() );
			Assert.True( Until( () => Application.loadedLevelName == "menuMissionResult" && Find<ResultScene>() != null, 20 ),
				"no result: " + Application.loadedLevelName + "\n" + Errors() );
			Assert.Equal( MissionResult.Result.Success, SceneManager.instance.missionResult.result );
			Assert.True( Until( () => ResultComm.instance.isReceiveEnd, 20 ), "result comm\n" + Errors() );

			ResultScene result = Find<ResultScene>();
			Assert.True( Until( () => {
				if ( Find<ResultScene>() != null ) {
					result.gameObject.SendMessage( "OnPushForwardButton", result.gameObject );
				}
				return Application.loadedLevelName == "lobby" && Find<LobbySceneNGUI>() != null;
			}, 20 ), "no lobby: " + Application.loadedLevelName + "\n" + Errors() );
		} finally {
			if ( otherGame != null ) {
				otherGame.Close();
			}
			other.Close();
		}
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
		room.gameObject.SendMessage( "OnPushButtonStart", room.gameObject );
		Assert.True( Until( () => Application.loadedLevelName == "missionLoading", 20 ), "no loading: " + Application.loadedLevelName + "\n" + Errors() );
		Assert.NotNull( GameComm.instance );
		Assert.True( Until( () => Application.loadedLevelName == "map001_dome_gorilla" && StageStatic.instance != null
			&& StageStatic.instance.playerCollection.length > 0, 20 ), "no map: " + Application.loadedLevelName + "\n" + Errors() );
		return otherGame;
	}

	/// <summary>
	/// MissionFactor's rules end a mission with the right result: time up (a failure factor) ends it Failed, and
	/// SceneManager goes on to the result screen through the empty load scene.
	/// </summary>
	[Fact]
	public void TimeUpEndsTheMissionFailedAndOpensTheResult()
	{
		LogInWithCharacter( "TimeUp" );
		CreateRoom();
		SceneBuilders.MissionSetups["map002_savanna_lizard"] = root => root.GetComponent<MissionScene>().m_failedFactor2[0].m_param1 = 1f;
		try {
			StartMission( SceneManager.MissionType.SavannaLizard, "map002_savanna_lizard" );
			// judged offline on the stage's own clock: counted in frames, however slowly they run
			Assert.True( EngineLoop.RunUntil( () => SceneManager.instance.missionResult.result != MissionResult.Result.Invalid, 60 * 60 ) );
			Assert.Equal( MissionResult.Result.Failed, SceneManager.instance.missionResult.result );
			Assert.True( EngineLoop.RunUntil( () => Application.loadedLevelName == "menuMissionResult" && Find<ResultScene>() != null, 60 * 60 ) );
		} finally {
			SceneBuilders.MissionSetups.Remove( "map002_savanna_lizard" );
		}
	}

	/// <summary>
	/// A map loaded through the host runs its local player (built by PlayerInitializer from the map's player
	/// prefabs: the player, its HUD and camera) frame after frame without an exception.
	/// </summary>
	[Theory]
	[InlineData( SceneManager.MissionType.SavannaLizard, "map002_savanna_lizard" )]
	[InlineData( SceneManager.MissionType.Desert, "map005_desert" )]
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
			string shortLine = line.Length > 600 ? line.Substring( 0, 600 ) : line;
			if ( ( line.Contains( "Exception" ) || line.Contains( "Error" ) ) && seen.Add( shortLine ) ) {
				errors.AppendLine( shortLine );
			}
		}
		return errors.ToString();
	}

	/// <summary>
	/// The boss destroyed (the success factor) ends the mission with Success.
	/// </summary>
	[Fact]
	public void BossDestroyEndsTheMissionWithSuccess()
	{
		LogInWithCharacter( "Destroy" );
		StartMission( SceneManager.MissionType.SavannaLizard, "map002_savanna_lizard" );
		StageStatic.instance.OnBossDestroy();
		Assert.True( EngineLoop.RunUntil( () => SceneManager.instance.missionResult.result != MissionResult.Result.Invalid, 60 * 60 ) );
		Assert.Equal( MissionResult.Result.Success, SceneManager.instance.missionResult.result );
	}

	/// <summary>
	/// A tutorial picked in the list loads its mission scene, and pops back to the list when it is cleared.
	/// </summary>
	[Fact]
	public void TutorialPickedInTheListRunsAndPopsBackToTheList()
	{
		LogInWithCharacter( "Tutor" );
		SceneManager.instance.PushTutorial();
		Assert.True( Until( () => Application.loadedLevelName == "tutorial_list" && Find<TutorialSelectScene>() != null, 10 ) );
		EngineLoop.Run( 2 );

		// the fourth entry (weapon change): its explanation, read to the end, then "to the mission"
		Push( GameObject.Find( "buttonList4" ).GetComponent<MenuDragButton>() );
		for ( int i = 0; i < 3; ++i ) {
			Push( GameObject.Find( "buttonNext" ).GetComponent<MenuDragButton>() );
		}
		Push( GameObject.Find( "DetailNextList1Button" ).GetComponent<MenuDragButton>() );
		Assert.True( Until( () => Application.loadedLevelName == "tutorial_004" && MissionScene.instance != null, 10 ) );
		Assert.True( MissionScene.instance.m_isTutorial );
		EngineLoop.Run( 5 );

		MissionScene.instance.tutorialClear = true;
		Assert.True( Until( () => Application.loadedLevelName == "tutorial_list" && Find<TutorialSelectScene>() != null, 10 ) );
	}

	/// <summary>
	/// Ranking shows the scores the server sent: growth the server credited to the character (sent here by a
	/// second connection of the same player) is listed with its name on the ranking screen.
	/// </summary>
	[Fact]
	public void RankingShowsTheScoresTheServerSent()
	{
		LogInWithCharacter( "Ranker" );
		RawClient other = new RawClient( OnlineBehaviour.Instance().clientHostName );
		try {
			other.client.ADD_GROWTH_POINT = 4321;
			other.client.ADD_ITEM_ELEMENT = 0;
			Assert.Equal( 127, other.Command( setComm_command.C_Add_result, 0 ) );
		} finally {
			other.Close();
		}

		SceneManager.instance.PushRanking();
		Assert.True( Until( () => Application.loadedLevelName == "ranking" && Find<RankingScene>() != null, 10 ) );
		Assert.True( Until( () => {
			foreach ( RankingLabel label in EngineLoop.FindAll<RankingLabel>() ) {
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

	/// <summary>
	/// A new room with the first mission chosen, as the create-room window does.
	/// </summary>
	private static void CreateRoom()
	{
		RoomInfo room = new RoomInfo();
		room.roomNo = 0;
		MissionRoomComm.CreateNewRoom( room );
		MissionRoomComm.MissionSettingNewRoom( MissionList.instance.Get( 0 ), string.Empty );
		Assert.True( Until( () => MissionRoomComm.instance.isRoomInEnd, 10 ) );
		Assert.Equal( MissionRoomComm.RoomInResult.Success, MissionRoomComm.instance.roomInResult );
	}

	/// <summary>
	/// Logs in through the title and stores a character named _name (as StartTests do).
	/// </summary>
	private static void LogInWithCharacter( string _name )
	{
		Application.LoadLevel( "Title" );
		Assert.True( Until( () => PlayerData.instance != null && OnlineBehaviour.Instance().Get_loginresult() == 127
			&& PlayerData.instance.enableCharacterCount && PlayerData.instance.isCommEnd, 20 ) );
		CharacterData data = new CharacterData();
		data.name = _name;
		data.job = (int)PlayerBaseParam.Job.Vanguard;
		data.isMale = true;
		PlayerData.instance.writeCharacterData( data );
		Assert.True( Until( () => PlayerData.instance.isCommEnd, 10 ) );
	}

	/// <summary>
	/// A second client on the raw LanClient, with its own identity and its own threads.
	/// </summary>
	private sealed class RawClient
	{
		public readonly LanClient client;
		private readonly byte[][] m_data = new byte[64][];
		private readonly byte[] m_result = new byte[256];
		private readonly Thread m_send;
		private readonly Thread m_receive;

		public RawClient( string _name ) : this( Encoding.Unicode.GetBytes( _name ) )
		{
			Encoding.Unicode.GetBytes( _name ).CopyTo( m_data[(int)category_gamedata.CNAME - 1], 0 );
			BitConverter.GetBytes( (int)PlayerBaseParam.Job.Vanguard ).CopyTo( m_data[(int)category_gamedata.JOB - 1], 0 );
		}

		/// <summary>
		/// A connection with the given identity (hostbyte): the same player when it is the game's.
		/// </summary>
		public RawClient( byte[] _identity )
		{
			for ( int i = 0; i < m_data.Length; ++i ) {
				m_data[i] = new byte[256];
			}
			byte[] host = new byte[32];
			Array.Copy( _identity, host, Math.Min( 32, _identity.Length ) );
			client = new LanClient( m_data, m_result, new byte[] { 0x4C, 0x9E, 0x8E, 0x57, 0xA1, 0xCE }, ref host );
			client.SocketInit( "127.0.0.1", 51510, 0, null );
			Assert.True( client.TCPthreadStart() );
			m_send = new Thread( () => { while ( client.child.ThreadRunning && client.TCPthread_SLoop() >= 0 ) { Thread.Sleep( 2 ); } } );
			m_receive = new Thread( () => { while ( client.child.ThreadRunning && client.TCPthread_RLoop() >= 0 ) { } } );
			m_send.IsBackground = true;
			m_receive.IsBackground = true;
			m_send.Start();
			m_receive.Start();
			client.sendLogIn();
			Assert.True( Wait( () => client.child.LogIn ) );
		}

		/// <summary>
		/// A connection to where _lobby was redirected (the game server), checked in with the redirect's pass.
		/// </summary>
		public static RawClient FollowRedirect( LanClient _lobby )
		{
			return new RawClient( _lobby.hostbyte, _lobby.CheckInIP, _lobby.CheckInPort, _lobby.CheckInNo(), _lobby.CheckInPass );
		}

		private RawClient( byte[] _identity, string _ip, ushort _port, byte _checkInNo, byte[] _pass )
		{
			for ( int i = 0; i < m_data.Length; ++i ) {
				m_data[i] = new byte[256];
			}
			byte[] host = (byte[])_identity.Clone();
			client = new LanClient( m_data, m_result, new byte[] { 0x4C, 0x9E, 0x8E, 0x57, 0xA1, 0xCE }, ref host );
			client.SocketInit( _ip, _port, _checkInNo, null );
			Assert.True( client.TCPthreadStart() );
			m_send = new Thread( () => { while ( client.child.ThreadRunning && client.TCPthread_SLoop() >= 0 ) { Thread.Sleep( 2 ); } } );
			m_receive = new Thread( () => { while ( client.child.ThreadRunning && client.TCPthread_RLoop() >= 0 ) { } } );
			m_send.IsBackground = true;
			m_receive.IsBackground = true;
			m_send.Start();
			m_receive.Start();
			byte[] pass = (byte[])_pass.Clone();
			client.sendCheckIn( ref pass );
			Assert.True( Wait( () => client.Received_command() == 2 ) );
			Assert.Equal( 127, client.Received_errCode() );
		}

		/// <summary>
		/// Sends the START datagram every 0.1 s (as MissionWaitSessionComm does) until the connection is closed.
		/// </summary>
		public void SignalStart()
		{
			Thread signal = new Thread( () => {
				byte[] none = new byte[1];
				while ( client.child.ThreadRunning ) {
					client.setUDPSendData( 0, ref none, 4 );
					Thread.Sleep( 100 );
				}
			} );
			signal.IsBackground = true;
			signal.Start();
		}

		/// <summary>
		/// Sends the game info (service 1) of a member whose mission ended with _result (the host's judgement):
		/// id, damage, life damage, boss position, action request, distance, hp, last attack, unique info, result,
		/// bind, down, area info, init pos.
		/// </summary>
		public void SendResult( MissionResult.Result _result )
		{
			byte[] info = new byte[136];
			BitConverter.GetBytes( 1 ).CopyTo( info, 0 );
			BitConverter.GetBytes( 100f ).CopyTo( info, 4 + 8 * 4 );
			BitConverter.GetBytes( (int)_result ).CopyTo( info, 4 + 11 * 4 );
			client.setUDPSendData( (byte)info.Length, ref info, 1 );
		}

		/// <summary>
		/// Sends one command and returns its result code once it is answered.
		/// </summary>
		public byte Command( setComm_command _command, byte _data )
		{
			client.clearCommand();
			client.pushkey = _command;
			client.pushroom = _data;
			Assert.True( Wait( () => client.Received_command() == (byte)_command || client.Received_command() == 255 ) );
			return client.Received_command() == 255 ? client.Received_errCode() : m_result[(byte)_command];
		}

		public void Close()
		{
			client.TCPthreadEnd();
		}

		private static bool Wait( Func<bool> _cond )
		{
			Stopwatch watch = Stopwatch.StartNew();
			while ( !_cond() && watch.Elapsed.TotalSeconds < 5 ) {
				Thread.Sleep( 2 );
			}
			return _cond();
		}
	}



	/// <summary>
	/// Presses an old-UI button the way its touch handling does: its onPush event, then a frame.
	/// </summary>
	private static void Push( MenuDragButton _button )
	{
		_button.onPush( _button );
		EngineLoop.Run( 2 );
	}

	private static T Find<T>() where T : Component
	{
		foreach ( T t in EngineLoop.FindAll<T>() ) {
			return t;
		}
		return null;
	}

	/// <summary>
	/// Runs frames in real time (the online layer works in its own threads) until _cond holds.
	/// </summary>
	private static bool Until( Func<bool> _cond, double _seconds )
	{
		Stopwatch watch = Stopwatch.StartNew();
		while ( watch.Elapsed.TotalSeconds < _seconds ) {
			if ( _cond() ) {
				return true;
			}
			EngineLoop.Step();
			Thread.Sleep( 2 );
		}
		return _cond();
	}

	/// <summary>
	/// Singletons that refuse to come back once destroyed (s_destroy) are a new program's in each test.
	/// </summary>
	private static void ClearDestroyedSingletons()
	{
		foreach ( Type type in typeof( SceneManager ).Assembly.GetTypes() ) {
			FieldInfo field = type.GetField( "s_destroy", BindingFlags.Static | BindingFlags.NonPublic );
			if ( field != null && field.FieldType == typeof( bool ) ) {
				field.SetValue( null, false );
			}
		}
	}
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
		typeof( MissionRoomComm ).GetField( "s_selectMission", BindingFlags.Static | BindingFlags.NonPublic ).SetValue( null, _mission );
	}
}
