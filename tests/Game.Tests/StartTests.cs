using System;
using System.Linq;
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
		// Both the engine and the singletons start fresh, so the character can only come back from
		// what the server stored.
		ResetSingletons();
		LogInToInformation();
		AssertOnlyCharacter( "Stored", PlayerBaseParam.Job.Scout, false, 2 );

		// the server's information, then the title menu
		Push( GameObject.Find( "ButtonInfomationBack" ).GetComponent<MenuDragButton>() );
		Wait( () => GameObject.Find( "FontGameStart" ).renderer.enabled, 10 );
	}

	/// <summary>
	/// A Scout made in character make is stored with the first status its job panel shows, and character select
	/// lists it with that status (and its armour's bonuses).
	/// </summary>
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
		make.m_jobSelect.m_radioButton.currentIndex = 2;			// Scout
		// Read before OK so the check uses what the panel showed for the chosen job.
		string[] shown = Array.ConvertAll( make.m_jobSelect.m_firstStatusText, _font => _font.m_text );
		Push( make.m_jobSelect.m_okButton );
		// The surrounding spaces are not kept: the listed name is "Maker".
		EnterName( " Maker " );

		// stored by the server, read back and listed when character select comes back
		Wait( () => Application.loadedLevelName == "charaSelect" && Find<CharaSelectScene>() != null
			&& Find<CharaSelectScene>().m_labelCharacterName.text == "Maker", 20 );
		Assert.Equal( 1, PlayerData.instance.createdCharacterCount );
		CharacterData made = PlayerData.instance.ActiveCharacterData;
		Assert.Equal( (int)PlayerBaseParam.Job.Scout, made.job );
		Assert.False( made.isMale );
		// The radio index is zero-based and the stored face one-based, so index 2 gives face 3.
		Assert.Equal( 3, made.avatarFace );

		// the job panel's first status: MaxHP, Heal, OverBoost, Agility
		CharacterStatus first = made.baseStatus;
		Assert.Equal( new[] { "5", "10", "20", "10" }, shown );
		Assert.Equal( shown, new[] { first.maxHP, first.heal, first.overBoost, first.agility }.Select( _v => _v.ToString() ) );
		CharaSelectScene select = Find<CharaSelectScene>();
		CharacterStatus worn = made.currentStatus;
		Assert.Equal( new[] { worn.maxHP, worn.heal, worn.overBoost, worn.agility }.Select( _v => _v.ToString() ),
			new[] { select.m_fontMaxHP.text, select.m_fontHeal.text, select.m_fontAction.text, select.m_fontAgility.text } );
		// The current status adds the armour's bonuses to the base, so it is never lower.
		Assert.True( worn.maxHP >= first.maxHP );
	}

	[Fact]
	public void AForbiddenOrTakenNameIsRefusedAndAskedForAgain()
	{
		LogInToInformation();
		MakeCharacter( "Taken", PlayerBaseParam.Job.Vanguard );

		// another device (another id) makes a character
		EngineLoop.Reset();
		ResetSingletons();
		// Flipping the low bit of the first host-name byte gives a different id, so the server
		// sees a second device.
		LogInToInformation( () => OnlineBehaviour.Instance().clientHostName[0] ^= 1 );
		// The new id sees none of the first device's characters, so its character select opens
		// with no character.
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
		// Byte 0 is the first ten-byte block, gorilla rank 1; a count of 1 meets the one-success
		// achievement but not the ten-success one.
		block[0] = 1;
		OnlineBehaviour.Instance().setGameDataWriteRequest( category_gamedata.MS_ACHIVE );
		Wait( () => OnlineBehaviour.Instance().getCommQueue() <= 0, 5 );
		// The local copy is cleared only after the write has left the queue, so what the manager
		// reads next can only come from the server.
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
		OpenLobby( "Lobby" );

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
			// Two frames let the lobby finish starting before each button is sent.
			EngineLoop.Run( 2 );
			Find<LobbySceneNGUI>().gameObject.SendMessage( buttons[i, 0], null );
			Wait( () => Application.loadedLevelName == scene, 10, scene );
			EngineLoop.Run( 2 );
			// The status screen leaves through its own back handler; the other screens are popped
			// directly.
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
		// Frames after the title menu loads, so an exception from the LoadingDisp that gets no
		// Start would be caught here.
		EngineLoop.Run( 5 );
		AssertNoException();
	}

	/// <summary>
	/// My room -> Param for a character of _job with _points growth points from its missions: MaxHP's up button
	/// and OK take the points the screen shows (the job's own rate: a Vanguard pays too), whether the growth succeeds
	/// or not; the next growth, dearer than the points left, is refused and takes nothing.
	/// </summary>
	[Theory]
	[InlineData( PlayerBaseParam.Job.Scout, 5, 12, 9 )]
	[InlineData( PlayerBaseParam.Job.Vanguard, 10, 24, 18 )]
	public void AGrowthCostsWhatTheParamScreenShowsAndIsRefusedWhenPointsAreShort( PlayerBaseParam.Job _job, int _maxHP, int _points, int _need )
	{
		// A separate raw connection with the game's own host name makes the character and gives it
		// _points, so the log-in loads it with those points.
		LogInToInformation( () => {
			RawClient maker = new RawClient( OnlineBehaviour.Instance().clientHostName, "Grower", (int)_job );
			Assert.Equal( 127, maker.Command( setComm_command.C_Cmake, 0 ) );
			maker.client.ADD_GROWTH_POINT = _points;
			maker.client.ADD_ITEM_ELEMENT = 0;
			Assert.Equal( 127, maker.Command( setComm_command.C_Add_result, 0 ) );
			maker.Close();
		} );
		OpenLobby();
		Press<LobbySceneNGUI>( "OnPushButtonMyRoom" );
		Wait( () => Application.loadedLevelName == "myRoom" && Find<MyRoomRootScene>() != null, 10, "my room" );
		EngineLoop.Run( 2 );
		Press<MyRoomRootScene>( "OnButtonParamPush" );
		Wait( () => Find<MyRoomParamScene>() != null && Find<MyRoomParamScene>().m_state == MyRoomParamScene.State.Main, 10, "param" );

		MyRoomParamScene scene = Find<MyRoomParamScene>();
		CharacterData data = PlayerData.instance.ActiveCharacterData;
		// MaxHP's kind indexes the screen's per-parameter label arrays.
		int hp = (int)GameConst.PlayerParamKind.MaxHP;
		Assert.Equal( _maxHP.ToString(), scene.m_fontBefore[hp].text );
		int need = int.Parse( scene.m_fontGrowthPoint[hp].text );
		Assert.Equal( _need, need );
		Press<MyRoomParamScene>( "OnButtonUpPushMaxHP" );
		Answer( "OnOk" );
		Wait( () => scene.m_state == MyRoomParamScene.State.Main, 15, "growth" );
		// The points go whether or not the growth succeeds, so only the level may stay. Scout: 12
		// - 9 leaves 3; Vanguard: 24 - 18 leaves 6.
		Assert.Equal( _points - need, data.growthPoint );
		int level = data.baseStatus.maxHP;
		Assert.True( level == _maxHP || level == _maxHP + 1 );
		Assert.Equal( level.ToString(), scene.m_fontBefore[hp].text );

		// The next cost exceeds what is left, so the second press must be refused.
		Assert.True( int.Parse( scene.m_fontGrowthPoint[hp].text ) > data.growthPoint );
		Press<MyRoomParamScene>( "OnButtonUpPushMaxHP" );
		Wait( () => scene.m_state == MyRoomParamScene.State.LevelUpError, 5, "refusal" );
		Answer( "OnOk" );
		Wait( () => scene.m_state == MyRoomParamScene.State.Main, 5, "refusal closed" );
		// A refused growth changes neither the points nor the level.
		Assert.Equal( _points - need, data.growthPoint );
		Assert.Equal( level, data.baseStatus.maxHP );
	}

	/// <summary>
	/// Lobby -> Status: the status panel shows the character's values (with its armour), its caps and growth rates.
	/// </summary>
	[Fact]
	public void ThePlayerStatusLabelsShowTheCharactersValues()
	{
		OpenLobby( "Status", PlayerBaseParam.Job.Scout );
		Press<LobbySceneNGUI>( "OnPushButtonStatus" );
		Wait( () => Find<GUIPlayerStatusGrowthNGUI>() != null, 10, "status" );
		EngineLoop.Run( 2 );

		GUIPlayerStatusGrowthNGUI status = Find<GUIPlayerStatusGrowthNGUI>();
		CharacterStatus worn = PlayerData.instance.ActiveCharacterData.currentStatus;
		Assert.Equal( new[] { worn.maxHP, worn.heal, worn.overBoost, worn.agility }.Select( _v => _v.ToString() ),
			new[] { status.m_fontMaxHP.text, status.m_fontHeal.text, status.m_fontAction.text, status.m_fontAgility.text } );
		// A Scout's first overBoost is 20 and armour only adds, so the shown value cannot be
		// lower.
		Assert.True( worn.overBoost >= 20 );
		Assert.Equal( "1", status.m_fontPhase.text );
		// These are caps for phase 1 only; the phase label is checked first for that reason.
		Assert.Equal( new[] { "11", "23", "23", "47" },							// a Scout's phase 1 caps
			new[] { status.m_fontMaxHPMax.text, status.m_fontHealMax.text, status.m_fontActionMax.text, status.m_fontAgilityMax.text } );
		Assert.NotEqual( string.Empty, status.m_fontMaxHPGrowth.text );
		AssertNoException();
	}

	/// <summary>
	/// Lobby chat: a line typed on the keyboard the chat button opens goes to the server, which relays it back to
	/// the lobby, and the chat window shows it with the speaker's name.
	/// </summary>
	[Fact]
	public void AChatLineTypedInTheLobbyIsSentAndShownBack()
	{
		OpenLobby( "Talker" );
		Press<GUIChatWindowNGUI>( "OnPushButtonChat" );
		EnterName( "Hello all" );
		// Only labels under the chat window's table count, so the typed text elsewhere cannot
		// satisfy the wait; the line must carry the speaker's name first.
		Wait( () => EngineLoop.FindAll<UILabel>().Any( _label => _label.transform.parent == Find<GUIChatWindowNGUI>().m_table.transform
			&& _label.text.StartsWith( "Talker" ) && _label.text.EndsWith( "Hello all" ) ), 10, "chat line" );
		AssertNoException();
	}

	//------------------------------------------------------------------

	/// <summary>
	/// Sends _handler to the object of the scene's T, as its NGUI button does.
	/// </summary>
	private static void Press<T>( string _handler ) where T : Component
	{
		// SendMessage reaches the handler by name as the button's own message does; two frames let
		// the screen act on it.
		Find<T>().gameObject.SendMessage( _handler, null );
		EngineLoop.Run( 2 );
	}

	/// <summary>
	/// Waits for the NGUI message window and sends it _handler (its button's).
	/// </summary>
	private static void Answer( string _handler )
	{
		Wait( () => Find<MessageWindowNGUI>() != null, 10, "message window" );
		Find<MessageWindowNGUI>().gameObject.SendMessage( _handler, null );
		EngineLoop.Run( 2 );
	}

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
		// The no-character message only appears when the id has no character, so this waits for
		// that state before answering it.
		Wait( () => Find<CharaSelectScene>().m_state == CharaSelectScene.State.CharaNoneMessage, 10 );
		Find<MessageWindowNGUI>().gameObject.SendMessage( "OnOk", null );
		Wait( () => Find<CharaSelectScene>().m_state == CharaSelectScene.State.CharaSelect, 5 );
		Find<CharaSelectScene>().gameObject.SendMessage( "OnButtonMakePush", null );
		Wait( () => Application.loadedLevelName == "charaMake" && Find<CharaMakeScene>() != null, 10 );
		EngineLoop.Run( 2 );
		return Find<CharaMakeScene>();
	}

	/// <summary>
	/// Types _name on the keyboard the name entry (or the chat) opens and closes it.
	/// </summary>
	private static void EnterName( string _name )
	{
		// Setting text and then clearing active is how the screen sees typing finished on the
		// keyboard.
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
		// Frames after the window appears, before its OK button is pushed.
		EngineLoop.Run( 10 );
		Push( Find<MessageWindow>().transform.FindChild( "ButtonOK" ).GetComponent<MenuDragButton>() );
		Wait( () => Find<MessageWindow>() == null, 5 );
	}
}
