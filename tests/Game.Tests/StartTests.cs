using System;
using UnityEngine;
using Xunit;
using static TestScenes;

/// <summary>
/// The start: the title logs in to the server stand-in and loads the characters, character make stores a new
/// one that character select then lists (and refuses NG and taken names), achievements come from the server,
/// and the lobby's buttons lead to their screens and back.
/// </summary>
[Collection( "Engine" )]
public sealed class StartTests : ServerTest
{
	[Fact]
	public void TitleLogsInAndLoadsTheStoredCharacter()
	{
		LogInToInformation();
		MakeCharacter( "Stored", PlayerBaseParam.Job.Scout, false, 2 );
		Assert.Equal( PlayerData.Result.Success, PlayerData.instance.characterCreateResult );

		// a new start of the game: the title logs in again and loads what the server stored
		EngineLoop.Reset();
		ResetSingletons();
		LogInToInformation();
		AssertOnlyCharacter( "Stored", PlayerBaseParam.Job.Scout, false, 2 );

		// the server's information, then the title menu
		Push( GameObject.Find( "ButtonInfomationBack" ).GetComponent<MenuDragButton>() );
		Wait( () => GameObject.Find( "FontGameStart" ).renderer.enabled, 10 );
	}

	[Fact]
	public void ACharacterMadeInCharaMakeIsStoredAndListedInCharacterSelect()
	{
		LogInToInformation();
		OpenCharacterSelect();

		CharaMakeScene make = OpenCharaMake();
		make.m_genderSelect.m_radioButton.currentIndex = 1;			// female
		Push( make.m_genderSelect.m_nextButton );
		make.m_hairSelect.m_radioButton.currentIndex = 2;			// face set 3
		Push( make.m_hairSelect.m_buttonNext );
		Push( make.m_colorSelect.m_nextButton );
		make.m_jobSelect.m_radioButton.currentIndex = 3;			// Strider
		Push( make.m_jobSelect.m_okButton );
		EnterName( " Maker " );

		// stored by the server, read back and listed when character select comes back
		Wait( () => Application.loadedLevelName == "charaSelect" && Find<CharaSelectScene>() != null
			&& Find<CharaSelectScene>().m_labelCharacterName.text == "Maker", 20 );
		Assert.Equal( 1, PlayerData.instance.createdCharacterCount );
		CharacterData made = PlayerData.instance.ActiveCharacterData;
		Assert.Equal( (int)PlayerBaseParam.Job.Strider, made.job );
		Assert.False( made.isMale );
		Assert.Equal( 3, made.avatarFace );
	}

	[Fact]
	public void AForbiddenOrTakenNameIsRefusedAndAskedForAgain()
	{
		LogInToInformation();
		MakeCharacter( "Taken", PlayerBaseParam.Job.Vanguard );

		// another device (another id) makes a character
		EngineLoop.Reset();
		ResetSingletons();
		LogInToInformation( () => OnlineBehaviour.Instance().clientHostName[0] ^= 1 );
		Assert.Equal( 0, PlayerData.instance.createdCharacterCount );
		OpenCharacterSelect();
		CharaMakeScene make = OpenCharaMake();
		Push( make.m_genderSelect.m_nextButton );
		Push( make.m_hairSelect.m_buttonNext );
		Push( make.m_colorSelect.m_nextButton );
		Push( make.m_jobSelect.m_okButton );

		EnterName( "admin" );								// NG word: refused before it is sent
		CloseMessageWindow();
		EnterName( "Taken" );								// another player's name: refused by the server
		CloseMessageWindow();
		Assert.Equal( PlayerData.Result.CharaCreate_NameErrorConflict, PlayerData.instance.characterCreateResult );
		EnterName( "Fresh" );
		Wait( () => Application.loadedLevelName == "charaSelect" && Find<CharaSelectScene>() != null
			&& Find<CharaSelectScene>().m_labelCharacterName.text == "Fresh", 20 );
		Assert.Equal( 1, PlayerData.instance.createdCharacterCount );
	}

	[Fact]
	public void AchievementsAreReadFromTheServerPerBossAndRank()
	{
		LogInToInformation();
		// the server holds one gorilla rank 1 mission success for the character (MS_ACHIVE: 10 bytes per boss type and rank)
		byte[] block = OnlineBehaviour.Instance().getGameData( category_gamedata.MS_ACHIVE );
		block[0] = 1;
		OnlineBehaviour.Instance().setGameDataWriteRequest( category_gamedata.MS_ACHIVE );
		Wait( () => OnlineBehaviour.Instance().getCommQueue() <= 0, 5 );
		Array.Clear( block, 0, block.Length );

		AchievementsManager manager = new GameObject( "AchievementsManager" ).AddComponent<AchievementsManager>();
		Wait( () => manager.isEnable, 10 );
		CharacterAchievementData achievement = PlayerData.instance.achievementData;
		Assert.True( achievement.EnableAchievement( 1, manager ) );		// gorilla rank 1, one success
		Assert.False( achievement.EnableAchievement( 2, manager ) );	// gorilla rank 1, ten successes
		Assert.False( achievement.EnableAchievement( 3, manager ) );	// gorilla rank 2
		Assert.Null( manager.GetAchievement( AchievementsManager.GameConstBossTypeToAchievementsBossType( GameConst.BossType.EAGLE ), 0 ) );
	}

	[Fact]
	public void TheLobbyButtonsEachPushTheirSceneAndBackPopsIt()
	{
		LogInToInformation();
		MakeCharacter( "Lobby", PlayerBaseParam.Job.Vanguard, true );
		OpenCharacterSelect();
		Wait( () => Find<CharaSelectScene>().m_state == CharaSelectScene.State.CharaSelect, 10 );
		Assert.Equal( "Lobby", Find<CharaSelectScene>().m_labelCharacterName.text );
		Find<CharaSelectScene>().gameObject.SendMessage( "OnButtonLogInPush", null );
		Wait( () => Application.loadedLevelName == "lobby" && Find<LobbySceneNGUI>() != null, 10 );

		string[,] buttons = {
			{ "OnPushButtonStatus", "playerStatusMenu" },
			{ "OnPushButtonMyRoom", "myRoom" },
			{ "OnPushButtonShop", "menuShop" },
			{ "OnPushButtonMission", "missionSelect" },
			{ "OnPushButtonRanking", "ranking" },
			{ "OnPushButtonTutorial", "tutorial_list" },
		};
		for ( int i = 0; i < buttons.GetLength( 0 ); ++i ) {
			string scene = buttons[i, 1];
			EngineLoop.Run( 2 );
			Find<LobbySceneNGUI>().gameObject.SendMessage( buttons[i, 0], null );
			Wait( () => Application.loadedLevelName == scene, 10, scene );
			EngineLoop.Run( 2 );
			if ( Find<PlayerStatusSceneNGUI>() != null ) {
				Find<PlayerStatusSceneNGUI>().gameObject.SendMessage( "OnPushButtonBack", null );
			} else {
				SceneManager.instance.PopScene();
			}
			Wait( () => Application.loadedLevelName == "lobby" && Find<LobbySceneNGUI>() != null, 10, scene + " back" );
		}

		// Log out: the title menu loads again; its second LoadingDisp goes in its Awake and gets no Start
		EngineLoop.Run( 2 );
		Find<LobbySceneNGUI>().gameObject.SendMessage( "OnPushButtonLogOut", null );
		Wait( () => Application.loadedLevelName == "menuTitle", 10, "log out" );
		EngineLoop.Run( 5 );
		Assert.DoesNotContain( UnityEngine.Debug.Messages, m => m.StartsWith( "Exception" ) );
	}

	//------------------------------------------------------------------

	/// <summary>
	/// From the information window through the title menu's start button to character select.
	/// </summary>
	private static void OpenCharacterSelect()
	{
		PushGameStart();
		Wait( () => Application.loadedLevelName == "charaSelect" && Find<CharaSelectScene>() != null, 10 );
	}

	/// <summary>
	/// From character select with no character (after its message) to character make.
	/// </summary>
	private static CharaMakeScene OpenCharaMake()
	{
		Wait( () => Find<CharaSelectScene>().m_state == CharaSelectScene.State.CharaNoneMessage, 10 );
		Find<MessageWindowNGUI>().gameObject.SendMessage( "OnOk", null );
		Wait( () => Find<CharaSelectScene>().m_state == CharaSelectScene.State.CharaSelect, 5 );
		Find<CharaSelectScene>().gameObject.SendMessage( "OnButtonMakePush", null );
		Wait( () => Application.loadedLevelName == "charaMake" && Find<CharaMakeScene>() != null, 10 );
		EngineLoop.Run( 2 );
		return Find<CharaMakeScene>();
	}

	/// <summary>
	/// Types _name on the keyboard the name entry opens and closes it.
	/// </summary>
	private static void EnterName( string _name )
	{
		Wait( () => TouchScreenKeyboard.opened != null && TouchScreenKeyboard.opened.active, 10 );
		TouchScreenKeyboard.opened.text = _name;
		TouchScreenKeyboard.opened.active = false;
	}

	/// <summary>
	/// Waits for the (old UI) message window and presses its OK button.
	/// </summary>
	private static void CloseMessageWindow()
	{
		Wait( () => Find<MessageWindow>() != null, 10 );
		EngineLoop.Run( 10 );
		Push( Find<MessageWindow>().transform.FindChild( "ButtonOK" ).GetComponent<MenuDragButton>() );
		Wait( () => Find<MessageWindow>() == null, 5 );
	}
}
