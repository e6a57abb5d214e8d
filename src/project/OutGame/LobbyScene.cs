/*
 * Runs the lobby menu as a per-frame state machine in which button callbacks only raise push
 * flags. Update dispatches on the current state, which reads those flags, and then clears them
 * all. From Main, a system-menu press cross-fades the lobby sprites out and the system-menu
 * sprites in over MENU_FADE_TIME and swaps which buttons are active, and the back button runs the
 * same fade in reverse. Choosing a destination disables the listed buttons, shows the loading
 * display and counts down in Fade; End then pushes the matching scene through SceneManager once
 * and parks in WaitDestroy. Start must run before any press, since it finds the buttons and
 * subscribes the handlers.
 */
using System;
using UnityEngine;

public sealed class LobbyScene : MonoBehaviour
{
	// -------------------------------------------
	// private enum.

	private enum NextScene
	{
		/// <summary>
		/// Invalid holds until a destination is chosen; the chosen value is acted on once in
		/// UpdateEnd.
		/// </summary>
		Invalid = 0,

		MyRoom,
		Status,
		Shop,
		Mission,
		LogOut,
		Ranking,
		Tutorial,
		UpgradeShop,
	}

	/// <summary>
	/// WaitDestroy has no case in Update, so nothing more runs after UpdateEnd.
	/// </summary>
	private enum State
	{
		Init = 0,

		Main,
		FadeOutMainMenu,
		SystemMenu,
		FadeInMainMenu,

		Fade,

		End,

		WaitDestroy,
	}

	// -------------------------------------------
	// private const.

	private const string DEBUG_MENU_NAME = "Tutorial";
	private const string DEBUG_MENU_UPGRADE = "DevelopShop";

	/// <summary>
	/// Length in seconds of both the menu cross-fade and the wait before a scene change.
	/// </summary>
	private const float MENU_FADE_TIME = 0.5f;

	// -------------------------------------------
	// inspector members.

	public MenuDragButton m_rankingButton;

	private MenuDragButton m_myRoomButton;
	private MenuDragButton m_systemMenuButton;
	private MenuDragButton m_systemBackButton;
	private MenuDragButton m_playerStatusButton;
	private MenuDragButton m_shopButton;
	private MenuDragButton m_missionButton;
	private MenuDragButton m_backTitleButton;

	// private members.

	private bool m_pushMyRoom;
	/// <summary>
	/// Like m_pushMyRoom above, these flags are set by button and debug callbacks and cleared at
	/// the end of every Update, so each press is acted on at most once and is dropped if the
	/// current state does not check it.
	/// </summary>
	private bool m_pushSystemMenu;
	private bool m_pushSystemBack;
	private bool m_pushPlayerStatus;
	private bool m_pushShop;
	private bool m_pushMission;
	private bool m_pushLogOut;
	private bool m_pushRanking;
	private bool m_pushTutorial;
	private bool m_pushUpgradeShop;

	private State m_state;
	private NextScene m_nextScene;
	/// <summary>
	/// Counts up from 0 during the menu fades and down from MENU_FADE_TIME during Fade.
	/// </summary>
	private float m_timer;

	private FlexArray<SpriteObject> m_spriteMainMenu;

	private FlexArray<SpriteObject> m_spriteSystemMenu;

	private FlexArray<MenuDragButton> m_allButton;

	// -------------------------------------------
	// protected methods.

	private void Awake()
	{
		m_state = State.Init;

		m_nextScene = NextScene.Invalid;

		m_spriteMainMenu = new FlexArray<SpriteObject>();
		m_spriteSystemMenu = new FlexArray<SpriteObject>();
	}

	private void Start()
	{
		// Unloads assets that are no longer referenced.
		Resources.UnloadUnusedAssets();

		// Starts the lobby music only when another track is current, so an already playing lobby
		// track is not restarted.
		if (SoundManager.instance.currentBGM != SoundID.BGM_MENU_LOBBY)
		{
			SoundManager.instance.PlayBGM(SoundID.BGM_MENU_LOBBY);
		}
		if (DebugMenu.instance != null)
		{
		}

		if (LoadingDisp.instance != null)
		{
			LoadingDisp.instance.needDisp = false;
		}

		Fade.instance.BlackIn(MENU_FADE_TIME, 0f);

		m_myRoomButton = transform.FindChild("ButtonMyRoom").gameObject.GetComponent<MenuDragButton>();
		m_systemMenuButton = transform.FindChild("ButtonSystem").gameObject.GetComponent<MenuDragButton>();
		m_systemBackButton = transform.FindChild("ButtonSystemBack").gameObject.GetComponent<MenuDragButton>();
		m_playerStatusButton = transform.FindChild("ButtonPlayerStatus").gameObject.GetComponent<MenuDragButton>();
		m_shopButton = transform.FindChild("ButtonShop").gameObject.GetComponent<MenuDragButton>();
		m_missionButton = transform.FindChild("ButtonMission").GetComponent<MenuDragButton>();
        m_backTitleButton = transform.FindChild("ButtonBackTitle").GetComponent<MenuDragButton>();

		// Every button listed here is disabled together when a scene change starts.
		m_allButton = new FlexArray<MenuDragButton>();
		m_allButton.PushBack(m_myRoomButton);
		m_allButton.PushBack(m_systemMenuButton);
		m_allButton.PushBack(m_systemBackButton);
		m_allButton.PushBack(m_playerStatusButton);
		m_allButton.PushBack(m_shopButton);
		m_allButton.PushBack(m_missionButton);
		m_allButton.PushBack(m_backTitleButton);

		m_myRoomButton.onPush += OnPushButtonMyRoom;
		m_systemMenuButton.onPush += OnPushButtonSystem;
		m_systemBackButton.onPush += OnPushButtonSystemBack;
		m_playerStatusButton.onPush += OnPushButtonSystemStatus;
		m_shopButton.onPush += OnPushButtonShop;
		m_missionButton.onPush += OnPushButtonMission;
        m_backTitleButton.onPush += OnPushButtonLogOut;

		// m_rankingButton is assigned in the inspector rather than found by child name, and it is
		// not added to m_allButton.
		m_rankingButton.onPush += OnPushButtonRanking;

		GameObject lobbyMenu = transform.FindChild("LobbyMenu").gameObject;
		SpriteObject[] spriteArray = lobbyMenu.GetComponentsInChildren<SpriteObject>();
		foreach (SpriteObject so in spriteArray)
		{
			m_spriteMainMenu.PushBack(so);
		}

		GameObject systemMenu = transform.FindChild("SystemMenu").gameObject;
		spriteArray = systemMenu.GetComponentsInChildren<SpriteObject>();
		foreach (SpriteObject so in spriteArray)
		{
			m_spriteSystemMenu.PushBack(so);
			// System-menu sprites start hidden; SetSystemMenuFadeAlpha shows them when a fade
			// begins.
			so.visible = false;
		}
	}

	private void OnDestroy()
	{
		if (DebugMenu.exist)
		{
		}
	}

	private void Update()
	{
		switch (m_state)
		{
			case State.Init:
				UpdateInit();
				break;

			case State.Main:
				UpdateMain();
				break;

			case State.FadeOutMainMenu:
				UpdateFadeOutMainMenu();
				break;

			case State.SystemMenu:
				UpdateSystemMenu();
				break;

			case State.FadeInMainMenu:
				UpdateFadeInMainMenu();
				break;

			case State.Fade:
				UpdateFade();
				break;

			case State.End:
				UpdateEnd();
				break;
		}

		// Clearing after dispatch is what makes the flags one-shot.
		m_pushMyRoom = false;
		m_pushSystemMenu = false;
		m_pushSystemBack = false;
		m_pushPlayerStatus = false;
		m_pushShop = false;
		m_pushMission = false;
		m_pushLogOut = false;
		m_pushRanking = false;
		m_pushTutorial = false;
		m_pushUpgradeShop = false;
	}

	// -------------------------------------------
	// private methods.

	private void UpdateInit()
	{
		m_state = State.Main;
	}

	private void UpdateMain()
	{
		// Only one press is acted on per frame; the order of these checks sets the priority when
		// several arrive together.
		if (m_pushMyRoom)
		{
			StartNextSceneChange(NextScene.MyRoom);
		}
		else if (m_pushSystemMenu)
		{
			m_state = State.FadeOutMainMenu;
			m_timer = 0.0f;
		}
		else if (m_pushTutorial)
		{
			StartNextSceneChange(NextScene.Tutorial);
		}
		else if (m_pushUpgradeShop)
		{
			StartNextSceneChange(NextScene.UpgradeShop);
		}
		else if (m_pushShop)
		{
			StartNextSceneChange(NextScene.Shop);
		}
		else if (m_pushMission)
		{
			StartNextSceneChange(NextScene.Mission);
		}
	}

	private void SetEnableMainMenuButton(bool _enable)
	{
		m_myRoomButton.isActive = _enable;
		m_shopButton.isActive = _enable;
		m_missionButton.isActive = _enable;
		m_systemMenuButton.isActive = _enable;
	}

	private void SetEnableSystemMenuButton(bool _enable)
	{
		m_playerStatusButton.isActive = _enable;
		m_systemBackButton.isActive = _enable;
		m_backTitleButton.isActive = _enable;
	}

	private void UpdateFadeOutMainMenu()
	{
		// Called on every frame of the fade so the main buttons stay off while they fade.
		SetEnableMainMenuButton(false);

		m_timer += Time.deltaTime;
		// Example: 0.2 s into the fade t is 0.4, so the main menu draws at alpha 0.6 and the
		// system menu at 0.4.
		float t = m_timer / MENU_FADE_TIME;

		// Clamping makes the last frame land exactly on the final alphas even if the timer
		// overshot.
		if (t >= 1.0f)
		{
			t = 1.0f;

			m_state = State.SystemMenu;
			SetEnableSystemMenuButton(true);
			SetEnableMainMenuButton(false);
		}

		SetSystemMenuFadeAlpha(t);
	}

	/// <summary>
	/// _t is the system menu's share of the blend: 0 shows only the main menu, and 1 shows only the
	/// system menu.
	/// </summary>
	private void SetSystemMenuFadeAlpha(float _t)
	{
		bool visible = true;

		Color main = new Color(1f, 1f, 1f, 1f - _t);
		Color sub = new Color(1f, 1f, 1f, _t);
		if (_t >= 1.0f)
		{
			// Main-menu sprites are hidden only at full fade, while system-menu sprites stay
			// visible at every _t, at alpha 0 when _t is 0.
			visible = false;
		}

		foreach (SpriteObject so in m_spriteMainMenu)
		{
			so.color = main;
			so.visible = visible;
		}

		foreach (SpriteObject so in m_spriteSystemMenu)
		{
			so.color = sub;
			so.visible = true;
		}
	}

	private void UpdateSystemMenu()
	{
		// Ranking presses are checked only in this state, not in UpdateMain.
		if (m_pushSystemBack)
		{
			m_state = State.FadeInMainMenu;
			m_timer = 0.0f;
		}
		else if (m_pushPlayerStatus)
		{
			StartNextSceneChange(NextScene.Status);
		}
		else if (m_pushLogOut)
		{
			StartNextSceneChange(NextScene.LogOut);
		}
		else if (m_pushRanking)
		{
			StartNextSceneChange(NextScene.Ranking);
		}
	}

	private void StartNextSceneChange(NextScene _next)
	{
		// Disabling every listed button stops further presses during the transition.
		foreach (var button in m_allButton)
		{
			button.isActive = false;
		}

		switch (_next)
		{
			case NextScene.Mission:
				LoadingDisp.instance.needDisp = true;
				// The countdown starts at MENU_FADE_TIME, so UpdateFade reaches End after that
				// many seconds of frames.
				m_timer = MENU_FADE_TIME;
				break;

			default:
				LoadingDisp.instance.needDisp = true;
				m_timer = MENU_FADE_TIME;
				break;
		}

		m_state = State.Fade;
		m_nextScene = _next;
	}

	private void UpdateFadeInMainMenu()
	{
		m_timer += Time.deltaTime;
		float t = m_timer / MENU_FADE_TIME;

		if (t >= 1.0f)
		{
			t = 1.0f;

			m_state = State.Main;
			SetEnableSystemMenuButton(false);
			SetEnableMainMenuButton(true);
		}

		// Passing 1 - t runs the blend back from the system menu to the main menu; at the end the
		// system sprites remain visible at alpha 0.
		SetSystemMenuFadeAlpha(1.0f - t);
	}

	private void UpdateFade()
	{
		// Example: at 60 frames per second, about 30 frames pass before End.
		m_timer -= Time.deltaTime;
		if(m_timer <= 0f){
			m_state = State.End;
		}
	}

	private void UpdateEnd()
	{
		// Each destination here maps to one SceneManager call, and the state change below keeps it
		// from running twice.
		switch (m_nextScene)
		{
			case NextScene.MyRoom:
				SceneManager.instance.PushRoom();
				break;

			case NextScene.Status:
				SceneManager.instance.PushPlayerStatus();
				break;

			case NextScene.Shop:
				SceneManager.instance.PushShop();
				break;

			case NextScene.Mission:
				SceneManager.instance.PushMissionRoomSelect();
				break;

			case NextScene.Ranking:
				SceneManager.instance.PushRanking();
				break;

			case NextScene.Tutorial:
				SceneManager.instance.PushTutorial();
				break;

			case NextScene.LogOut:
				SceneManager.instance.ReturnTitle();
				break;
		}

		// Parking here stops UpdateEnd from pushing the scene again on later frames.
		m_state = State.WaitDestroy;
	}

	private void OnPushButtonMyRoom(MenuDragButton _button)
	{
		m_pushMyRoom = true;
	}

	private void OnPushButtonSystem(MenuDragButton _button)
	{
		m_pushSystemMenu = true;
	}

	private void OnPushButtonSystemBack(MenuDragButton _button)
	{
		m_pushSystemBack = true;
	}

	private void OnPushButtonSystemStatus(MenuDragButton _button)
	{
		m_pushPlayerStatus = true;
	}

	private void OnPushButtonShop(MenuDragButton _button)
	{
		m_pushShop = true;
	}

	private void OnPushButtonMission(MenuDragButton _button)
	{
		m_pushMission = true;
	}

	private void OnPushButtonLogOut(MenuDragButton _button)
	{
		m_pushLogOut = true;
	}

	private void OnPushButtonRanking(MenuDragButton _button)
	{
		m_pushRanking = true;
	}

	/// <summary>
	/// These debug callbacks follow the same path as the buttons by raising a flag that UpdateMain
	/// reads, and they return true.
	/// </summary>
	private bool DebugTutorial(int _param, UnityEngine.Object _paramObject)
	{
		m_pushTutorial = true;
		return true;
	}

	private bool DebugUpgradeShop(int _param, UnityEngine.Object _paramObject)
	{
		m_pushUpgradeShop = true;
		return true;
	}

	private bool DebugEmptyScene(int _param, UnityEngine.Object _paramObject)
	{
		// Loads a scene directly, bypassing the state machine and the fade.
		Application.LoadLevel("testEmpty");
		return true;
	}
}
