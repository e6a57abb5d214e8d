using System;
using UnityEngine;

/// <summary>
/// ミッション勝利条件の作成
/// </summary>
[Serializable]
public sealed class MissionFactor {
	/// <summary>
	/// デバッグメニュー項目名：時間無制限チート
	/// </summary>
	private const string DEBUG_MENU_NAME = "MissionTimeCheat";
	
	/// <summary>
	/// ミッションの処理の種類
	/// </summary>
	public enum FactorType {
		/// <summary>
		/// This is the field's default value. UpdateNormal has no case for it, so a factor left at
		/// INVALID never completes.
		/// </summary>
		INVALID,
		
		/// <summary>
		/// ボスデストロイ系
		/// </summary>
		BOSS_DESTROY,
		
		/// <summary>
		/// プレイヤー全滅
		/// </summary>
		PLAYER_ALL_DEAD,
		
		/// <summary>
		/// 時間制限
		/// </summary>
		TIME_UP_SECOND,
		
		/// <summary>
		/// 指定オブジェクトの全破壊
		/// </summary>
		TARGET_OBJECT_ALL_BREAK,
		
		/// <summary>
		/// チュートリアル用オブジェクトの初回全破壊
		/// </summary>
		TUTORIAL_TARGET_BREAK,
		
		/// <summary>
		/// 指定 NPC 全員ゴール
		/// </summary>
		NPC_ALL_GOAL,
		
		/// <summary>
		/// チュートリアルクリア
		/// </summary>
		TUTORIAL_CLEAR,
	};

	/// <summary>
	/// ファクターの状態
	/// </summary>
	private enum FactorState {
		/// <summary>
		/// 通常状態
		/// </summary>
		Normal,
		
		/// <summary>
		/// 成功条件満たした
		/// </summary>
		Success
	};

	/// <summary>
	/// ミッションの種類 
	/// </summary>
	public FactorType m_factorType		= FactorType.INVALID;
	
	/// <summary>
	/// パラメータ：時間制限の場合は制限時間（秒）
	/// </summary>
	public float m_param1				= 0.0f;
	
	/// <summary>
	/// 自身の状態
	/// </summary>
	private FactorState m_state			= FactorState.Normal;
	
	/// <summary>
	/// 経過時間無効にするかどうか：デバックメニューから切り替え
	/// </summary>
	private bool m_debugTime			= false;
	
	/// <summary>
	/// ステージを達成したかどうか
	/// </summary>
	public bool isFactorComplete {
		get { return m_state == FactorState.Success; }
	}
	
	/// <summary>
	/// ミッションのファクター
	/// </summary>
	public FactorType factorType {
		get { return m_factorType; }
	}
	
	/// <summary>
	/// ミッションの最大時間（分：秒）取得
	/// </summary>
	public float missionMaxTime {
		get {
			if(this.m_factorType != FactorType.TIME_UP_SECOND) {
				DebugUtil.LogError("This factor is not TIMEUP_SECOND");
			}
			// If the type is not TIME_UP_SECOND, this logs an error but still returns m_param1.
			return this.m_param1;
		}
	}
	
	/// <summary>
	/// 初期化
	/// </summary>
	public void Init () {	
		if(this.m_factorType == FactorType.TIME_UP_SECOND && DebugMenu.instance != null) {
		}
	}
	
	/// <summary>
	/// 破棄
	/// </summary>
	private void OnDestroy () {
		if(DebugMenu.exist) {
		}
	}
	
	/// <summary>
	/// ファクターの状態を更新
	/// </summary>
	public void UpdateFactor () {
		switch(m_state) {
		case FactorState.Normal:
			UpdateNormal();
			break;
		case FactorState.Success:
			UpdateSuccess();
			break;
		}
	}

	/// <summary>
	/// 通常状態の更新
	/// </summary>
	private void UpdateNormal () {
		StageStatic _stageStatic = StageStatic.instance;
		
		if(_stageStatic == null) {
			DebugUtil.LogError("StageStaticが取得できません");
			return;
		}
		
		// A factor can only reach Success here. Once it does, UpdateFactor stops calling
		// UpdateNormal, so Success is never undone. INVALID has no case and never succeeds.
		switch(m_factorType) {
		case FactorType.BOSS_DESTROY:
			if(_stageStatic.isBossDestroy) {
				m_state = FactorState.Success;
			}
			break;
		case FactorType.PLAYER_ALL_DEAD:
			m_state = CheckPlayerAllDead();
			break;
		case FactorType.TIME_UP_SECOND:
			m_state = CheckTimeUp();
			break;
		case FactorType.TARGET_OBJECT_ALL_BREAK:
			m_state = CheckTargetObjectAllBreak();
			break;
		case FactorType.NPC_ALL_GOAL:			m_state = CheckNpcAllGoal();			break;
		case FactorType.TUTORIAL_TARGET_BREAK:	m_state = CheckTutorialTargetBreak();	break;
		case FactorType.TUTORIAL_CLEAR:			m_state = CheckTutorialClear();			break;
		}
	}
	
	/// <summary>
	/// プレイヤー全滅条件満たしているかチェック
	/// </summary>
	/// <returns>ファクターの状態</returns>
	private FactorState CheckPlayerAllDead () {
		return FactorState.Normal;
	}
	
	/// <summary>
	/// 制限時間に達しているかチェック
	/// </summary>
	/// <returns>ファクターの状態</returns>
	private FactorState CheckTimeUp () {
		// 時間制限チートをしている場合はスルーする
		if(m_debugTime) {
			// Stage time keeps counting while the cheat is on. If it is switched off after
			// stageTime has passed m_param1, the factor succeeds on the next update.
			return FactorState.Normal;
		}
		
		// There is no null check here because UpdateNormal has already returned when
		// StageStatic.instance is null.
		StageStatic _stageStatic = StageStatic.instance;
		
		// 最大時間を経過したら
		if(_stageStatic.stageTime >= m_param1) {
			DebugUtil.Log("TimeUp");
			return FactorState.Success;
		}
		
		return FactorState.Normal;
	}
	
	/// <summary>
	/// 指定オブジェクトを全部破壊したかチェック
	/// </summary>
	/// <returns>ファクターの状態</returns>
	private FactorState CheckTargetObjectAllBreak () {
		// 指定オブジェクトが全破壊
		TargetObjectManager _targetMgr = TargetObjectManager.instance;
		if(_targetMgr.isAllBreak) {
			DebugUtil.Log("TargetObject All Break");
			return FactorState.Success;
		}

		return FactorState.Normal;
	}
	
	/// <summary>
	/// NPC の全員ゴールに達したかチェック
	/// </summary>
	/// <returns>ファクターの状態</returns>
	private FactorState CheckNpcAllGoal () {
		NpcGoalManager _npcMgr = NpcGoalManager.instance;
		if(_npcMgr.isGoalAll) {
			DebugUtil.Log("All NPC Goal");
			return FactorState.Success;
		}

		return FactorState.Normal;
	}
	
	/// <summary>
	/// チュートリアルオブジェクトの全破壊
	/// </summary>
	/// <returns>ファクターの状態</returns>
	private FactorState CheckTutorialTargetBreak () {
		TutorialTargetManager _manager = TutorialTargetManager.instance;
		if(_manager.allBreak) {
			DebugUtil.Log("チュートリアルオブジェクト全破壊");
			return FactorState.Success;
		}

		return FactorState.Normal;
	}
	
	/// <summary>
	/// チュートリアルクリア判別
	/// </summary>
	/// <returns>ファクターの状態</returns>
	private FactorState CheckTutorialClear () {
		if(MissionScene.instance.tutorialClear) {
			DebugUtil.Log("チュートリアルクリア");
			return FactorState.Success;
		}

		return FactorState.Normal;
	}
	
	/// <summary>
	/// 成功状態の更新
	/// </summary>
	private void UpdateSuccess() {
	}
	
	/// <summary>
	/// 時間無制限チートの切り替え
	/// デバッグ用のメニューから呼ばれる
	/// </summary>
	/// <param name="_param">_param</param>
	/// <param name="_paramObject">_param object</param>
	private bool DebugMissionTimeCheat (int _param, UnityEngine.Object _paramObject) {
		// Each call flips the flag, so two calls restore normal timing. The return value is always
		// true.
		m_debugTime = !m_debugTime;
		return true;
	}
}
