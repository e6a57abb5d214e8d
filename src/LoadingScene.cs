using UnityEngine;

/// <summary>
/// ローディングまで表示
/// </summary>
public sealed class LoadingScene : MonoBehaviour {
	/// <summary>
	/// コンポーネントの状態
	/// </summary>
	private enum State {
		/// <summary>
		/// メンバー情報待ち状態
		/// </summary>
		WaitMemberInfo,

		/// <summary>
		/// ローディングを促す
		/// </summary>
		LoadKick,

		/// <summary>
		/// フェードを開始するまで待つ
		/// </summary>
		FadeStartWait,
		
		/// <summary>
		/// フェード開始
		/// </summary>
		FadeStart,
		
		/// <summary>
		/// フェード中
		/// </summary>
		Fade,
		
		/// <summary>
		/// 終了
		/// </summary>
		End,
		
		/// <summary>
		/// シーン破棄待ち 
		/// </summary>
		WaitSceneDestroy,
	};

	/// <summary>
	/// 自身の状態
	/// </summary>
	private State m_state;
	
	/// <summary>
	/// 自身のタイマー 
	/// </summary>
	private float m_timer;

	/// <summary>
	/// シーンの非同期オペレーション 
	/// </summary>
	private AsyncOperation m_asyncOperation;

	/// <summary>
	/// 開始処理
	/// </summary>
	/// <remarks>
	/// 非同期でローディングをして、全部終わってから前のシーンを終了
	/// </remarks>
	private void Start () {
		//リソースのアンロード後に GC を実行するとフレームが伸びてしまうので、先に GC を実行しておく。
		System.GC.Collect();
		// Finalizers run after the first Collect. Objects they release can only be reclaimed by
		// the second Collect.
		System.GC.WaitForPendingFinalizers();
		System.GC.Collect();
		
		// Update polls this operation in the LoadKick state, so it must be assigned before the
		// first Update.
		m_asyncOperation	= Resources.UnloadUnusedAssets();
		m_state				= State.WaitMemberInfo;
		
		Fade.instance.BlackIn(0.5f);
		LoadingDisp.instance.needDisp		= true;
		
		// ローディングの中でサウンド読み込み
		SoundManager.instance.Load(SoundGroupID.BATTLE);
	}

	/// <summary>
	/// 毎フレームにおける更新処理
	/// </summary>
	private void Update () {
		m_timer += Time.deltaTime;
		switch(m_state) {
		case State.WaitMemberInfo:
			UpdateWaitMemberInfo();
			break;
		case State.LoadKick:
			UpdateLoadKick();
			break;
		case State.FadeStartWait:
			UpdateFadeStartWait();
			break;
		case State.FadeStart:
			UpdateFadeStart();
			break;
		case State.Fade:
			UpdateFade();
			break;
		case State.End:
			// WaitSceneDestroy has no case, so from here on Update only advances m_timer until the
			// scene is destroyed.
			m_state = State.WaitSceneDestroy;
			break;
		}
	}
	
	/// <summary>
	/// 破棄されたときに呼ばれる 
	/// </summary>
	private void OnDestroy() {
		DebugUtil.LogIxravio("Loading Scene Destroy");
	}
	
	/// <summary>
	/// メンバー情報待ち状態の更新
	/// </summary>
	private void UpdateWaitMemberInfo () {
		// If there is no COMMObject or no OnlineBehaviour, loading goes ahead without member info,
		// and the boss settings stay as they already are.
		GameObject _comm = GameObject.Find("COMMObject");
		
		if(_comm == null) {
			m_state = State.LoadKick;
			return;
		}
		
		OnlineBehaviour _onlineBehaviour = (OnlineBehaviour)_comm.GetComponent("OnlineBehaviour");
		
		if(_onlineBehaviour == null) {
			m_state = State.LoadKick;
			return;
		}
		
		// 前のシーンでサーバーから取ってきたメンバー情報を取ってくる
		GameComm.ServerMemberInfo member = null;
		// While this returns false the state stays WaitMemberInfo, and the check runs again on the
		// next frame.
		if(GameComm.instance.MemberInfo(out member)) {
			
			// ボスの情報を取得
			// 敵の情報はオンラインの状態的に、取得が遅れるので CharaLoadWait で取得
			m_state = State.LoadKick;
			
			MissionPlayerStatus.instance.Init();
			
			BossWepParamCollection.BossID	= (GameConst.BossType)member.boss_id;
			BossWepParamCollection.BossRank	= member.boss_rank;
			BossLifeGauge.InitLifeMax(member.boss_mhp_init);
			
			DebugUtil.LogQualenix("### BossID = " + BossWepParamCollection.BossID + " BossRank = " + BossWepParamCollection.BossRank + " BossMHP = " + member.boss_mhp_init);
			
			// リザルトへボスのライフアップデート
			StageStatic.InitBossLifeMax(member.boss_mhp_init);
		}
	}
	
	/// <summary>
	/// ローディングを促す状態の更新
	/// </summary>
	private void UpdateLoadKick () {
		// サウンドのロード待ち
		if(SoundManager.instance.isLoading) {
			return;
		}
		
		// リソースのアンロード待ち
		if(!m_asyncOperation.isDone) {
			return;
		}
		
		Resources.UnloadUnusedAssets();
		SceneManager.instance.OnMissionLoadingEnd();
		
		m_state = State.FadeStartWait;
	}
	
	/// <summary>
	/// フェード開始待ち状態の更新
	/// </summary>
	private void UpdateFadeStartWait () {
		m_state = State.FadeStart;
	}
	
	/// <summary>
	/// フェード開始
	/// </summary>
	private void UpdateFadeStart() {
		// This runs two Update frames after OnMissionLoadingEnd. Fade and End each take one more
		// frame, so nothing here waits for the 0.5 s fade to finish.
		Fade.instance.BlackOut(0.5f);
		m_state = State.Fade;
	}
	
	/// <summary>
	/// フェード中
	/// </summary>
	private void UpdateFade() {
		m_state = State.End;
	}
}
