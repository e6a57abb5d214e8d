/*
 * Holds per-stage shared state and the results that outlive a stage. Awake publishes the component
 * as the static instance, creates the registries for players, lock-on targets, respawn points,
 * start positions and enemy bullets, and resets the stage clock; every Add and lookup method
 * depends on those arrays, so Awake must run first. Update advances the stage clock and the local
 * play time, and MissionFactor reads stageTime and isBossDestroy from here. Result data lives in
 * static fields: local values are accumulated into s_lastStageResult, and remote players' values
 * are received into four slots keyed by 255 minus their comm number. ClearResult resets all of it.
 */
using UnityEngine;

/// <summary>
/// static に持たせる変数を管理するクラス
/// </summary>
public sealed class StageStatic : MonoBehaviour {
	/// <summary>
	/// プレイヤーデータ確保数
	/// </summary>
	private const int PLAYER_ALLOC     = 4;
	
	/// <summary>
	/// カメラロックオン用オブジェクトのデータ確保数
	/// </summary>
	private const int LOCKOBJ_ALLOC    = 64;
	
	/// <summary>
	/// プレイヤーリスポーン場所のデータ確保数
	/// </summary>
	private const int RESPAWN_ALLOC    = 16;

	/// <summary>
	/// 重力
	/// </summary>
	public float m_gravity;
	
	/// <summary>
	/// ローカルプレイヤーのリザルト情報
	/// </summary>
	private static ResultInfo s_lastStageResult;
	
	/// <summary>
	///	プレイヤーの情報を格納する 
	/// </summary>
	private FlexArray<PlayerControl> m_playerArray;
	
	/// <summary>
	/// カメラで狙えるオブジェクトを格納する
	/// </summary>
	private FlexArray<CameraLockObject> m_lockObjAll;
	
	/// <summary>
	/// プレイヤーのリスポーン位置
	/// </summary>
	private FlexArray<PlayerRespawn> m_playerRespawn;
	
	/// <summary>
	/// プレイヤーの出現位置
	/// </summary>
	private FlexArray<PlayerStartPosition> m_playerStartPosition;
	
	/// <summary>
	/// カメラで狙うオブジェクトに与えるID
	/// </summary>
	private int m_lockCount;

	/// <summary>
	/// 経過時間
	/// </summary>
	private float m_stageTime;

	/// <summary>
	/// プレイヤーの死亡時復活ペナルティ時間
	/// </summary>
	public float m_playerDeadPenaltyTime = 120.0f;
	
	/// <summary>
	/// ボスが破壊されたかどうか 
	/// </summary>
	private bool m_bossDestory;
	
	/// <summary>
	/// ボスの死亡時のカメラ演出が終わっているかどうか
	/// </summary>
	private bool m_bossDeadCameraEnd;
	
	/// <summary>
	/// ボスの死亡時のカメラ演出を行うかどうか 
	/// </summary>
	private bool m_bossDeadCameraNeed;

	/// <summary>
	/// Enemy bullets registered through AddAbortBullet. The tag-based destroy and lookup methods
	/// scan this list. It is created in Awake without a capacity.
	/// </summary>
	private FlexArray<AbortBulletObject> m_abortBullet;
	
	
	/// <summary>
	/// Set in Awake, so instance returns the most recently awakened StageStatic. Before any Awake
	/// it is null.
	/// </summary>
	private static StageStatic s_stage = null;
	
	
	/// <summary>
	/// Four result slots for comm players, indexed by 255 - commNo: commNo 255 maps to slot 0 and
	/// 252 to slot 3. Elements are structs, so they are written in place through the array index.
	/// </summary>
	private static ResultInfo[] s_commPlayerResult = new ResultInfo[4];
	
	
	private static string[] s_resultName = new string[4];
	
	
	/// <summary>
	/// Set to true only by ReceiveResultComm; receiving a name alone does not set it. Cleared by
	/// ClearResult.
	/// </summary>
	private static bool[] s_resultExist = new bool[4];
	
	
	/// <summary>
	/// ResultInfo is a struct, so callers get a copy, and changing it does not touch the stored
	/// result.
	/// </summary>
	public static ResultInfo localResult {
		get { return s_lastStageResult; }
	}
	
	
	/// <summary>
	/// These getters read the static result, so they still answer after the stage component is
	/// gone, such as on a result screen.
	/// </summary>
	public static int localItemElementCount {
		get { return s_lastStageResult.localItemElementCount; }
	}
	
	
	public static float localTotalDamage {
		get { return s_lastStageResult.localTotalDamage; }
	}
	
	
	public static float localPlayerLifeMax {
		get { return s_lastStageResult.localPlayerLifeMax; }
	}
	
	
	public static float playTimeSecond {
		get { return s_lastStageResult.playTimeSecond; }
	}
	
	
	/// <summary>
	/// Written only through SetResultMissionTime. Cleared to 0 by ClearResult.
	/// </summary>
	public static float missionMaxTime {
		get { return s_lastStageResult.missionMaxTime; }
	}
	
	
	public static int bossHealTotal {
		get { return s_lastStageResult.bossHealTotal; }
	}
	
	
	public static int bossLifeMax {
		get { return s_lastStageResult.bossLifeMax; }
	}
	
	
	/// <summary>
	/// Copied from MissionRoomComm.selectMission in Awake.
	/// </summary>
	public static MissionList.MissionInfo lastMissionInfo {
		get { return s_lastStageResult.missionInfo; }
	}
	
	
	/// <summary>
	/// Written by SetLastMissionResult when a mission ends normally.
	/// </summary>
	public static MissionResult result {
		get { return s_lastStageResult.result; }
	}
	
	
	/// <summary>
	/// _i must be 0 to 3, the slot index produced by 255 - commNo; anything else throws
	/// IndexOutOfRangeException.
	/// </summary>
	public static string GetResultName(int _i) {
		return s_resultName[_i];
	}
	
	
	public static ResultInfo GetReceiveResult(int _i) {
		return s_commPlayerResult[_i];
	}
	
	
	/// <summary>
	/// Tells whether slot _i holds received data or only the cleared defaults.
	/// </summary>
	public static bool EnableReceiveResult(int _i) {
		return s_resultExist[_i];
	}
	
	
	public float playerDeadPenaltyTime {
		get { return m_playerDeadPenaltyTime; }
	}

	/// <summary>
	/// リザルト用の情報を全クリアする。ポーズ画面からミッション終了した時など
	/// </summary>
	public static void ClearResult() {
		s_lastStageResult.Clear();
		// The loop bound of 4 matches the sizes of all three static arrays. Calling Clear on the
		// indexed element resets the stored struct, not a copy.
		for( int i = 0; i < 4; ++i) {
			s_commPlayerResult[i].Clear();
			s_resultName[i] = string.Empty;
			s_resultExist[i] = false;
		}
	}
	
	
	public static StageStatic instance {
		get { return s_stage; }
	}

	/// <summary>
	/// プレイヤーが参加しているかチェック
	/// </summary>
	/// <returns><c>true</c> if exist player with comm no the specified _commNo; otherwise, <c>false</c>.</returns>
	/// <param name="_commNo">Comm no.</param>
	public bool ExistPlayerWithCommNo(byte _commNo) {
		// Linear scan that stops at the first player whose commNo matches.
		foreach(PlayerControl _control in m_playerArray) {
			if(_control.commNo == _commNo) {
				return true;
			}
		}
		return false;
	}
	
	/// <summary>
	/// プレイヤーを取得
	/// </summary>
	/// <returns>The player.</returns>
	/// <param name="_commNo">Comm no.</param>
	public PlayerControl GetPlayer(byte _commNo) {
		foreach(PlayerControl _control in m_playerArray) {
			if(_control.commNo == _commNo) {
				return _control;
			}
		}
		return null;
	}
	
	
	/// <summary>
	/// Returns the first registered player flagged as local, or null when none is registered yet.
	/// </summary>
	public PlayerControl GetLocalPlayer() {
		foreach(PlayerControl _control in m_playerArray) {
			if(_control.isLocalPlayer) {
				return _control;
			}
		}
		return null;
	}
	
	/// <summary>
	/// プレイヤー格納コレクション
	/// </summary>
	public FlexArray<PlayerControl> playerCollection {
		get { return m_playerArray; }
	}

	/// <summary>
	/// カメラがロックオンするオブジェクトのコレクション
	/// </summary>
	public FlexArray<CameraLockObject> lockObjCollection {
		get { return m_lockObjAll; }
	}

	/// <summary>
	/// プレイヤーのリスポーン位置のコレクション
	/// </summary>
	public FlexArray<PlayerRespawn> respawnCollection {
		get { return m_playerRespawn; }
	}

	/// <summary>
	/// ステージ上に存在する敵の弾のコレクション
	/// </summary>
	public FlexArray<AbortBulletObject> abortBulletCollection {
		get { return m_abortBullet; }
	}
	
	/// <summary>
	/// プレイヤーの出現位置のコレクション
	/// </summary>
	public FlexArray<PlayerStartPosition> playerStartPosition {
		get { return m_playerStartPosition; }
	}
	
	/// <summary>
	/// 重力
	/// </summary>
	public float gravity {
		get {
			return m_gravity;
		}
	}

	/// <summary>
	/// Advanced every frame in Update and also by AddStageTime. MissionFactor.CheckTimeUp compares
	/// it against its time limit.
	/// </summary>
	public float stageTime {
		get {
			return m_stageTime;
		}
	}
	
	/// <summary>
	/// ステージの経過時間時間を追加する
	/// </summary>
	/// <param name="_time">_time.</param>
	public void AddStageTime(float _time) {
		// Adds on top of the per-frame advance, so passing 2.0 moves the clock two seconds ahead
		// at once.
		m_stageTime += _time;
	}

	/// <summary>
	/// ボスの死亡時のカメラ演出が終わっているかどうか
	/// </summary>
	public bool bossDeadCameraEnd {
		get { return m_bossDeadCameraEnd; }
	}
	
	/// <summary>
	/// ボスが破壊されたかどうか
	/// </summary>
	public bool isBossDestroy {
		// Read by MissionFactor for BOSS_DESTROY. Only OnBossDestroy sets it, and only to true.
		get { return m_bossDestory; }
	}
	
	/// <summary>
	/// ボスの死亡時のカメラ演出を行うかどうか
	/// </summary>
	public bool bossDeadCameraNeed {
		get { return m_bossDeadCameraNeed; }
	}
	
	/// <summary>
	/// ボス破壊
	/// </summary>
	public void OnBossDestroy() {
		m_bossDestory = true;
	}
	
	/// <summary>
	/// ボスの撃墜モーションが開始された
	/// </summary>
	public void OnBossDeadMotionStart() {
		// Once this is true, Update stops adding to playTimeSecond, so the boss death sequence is
		// not counted as play time.
		m_bossDeadCameraNeed = true;
	}
	
	/// <summary>
	/// ボスが破壊された時のカメラ演出が完了した
	/// </summary>
	public void OnBossDestroyCameraEnd() {
		m_bossDeadCameraEnd = true;
	}
	
	
	/// <summary>
	/// Static so it can be called with no stage instance present.
	/// </summary>
	public static void SetResultMissionTime(float _time) {
		s_lastStageResult.missionMaxTime = _time;
	}
	
	
	/// <summary>
	/// Each call creates a separate "ForceAlert" GameObject carrying a BossForceAlert, passing the
	/// four edge flags and a duration that defaults to 3 seconds.
	/// </summary>
	public void CreateWarningEffect(bool _top, bool _bottom, bool _left, bool _right, float _time = 3.0f) {
		GameObject _forceAlert		= new GameObject("ForceAlert");
		BossForceAlert _forceIns	= _forceAlert.AddComponent<BossForceAlert>();
		
		_forceIns.Init(_top, _bottom, _left, _right, _time);
	}
	
	
	private void Awake() {
		// Published first so the instance is set before the rest of Awake runs.
		s_stage = this;

		s_lastStageResult.missionInfo	= MissionRoomComm.selectMission;
		m_playerArray					= new FlexArray<PlayerControl>(PLAYER_ALLOC);
		m_lockObjAll					= new FlexArray<CameraLockObject>(LOCKOBJ_ALLOC);
		m_playerRespawn					= new FlexArray<PlayerRespawn>(RESPAWN_ALLOC);
		m_playerStartPosition			= new FlexArray<PlayerStartPosition>(4);
		// IDs start at 1, so the first lock-on target registered gets 1, the next 2, and so on.
		m_lockCount						= 1;
		m_stageTime						= 0.0f;
		m_abortBullet					= new FlexArray<AbortBulletObject>();
	}

	/// <summary>
	/// フレーム毎の処理
	/// </summary>
	private void Update() {
		m_stageTime += Time.deltaTime;
		
		if(m_bossDeadCameraNeed == false) {
			s_lastStageResult.playTimeSecond += Time.deltaTime;
		}
	}
	
	/// <summary>
	/// プレイヤーの情報を登録する
	/// </summary>
	/// <param name="_control">プレイヤーのコントロールスクリプト</param>
	public void AddPlayer(PlayerControl _control) {
		m_playerArray.PushBack(_control);
	}
	
	
	
	public void ErasePlayer(PlayerControl _control) {
		m_playerArray.EraseFindAll(_control);
	}

	/// <summary>
	/// カメラで狙えるオブジェクトを登録する
	/// </summary>
	/// <param name="_lockObject">カメラがロックオンするオブジェクト</param>
	public void AddLockObject(CameraLockObject _lockObject) {
		m_lockObjAll.PushBack(_lockObject);
		// The ID is given after the push and the counter only ever rises, so IDs are never reused
		// within a stage.
		_lockObject.InitCommTargetNo(m_lockCount);
		++m_lockCount;
	}
	
	/// <summary>
	/// 狙えるオブジェクト郡から No と Type で検索
	/// </summary>
	/// <returns>見つかったらオブジェクトない場合は null </returns>
	public CameraLockObject GetLockObject(int _no, CameraLockObject.Type _type) {
		foreach(CameraLockObject _obj in lockObjCollection) {
			// Destroyed Unity objects compare equal to null, so entries whose objects were
			// destroyed are skipped.
			if(_obj == null) {
				continue;
			}
			if(_obj.type != _type) {
				continue;
			}
			// Both type and number must match. Number 3 of one type is a different target from
			// number 3 of another.
			if(_obj.targetNo == _no) {
				return _obj;
			}
		}
		return null;
	}
	
	/// <summary>
	/// リスポーン場所を登録する
	/// </summary>
	/// <param name="_respawn">リスポーン場所</param>
	public void PlayerRespawnAdd(PlayerRespawn _respawn) {
		m_playerRespawn.PushBack(_respawn);
	}
	
	/// <summary>
	/// ランダムにリスポーン地点を取得する
	/// </summary>
	/// <returns>リスポーン場所ひとつ</returns>
	public PlayerRespawn PlayerRespawnRandomGet() {
		int _rnd = 0;
		// Random.Range with int arguments excludes the upper bound, so it yields 0 to Length-1.
		// With exactly one entry, index 0 is used without calling Random.
		if(m_playerRespawn.Length >= 2) {
			_rnd = Random.Range( 0, m_playerRespawn.Length);
		}
		return m_playerRespawn[_rnd];
	}

	/// <summary>
	/// 狙われる弾を登録
	/// </summary>
	/// <param name="_bullet">AbortBulletObject コンポーネントオブジェクト</param>
	public void AddAbortBullet(AbortBulletObject _bullet) {
		m_abortBullet.PushBack(_bullet);
	}
	
	/// <summary>
	/// データからオーブジェクトを削除
	/// </summary>
	/// <param name="_bullet">Bullet.</param>
	public void EraseAbortBullet(AbortBulletObject _bullet) {
		m_abortBullet.EraseFindAll(_bullet);
	}

	/// <summary>
	/// 対象の弾を一斉削除
	/// </summary>
	/// <param name="_tag">オブジェクトの tag</param>
	/// <param name="_time">削除までの時間</param>
	public void DestroyAllAbortBullet(string _tag, float _time = 0) {
		// Destroy is deferred by _time seconds. The entries are not removed from m_abortBullet
		// here.
		foreach(AbortBulletObject _object in m_abortBullet) {
			if(_object.tag == _tag) {
				Destroy(_object.gameObject, _time);
			}
		}
	}
	
	/// <summary>
	/// 指定の tag を持つ GameObject を返す
	/// </summary>
	/// <returns>対象の GameObject</returns>
	/// <param name="_tag">オブジェクトのタグ</param>
	public GameObject GetAbortBullet(string _tag) {
		GameObject[] _array = GetAbortBulletArray(_tag);
		GameObject _object = null;
		
		// GetAbortBulletArray returns null rather than an empty array when nothing matches, so
		// this check is needed before reading index 0.
		if(_array != null) {
			_object = _array[0];
		}
		return _object;
	}
	
	/// <summary>
	/// 指定の tag を持つ GameObject を返す
	/// </summary>
	/// <returns>対象の GameObject</returns>
	/// <param name="_tag">オブジェクトのタグ</param>
	public GameObject[] GetAbortBulletArray(string _tag) {
		GameObject[] _array = null;
		FlexArray<GameObject> _bulletArray = new FlexArray<GameObject>();
		
		foreach(AbortBulletObject _object in m_abortBullet) {
			if(_object.tag == _tag) {
				_bulletArray.PushBack(_object.gameObject);
			}
		}
		
		// No array is allocated when there are no matches, so callers receive null. Otherwise the
		// array has exactly as many entries as matches.
		if(_bulletArray.length > 0) {
			_array = new GameObject[ _bulletArray.length];
			for(int i = 0; i < _bulletArray.length; ++i) {
				_array[i] = _bulletArray[i];
			}
		}

		return _array;
	}
	
	/// <summary>
	/// result に現在のローカルプレイヤーのライフ上限値をセット
	/// </summary>
	/// <param name="_localPlayerLifeMax">ローカルプレイヤーのライフ上限</param>
	public void InitLocalPlayerLifeMax(float _localPlayerLifeMax) {
		s_lastStageResult.localPlayerLifeMax = _localPlayerLifeMax;
	}

	/// <summary>
	/// ローカルプレイヤーがアイテムを取得した
	/// </summary>
	public void OnLocalPlayerItemGet(int _count) {
		// Accumulates, so two pickups of 5 add 10 to the result.
		s_lastStageResult.localItemElementCount += _count;
	}

	/// <summary>
	/// ローカルプレイヤーがダメージをくらった
	/// </summary>
	public void OnLocalPlayerDamage(float _damage) {
		s_lastStageResult.localTotalDamage += _damage;
	}
	
	/// <summary>
	/// このミッションのボスのライフの最大値を設定
	/// </summary>
	/// <param name="_life">ボスのライフの最大値</param>
	public static void InitBossLifeMax(int _life) {
		// Static because LoadingScene sets the boss maximum life from the member info before this
		// stage component exists.
		s_lastStageResult.bossLifeMax = _life;
		DebugUtil.LogIxravio("SetBossLifeMax " + _life);
	}

	/// <summary>
	/// バトル中にボスが回復した時の回復量を加算する
	/// </summary>
	/// <param name="_heal">回復量</param>
	public void AddBossLifeHealAdd(int _heal) {
		// Adds to the running total of boss healing.
		s_lastStageResult.bossHealTotal += _heal;
		DebugUtil.LogIxravio("SetBossHealTotal =  " + s_lastStageResult.bossHealTotal);
	}

	/// <summary>
	/// ボスの回復量の合計を設定する。現在値以上の場合のみ上書き
	/// </summary>
	/// <param name="_heal">回復量の合計</param>
	public void SetBossLifeHealAdd(int _heal) {
		DebugUtil.LogBoss("SetBossLifeHealAdd " + _heal);
		// Only raises the total: with a total of 300, a call with 250 is ignored and a call with
		// 400 sets it to 400. This keeps a received total from undoing local additions.
		if(_heal >= s_lastStageResult.bossHealTotal) {
			s_lastStageResult.bossHealTotal = _heal;
		}
	}
	
	public void ReceiveResultComm(int _commNo, float _lifeMax, float _totalDamage, int _itemeElement, float _time) {
		// Maps comm numbers 252 to 255 onto slots 3 to 0. Any other comm number, such as 251 (slot
		// 4) or 256 (slot -1), is dropped.
		int _resultNumber = 255 - _commNo;
		if(0 > _resultNumber || s_commPlayerResult.Length <= _resultNumber) {
			return;
		}
		
		// Only these four fields are taken from the comm data. The other fields in the slot keep
		// their values.
		s_commPlayerResult[_resultNumber].localPlayerLifeMax	= _lifeMax;
		s_commPlayerResult[_resultNumber].localTotalDamage		= _totalDamage;
		s_commPlayerResult[_resultNumber].localItemElementCount	= _itemeElement;
		s_commPlayerResult[_resultNumber].playTimeSecond		= _time;
		s_resultExist[_resultNumber]							= true;
	}
	
	/// <summary>
	/// 正規の手段でミッションが終了した時にミッションの結果をセット
	/// </summary>
	/// <param name="_result">ミッションの終了時状態</param>
	public static void SetLastMissionResult(MissionResult _result) {
		s_lastStageResult.result = _result;
	}
	
	/// <summary>
	/// リザルト用のユーザー名
	/// </summary>
	/// <param name="_commNo"></param>
	/// <param name="_name"></param>
	public void ReceiveResultName(int _commNo, string _name) {
		// Uses the same 255 - commNo slot mapping and range check as ReceiveResultComm.
		int _resultNumber = 255 - _commNo;
		if(0 > _resultNumber || s_resultName.Length <= _resultNumber) {
			return;
		}
		
		s_resultName[_resultNumber] = _name;
	}

	public void AddPlayerStartPosition(PlayerStartPosition _start) {
		m_playerStartPosition.PushBack(_start);
	}
	
	
	/// <summary>
	/// Result values for one player, stored both as the static local result and in the four comm
	/// slots.
	/// </summary>
	public struct ResultInfo {
		/// <summary>
		/// リザルト：そのプレイヤーの最大 HP
		/// </summary>
		public float localPlayerLifeMax;
		
		/// <summary>
		/// リザルト：被ダメージの総量
		/// </summary>
		public float localTotalDamage;
		
		/// <summary>
		/// リザルト：アイテム合計でとった要素数
		/// </summary>
		public int localItemElementCount;

		/// <summary>
		/// リザルト：プレイヤー入場からミッション終了までの時間
		/// </summary>
		/// <remarks>
		/// 文字列 String へ変換する時は 0:00 の形式でフォーマット
		/// </remarks>
		public float playTimeSecond;
		
		/// <summary>
		/// リザルト：ミッション開始から終了までにかかった時間：主にサマリなどで使用
		/// 時間制限のあるミッション時には値を取らない
		/// </summary>
		public float missionMaxTime;

		/// <summary>
		/// リザルト：ボスの回復した総量
		/// </summary>
		public int bossHealTotal;
		
		/// <summary>
		/// リザルト：ボスの体力最大値
		/// </summary>
		public int bossLifeMax;
		
		/// <summary>
		/// リザルト：ミッションの情報
		/// </summary>
		/// <remarks>
		/// クエストアイテム獲得のために取っておく
		/// </remarks>
		public MissionList.MissionInfo missionInfo;
		
		/// <summary>
		/// リザルト：ミッションの終了状態の情報
		/// </summary>
		public MissionResult result;

		public void Clear() {
			DebugUtil.LogIxravio("リザルト計算用の情報をクリアしました");
			localPlayerLifeMax  = 0;
			localTotalDamage  	= 0;
			localItemElementCount = 0;
			playTimeSecond    	= 0;
			missionMaxTime  	= 0;
			bossHealTotal		= 0;
			bossLifeMax			= 0;
			// missionInfo is cleared in place and not set to null, so it remains the same object
			// that Awake assigned.
			if(missionInfo != null) missionInfo.Clear();
			result.Clear();
			
			//==============================================================================
			// ローカルにて開発している場合、自分のプレイヤーが参加していないことが大半
			// 開発のしやすさを向上させるためにデバッグ値を入れる
			//==============================================================================
			if(DebugEnvironment.ixravio) {
				
				// オンラインではない場合はデバッグ値
				bool _isDebug = true;
				// When PlayerData does not exist, _isDebug stays true and the debug values below
				// are used.
				if(PlayerData.exist) {
					_isDebug = !PlayerData.instance.isOnline;
				}
				
				if(_isDebug) {
					// Fixed debug values. localTotalDamage stays 0, and missionMaxTime and result
					// keep their cleared values.
					localItemElementCount	= 500;
					localTotalDamage     	= 0;
					localPlayerLifeMax   	= 1000;
					playTimeSecond     		= 250;
					bossHealTotal			= 2000;
					bossLifeMax				= 10000;	
				}
			}
		}
	}
}
