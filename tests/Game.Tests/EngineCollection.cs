using System;
using UnityEngine;
using Xunit;

/// <summary>
/// The engine stand-in is static, and the tests that use the server share its port: they run one at a time.
/// </summary>
[CollectionDefinition( "Engine", DisableParallelization = true )]
public sealed class EngineCollection
{
}

/// <summary>
/// Starts each test from an empty engine with the host's scene builders registered.
/// </summary>
public abstract class EngineTest : IDisposable
{
	protected EngineTest()
	{
		// Resetting first clears whatever a previous test left behind, even if that test failed.
		EngineLoop.Reset();
		ResetSingletons();
		// the boss rank a room's loading sets stays for later maps; a new run of the program starts at rank 1
		BossWepParamCollection.BossRank = 1;
		SceneBuilders.Register();
	}

	/// <summary>
	/// The game's singletons mark themselves gone for good in OnDestroy (as at the application's end in Unity);
	/// a new test is a new run of the program, so they may be created again.
	/// </summary>
	protected static void ResetSingletons()
	{
		// Scans every type in the game assembly for a static bool named s_destroy and sets it back
		// to false.
		foreach ( System.Type _type in typeof( SceneManager ).Assembly.GetTypes() ) {
			System.Reflection.FieldInfo _field = _type.GetField( "s_destroy", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public );
			// Open generic types are skipped because their static fields cannot be set through
			// reflection.
			if ( _field != null && _field.FieldType == typeof( bool ) && !_type.ContainsGenericParameters ) {
				_field.SetValue( null, false );
			}
		}
	}

	public virtual void Dispose()
	{
		EngineLoop.Reset();
	}
}

/// <summary>
/// An EngineTest with the server stand-in running for the test (stopped after the engine's reset).
/// </summary>
public abstract class ServerTest : EngineTest
{
	protected readonly GameServer.Server m_server;

	protected ServerTest()
	{
		// The base constructor has already reset the engine before the server starts.
		m_server = TestScenes.StartServer();
	}

	public override void Dispose()
	{
		// The engine is reset first and the server stopped last.
		base.Dispose();
		m_server.Stop();
	}
}
