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
		EngineLoop.Reset();
		SceneBuilders.Register();
	}

	public void Dispose()
	{
		EngineLoop.Reset();
	}
}
