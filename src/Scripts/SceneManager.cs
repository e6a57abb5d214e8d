/*
 * Drives scene transitions as a singleton that persists across scene loads. It keeps the current
 * State, a back stack of visited states and a pending next state. The request methods only record
 * m_nextScene and raise m_endNowScene; Update applies them through NextSceneJumpCheck. Before
 * that, Update checks for a lost server connection and moves the mission, tutorial, result and
 * loading flows forward using flags the scenes set. ChangeScene maps each State to a scene load,
 * mostly through SceneLoadRequest, which can detour through an empty loading scene. Scenes call
 * the On* methods when they start, so m_state matches what is loaded.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// シーンを切り替えるクラス
/// </summary>
public sealed class SceneManager : MonoBehaviour
{
    private static SceneManager s_instance;
    /// <summary>
    /// Once any SceneManager is destroyed this stays true, and from then on the instance getter
    /// only finds a manager and never creates one. Duplicates destroyed in Awake also set it.
    /// </summary>
    private static bool s_destroy = false;

    /// <summary>
    /// CreateMission maps every value except Invalid to a mission scene path.
    /// </summary>
    public enum MissionType
    {
        Invalid,
        DomeGorilla,
        Desert,
        DomeTiger,
        SavannaLizard,
        RuincityBee,
		Eagle,
		Iguana,
		Dinaour,

		// テスト用
		TestLobby,
    }

    /// <summary>
    /// ChangeScene has a branch for every value except EmptyLoadScene and Invalid, which fall to
    /// its default case and only log.
    /// </summary>
    private enum State
    {
        TestTitle,
        MissionLoading,
        Mission,
        MissionResult,
        CharacterSelect,    // キャラクター選択
        CharacterMake,
        Room,
        RoomItem,
        RoomParam,
        RoomWeapon,
        RoomArmor,
        TitleMenu,
        Lobby,
        PlayerStatus,
        Shop,
        MissionRoomSelect,
        MissionRoom,
        Tutorial,
        TutorialMission,
        Ranking,
        ServerError,

        EmptyLoadScene,
        WeaponCustom,
        Invalid,    // 無効な値
    }

    /// <summary>
    /// Starts at TestTitle. Awake sets the same value again for the instance that becomes the
    /// singleton.
    /// </summary>
    State m_state = State.TestTitle;
    public MissionResult missionResult
    {
        get { return m_missionResult; }
        set
        {
            // A result is recorded only while a mission or tutorial mission is running. Any other
            // write is logged and dropped.
            if (m_state != State.Mission && m_state != State.TutorialMission)
            {
                DebugUtil.LogError("ミッション中以外にミッション結果を書き込んでいます");
                return;
            }
            m_missionResult = value;
        }
    }

    /// <summary>
    /// Update treats any result other than Invalid as the end of a mission, so it must be reset to
    /// Invalid before a mission runs. OnStartMissionScene and OnMissionResultEnd do that reset.
    /// </summary>
    MissionResult m_missionResult = new MissionResult();
    /// <summary>
    /// Set by OnMissionResultEnd. Update consumes it and clears it only while the state is
    /// MissionResult.
    /// </summary>
    bool m_missionResultSceneEnd = false;

    /// <summary>
    /// ミッション読み込み終了しているか
    /// </summary>
    bool m_missionLoadingEnd = false;

    /// <summary>
    /// 次の場面へ行くフラグ
    /// </summary>
    bool m_endNowScene = false;

    /// <summary>
    /// タイトルシーンを飛ばして開始
    /// </summary>
    bool m_testTitleStart = false;

    /// <summary>
    /// 通信中であるか
    /// </summary>
    bool m_connectServer=false;

    /// <summary>
    /// Set by MissionEscape. Update acts on it only in the Mission or TutorialMission state, then
    /// clears it.
    /// </summary>
    bool m_missionEscapeRequest = false;        // ミッションからの帰宅
    /// <summary>
    /// ミッションの種類。
    /// ミッションを初めの一度だけ
    /// 読み込みローディング画面に遷移する前に設定すること。
    /// </summary>
    public MissionType missionType
    {
        get { return m_missionType; }
        set { m_missionType = value; DebugUtil.Log("missionType = " + m_missionType.ToString()); }
    }

    /// <summary>
    /// Used by CreateMission when the Mission state is entered. MissionLoadingStart overwrites it.
    /// </summary>
    MissionType m_missionType = MissionType.DomeGorilla;

    State m_titleNext;

    /// <summary>
    /// Invalid means no request is pending. SetNextScene sets this together with m_endNowScene, and
    /// NextSceneJumpCheck resets it after use.
    /// </summary>
    State m_nextScene = State.Invalid;

    /// <summary>
    /// The Push* methods push m_state here before requesting a new scene. PopScene, BackScene and
    /// the empty-scene detour take from or add to it. It is created in Awake and replaced with an
    /// empty one by ReturnTitle.
    /// </summary>
    FlexArray<State> m_backScene;
    
    TutorialDefine.Type m_tutorialType = TutorialDefine.Type.NONE;

    public delegate void SceneEvent();

    /// <summary>
    /// This multicast delegate stays null until a callback is added, which is why Update checks it
    /// before invoking.
    /// </summary>
    SceneEvent m_titleBackEvent=null;

    /// <summary>
    /// サーバー不通時にPUSHのチェインを辞めてタイトルに戻る。
    /// シーンでの前処理はこれではしない。
    /// </summary>
    /// <param name="_event">Event.</param>
    public void AddServerDisconnectCallBack(SceneEvent _event)
    {
        m_titleBackEvent += _event;
    }

    /// <summary>
    /// 目的の処理を削除する
    /// </summary>
    /// <param name="_event">Event.</param>
    public void SubtractServerDisconnectCallBack(SceneEvent _event)
    {
        m_titleBackEvent -= _event;
    }

    public static SceneManager instance
    {
        get
        {
            // First searches the loaded scenes for an existing component. A new GameObject is
            // created only if none is found and no manager has been destroyed. The new component's
            // Awake runs inside AddComponent and registers it as s_instance.
            if (s_instance == null)
            {
                // 新たに作る前に探してみる
                if (s_instance == null)
                {
                    s_instance = FindObjectOfType(typeof(SceneManager)) as SceneManager;
                };
                // 最悪作ります
                if (!s_destroy && s_instance == null)
                {
                    GameObject obj = new GameObject("SceneManager");
                    s_instance = obj.AddComponent(typeof(SceneManager)) as SceneManager;
                }
            }
            return s_instance;
        }
    }

    /// <summary>
    /// メニューからタイトルスタートで来たらTrue。
    /// </summary>
	public void OnStartMenuTitle()
	{
		// Clearing this flag makes the end of a mission result go back to Lobby instead of the
		// test title.
		m_testTitleStart = false;
	}

    /// <summary>
    /// サーバーとの切断チェック開始
    /// </summary>
    public void OnConnectServer()
    {
        // Turns on the disconnect check in Update. It stays on until a disconnect is detected.
        m_connectServer = true;
    }

	protected void OnDestroy()
	{
		s_destroy = true;
	}

    /// <summary>
    /// シーン切り替えのシングルトンです。
    /// シーンにつき一つのみです。
    /// </summary>
	void Awake()
	{
        // Defaults to true, so a finished result screen returns to the test title unless
        // OnStartMenuTitle has been called.
        m_testTitleStart = true;
		if( s_instance == null )
		{
			s_instance = this; 
			// DontDestroyOnLoad keeps the manager and its back stack alive across scene loads.
			DontDestroyOnLoad(this);

			m_state = State.TestTitle;
		}
		else
		{
			// A second copy destroys its whole GameObject and returns before creating a back
			// stack. Its OnDestroy still runs and sets s_destroy.
			Destroy(gameObject);
			return;
		}
        m_backScene = new FlexArray<State>();
	}

    void Update()
    {
        // getComm returning 0 while the check is on counts as a disconnect. The callbacks run, the
        // screen fades to black, the serverError scene loads, and this frame skips the normal flow
        // and any pending request.
        if (m_connectServer && OnlineBehaviour.Instance().getComm() == 0)
        {
            DebugUtil.LogWarning("切断されました");

            if (m_titleBackEvent != null)
            {
                m_titleBackEvent();
            }

            Fade.instance.BlackOut(0.5f, 0.0f);
            m_connectServer = false;
            m_state = State.ServerError;
            ChangeScene(m_state);
            // The result is cleared after the scene change so a later mission state does not read
            // a stale result.
            m_missionResult.result = MissionResult.Result.Invalid;

            return;
        }
        switch (m_state)
        {
            case State.Mission:
                // A result takes priority over an escape request. The result scene is loaded
                // through the empty loading scene (second argument true), and the escape flag is
                // dropped.
                if (m_missionResult.result != MissionResult.Result.Invalid)
                {
                    ChangeScene(State.MissionResult, true);
                    m_missionEscapeRequest = false;
                }
                else if (m_missionEscapeRequest)
                {
					// An escape unwinds the back stack down to Lobby and loads it.
					BackScene(State.Lobby);
					m_missionEscapeRequest = false;
                }
                break;
            case State.TutorialMission:
                // Tutorials skip the result scene. Either a result or an escape returns to the
                // state on top of the back stack, and the result is reset for the next run.
                if (m_missionResult.result != MissionResult.Result.Invalid || m_missionEscapeRequest)
                {
                    PopScene();      // 1つ戻る
                    m_missionEscapeRequest = false;
                    m_missionResult.result = MissionResult.Result.Invalid;
                }
                break;
            case State.MissionResult:
                if (m_missionResultSceneEnd)
                {
                    // タイトルからミッションへのとき
                    if (m_testTitleStart)
                    {
                        ChangeScene(State.TestTitle);
                    }
                    else
                    {
                        BackScene(State.Lobby);
                    }
                    m_missionResultSceneEnd = false;
                }
                break;

            case State.MissionLoading:
                // OnMissionLoadingEnd sets this flag. The Mission state then picks its scene
                // through CreateMission.
                if (m_missionLoadingEnd)
                {
                    ChangeScene(State.Mission);
                    m_missionLoadingEnd = false;
                }
                break;
            case State.TestTitle:
                break;
            case State.CharacterSelect:
                break;
            case State.CharacterMake:
                break;
            case State.Room:
                break;
            case State.RoomItem:
                break;
        }

        // Pending requests made through SetNextScene are applied here, after the state-specific
        // transitions have run.
        NextSceneJumpCheck();
    }

    /// <summary>
    /// 次のシーンへ合図が来たら飛ぶ
    /// </summary>
    void NextSceneJumpCheck()
    {
        if (m_endNowScene)
        {
            // The flag is cleared before ChangeScene, and the request is reset to Invalid
            // afterwards, so each request is applied once.
            m_endNowScene = false;
            ChangeScene(m_nextScene);
            m_nextScene = State.Invalid;
        }
    }

    /// <summary>
    /// Pops states until _back is found, discarding everything above it. For example, the stack
    /// [TitleMenu, Lobby, MissionRoomSelect, MissionRoom] with _back Lobby pops three entries,
    /// leaving [TitleMenu]. Lobby is then pushed again, giving [TitleMenu, Lobby], and Lobby loads.
    /// If _back is never found the stack ends up empty, _back becomes the state, and it is the only
    /// entry.
    /// </summary>
    private void BackScene(State _back)
    {
        bool ok = false;
        while (m_backScene.Length > 0)
        {
            m_state = m_backScene.Pop();
            if (m_state == _back)
            {
                ok = true;
                break;
            }
        }
        if (!ok)
        {
            DebugUtil.LogWarning(_back + "は戻ろうにも経由してきていません");
            m_state = _back;
        }

        // タイトルへ直接飛んだ場合の為、又はにバックでいくとき
        m_backScene.PushBack(_back);
        ChangeScene(m_state);
    }

    /// <summary>
    /// シーンを変更します。
    /// </summary>
    /// <param name="_nextState"></param>
    private void ChangeScene(State _nextState, bool _needEmptyScene = false)
    {
        DebugUtil.Log("ChangeScene =>" + _nextState.ToString());
        // m_state is set before the switch, so it names the target even while an asynchronous load
        // is still running. SceneLoadRequest may overwrite it with EmptyLoadScene.
        m_state = _nextState;
        switch (_nextState)
        {
            // TestTitle, TitleMenu, RoomArmor and ServerError load synchronously by scene name.
            // They bypass SceneLoadRequest and ignore _needEmptyScene.
            case State.TestTitle:
                LoadLevelTitleDirect();
                break;

            case State.TitleMenu:
                Application.LoadLevel("menuTitle");
                break;
            case State.MissionLoading:
                StageStatic.ClearResult();
                SceneLoadRequest(_nextState, "Scene/Menu/missionLoading", false, _needEmptyScene);
                break;
            // Mission ignores _needEmptyScene, and CreateMission chooses the scene from
            // missionType.
            case State.Mission:
                Resources.UnloadUnusedAssets();
                CreateMission();
                break;
            case State.MissionResult:
                SceneLoadRequest(_nextState, "Scene/Menu/menuMissionResult", true, _needEmptyScene);
                break;

            case State.CharacterSelect:
                SceneLoadRequest(_nextState, "Scene/charaSelect", true, _needEmptyScene);
                break;
            case State.CharacterMake:
                SceneLoadRequest(_nextState, "Scene/Menu/charaMake", true, _needEmptyScene);
                break;
            case State.Room:
                SceneLoadRequest(_nextState, "Scene/Menu/myRoom", true, _needEmptyScene);
                break;
            case State.RoomItem:
                SceneLoadRequest(_nextState, "Scene/Menu/myRoomItem", true, _needEmptyScene);
                break;
            case State.RoomParam:
                SceneLoadRequest(
                    _nextState, "Scene/Menu/myRoomParam", true, _needEmptyScene);
                break;
            case State.RoomWeapon:
                SceneLoadRequest(
                    _nextState, "Scene/Menu/myRoomWeapon", true, _needEmptyScene);
                break;
            case State.RoomArmor:
                Application.LoadLevel("Scene/Menu/myRoomArmor");
                break;
            case State.Lobby:
                SceneLoadRequest(_nextState, "Scene/lobby", true, _needEmptyScene);
                break;
            case State.PlayerStatus:
                SceneLoadRequest(_nextState, "Scene/Menu/playerStatusMenu", false, _needEmptyScene);
                break;
            case State.MissionRoomSelect:
                SceneLoadRequest(_nextState, "Scene/Menu/missionSelect", true, _needEmptyScene);
				LoadingDisp.instance.needDisp = true;
                break;
            case State.MissionRoom:
                SceneLoadRequest(_nextState, "Scene/Menu/missionRoom", false, _needEmptyScene);
                break;
            case State.Shop:
                SceneLoadRequest(_nextState, "Scene/Menu/menuShop", true, _needEmptyScene);
                break;
            case State.ServerError:
                Application.LoadLevel("serverError");
                break;
            case State.Tutorial:
                SceneLoadRequest(_nextState, "Scene/Menu/tutorial_list", true, _needEmptyScene);
                break;
            case State.WeaponCustom:
                SceneLoadRequest(_nextState, "Scene/Menu/menuWeaponCustom", true, _needEmptyScene);
                break;
            // TutorialMission takes its scene from m_tutorialType, which PushTutorial(type) sets.
            case State.TutorialMission:
                CreateTutorial();
                break;
            case State.Ranking:
                SceneLoadRequest(_nextState, "Scene/Menu/ranking", true, _needEmptyScene);
                break;
            // EmptyLoadScene and Invalid end up here, and m_state has already been set to that
            // value.
            default:
                DebugUtil.Log(_nextState + " は未知のシーンです");
                break;
        }
    }

    private void SceneLoadRequest(State _nextState, string _path, bool _isAsync, bool _needEmptyScene)
    {
        // The real target is pushed on the back stack and the empty loading scene is loaded in its
        // place, with m_state set to EmptyLoadScene. The inner call passes false, so it cannot
        // detour again.
        if (_needEmptyScene)
        {
            DebugUtil.LogIxravio("空のシーン読み込み");
            m_backScene.PushBack(_nextState);
            SceneLoadRequest(
                State.EmptyLoadScene, "Scene/Menu/emptyLoadScene", true, false);
            m_state = State.EmptyLoadScene;
        }
        else
        {
            // Only the last path segment is given to LoadLevel. For example, "Scene/Menu/myRoom"
            // has its last '/' at index 10, so removing 11 characters leaves "myRoom". A path
            // without '/' is used unchanged.
            int last = _path.LastIndexOf('/');
            if (last >= 0)
            {
                _path = _path.Remove(0, last + 1);
            }

            if (_isAsync)
            {
                Application.LoadLevelAsync(_path);
            }
            else
            {
                Application.LoadLevel(_path);
            }
        }
    }
    
    /// <summary>
    /// AssetBundleを使用してRoadLeve
    /// </summary>
    /// <returns>The asset bundle.</returns>
    /// <param name="_path">Path.</param>
    private IEnumerator LoadAssetBundle(string _path)
    {
        // The callback passed to LoadResource stores any error here. It is checked once the yield
        // resumes, and null means the bundle loaded.
        string _error = null;
        // path が指定された Scene のファイル名になると思うんで…
        // その末尾の部分がシーン名
        int _lastSlash = _path.LastIndexOf('/');
        // The scene name is the part after the last '/', the same rule SceneLoadRequest uses.
        string _fileTitle = _path;
        if (_lastSlash >= 0)
        {
            _fileTitle = _path.Remove(0, _lastSlash + 1);
        }

        DebugUtil.LogIxravio("Load Scene(AssetBundle)..." + _path);
        yield return AssetBundleManager.LoadResource(
            ( e, b) => { _error = e; }, _path + ".unity3d");

        if (_error != null)
        {
            DebugUtil.LogIxravio("load Error " + _error);
        }
        else
        {
            // The bundle at path + ".unity3d" is requested first and the scene is then loaded by
            // its bare name. For example, "Scene/map" loads the bundle "Scene/map.unity3d" and
            // then the scene "map".
            Application.LoadLevel(_fileTitle);
        }

        DebugUtil.LogIxravio("Load Scene(AssetBundle) end " + _path);
    }

    /// <summary>
    /// 引数の情報を元にミッションを作成します
    /// </summary>
    private void CreateMission()
    {
        // Each mission type goes through CreateMissionSub with its scene path. Invalid only logs,
        // leaving m_state at Mission with no scene requested.
        switch (missionType)
        {
            case MissionType.Invalid:
                DebugUtil.LogError("MissionType is invalid");
                break;
            case MissionType.DomeGorilla:
                CreateMissionSub("Scene/map001_dome_gorilla");
                break;
            case MissionType.Desert:
                CreateMissionSub("Scene/map005_desert");
                break;
            case MissionType.DomeTiger:
                CreateMissionSub("Scene/map001_dome_tiger");
                break;
            case MissionType.SavannaLizard:
                CreateMissionSub("Scene/map002_savanna_lizard");
                break;
			case MissionType.Eagle:
				CreateMissionSub("Scene/map003_mountain_eagle");
				break;
			case MissionType.Iguana:
				CreateMissionSub("Scene/map007_cave_lizard");
				break;
			case MissionType.Dinaour:
				CreateMissionSub("Scene/map005_desert_dino");
				break;
            case MissionType.RuincityBee:
                CreateMissionSub("Scene/map003_ruincity_bee");
                break;

		//テスト用
				case MissionType.TestLobby:
						CreateMissionSub("Scene/lobby_main");
			break;
        }
    }

    /// <summary>
    /// チュートリアルを生成
    /// </summary>
    private void CreateTutorial()
    {
        // NONE and any other unlisted type fall to the default case, which loads the first
        // tutorial scene.
        switch ( m_tutorialType )
        {
            case TutorialDefine.Type.BASE:
                SceneLoadRequest(State.TutorialMission, "Scene/tutorials/tutorial_001", true, false);
                break;
            case TutorialDefine.Type.BURST:
                SceneLoadRequest(State.TutorialMission, "Scene/tutorials/tutorial_002", true, false);
                break;
            case TutorialDefine.Type.CHARGE:
                SceneLoadRequest(State.TutorialMission, "Scene/tutorials/tutorial_003", true, false);
                break;
            case TutorialDefine.Type.WEAPON_CHANGE:
                SceneLoadRequest(State.TutorialMission, "Scene/tutorials/tutorial_004", true, false);
                break;
            case TutorialDefine.Type.STEP:
                SceneLoadRequest(State.TutorialMission, "Scene/tutorials/tutorial_005", true, false);
                break;
            case TutorialDefine.Type.OVER_BOOST:
                SceneLoadRequest(State.TutorialMission, "Scene/tutorials/tutorial_006", true, false);
                break;
            default:
                SceneLoadRequest(State.TutorialMission, "Scene/tutorials/tutorial_001", true, false);
                break;
        }
    }

    /// <summary>
    /// ミッションを生成する処理の本体です
    /// </summary>
    /// <param name="_name"></param>
    private void CreateMissionSub(string _name)
    {
        // This sets the global background loading priority to Low before the asynchronous mission
        // load, and the setting stays in effect for later loads.
        Application.backgroundLoadingPriority = ThreadPriority.Low;
        DebugUtil.LogIxravio("CreateMissionSub Time = " + Time.time + " SceneName:" + _name);
        SceneLoadRequest(
            State.Mission, _name, true, false);
    }

    private void SetNextScene(State _next)
    {
        // Only records the request. Both fields are overwritten, so the last call before
        // NextSceneJumpCheck runs wins.
        m_nextScene = _next;
        m_endNowScene = true;
    }

    /// <summary>
    /// ミッションスタート　ほぼTest用
    /// </summary>
    public void OnStartMissionScene()
    {
        DebugUtil.Log("MissionStart");
        // Resetting the result stops Update from ending the new mission at once with the previous
        // mission's result.
        m_state = State.Mission;
        m_missionResult.result = MissionResult.Result.Invalid;
    }

    public void OnStartTutorialListScene()
    {
        m_state = State.Tutorial;
    }

    /// <summary>
    /// タイトルスタート、メニューに入る
    /// </summary>
    public void OnStartTitleMenu()
    {

        // Only updates the state. The calling scene is already loaded.
        m_state = State.TitleMenu;
    }

    /// <summary>
    /// ミッションが終了して結果シーンが終了。
    /// ミッションシーンへ行く
    /// </summary>
    public void OnMissionResultEnd()
    {
        // The result is reset here, and Update leaves the MissionResult state on its next pass.
        m_missionResultSceneEnd = true;
        m_missionResult.result = MissionResult.Result.Invalid;
        DebugUtil.Log("OnMissionResultEnd nowState = " + m_state);
    }

    /// <summary>
    /// タイトルが終了して、ミッションに行く合図を送る
    /// </summary>
    public void OnTitleEnd()
    {
        // Mission is requested directly, so the MissionLoading screen is skipped.
        SetNextScene(State.Mission);
        DebugUtil.Log("OnTitleEnd nowState = " + m_state);
    }

    /// <summary>
    /// ミッションの読み込みローディング画面を挟む事ができます。
    /// 今は使用していませんが。
    /// </summary>
    public void MissionLoadingStart()
    {
        DebugUtil.Log("MissionLoadingStart");
        // This overload always selects DomeGorilla before requesting the loading screen.
        missionType = MissionType.DomeGorilla;
        SetNextScene(State.MissionLoading);
    }

    public void MissionLoadingStart(MissionType _missionType)
    {
        missionType = _missionType;
        SetNextScene(State.MissionLoading);
    }

    /// <summary>
    /// ミッション読み込み終了
    /// </summary>
    public void OnMissionLoadingEnd()
    {
        // Update reads this only while the state is MissionLoading.
        m_missionLoadingEnd = true;

    }

    /// <summary>
    /// キャラクター情報選択
    /// </summary>
    public void CharacterSelectStart()
    {
        DebugUtil.LogIxravio("PushScene CharacterSelect");
        // Pushing the current state before the request lets PopScene return to it later.
        m_backScene.PushBack(m_state);
        SetNextScene(State.CharacterSelect);
    }

    /// <summary>
    /// 最初にキャラ作成
    /// </summary>
    public void CharacterMakeStart()
    {
        m_backScene.PushBack(m_state);
        SetNextScene(State.CharacterMake);
    }

    /// <summary>
    /// キャラ設定が整っているとき(最初以外は大概こちらを呼ぶ)
    /// </summary>
    public void PushCharacterMake()
    {
        // The current state is always pushed, but a scene change is requested only when the
        // current state is CharacterSelect.
        m_backScene.PushBack(m_state);
        DebugUtil.LogIxravio("push " + m_state);
        switch (m_state)
        {
            case State.CharacterSelect:
                SetNextScene(State.CharacterMake);
                break;
        }
    }

    /// <summary>
    /// 自分の部屋へ行く
    /// </summary>
    public void PushRoom()
    {
        m_backScene.PushBack(m_state);
        SetNextScene(State.Room);
    }

    /// <summary>
    /// アイテムと対面の部屋へ行きます
    /// </summary>
    public void PushRoomItem()
    {
        m_backScene.PushBack(m_state);
        SetNextScene(State.RoomItem);
    }

    /// <summary>
    /// 能力値
    /// </summary>
    public void PushRoomParam()
    {
        m_backScene.PushBack(m_state);
        SetNextScene(State.RoomParam);
    }

    /// <summary>
    /// 武器
    /// </summary>
    public void PushRoomWeapon()
    {
        m_backScene.PushBack(m_state);
        SetNextScene(State.RoomWeapon);
    }

    /// <summary>
    /// 防具
    /// </summary>
    public void PushRoomArmor()
    {
        m_backScene.PushBack(m_state);
        SetNextScene(State.RoomArmor);
    }

    /// <summary>
    /// ショップ
    /// </summary>
    public void PushShop()
    {
        m_backScene.PushBack(m_state);
        SetNextScene(State.Shop);
    }
	public void ChangeLobby()
	{
	// Unlike the Push methods, this leaves the back stack unchanged.
	SetNextScene(State.Lobby);
	}
	

	public void PushPlayerStatus()
	{
		m_backScene.PushBack(m_state);
		SetNextScene(State.PlayerStatus);
	}
    /// <summary>
    /// ミッション選択
    /// </summary>
    public void PushMissionRoomSelect()
    {
        m_backScene.PushBack(m_state);
        SetNextScene(State.MissionRoomSelect);
    }

    /// <summary>
    /// チュートリアルミッション選択
    /// </summary>
    public void PushTutorial()
    {
        m_backScene.PushBack(m_state);
        SetNextScene(State.Tutorial);
    }

    /// <summary>
    /// カスタマイズ
    /// </summary>
    public void PushCustom()
    {
        m_backScene.PushBack(m_state);
        SetNextScene(State.WeaponCustom);
    }

    /// <summary>
    /// ランキング
    /// </summary>
    public void PushRanking()
    {
        m_backScene.PushBack(m_state);
        SetNextScene(State.Ranking);
    }

	public void PushMissionRoom()
	{
	m_backScene.PushBack(m_state);
	SetNextScene(State.MissionRoom);
	}


    /// <summary>
    /// ミッションの受付からタイトルに戻る時SERVER接続が必要なく
    /// つ直接飛べるシーンはタイトルだけなのでタイトルへ直接飛ぶ
    /// </summary>
    public void ReturnTitle()
    {
        // Loads the title menu immediately rather than on the next Update, then discards the whole
        // back stack.
        m_state = State.TitleMenu;
        ChangeScene(m_state);
        m_backScene = new FlexArray<State>();

    }

    
    public void PushTutorial( TutorialDefine.Type _type )
    {
        m_backScene.PushBack(m_state);
        // The type is stored before the request so that CreateTutorial picks the matching scene
        // when the request is applied.
        m_tutorialType = _type;
        SetNextScene(State.TutorialMission);
    }
    
    /// <summary>
    /// 一つ戻る
    /// </summary>
    public void PopScene()
    {
        // With an empty stack the request is logged and the current scene stays.
        if (m_backScene.Length <= 0)
        {
            DebugUtil.LogError("戻るシーンがありません nowScene = " + m_state);
            return;
        }

        // Clearing the flag drops any pending request, so it cannot replace the popped scene on
        // the next Update.
        m_endNowScene = false;
        m_state = m_backScene.Pop();
        DebugUtil.LogIxravio("PopScene = " + m_state);
        ChangeScene(m_state);
    }

    
    public void OnStartMyRoomScene()
    {
        DebugUtil.LogIxravio("OnStartMyRoomScene");
        // Only updates the state; the room scene is already loaded.
        m_state = State.Room;
    }

    /// <summary>
    /// ミッションからの離脱許可
    /// (通信の予約の解除なのでミッション側ではない。)
    /// </summary>
    public void MissionEscape()
    {
        // Takes effect only while Update sees Mission or TutorialMission. In Mission, a result set
        // before that Update takes priority.
        m_missionEscapeRequest = true;
    }

    /// <summary>
    /// タイトルへ飛びます。
    /// </summary>
    public static void LoadLevelTitleDirect()
    {
        // Static, so it can be called without the instance. ChangeScene also uses it for
        // TestTitle.
        Application.LoadLevel("Title");
    }
}
