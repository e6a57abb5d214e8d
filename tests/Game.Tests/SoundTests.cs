using UnityEngine;
using Xunit;
using static TestScenes;

/// <summary>
/// The sound helpers as the screens use them: each menu starts its BGM, and character select's message window
/// sounds the attention SE (the SYSTEM sounds SoundManager keeps loaded).
/// </summary>
[Collection( "Engine" )]
public sealed class SoundTests : ServerTest
{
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
		// Runs on well past the start so that isPlaying shows the lobby BGM kept going, not only
		// that it began.
		EngineLoop.Run( 60 );
		Assert.True( bgm.isPlaying );							// loops
		Assert.Equal( "bgm_lobby", bgm.clip.name );
	}

	[Fact]
	public void CharacterSelectWithNoCharacterShowsItsMessageWithTheAttentionSe()
	{
		LogInToInformation();
		PushGameStart();

		// the SE sounds in the frame the window opens
		Wait( () => SoundManager.instance.isPlayingSE( SoundID.SE_SYSTEM_ATTENTION ), 10, "attention SE" );
		Assert.NotNull( Find<MessageWindowNGUI>() );
		Assert.Equal( CharaSelectScene.State.CharaNoneMessage, Find<CharaSelectScene>().m_state );
		// One more frame and the SE must no longer count as playing, so the window sounds it in
		// its opening frame only.
		EngineLoop.Step();
		Assert.False( SoundManager.instance.isPlayingSE( SoundID.SE_SYSTEM_ATTENTION ) );	// once
	}
}
