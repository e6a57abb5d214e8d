/*
 * Checks that a black-out is active at first and then ends, leaving the Fade object in the scene
 * until a black-in removes it.
 */
using UnityEngine;
using Xunit;

[Collection( "Engine" )]
public sealed class FadeTests : EngineTest
{
	[Fact]
	public void BlackOutHoldsThenBlackInRemovesTheFade()
	{
		Fade.instance.BlackOut( 0.5f );
		EngineLoop.Run( 2 );
		Assert.True( Fade.isActive );
		EngineLoop.Run( 30 );
		Assert.False( Fade.isActive );
		Assert.NotNull( GameObject.Find( "Fade" ) );

		// The Fade object outlives the finished black-out and goes only after this black-in.
		Fade.instance.BlackIn( 0.5f );
		EngineLoop.Run( 30 );
		Assert.Null( GameObject.Find( "Fade" ) );
	}
}
