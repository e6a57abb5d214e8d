/*
 * Runs one mission as a per-frame state machine. Start loads the battle sound and boss-name text,
 * initialises the four factor arrays and moves to Main. Update ticks every factor, and in Main the
 * offline player or host judges failure before success, while other players take a result received
 * through GameComm. Once a result is fixed, SetResult moves to Wait, which after m_waitTime hands
 * the result to SceneManager. Escape requests and a local death branch into their own fade-out
 * paths, which end through SceneManager.MissionEscape.
 */
using UnityEngine;

public sealed class MissionScene : MonoBehaviour
{
	private const string MISSION_START_EFFECT_PATH = "Effect/Mission/EffectMissionStart";
	private const string MISSION_FAILED_EFFECT_PATH = "Effect/Mission/EffectMissionFailed";
	private const string MISSION_COMPLETE_EFFECT_PATH = "Effect/Mission/EffectMissionComplete";
	private const string DEBUG_MENU_SUCCESS = "Success";
	private const string DEBUG_MENU_FAILED = "Failed";

	/// <summary>
	/// Wait and End are the only states in which isResultDecide is true. The escape and local-dead
	/// chains each advance at most one state per Update, and Update has no branch for End or
	/// EndEscape.
	/// </summary>
	public enum State
	{
		Init,
		Main,

		Wait,	//!<	終了演出待ち
		End,	//!<	終了した

		//! ミッション途中でエスケープ終了
		WaitEscape,
		WaitEscapeLoadingWait,
		EndEscape,

		//! 自プレイヤーのみが死んで自ら離脱する演出
		LocalDeadStart,
		LocalDeadWait,
		LocalDeadBlackOut,
		LocalDeadEnd,
	}


	/// <summary>
	/// Set by the last MissionScene to run Awake; OnDestroy clears it only if it still points at
	/// the object being destroyed.
	/// </summary>
	private static MissionScene		s_instance = null;

	public State m_state = State.Init;

	private MissionResult m_result;
	/// <summary>
	/// Shared by Init, Wait, WaitEscape and WaitEscapeLoadingWait. Main never advances it, so it is
	/// still zero when SetResult moves to Wait.
	/// </summary>
	private float	m_timer = 0.0f;
	/// <summary>
	/// Seconds spent in Wait and in LocalDeadWait before moving on.
	/// </summary>
	public float	m_waitTime = 5.0f;
	//! リトライ、エスケープ要求フラグ
	private bool	m_escapeRequest = false;

	private float m_localDeadTimer = 0.0f;

	private bool m_localDeadEscapeRequest = false;
	/// <summary>
	/// Set when IsLastOne is true on a local death. In that case the normal Wait path is kept
	/// instead of the local-dead chain, and UpdateLocalDeadEnd reads it to choose between handing
	/// over the result and escaping.
	/// </summary>
	private bool m_deadEscapeResult = false;

	private bool m_tutorialClear	= false;

	private bool m_debugPushSuccess = false;
	private bool m_debugPushFailed = false;

	public bool m_isTutorial = false;		// チュートリアル

	public MissionFactor[] m_successFactor1;
	public MissionFactor[] m_failedFactor1;
	public MissionFactor[] m_failedFactor2;
	public MissionFactor[] m_failedFactor3;

	/// <summary>
	/// Cleared once a result is judged, so the failure-condition logs in FailedCheck stop. Online,
	/// Main keeps rechecking every frame until a result arrives.
	/// </summary>
	private bool m_first = false;
	
	public static MissionScene instance
	{
		get{ return s_instance; }
	}
	public void MissionEscapeRequest()
	{
		m_escapeRequest = true;
	}
	
	public void MissionLocalPlayerDeadEscapeRequest()
	{
		DebugUtil.LogIxravio( "ミッション離脱：自分が死にました" );
		m_localDeadEscapeRequest	= true;
	}
	public bool tutorialClear
	{
		get{ return m_tutorialClear; }
		set{ m_tutorialClear = value; }
	}
	public bool enableMissionEscape
	{
		// True only in Main, the one state whose Update branch reads m_escapeRequest.
		get{ return (m_state == State.Main); }
	}
	
	public void OnLocalPlayerDead()
	{		
	}
	public void OnCommPlayerDead()
	{	
		OnLocalPlayerDead();
	}

	public MissionResult result
	{
		get
		{
			// Before Wait or End the result only triggers a warning; the getter still returns
			// m_result as it stands.
			if( isResultDecide == false )
			{
				DebugUtil.LogWarningIxravio( "まだミッション結果が確定していません" );
			}
			return m_result;
		}
	}
	public bool isResultDecide
	{
		get
		{
			switch( m_state )
			{
				case State.Wait:
				case State.End:
					return true;
				default:
					return false;
			}
		}
	}
	
	/// <summary>
	/// Searches failure arrays 1 to 3 and then the success array, returning the first factor of the
	/// given type. A type present in several arrays yields the one from the earliest array. Null
	/// arrays are skipped, and null is returned if nothing matches.
	/// </summary>
	public MissionFactor SearchFactorType( MissionFactor.FactorType _type )
	{
		MissionFactor	ret = SearchFactorTypeSub( m_failedFactor1, _type );
		if( ret != null )
		{
			return ret;
		}
		ret = SearchFactorTypeSub( m_failedFactor2, _type );
		if( ret != null )
		{
			return ret;
		}
		ret = SearchFactorTypeSub( m_failedFactor3, _type );
		if( ret != null )
		{
			return ret;
		}
		ret = SearchFactorTypeSub( m_successFactor1, _type );
		if( ret != null )
		{
			return ret;
		}

		return null;
	}
	private MissionFactor SearchFactorTypeSub( MissionFactor[] _array, MissionFactor.FactorType _type )
	{
		if( _array == null )
		{
			return null;
		}

		foreach( MissionFactor factor in _array )
		{
			if( factor.factorType == _type )
			{
				return factor;
			}
		}
		return null;
	}



	void Awake()
	{
		s_instance = this;
	}
	/// <summary>
	/// Requests an item-bag update, releases the battle sound group loaded in Start, and turns off
	/// isFixUpdate on the menu and touch managers.
	/// </summary>
	void OnDestroy()
	{
		if( PlayerData.instance != null )
		{
			PlayerData.instance.UpdateItemBagRequest();
		}

		// A newer MissionScene's Awake may already have replaced s_instance; comparing first keeps
		// that newer reference.
		if( s_instance == this )
		{
			s_instance = null;
		}
		SoundManager.instance.Release( SoundGroupID.BATTLE );

		MenuObjectManager.isFixUpdate = false;
		InputTouchProxy.isFixUpdate = false;
		DebugUtil.LogIxravio( "isFixUpdateを解除しました" );
	}
	void Start()
	{
		DebugUtil.LogIxravio( "MissionScene Start Time = " + Time.time );
		SoundManager.instance.Load( SoundGroupID.BATTLE );
		// Start sets Main directly, so the one-second Init wait in Update is skipped.
		m_state = State.Main;
		m_result.Clear();
		//	チュートリアルのときは、SceneManager_OnStartMissionSceneを通さない
		if( m_isTutorial == false )
		{
			SceneManager.instance.OnStartMissionScene();
		}
		Instantiate( Resources.Load( MISSION_START_EFFECT_PATH ) );
		m_first = true;
		// The mission time limit comes from the first TIME_UP_SECOND factor found by
		// SearchFactorType. Without one, only a warning is logged and no time is passed to
		// StageStatic.
		MissionFactor	factor = SearchFactorType( MissionFactor.FactorType.TIME_UP_SECOND );
		if( factor != null )
		{
			StageStatic.SetResultMissionTime( factor.missionMaxTime );
		}
		else
		{
			DebugUtil.LogWarning( "制限時間が設定されていない" );
		}

		//	ボス名用テキストをロード
		TextResourceManager.instance.Load( TextResourceManager.TextGroup.BOSS_NAME );

		// Every factor gets Init before the first Update, which then calls UpdateFactor on the
		// same arrays.
		InitFactor( m_successFactor1 );
		InitFactor( m_failedFactor1 );
		InitFactor( m_failedFactor2 );
		InitFactor( m_failedFactor3 );
	}
	private void InitFactor( MissionFactor[] _factorArray )
	{
		if( _factorArray == null )
		{
			return;
		}

		foreach( MissionFactor factor in _factorArray )
		{
			factor.Init();
		}
	}
	/// <summary>
	/// Offline (no GameComm object) or as host, this scene judges success and failure itself; other
	/// players only take results from the network.
	/// </summary>
	private bool EnableMissionFactor()
	{
		if( !GameComm.instance )
		{
			return true;
		}
		return GameComm.instance.IsHost();
	}
	/// <summary>
	/// Offline, or with no SendGameInfo, the result is decided at once. Otherwise it is only passed
	/// to SendGameInfo with the stage time, and m_state stays Main until OnDecideResult is reached
	/// from Update.
	/// </summary>
	private void SetLocalJudgeResult( MissionResult.Result _resultType )
	{
		if( GameComm.instance == null ||
			SendGameInfo.GetInstance() == null )
		{
			DebugUtil.LogIxravio( "setLocalJudge(offline)" + _resultType );
			OnDecideResult( _resultType );
		}
		else
		{
			SendGameInfo.GetInstance().SetResult( _resultType, StageStatic.instance.stageTime );
		}
	}

	/// <summary>
	/// Makes SuccessCheck return true on the next judging pass in Main, regardless of factors;
	/// FailedCheck still runs first.
	/// </summary>
	private bool DebugSuccess( int _param, Object _paramObject )
	{
		m_debugPushSuccess	= true;
		return true;
	}
	/// <summary>
	/// Makes FailedCheck return true on the next judging pass in Main, regardless of factors.
	/// </summary>
	private bool DebugFailed( int _param, Object _paramObject )
	{
		m_debugPushFailed	= true;
		return true;
	}
	
	
	
	
	void Update()
	{
		// Factors keep updating in every state after Init, including while waiting out the result
		// or escaping.
		if( m_state != State.Init )
		{
			AllUpdate( m_failedFactor1 );
			AllUpdate( m_failedFactor2 );
			AllUpdate( m_failedFactor3 );
			AllUpdate( m_successFactor1 );
		}
		switch( m_state )
		{
		case State.Init:
			m_timer += Time.deltaTime;
			if( m_timer >= 1.0f )
			{
				m_state = State.Main;
				m_timer = 0.0f;
			}
			break;
		case State.Main:
			//! オフライン、もしくはホストの場合
			if( EnableMissionFactor() == true )
			{
				//! 失敗判定
				if( FailedCheck() == true )
				{
					m_first = false;
					SetLocalJudgeResult( MissionResult.Result.Failed );
				}
				//! 成功判定
				else if( SuccessCheck() == true )
				{
					m_first = false;
					SetLocalJudgeResult( MissionResult.Result.Success );
				}
			}
			// Offline with no escape request, Main ends here each frame. The local-dead branch
			// below is therefore only reached when a GameComm object exists.
			if( GameComm.instance == null && m_escapeRequest == false )
			{
				return;
			}
			//! ネットワークから結果受信
			if( GameComm.instance != null && GameComm.instance.receiveMissionResultEnable == true )
			{
				GameComm.MissionResultInfo resultInfo	= GameComm.instance.receiveMissionResult;
				MissionResult.Result	result = (MissionResult.Result)resultInfo.missionResult;
				MissionFactor.FactorType	factorType = (MissionFactor.FactorType)resultInfo.missionFactor;

				DebugUtil.Log( "結果を受信 result = " + result + "Factor = " + factorType );
				
				{
					OnDecideResult( result );
				}
			}
			//! エスケープ要求
			else if( m_escapeRequest == true )
			{
				// The escape path runs a 0.5 s black-out. WaitEscape waits for the fade to finish,
				// WaitEscapeLoadingWait waits one more second, and then EndEscape is set as
				// SceneManager.MissionEscape is called.
				m_state = State.WaitEscape;
				Fade.instance.BlackOut( 0.5f, 0.0f );
				LoadingDisp.needDispRequest = true;
				m_timer = 0.0f;
				DebugUtil.LogIxravio( "ミッション途中離脱" );
			}
			else if( m_localDeadEscapeRequest == true )
			{
				// Failure is decided locally first, which moves to Wait. When IsLastOne is true,
				// the failure is also passed to SetLocalJudgeResult and Wait's normal hand-over
				// follows; otherwise the state is overwritten with LocalDeadStart and the death
				// sequence plays.
				m_deadEscapeResult = false;
				if( GameComm.instance.IsLastOne() == true )
				{					
					m_deadEscapeResult	= true;
				}

				MissionResult.Result result	= MissionResult.Result.Failed;
				OnDecideResult( result );
			
				if( m_deadEscapeResult == true )
				{
					SetLocalJudgeResult( MissionResult.Result.Failed );
					
				}
				else
				{
					m_state = State.LocalDeadStart;
				}				
				
			}
			break;
		case State.Wait:
			m_timer += Time.deltaTime;
			// With the default m_waitTime of 5, the loading display is requested from the frame
			// the timer exceeds 4.5 onward. The result is stored and End is reached at 5.
			if( m_waitTime - m_timer < 0.5f )
			{
				LoadingDisp.needDispRequest = true;
			}
			if( m_timer >= m_waitTime )
			{
				SceneManager.instance.missionResult = m_result;
				m_state = State.End;
			}		
			break;
		case State.WaitEscape:
			m_timer += Time.deltaTime;
			// Fade.isActive turning false means the black-out started on entering WaitEscape has
			// finished.
			if( Fade.isActive == false )
			{
				LoadingDisp.needDispRequest = true;
				m_state = State.WaitEscapeLoadingWait;
				m_timer = 0.0f;
			}
			break;
		case State.WaitEscapeLoadingWait:
			m_timer += Time.deltaTime;
			if( m_timer >= 1.0f )
			{
				m_state = State.EndEscape;
				SceneManager.instance.MissionEscape();
				if( PlayerData.exist == true )				//２重起動緊急対策
				{
					ResultScene.ReleaseMission();
					OnlineBehaviour.Instance().setCommQueue(130, (byte)0);
				}
			}
			break;
		case State.LocalDeadStart:
			UpdateLocalDeadStart();
			break;
		case State.LocalDeadWait:
			UpdateLocalDeadWait();
			break;
		case State.LocalDeadBlackOut:
			UpdateLocalDeadBlackOut();
			break;
		case State.LocalDeadEnd:
			UpdateLocalDeadEnd();
			break;
		}
	}
	/// <summary>
	/// The local-death chain plays the failure effect and sound, waits m_waitTime seconds, runs a
	/// 0.5 s black-out, and then calls UpdateLocalDeadEnd once the fade has finished.
	/// </summary>
	private void UpdateLocalDeadStart()
	{	
		Instantiate( Resources.Load( MISSION_FAILED_EFFECT_PATH ) );
		m_state			= State.LocalDeadWait;
		m_localDeadTimer	= 0.0f;
		SoundManager.instance.Play( SoundID.SE_SYSTEM_MISSION_MISS );
	}
	
	private void UpdateLocalDeadWait()
	{
		m_localDeadTimer += Time.deltaTime;
		if( m_localDeadTimer >= m_waitTime )
		{
			m_state = State.LocalDeadBlackOut;
			Fade.instance.BlackOut( 0.5f, 0.0f );
		}

	}
	private void UpdateLocalDeadBlackOut()
	{
		if( Fade.isActive == false )
		{
			m_state = State.LocalDeadEnd;
		}
	}
	
	/// <summary>
	/// With m_deadEscapeResult, the result goes to SceneManager as after Wait. Without it, the
	/// mission is left through the escape route, as in WaitEscapeLoadingWait but without the
	/// PlayerData.exist check.
	/// </summary>
	private void UpdateLocalDeadEnd()
	{
		if( m_deadEscapeResult == true )
		{
			SceneManager.instance.missionResult = m_result;
			m_state = State.End;
		}
		else
		{
			OnlineBehaviour.Instance().setCommQueue(130, (byte)0);
			SceneManager.instance.MissionEscape();
			ResultScene.ReleaseMission();
			m_state = State.EndEscape;
		}
	}
	/// <summary>
	/// The effect and sound play on every call, even when SetResult ignores the call because the
	/// state has already left Main.
	/// </summary>
	private void OnDecideResult( MissionResult.Result _result )
	{
		SetResult( _result );
		switch( _result )
		{
		case MissionResult.Result.Success:
			Object completeEffect = Resources.Load( MISSION_COMPLETE_EFFECT_PATH );
			SoundManager.instance.Play( SoundID.SE_SYSTEM_MISSION_SUCCESS );
			Instantiate( completeEffect );
			break;
		case MissionResult.Result.Failed:
		// Any result other than Success gets the failure effect and sound.
		default:
			Object failedEffect = Resources.Load( MISSION_FAILED_EFFECT_PATH );
			SoundManager.instance.Play( SoundID.SE_SYSTEM_MISSION_MISS );
			Instantiate( failedEffect );
			break;
		}
	}

	private bool FailedCheck()
	{
		if( m_debugPushFailed == true )
		{
			return true;
		}
		// Each array counts only when it is non-empty and every factor in it is complete. Arrays
		// are checked in order 1 to 3, and the first hit is logged while m_first is set.
		if( CompleteCheck( m_failedFactor1 ) == true )
		{
			if( m_first == true )
			{
				DebugUtil.Log( "失敗条件１達成" );
			}
			return true;
		}
		if( CompleteCheck( m_failedFactor2 ) == true )
		{
			if( m_first == true )
			{
				DebugUtil.Log( "失敗条件２達成" );
			}
			return true;
		}
		if( CompleteCheck( m_failedFactor3 ) == true )
		{
			if( m_first == true )
			{
				DebugUtil.Log( "失敗条件３達成" );
			}
			return true;
		}
		return false;
	}
	private bool SuccessCheck()
	{
		if( m_debugPushSuccess == true )
		{
			return true;
		}
		if( CompleteCheck( m_successFactor1 ) == true )
		{
			return true;
		}
		return false;
	}
	
	//	MissionFactorの各Updateを呼び出す
	private void AllUpdate( MissionFactor[] _array )
	{
		foreach( MissionFactor factor in _array )
		{
			factor.UpdateFactor();
		}
	}
	
	/// <summary>
	/// An empty array never completes, so a condition set with no factors cannot end the mission.
	/// </summary>
	private bool CompleteCheck( MissionFactor[] _array )
	{
		if( _array == null )
		{
			return false;
		}
		if( _array.Length <= 0 )
		{
			return false;
		}

		foreach( MissionFactor factor in _array )
		{
			if( factor.isFactorComplete == false )
			{
				return false;
			}
		}
		
		return true;
	}
	
	
	/// <summary>
	/// Only the first result set while in Main is kept; later calls are ignored. The kept result is
	/// also stored through StageStatic.SetLastMissionResult.
	/// </summary>
	private void SetResult( MissionResult.Result _result )
	{
		if( m_state != State.Main )
		{
			return;
		}
		m_result.result = _result;
		m_state = State.Wait;
		StageStatic.SetLastMissionResult( m_result );
	}
}
