using System;
using System.Threading;
using UnityEngine;

/// <summary>
/// The start: plays the Unity player's part. Starts the game-server stand-in on 127.0.0.1 unless
/// GAME_SERVER_HOST names a server, registers the scene builders, loads "Title" and runs frames in
/// real time until the game quits (or until --frames N have run).
/// </summary>
public static class Program
{
	public static int Main( string[] _args )
	{
		int _frames = -1;
		for ( int i = 0; i + 1 < _args.Length; ++i ) {
			if ( _args[i] == "--frames" ) {
				_frames = int.Parse( _args[i + 1] );
			}
		}
		GameServer.Server server = StartServer();
		SceneBuilders.Register();
		Application.LoadLevel( "Title" );
		for ( int n = 0; !EngineLoop.QuitRequested && n != _frames; ++n ) {
			EngineLoop.Step();
			Thread.Sleep( (int)(EngineLoop.FrameTime * 1000) );
		}
		if ( server != null ) {
			server.Stop();
		}
		return 0;
	}

	/// <summary>
	/// Starts the server stand-in in-process and points the setting at it, unless the setting names a server.
	/// </summary>
	public static GameServer.Server StartServer()
	{
		if ( !string.IsNullOrEmpty( Environment.GetEnvironmentVariable( "GAME_SERVER_HOST" ) ) ) {
			return null;
		}
		Environment.SetEnvironmentVariable( "GAME_SERVER_HOST", "127.0.0.1" );
		return GameServer.Server.Start( "127.0.0.1", 51510 );
	}
}
