using System;
using System.Diagnostics;
using System.Reflection;
using System.Threading;
using UnityEngine;
using Xunit;

/// <summary>
/// The sound helpers as the screens use them: each menu starts its BGM, and character select's message window
/// sounds the attention SE (the SYSTEM sounds SoundManager keeps loaded).
/// </summary>
[Collection( "Engine" )]
public sealed class SoundTests : EngineTest, IDisposable
{
	private readonly GameServer.Server m_server;

	public SoundTests()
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
	public void TheTitleAndTheLobbyEachStartTheirBgm()
	{
		Application.LoadLevel( "Title" );
		EngineLoop.Run( 3 );
		Assert.Equal( SoundID.BGM_MENU_TITLE, SoundManager.instance.currentBGM );

		Application.LoadLevel( "lobby" );
		EngineLoop.Run( 3 );
		Assert.Equal( SoundID.BGM_MENU_LOBBY, SoundManager.instance.currentBGM );
		AudioSource bgm = SoundManager.instance.transform.FindChild( "BGM" ).GetComponent<AudioSource>();
		EngineLoop.Run( 60 );
		Assert.True( bgm.isPlaying );							// loops
		Assert.Equal( "bgm_lobby", bgm.clip.name );
	}

	[Fact]
	public void CharacterSelectWithNoCharacterShowsItsMessageWithTheAttentionSe()
	{
		Application.LoadLevel( "Title" );
		Wait( () => PlayerData.instance != null && OnlineBehaviour.Instance().Get_loginresult() == 127
			&& PlayerData.instance.enableCharacterCount && PlayerData.instance.isCommEnd, 20, "login" );
		Wait( () => GameObject.Find( "FontInfomationMessage" ).GetComponent<SystemFont>().enabled, 10, "information" );
		Push( GameObject.Find( "ButtonInfomationBack" ).GetComponent<MenuDragButton>() );
		Wait( () => GameObject.Find( "FontGameStart" ).renderer.enabled, 10, "title menu" );
		Push( GameObject.Find( "ButtonGameStart" ).GetComponent<MenuDragButton>() );

		// the SE sounds in the frame the window opens
		Wait( () => SoundManager.instance.isPlayingSE( SoundID.SE_SYSTEM_ATTENTION ), 10, "attention SE" );
		Assert.NotNull( Find<MessageWindowNGUI>() );
		Assert.Equal( CharaSelectScene.State.CharaNoneMessage, Find<CharaSelectScene>().m_state );
		EngineLoop.Step();
		Assert.False( SoundManager.instance.isPlayingSE( SoundID.SE_SYSTEM_ATTENTION ) );	// once
	}

	//------------------------------------------------------------------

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
	/// Runs frames in real time (the online layer works in its own threads) until _cond holds (checked between frames).
	/// </summary>
	private static void Wait( Func<bool> _cond, double _seconds, string _what )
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
}
