using System;
using System.Diagnostics;
using System.Reflection;
using System.Text;
using System.Threading;
using UnityEngine;
using Xunit;

/// <summary>
/// The online layer against the server stand-in: OnlineBehaviour logs in as TitleScene drives it and PlayerData
/// loads the stored character; a room that MissionRoomComm creates shows in a second client's room list.
/// </summary>
[Collection( "Engine" )]
public sealed class OnlineTests : EngineTest, IDisposable
{
	private readonly GameServer.Server m_server;

	public OnlineTests()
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

	[Fact]
	public void OnlineBehaviourLogsInAndPlayerDataLoadsTheStoredCharacter()
	{
		OnlineBehaviour online = OnlineBehaviour.Instance();

		// the server already holds the player's character (made earlier from the same device id)
		RawClient maker = new RawClient( online.clientHostName, "Stored", (int)PlayerBaseParam.Job.Scout, false, 2 );
		Assert.Equal( 127, maker.Command( setComm_command.C_Cmake, 0 ) );
		maker.Close();

		LogIn( online );

		Assert.Equal( 1, PlayerData.instance.createdCharacterCount );
		CharacterData loaded = PlayerData.instance.ActiveCharacterData;
		Assert.Equal( "Stored", loaded.name );
		Assert.Equal( (int)PlayerBaseParam.Job.Scout, loaded.job );
		Assert.False( loaded.isMale );
		Assert.Equal( 2, loaded.avatarFace );
	}

	[Fact]
	public void ARoomMissionRoomCommCreatesShowsInASecondClientsRoomList()
	{
		OnlineBehaviour online = OnlineBehaviour.Instance();
		RawClient maker = new RawClient( online.clientHostName, "Owner", (int)PlayerBaseParam.Job.Vanguard, true, 0 );
		Assert.Equal( 127, maker.Command( setComm_command.C_Cmake, 0 ) );
		maker.Close();
		LogIn( online );

		// as the create-room window does: a free room, then its mission
		RoomInfo room = new RoomInfo();
		room.roomNo = 3;
		MissionRoomComm.CreateNewRoom( room );
		MissionList.MissionInfo mission = MissionList.instance.GetMissionByMissionNo( 29 );	// tiger, rank 3
		MissionRoomComm.MissionSettingNewRoom( mission, string.Empty );
		Wait( () => MissionRoomComm.instance.m_state == MissionRoomComm.State.Active, 10 );
		Assert.Equal( MissionRoomComm.RoomInResult.Success, MissionRoomComm.instance.roomInResult );

		// another player reads the room list as RoomList does (Getrm of each room)
		RawClient other = new RawClient( Encoding.Unicode.GetBytes( "other device" ), "Other", (int)PlayerBaseParam.Job.Jaganote, true, 0 );
		try {
			Assert.Equal( 127, other.Command( setComm_command.C_Cmake, 0 ) );
			Assert.Equal( 127, other.Command( setComm_command.C_Getrm, unchecked( (byte)~2 ) ) );
			Assert.Equal( 0, other.client.RoomDataA[2][1] );
			Assert.Equal( 127, other.Command( setComm_command.C_Getrm, unchecked( (byte)~3 ) ) );
			byte[] data = other.client.RoomDataA[3];
			Assert.True( data[1] > 0 );
			RoomInfo listed;
			RoomList.CoomDataToRoomInfo( data, 3, out listed );
			Assert.True( listed.enable );
			Assert.Equal( "Owner", listed.ownerName.TrimEnd( '\0' ) );
			Assert.Equal( GameConst.BossType.TIGER, listed.bossType );
			Assert.Equal( 3, listed.rank );
			Assert.Equal( 1, listed.currentCount );
		} finally {
			other.Close();
		}
	}

	//------------------------------------------------------------------

	/// <summary>
	/// As TitleScene does: the device id is ready (Login_lock 0), the login command, frames; then PlayerData
	/// loads the characters (with the weapon table the title scene holds).
	/// </summary>
	private static void LogIn( OnlineBehaviour _online )
	{
		new GameObject( "WeaponParamCollection" ).AddComponent<WeaponParamCollection>();
		_online.Login_lock = 0;
		_online.setCommQueue( 1, 0 );
		if ( PlayerData.instance == null ) {
			new GameObject( "PlayerData" ).AddComponent<PlayerData>();
		}
		Wait( () => _online.Get_loginresult() == 127 && PlayerData.instance.isCommEnd, 10 );
		PlayerData.instance.AllCharacterDataLoadRequest();
		Wait( () => PlayerData.instance.enableCharacterCount && PlayerData.instance.isCommEnd, 10 );
	}

	private static void Wait( Func<bool> _cond, double _seconds, string _what = "" )
	{
		Stopwatch watch = Stopwatch.StartNew();
		while ( watch.Elapsed.TotalSeconds < _seconds && !_cond() ) {
			EngineLoop.Step();
			Thread.Sleep( 2 );
		}
		if ( !_cond() ) {
			string[] log = UnityEngine.Debug.Messages;
			Assert.Fail( _what + " timed out; last log:\n" + string.Join( "\n", log, Math.Max( 0, log.Length - 15 ), Math.Min( 15, log.Length ) ) );
		}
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

	/// <summary>
	/// A second connection through LanClient with its own threads (OnlineBehaviour is one per process).
	/// </summary>
	private sealed class RawClient
	{
		public readonly LanClient client;
		private readonly byte[][] m_data = new byte[64][];
		private readonly byte[] m_result = new byte[256];

		public RawClient( byte[] _identity, string _name, int _job, bool _isMale, int _face )
		{
			for ( int i = 0; i < m_data.Length; ++i ) {
				m_data[i] = new byte[256];
			}
			Encoding.Unicode.GetBytes( _name ).CopyTo( m_data[(int)category_gamedata.CNAME - 1], 0 );
			BitConverter.GetBytes( _job ).CopyTo( m_data[(int)category_gamedata.JOB - 1], 0 );
			BitConverter.GetBytes( _isMale ? 1 : 0 ).CopyTo( m_data[(int)category_gamedata.SEI - 1], 0 );
			BitConverter.GetBytes( _face ).CopyTo( m_data[(int)category_gamedata.FACE - 1], 0 );
			byte[] host = new byte[32];
			Array.Copy( _identity, host, Math.Min( 32, _identity.Length ) );
			client = new LanClient( m_data, m_result, new byte[] { 0x4C, 0x9E, 0x8E, 0x57, 0xA1, 0xCE }, ref host );
			client.SocketInit( "127.0.0.1", 51510, 0, null );
			Assert.True( client.TCPthreadStart() );
			Thread send = new Thread( () => { while ( client.child.ThreadRunning && client.TCPthread_SLoop() >= 0 ) { Thread.Sleep( 2 ); } } );
			Thread receive = new Thread( () => { while ( client.child.ThreadRunning && client.TCPthread_RLoop() >= 0 ) { } } );
			send.IsBackground = true;
			receive.IsBackground = true;
			send.Start();
			receive.Start();
			client.sendLogIn();
			Assert.True( Until( () => client.child.LogIn ) );
		}

		/// <summary>
		/// Sends one command and returns its result code once it is answered.
		/// </summary>
		public byte Command( setComm_command _command, byte _data )
		{
			client.clearCommand();
			client.pushkey = _command;
			client.pushroom = _data;
			Assert.True( Until( () => client.Received_command() == (byte)_command || client.Received_command() == 255 ) );
			return client.Received_command() == 255 ? client.Received_errCode() : m_result[(byte)_command];
		}

		public void Close()
		{
			client.TCPthreadEnd();
		}

		private static bool Until( Func<bool> _cond )
		{
			Stopwatch watch = Stopwatch.StartNew();
			while ( !_cond() && watch.Elapsed.TotalSeconds < 5 ) {
				Thread.Sleep( 2 );
			}
			return _cond();
		}
	}
}
