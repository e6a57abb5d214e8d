/*
 * A lobby controller with a single Main menu state, in which button and debug callbacks set push
 * flags. Update dispatches on the state and then clears the flags it resets. UpdateMain picks one
 * destination per frame, and StartNextSceneChange requests the loading display and starts a
 * countdown. After MENU_FADE_TIME seconds, UpdateEnd pushes the chosen scene through SceneManager
 * once before parking in WaitDestroy. On entry, Start also sets the help system to the game-flow
 * type. The button handlers receive the pressed GameObject but do not use it.
 */
using System;
using UnityEngine;

public sealed class LobbySceneNGUI : MonoBehaviour
{


	private enum NextScene
	{
		Invalid = 0,

		MyRoom,
		Status,
		Shop,
		Mission,
		LogOut,
		Ranking,
		Tutorial,
		Custom,
	}

	private enum State
	{
		Init = 0,
		
		Main,
		
		Fade,
		
		End,
		
		/// <summary>
		/// No case in Update handles WaitDestroy, so nothing runs after the scene push.
		/// </summary>
		WaitDestroy,
	}

	// -------------------------------------------
	// private const.

	private const string DEBUG_MENU_NAME = "WeaponCustomScene";

	private const string DEBUG_MENU_NAME2 = "EmptyScene";

	private const float MENU_FADE_TIME = 0.5f;

	// -------------------------------------------
	// private members.
	
	private bool m_pushMyRoom;
	private bool m_pushPlayerStatus;
	private bool m_pushShop;
	private bool m_pushMission;
	private bool m_pushLogOut;
	private bool m_pushRanking;
	private bool m_pushTutorial;
	private bool m_pushCustom;

	
	private State m_state;
	private NextScene m_nextScene;
	private float m_timer;


	// -------------------------------------------
	// protected methods.
	
	private void Awake()
	{
		m_state = State.Init;
		
		m_nextScene = NextScene.Invalid;
		

	}
	
	private void Start()
	{
		Resources.UnloadUnusedAssets();
		
		if (SoundManager.instance.currentBGM != SoundID.BGM_MENU_LOBBY)
		{
			SoundManager.instance.PlayBGM(SoundID.BGM_MENU_LOBBY);
		}
		if (DebugMenu.instance != null)
		{
		}

		// The request goes through a static flag rather than a LoadingDisp instance; it is turned
		// off on entry and back on when a scene change starts.
		LoadingDisp.needDispRequest = false;

		HelpSystem.type = HelpSystem.HelpType.GAME_FLOW;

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

		case State.Fade:
			UpdateFade();
			break;
			
		case State.End:
			UpdateEnd();
			break;
		}
		
		// Clearing after dispatch makes these flags one-shot per frame.
		m_pushMyRoom = false;
		m_pushPlayerStatus = false;
		m_pushShop = false;
		m_pushMission = false;
		m_pushLogOut = false;
		m_pushTutorial = false;
	}
	
	// -------------------------------------------
	// private methods.
	
	private void UpdateInit()
	{
		m_state = State.Main;
	}
	
	private void UpdateMain()
	{
		// The order of these checks sets the priority when several flags are up in the same frame.
		if (m_pushMyRoom)
		{
			StartNextSceneChange(NextScene.MyRoom);
		}
		else if (m_pushTutorial)
		{
			StartNextSceneChange(NextScene.Tutorial);
		}
		else if (m_pushShop)
		{
			StartNextSceneChange(NextScene.Shop);
		}
		else if (m_pushCustom)
		{
			StartNextSceneChange(NextScene.Custom);
		}
		else if (m_pushMission)
		{
			StartNextSceneChange(NextScene.Mission);
		}
		else if(m_pushLogOut)
		{
			StartNextSceneChange(NextScene.LogOut);
		}
		else if(m_pushRanking)
		{
			StartNextSceneChange(NextScene.Ranking);

		}
		else if(m_pushPlayerStatus)
		{
			StartNextSceneChange(NextScene.Status);
		}

	}
	

	
	private void StartNextSceneChange(NextScene _next)
	{
		// This guard ignores any further request once a change is under way, because the state has
		// already left Main.
		if(m_state != State.Main){
			return;
		}

		LoadingDisp.needDispRequest = true;
		m_timer = MENU_FADE_TIME;
	
		m_state = State.Fade;
		m_nextScene = _next;
	}


	
	private void UpdateFade()
	{
		// Counts down from MENU_FADE_TIME; for example, at 0.016 s per frame about 32 frames pass
		// before End.
		m_timer -= Time.deltaTime;
		if(m_timer <= 0f){
			m_state = State.End;
		}


	}
	
	private void UpdateEnd()
	{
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

		case NextScene.Custom:
			SceneManager.instance.PushCustom();
			break;

		case NextScene.LogOut:
			// Queues a message through OnlineBehaviour before returning to the title screen.
			OnlineBehaviour.Instance().setCommQueue(3, (byte)127);
			SceneManager.instance.ReturnTitle();
			break;

		}
		
		// Parking in WaitDestroy stops the scene push from repeating on later frames.
		m_state = State.WaitDestroy;
	}
	
	private void OnPushButtonMyRoom(GameObject _button)
	{
		m_pushMyRoom = true;
	}
	
	private void OnPushButtonShop(GameObject _button)
	{
		m_pushShop = true;
	}
	
	private void OnPushButtonMission(GameObject _button)
	{
		// Logs the press before setting the flag.
		DebugUtil.LogIxravio("OnPushButtonMission");
		m_pushMission = true;
	}
	
	private void OnPushButtonLogOut(GameObject _button)
	{
		m_pushLogOut = true;
	}
	
	private void OnPushButtonRanking(GameObject _button)
	{
		m_pushRanking = true;
	}

	private void OnPushButtonStatus(GameObject _button)
	{
		m_pushPlayerStatus = true;
	}

	private void OnPushButtonTutorial(GameObject _sender){
		m_pushTutorial = true;
	}

	/// <summary>
	/// These debug callbacks raise the same flags as the buttons and return true.
	/// </summary>
	private bool DebugTutorial(int _param, UnityEngine.Object _paramObject)
	{
		m_pushTutorial = true;
		return true;
	}

	private bool DebugEmptyScene(int _param, UnityEngine.Object _paramObject)
	{
		// Loads a scene directly, bypassing the state machine and the loading display.
		Application.LoadLevel("testEmpty");
		return true;
	}

	private bool DebugCustomScene(int _param, UnityEngine.Object _paramObject)
	{
		m_pushCustom = true;
		return true;
	}



}
