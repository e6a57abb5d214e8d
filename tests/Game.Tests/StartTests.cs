using System;
using Stopwatch = System.Diagnostics.Stopwatch;
using System.Reflection;
using System.Threading;
using UnityEngine;
using Xunit;

/// <summary>
/// The start: the title logs in to the server stand-in and loads the characters, character make stores a new
/// one that character select then lists (and refuses NG and taken names), achievements come from the server,
/// and the lobby's buttons lead to their screens and back.
/// </summary>
[Collection( "Engine" )]
public sealed class StartTests : EngineTest, IDisposable
{
	private readonly GameServer.Server m_server;

	public StartTests()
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
	public void TitleLogsInAndLoadsTheStoredCharacter()
	{
		LogIn();
		CharacterData data = new CharacterData();
		data.name = "Stored";
		data.job = (int)PlayerBaseParam.Job.Scout;
		data.isMale = false;
		data.avatarFace = 2;
		PlayerData.instance.writeCharacterData( data );
		Wait( () => PlayerData.instance.isCommEnd, 10 );
		Assert.Equal( PlayerData.Result.Success, PlayerData.instance.characterCreateResult );

		// a new start of the game: the title logs in again and loads what the server stored
		EngineLoop.Reset();
		ClearDestroyedSingletons();
		LogIn();
		Assert.Equal( 1, PlayerData.instance.createdCharacterCount );
		CharacterData loaded = PlayerData.instance.ActiveCharacterData;
		Assert.Equal( "Stored", loaded.name );
		Assert.Equal( (int)PlayerBaseParam.Job.Scout, loaded.job );
		Assert.False( loaded.isMale );
		Assert.Equal( 2, loaded.avatarFace );

		// the server's information, then the title menu
		Push( GameObject.Find( "ButtonInfomationBack" ).GetComponent<MenuDragButton>() );
		Wait( () => GameObject.Find( "FontGameStart" ).renderer.enabled, 10 );
	}

	[Fact]
	public void ACharacterMadeInCharaMakeIsStoredAndListedInCharacterSelect()
	{
		LogIn();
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
		LogIn();
		CharacterData data = new CharacterData();
		data.name = "Taken";
		data.job = (int)PlayerBaseParam.Job.Vanguard;
		PlayerData.instance.writeCharacterData( data );
		Wait( () => PlayerData.instance.isCommEnd, 10 );

		// another device (another id) makes a character
		EngineLoop.Reset();
		ClearDestroyedSingletons();
		LogIn( () => OnlineBehaviour.Instance().clientHostName[0] ^= 1 );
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
		LogIn();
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
		LogIn();
		CharacterData data = new CharacterData();
		data.name = "Lobby";
		data.job = (int)PlayerBaseParam.Job.Vanguard;
		data.isMale = true;
		PlayerData.instance.writeCharacterData( data );
		Wait( () => PlayerData.instance.isCommEnd, 10 );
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
	}

	//------------------------------------------------------------------

	/// <summary>
	/// Loads the title and runs it until the login is done and the characters are loaded (the information window).
	/// </summary>
	private static void LogIn( Action _beforeLogIn = null )
	{
		Application.LoadLevel( "Title" );
		EngineLoop.Step();
		if ( _beforeLogIn != null ) {
			_beforeLogIn();
		}
		Wait( () => PlayerData.instance != null && OnlineBehaviour.Instance().Get_loginresult() == 127
			&& PlayerData.instance.enableCharacterCount && PlayerData.instance.isCommEnd, 20 );
		// the title shows the server's information
		Wait( () => GameObject.Find( "FontInfomationMessage" ).GetComponent<SystemFont>().enabled, 10 );
	}

	/// <summary>
	/// From the information window through the title menu's start button to character select.
	/// </summary>
	private static void OpenCharacterSelect()
	{
		Push( GameObject.Find( "ButtonInfomationBack" ).GetComponent<MenuDragButton>() );
		Wait( () => GameObject.Find( "FontGameStart" ).renderer.enabled, 10 );
		Push( GameObject.Find( "ButtonGameStart" ).GetComponent<MenuDragButton>() );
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
	/// Until, failing with _what and the last messages the game logged.
	/// </summary>
	private static void Wait( Func<bool> _cond, double _seconds, string _what = "" )
	{
		if ( !Until( _cond, _seconds ) ) {
			string[] log = Debug.Messages;
			Assert.Fail( _what + " timed out; last log:\n" + string.Join( "\n", log, Math.Max( 0, log.Length - 15 ), Math.Min( 15, log.Length ) ) );
		}
	}

	/// <summary>
	/// Runs frames in real time (the online layer works in its own threads) until _cond holds.
	/// </summary>
	private static bool Until( Func<bool> _cond, double _seconds )
	{
		Stopwatch watch = Stopwatch.StartNew();
		while ( watch.Elapsed.TotalSeconds < _seconds ) {
			if ( _cond() ) {
				return true;
			}
			EngineLoop.Step();
			Thread.Sleep( 2 );
		}
		return _cond();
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
