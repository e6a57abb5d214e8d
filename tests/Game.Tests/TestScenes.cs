using System;
using System.Diagnostics;
using System.Text;
using System.Threading;
using UnityEngine;
using Xunit;

/// <summary>
/// What the tests against the server stand-in share: starting the server, waiting in real time, pressing buttons,
/// logging in (through the title or as the title does) and making a character.
/// </summary>
internal static class TestScenes
{
	/// <summary>
	/// The server stand-in on the port the game's online layer uses (see host/Program.cs StartServer).
	/// </summary>
	public static GameServer.Server StartServer()
	{
		Environment.SetEnvironmentVariable( "GAME_SERVER_HOST", "127.0.0.1" );
		return GameServer.Server.Start( "127.0.0.1", 51510 );
	}

	/// <summary>
	/// Runs frames in real time (the online layer works in its own threads) until _cond holds: at most _seconds of
	/// real time and of game time both (the game waits frames, the server real time; a busy machine runs fewer frames).
	/// </summary>
	public static bool Until( Func<bool> _cond, double _seconds )
	{
		Stopwatch watch = Stopwatch.StartNew();
		for ( int frame = 0; watch.Elapsed.TotalSeconds < _seconds || frame * EngineLoop.FrameTime < _seconds; ++frame ) {
			if ( _cond() ) {
				return true;
			}
			EngineLoop.Step();
			Thread.Sleep( 2 );
		}
		return _cond();
	}

	/// <summary>
	/// Until, failing with _what and the last messages the game logged.
	/// </summary>
	public static void Wait( Func<bool> _cond, double _seconds, string _what = "" )
	{
		if ( !Until( _cond, _seconds ) ) {
			Assert.Fail( _what + " timed out; last log:\n" + Last( 15 ) );
		}
	}

	/// <summary>
	/// The last _count messages the game logged.
	/// </summary>
	public static string Last( int _count )
	{
		string[] log = UnityEngine.Debug.Messages;
		return string.Join( "\n", log, Math.Max( 0, log.Length - _count ), Math.Min( _count, log.Length ) );
	}

	/// <summary>
	/// No exception was logged.
	/// </summary>
	public static void AssertNoException()
	{
		string errors = Errors();
		Assert.True( errors == "", errors );
	}

	/// <summary>
	/// The exceptions the game logged (the loop logs them and goes on).
	/// </summary>
	public static string Errors()
	{
		System.Collections.Generic.List<string> errors = new System.Collections.Generic.List<string>();
		foreach ( string line in UnityEngine.Debug.Messages ) {
			if ( line.Contains( "Exception" ) ) {
				errors.Add( line.Length > 600 ? line.Substring( 0, 600 ) : line );
			}
		}
		return string.Join( "\n----\n", errors.GetRange( 0, Math.Min( 5, errors.Count ) ) );
	}

	/// <summary>
	/// Map _level's time-up (its MissionScene's TIME_UP_SECOND failure factor, 600 s as built) at _seconds, over the
	/// map's own setup; returns that setup (a test that goes on to the map again puts it back).
	/// </summary>
	public static Action<GameObject> SetTimeUp( string _level, float _seconds )
	{
		Action<GameObject> setup;
		SceneBuilders.MissionSetups.TryGetValue( _level, out setup );
		SceneBuilders.MissionSetups[_level] = root => {
			if ( setup != null ) {
				setup( root );
			}
			root.GetComponent<MissionScene>().m_failedFactor2[0].m_param1 = _seconds;
		};
		return setup;
	}

	/// <summary>
	/// The lobby scene up and the connection back at the lobby server: the reconnect after a mission's check-out done
	/// (a test that ended while it ran would tear the client down under the reconnect's thread).
	/// </summary>
	public static bool BackInTheLobby()
	{
		OnlineBehaviour online = OnlineBehaviour.Instance();
		return Application.loadedLevelName == "lobby" && Find<LobbySceneNGUI>() != null && online.isLobby() == 1 && online.getComm() >= 2;
	}

	public static T Find<T>() where T : Component
	{
		foreach ( T t in EngineLoop.FindAll<T>() ) {
			return t;
		}
		return null;
	}

	/// <summary>
	/// Presses an old-UI button the way its touch handling does: its onPush event, then a frame.
	/// </summary>
	public static void Push( MenuDragButton _button )
	{
		_button.onPush( _button );
		EngineLoop.Run( 2 );
	}

	/// <summary>
	/// Loads the title and runs it until the login is done and the characters are loaded.
	/// </summary>
	public static void LogIn( Action _beforeLogIn = null )
	{
		Application.LoadLevel( "Title" );
		EngineLoop.Step();
		if ( _beforeLogIn != null ) {
			_beforeLogIn();
		}
		Wait( () => PlayerData.instance != null && OnlineBehaviour.Instance().Get_loginresult() == 127
			&& PlayerData.instance.enableCharacterCount && PlayerData.instance.isCommEnd, 20, "login" );
	}

	/// <summary>
	/// LogIn, then the title shows the server's information.
	/// </summary>
	public static void LogInToInformation( Action _beforeLogIn = null )
	{
		LogIn( _beforeLogIn );
		Wait( () => GameObject.Find( "FontInfomationMessage" ).GetComponent<SystemFont>().enabled, 10, "information" );
	}

	/// <summary>
	/// From the information window through the title menu's start button (on to character select).
	/// </summary>
	public static void PushGameStart()
	{
		Push( GameObject.Find( "ButtonInfomationBack" ).GetComponent<MenuDragButton>() );
		Wait( () => GameObject.Find( "FontGameStart" ).renderer.enabled, 10, "title menu" );
		Push( GameObject.Find( "ButtonGameStart" ).GetComponent<MenuDragButton>() );
	}

	/// <summary>
	/// From the information window through the title menu and character select's log-in (with the character the
	/// server holds) to the lobby; with _name, logs in to the information window and makes that character first.
	/// </summary>
	public static void OpenLobby( string _name = null, PlayerBaseParam.Job _job = PlayerBaseParam.Job.Vanguard )
	{
		if ( _name != null ) {
			LogInToInformation();
			MakeCharacter( _name, _job );
		}
		PushGameStart();
		Wait( () => Application.loadedLevelName == "charaSelect" && Find<CharaSelectScene>() != null
			&& Find<CharaSelectScene>().m_state == CharaSelectScene.State.CharaSelect, 10, "character select" );
		Find<CharaSelectScene>().gameObject.SendMessage( "OnButtonLogInPush", null );
		Wait( () => Application.loadedLevelName == "lobby" && Find<LobbySceneNGUI>() != null, 10, "lobby" );
		EngineLoop.Run( 2 );
	}

	/// <summary>
	/// As TitleScene does: the device id is ready (Login_lock 0), the login command, frames; then PlayerData
	/// loads the characters (the weapon table the title scene holds must be there).
	/// </summary>
	public static void LogInAsTheTitleDoes()
	{
		OnlineBehaviour online = OnlineBehaviour.Instance();
		online.Login_lock = 0;
		online.setCommQueue( 1, 0 );
		if ( PlayerData.instance == null ) {
			new GameObject( "PlayerData" ).AddComponent<PlayerData>();
		}
		Wait( () => online.Get_loginresult() == 127 && PlayerData.instance.isCommEnd, 10, "login" );
		PlayerData.instance.AllCharacterDataLoadRequest();
		Wait( () => PlayerData.instance.enableCharacterCount && PlayerData.instance.isCommEnd, 10, "characters" );
	}

	/// <summary>
	/// Stores a new character on the server (as character make does) and waits for the answer.
	/// </summary>
	public static void MakeCharacter( string _name, PlayerBaseParam.Job _job, bool _isMale = false, int _face = 0 )
	{
		CharacterData data = new CharacterData();
		data.name = _name;
		data.job = (int)_job;
		data.isMale = _isMale;
		data.avatarFace = _face;
		PlayerData.instance.writeCharacterData( data );
		Wait( () => PlayerData.instance.isCommEnd, 10, "character make" );
	}

	/// <summary>
	/// The player has one character, loaded as stored: _name, _job, _isMale, _face.
	/// </summary>
	public static void AssertOnlyCharacter( string _name, PlayerBaseParam.Job _job, bool _isMale, int _face )
	{
		Assert.Equal( 1, PlayerData.instance.createdCharacterCount );
		CharacterData loaded = PlayerData.instance.ActiveCharacterData;
		Assert.Equal( _name, loaded.name );
		Assert.Equal( (int)_job, loaded.job );
		Assert.Equal( _isMale, loaded.isMale );
		Assert.Equal( _face, loaded.avatarFace );
	}

	/// <summary>
	/// A new room with the first mission of rank _rank against _boss (the gorilla's: the list's first), as the
	/// create-room window makes it.
	/// </summary>
	public static void CreateRoom( GameConst.BossType _boss = GameConst.BossType.GORILLA, int _rank = 1 )
	{
		RoomInfo room = new RoomInfo();
		room.roomNo = 0;
		MissionRoomComm.CreateNewRoom( room );
		int index = 0;
		while ( MissionList.instance.Get( index ).bossType != _boss || MissionList.instance.Get( index ).rank != _rank ) {
			++index;
		}
		MissionRoomComm.MissionSettingNewRoom( MissionList.instance.Get( index ), string.Empty );
		Wait( () => MissionRoomComm.instance.isRoomInEnd, 10, "room" );
		Assert.Equal( MissionRoomComm.RoomInResult.Success, MissionRoomComm.instance.roomInResult );
	}

	/// <summary>
	/// Logged in with a made Vanguard, a room created through mission select with the first mission of rank _rank
	/// against _boss, and the room's mission launched through the screens (start, count-down, start; loading) into its
	/// map _level, where the mission start animation hands the HUD control.
	/// </summary>
	public static void LaunchRoom( GameConst.BossType _boss, string _level, int _rank = 1 )
	{
		LogInWithCharacter( "Hunter" );
		LaunchFromLobby( _boss, _level, _rank );
	}

	/// <summary>
	/// LaunchRoom's way from the lobby on: the room created through mission select and its mission launched into _level.
	/// </summary>
	public static void LaunchFromLobby( GameConst.BossType _boss, string _level, int _rank = 1 )
	{
		SceneManager.instance.PushMissionRoomSelect();
		Wait( () => Application.loadedLevelName == "missionSelect" && Find<MissionSelectScene>() != null, 10, "mission select" );
		CreateRoom( _boss, _rank );
		SceneManager.instance.PushMissionRoom();
		Wait( () => Application.loadedLevelName == "missionRoom" && Find<MissionRoomScene>() != null, 10, "room" );
		MissionRoomScene room = Find<MissionRoomScene>();
		room.gameObject.SendMessage( "OnPushButtonStart", room.gameObject );
		Wait( () => MissionWaitSessionComm.instance.needCountDown, 10, "count-down" );
		room.gameObject.SendMessage( "OnPushButtonStart", room.gameObject );
		Wait( () => Application.loadedLevelName == _level && StageStatic.instance != null
			&& StageStatic.instance.playerCollection.length > 0, 30, "map" );
		Assert.True( BattleInput.WaitForControl() );
	}

	/// <summary>
	/// Logs in through the title and stores a male Vanguard named _name.
	/// </summary>
	public static void LogInWithCharacter( string _name )
	{
		LogIn();
		MakeCharacter( _name, PlayerBaseParam.Job.Vanguard, true );
	}
}

/// <summary>
/// A second connection through LanClient with its own identity and threads (OnlineBehaviour is one per process).
/// </summary>
internal sealed class RawClient
{
	public readonly LanClient client;
	private readonly byte[][] m_data = NewData();
	private readonly byte[] m_result = new byte[256];

	/// <summary>
	/// A Vanguard named _name, on a device of its own (its name as its id).
	/// </summary>
	public RawClient( string _name ) : this( Encoding.Unicode.GetBytes( _name ), _name, (int)PlayerBaseParam.Job.Vanguard, false, 0 )
	{
	}

	/// <summary>
	/// A connection with the given identity (hostbyte: the same player when it is the game's) and character data.
	/// </summary>
	public RawClient( byte[] _identity, string _name = "", int _job = 0, bool _isMale = false, int _face = 0 )
	{
		byte[] host = new byte[32];
		Array.Copy( _identity, host, Math.Min( 32, _identity.Length ) );
		Encoding.Unicode.GetBytes( _name ).CopyTo( m_data[(int)category_gamedata.CNAME - 1], 0 );
		BitConverter.GetBytes( _job ).CopyTo( m_data[(int)category_gamedata.JOB - 1], 0 );
		BitConverter.GetBytes( _isMale ? 1 : 0 ).CopyTo( m_data[(int)category_gamedata.SEI - 1], 0 );
		BitConverter.GetBytes( _face ).CopyTo( m_data[(int)category_gamedata.FACE - 1], 0 );
		client = Connect( host, "127.0.0.1", 51510, 0 );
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
		client = Connect( (byte[])_identity.Clone(), _ip, _port, _checkInNo );
		byte[] pass = (byte[])_pass.Clone();
		client.sendCheckIn( ref pass );
		Assert.True( Wait( () => client.Received_command() == 2 ) );
		Assert.Equal( 127, client.Received_errCode() );
	}

	private static byte[][] NewData()
	{
		byte[][] data = new byte[64][];
		for ( int i = 0; i < data.Length; ++i ) {
			data[i] = new byte[256];
		}
		return data;
	}

	/// <summary>
	/// The LanClient on _ip:_port with its send and receive threads running.
	/// </summary>
	private LanClient Connect( byte[] _host, string _ip, ushort _port, byte _checkInNo )
	{
		LanClient lan = new LanClient( m_data, m_result, new byte[] { 0x4C, 0x9E, 0x8E, 0x57, 0xA1, 0xCE }, ref _host );
		lan.SocketInit( _ip, _port, _checkInNo, null );
		Assert.True( lan.TCPthreadStart() );
		Thread send = new Thread( () => { while ( lan.child.ThreadRunning && lan.TCPthread_SLoop() >= 0 ) { Thread.Sleep( 2 ); } } );
		Thread receive = new Thread( () => { while ( lan.child.ThreadRunning && lan.TCPthread_RLoop() >= 0 ) { } } );
		send.IsBackground = true;
		receive.IsBackground = true;
		send.Start();
		receive.Start();
		return lan;
	}

	/// <summary>
	/// Sends the START datagram every 0.1 s (as MissionWaitSessionComm does) until a datagram comes back (its
	/// Recv_gamestart: the server's START once every member has sent one) or the connection is closed.
	/// </summary>
	public void SignalStart()
	{
		Thread signal = new Thread( () => {
			byte[] none = new byte[1];
			UDP_Member extend = new UDP_Member();
			while ( client.child.ThreadRunning && client.UDPthreadLoop( ref extend ) == 0 ) {
				client.setUDPSendData( 0, ref none, 4 );
				Thread.Sleep( 100 );
			}
		} );
		signal.IsBackground = true;
		signal.Start();
	}

	/// <summary>
	/// Sends the game info (service 1) of a member whose mission ended with _result (the host's judgement).
	/// </summary>
	public void SendResult( MissionResult.Result _result )
	{
		SendGameInfo( 0, 0, 100f, _result );
	}

	/// <summary>
	/// Sends the game info (service 1) of a member whose fire has done _damage to the boss since its last info
	/// (_id: the info's number, each counted once).
	/// </summary>
	public void SendDamage( int _id, int _damage )
	{
		SendGameInfo( _id, _damage, -2f, 0 );
	}

	/// <summary>
	/// The game info (service 1): id, damage, life damage, boss position, action request, distance, hp (-2: none),
	/// last attack, unique info, result, bind, down, area info, init pos.
	/// </summary>
	private void SendGameInfo( int _id, int _damage, float _hp, MissionResult.Result _result )
	{
		byte[] info = new byte[136];
		BitConverter.GetBytes( 1 ).CopyTo( info, 0 );
		BitConverter.GetBytes( _id ).CopyTo( info, 4 );
		BitConverter.GetBytes( _damage ).CopyTo( info, 8 );
		BitConverter.GetBytes( _hp ).CopyTo( info, 4 + 8 * 4 );
		BitConverter.GetBytes( (int)_result ).CopyTo( info, 4 + 11 * 4 );
		client.setUDPSendData( (byte)info.Length, ref info, 1 );
	}

	/// <summary>
	/// Sends one command and returns its result code once it is answered. As OnlineBehaviour does, it waits until the
	/// send loop is done with the last command (it clears the key after sending, which would drop a newer one).
	/// </summary>
	public byte Command( setComm_command _command, byte _data )
	{
		Assert.True( Wait( () => client.pushkey == setComm_command.C_Nop ) );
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
		while ( !_cond() && watch.Elapsed.TotalSeconds < 20 ) {
			Thread.Sleep( 2 );
		}
		return _cond();
	}
}
