/*
 * Runs the my-room parameter-up screen as a per-frame state machine. It fades in, then shows four
 * parameters, each with its current value, next value, growth-point cost and success rate, and
 * waits for a button to pick one. A pick is checked against the job and phase cap and against the
 * character's growth points. If both checks pass, it is confirmed in a message window before a
 * MyRoomParamUpConnect object is spawned to carry out the request. When that object reports its
 * end, the scene destroys it, redraws the labels and goes back to waiting; the back button fades
 * out and pops the scene.
 */
using UnityEngine;
using System;
using System.Text.RegularExpressions;

public sealed class MyRoomParamScene : MonoBehaviour {
	/// <summary>
	/// Which kind of level-up was picked; Invalid means no pick is pending, and UpdateMain acts on
	/// any other value, while StartServerConnect handles only Normal.
	/// </summary>
	public enum LevelUpType {
		Invalid = 0,
		Normal,
		Item,
	}	// LevelUpType

	/// <summary>
	/// Steps driven by Update; the usual order is Init, FadeIn, MainStart, Main, then
	/// LevelUpConfirm or LevelUpError, WaitServer and back to MainStart, while the back button
	/// leads to FadeOut, End and WaitBreak, which Update has no case for, so nothing runs after
	/// PopScene.
	/// </summary>
	public enum State
	{
		Init = 0,
		FadeIn,
		MainStart,
		Main,
		LevelUpConfirm,
		LevelUpError,
		WaitServer,
		FadeOut,
		End,
		WaitBreak,
	}	// State

	private const string DEBUG_MENU_NAME = "ParamUp 100%";

	/// <summary>
	/// Set in Awake so the static enableDebug can reach the live scene; a later Awake replaces it.
	/// </summary>
	private static MyRoomParamScene s_instance = null;

	private const float DISPLAY_Z_PARAM_BASE = 50.0f;
	private const float DISPLAY_Z_PARAM_FONT = 45.0f;
	private const float DISPLAY_Z_MESSAGE = 5.0f;

	// 岩 0
	private static readonly int[] CAP_025 = {
		11, 18, 25, 32, 38, 45, 52, 59, 65, 72, 79, 86, 92, 99, 106, 113, 119, 126, 133, 140, 146, 153, 160, 167, 173, 180, 187, 194, 200, 207, 214, 221, 227, 234, 241, 248
	};
	//　中 1
	private static readonly int[] CAP_050 = {
		23, 37, 50, 64, 77, 91, 104, 118, 131, 145, 158, 172, 185, 199, 212, 226, 239, 253, 266, 280, 293, 307, 320, 334, 347, 361, 374, 388, 401, 415, 428, 442, 455, 469, 482, 496
	};
	// 硬 2
	private static readonly int[] CAP_100 = {
		47, 74, 101, 128, 155, 182, 209, 236, 263, 290, 317, 344, 371, 398, 425, 452, 479, 506, 533, 560, 587, 614, 641, 668, 695, 722, 749, 776, 803, 830, 857, 884, 911, 938, 965, 992
	};

	/// <summary>
	/// Cap curve per job, indexed by the parameter kind cast to int; each entry is CAP_TYPE_025,
	/// _050 or _100 and picks which CAP table GetParamCap reads.
	/// </summary>
	private static readonly int[] CAP_TYPE_VAN = new int[] { 1, 2, 0, 1 };
	private static readonly int[] CAP_TYPE_JAG = new int[] { 2, 1, 1, 0 };
	private static readonly int[] CAP_TYPE_SCO = new int[] { 0, 1, 1, 2 };
	private static readonly int[] CAP_TYPE_STR = new int[] { 1, 0, 2, 1 };

	private const int CAP_TYPE_025 = 0;
	private const int CAP_TYPE_050 = 1;
	private const int CAP_TYPE_100 = 2;

	#region デバッグ用
	private bool m_debugEnable = false;

	/// <summary>
	/// Read by MyRoomParamUpConnect when it builds its request; DebugFunction flips the flag behind
	/// it.
	/// </summary>
	public static bool enableDebug { get { return s_instance.m_debugEnable; } }
	#endregion

	public MyRoomParamUpConnect 		m_paramUpConnectPrefab;
	public UnityEngine.Object 			m_MessageWindowNGUIPrefab;

	public State 						m_state;					// 内部状態
	private GameConst.PlayerParamKind 	m_paramKind;				// 振る種類
	private LevelUpType					m_levelUpType;				// レベルアップするタイプ
	private	MyRoomParamUpConnect		m_connectObject;			// 通信オブジェクト
	private MessageWindowNGUI			m_MessageWindowNGUI;		// レベルアップするかのYesNo用ウィンドウ
	private bool						m_pushBack = false;
	private float 						m_timer = 0.0f;
	// UI
	public UILabel[] 					m_fontBefore = null;		// 今のパラメータ
	public UILabel[] 					m_fontAfter = null;			// 次のパラメータ
	public UILabel[] 					m_fontGrowthPoint = null;	// 上げるのに要る成長ポイント
	public UILabel[] 					m_fontRate = null;			// 成功する確率

	/// <summary>
	/// Starts with both pick fields at Invalid so UpdateMain does nothing until a button sets them.
	/// </summary>
	private void Awake() {
		s_instance = this;
		this.m_state = State.Init;
		this.m_paramKind = GameConst.PlayerParamKind.Invalid;
		this.m_levelUpType = LevelUpType.Invalid;
	}

	/// <summary>
	/// Loads COMMON and MENU text before UpdateParam and GetParamName read strings from them,
	/// starts the fade-in that UpdateFadeIn waits on, and fills the labels once.
	/// </summary>
	private void Start() {
		TextResourceManager.instance.Load(TextResourceManager.TextGroup.COMMON);
		TextResourceManager.instance.Load(TextResourceManager.TextGroup.MENU);

		this.ButtonEnable(false);

		Fade.instance.BlackIn(0.5f, 0.0f);
		LoadingDisp.needDispRequest = false;

		HelpSystem.type = HelpSystem.HelpType.STATUS_UP;

		UpdateParam();
	}

	private void OnDestroy() {
		if(DebugMenu.exist) {
		}
	}

	/// <summary>
	/// Toggles the debug flag that the next request reads, and always reports success.
	/// </summary>
	private bool DebugFunction(int _param, UnityEngine.Object _paramObject) {
		m_debugEnable = !m_debugEnable;
		return true;
	}

	/// <summary>
	/// Moves only the label's world z, keeping x and y.
	/// </summary>
	private void SetFontZ(UILabel _mesh, float _z) {
		Vector3 temp = _mesh.transform.position;
		temp.z = _z;
		_mesh.transform.position = temp;
	}

	private void ButtonEnable(bool _enable) {
	}

	/// <summary>
	/// Fills the four label rows, each array indexed by parameter kind 0 to 3, with the current
	/// value, the next value, the cost from GetNeedGrowthPoint and the rate from GetParamUpRate. It
	/// runs at start and again after each request ends, so the rows show PlayerData as
	/// ParamUpSuccess left it.
	/// </summary>
	private void UpdateParam()
	{
		// 表示パラメータ更新
		CharacterData 		data = PlayerData.instance.ActiveCharacterData;
		CharacterStatus 	status = data.baseStatus;

		for ( int paramIndex = 0 ; paramIndex < 4 ; ++paramIndex ) {
			int 	nowParam = status.GetParam((GameConst.PlayerParamKind)paramIndex); 		// 今のレベル
			int 	nextParam = nowParam + 1;													// 次のレベル
			// 上限カット
			if (nextParam > 999) {
				// Example: a current value of 999 would give 1000, which is shown as 999.
				nextParam = 999;
			}
			uint 	needPoint = this.GetNeedGrowthPoint((uint)nowParam, (GameConst.PlayerParamKind)paramIndex, (PlayerBaseParam.Job)data.job);
			float 	rate = this.GetParamUpRate(nowParam);

			this.m_fontBefore[paramIndex].text = nowParam.ToString();
			this.m_fontAfter[paramIndex].text = nextParam.ToString();
			this.m_fontGrowthPoint[paramIndex].text = needPoint.ToString();
			// F2 gives two decimals, so level 100 shows 90.00 followed by MENU string 2.
			this.m_fontRate[paramIndex].text = rate.ToString("F2") + TextResourceManager.instance.GetString(TextResourceManager.TextGroup.MENU, 2);
			DebugUtil.LogIxravio("_nowParam " + nowParam +"needPoint = " + needPoint);
		}
	}

	/// <summary>
	/// No state advances while PlayerData.instance is null, so the machine holds its place until
	/// player data exists.
	/// </summary>
	private void Update() {
		if(PlayerData.instance == null) {
			return;
		}
		switch(this.m_state) {
		case State.Init:
			this.UpdateInit();
			break;
		case State.FadeIn:
			this.UpdateFadeIn();
			break;

		case State.MainStart:
			this.UpdateMainStart();
			break;
		case State.Main:
			this.UpdateMain();
			break;
		case State.LevelUpConfirm:
			this.UpdateLevelUpConfirm();
			break;
		case State.LevelUpError:
			this.UpdateLevelUpError();
			break;
		case State.WaitServer:
			this.UpdateWaitServer();
			break;

		case State.FadeOut:
			this.UpdateFadeOut();
			break;
		case State.End:
			this.UpdateEnd();
			break;
		}
	}

	private void UpdateInit() {
		this.m_state = State.FadeIn;
	}

	/// <summary>
	/// Holds until the fade begun in Start has finished.
	/// </summary>
	private void UpdateFadeIn() {
		if(Fade.isActive == false) {
			this.m_state = State.MainStart;
		}
	}

	/// <summary>
	/// Returns a COMMON string for each of the four kinds and empty for any other, in which case
	/// the &lt;Value&gt; placeholder is replaced by nothing.
	/// </summary>
	private string GetParamName(GameConst.PlayerParamKind _kind)
	{
		switch(_kind)
		{
			case GameConst.PlayerParamKind.MaxHP:
				return TextResourceManager.instance.GetString(TextResourceManager.TextGroup.COMMON, 3); 
			case GameConst.PlayerParamKind.Heal:
				return TextResourceManager.instance.GetString(TextResourceManager.TextGroup.COMMON, 4); 
			case GameConst.PlayerParamKind.OverBoost:
				return TextResourceManager.instance.GetString(TextResourceManager.TextGroup.COMMON, 7); 
			case GameConst.PlayerParamKind.Agility:
				return TextResourceManager.instance.GetString(TextResourceManager.TextGroup.COMMON, 8); 
			default:
				return string.Empty;
		}		
	}

	/// <summary>
	/// Re-enters Main with no pick pending; clearing both fields here discards any pick set while
	/// another state was active.
	/// </summary>
	private void UpdateMainStart() {
		this.ButtonEnable(true);
		this.m_levelUpType = LevelUpType.Invalid;
		this.m_paramKind = GameConst.PlayerParamKind.Invalid;
		this.m_state = State.Main;
	}

	/// <summary>
	/// A pending pick wins over the back button in the same frame, and m_pushBack is cleared so a
	/// back press made alongside it is dropped. The pick is checked in order: cap first, then
	/// growth points, and only if both pass is an OkCancel confirmation shown.
	/// </summary>
	private void UpdateMain() {
		if (this.m_levelUpType != LevelUpType.Invalid) {
			this.m_pushBack = false;

			GameObject messageWindowNGUI = (GameObject)Instantiate(this.m_MessageWindowNGUIPrefab);
			this.m_MessageWindowNGUI = messageWindowNGUI.GetComponent<MessageWindowNGUI>();
			CharacterData 		data = PlayerData.instance.ActiveCharacterData;
			CharacterStatus 	status = data.baseStatus;
			GameConst.PlayerParamKind    GameNum = m_paramKind;
			DebugUtil.LogIxravio(GameNum.ToString() + " の強化");
			int 	nowParam = status.GetParam(GameNum); 					// 今のレベル
			int 	needPoint = (int)this.GetNeedGrowthPoint((uint)nowParam, GameNum, (PlayerBaseParam.Job)data.job);	// 上げるのに必要な成長点
			int 	haveGrosuthPoint = data.growthPoint;								// 所持成長ポイント
			string 	paramName = GetParamName(m_paramKind);
			// Replaces the <Value> placeholder in the MENU text with the parameter name.
			Regex 	rep = new Regex("<Value>");

			// キャップチェック
			int 	paramCap = GetParamCap((PlayerBaseParam.Job)data.job, data.phase, GameNum);
			// 上限超えてます
			if ( nowParam >= paramCap ) {

				// Example: a current value of 74 against a cap of 74 lands here, since reaching
				// the cap counts as over it.
				string 	stEffect = TextResourceManager.instance.GetString(TextResourceManager.TextGroup.MENU, 6);
				stEffect = rep.Replace(stEffect , paramName);																// 置き換える
				this.m_MessageWindowNGUI.StartWindow(stEffect, MessageWindowNGUI.MessageLevel.Normal, MessageWindowNGUI.MessageType.Ok);
				this.m_state = State.LevelUpError;
				this.ButtonEnable(false);
			}	
			// 成長点足りてません
			else if (haveGrosuthPoint < needPoint) {
				string 	stEffect = string.Empty;
				stEffect = TextResourceManager.instance.GetString(TextResourceManager.TextGroup.MENU, 4);
				this.m_MessageWindowNGUI.StartWindow(stEffect, MessageWindowNGUI.MessageLevel.Error, MessageWindowNGUI.MessageType.Ok);
				// Only the shortfall window has its z set, to DISPLAY_Z_MESSAGE.
				this.m_MessageWindowNGUI.dispZ = DISPLAY_Z_MESSAGE;
				this.m_state = State.LevelUpError;
				this.ButtonEnable(false);
			}
			// 押して良し
			else {
				string 	stEffect = TextResourceManager.instance.GetString(TextResourceManager.TextGroup.MENU, 1);
				string 	message = rep.Replace(stEffect , paramName);																// 置き換える
				this.m_MessageWindowNGUI.StartWindow(message, MessageWindowNGUI.MessageLevel.Normal, MessageWindowNGUI.MessageType.OkCancel);

				this.ButtonEnable(false);
				this.m_state = State.LevelUpConfirm;
			}
		}
		else if(this.m_pushBack == true) {
			// Starts the 0.5 second count in UpdateFadeOut and asks for the loading display.
			this.m_state = State.FadeOut;
			LoadingDisp.needDispRequest = true;
			this.m_timer = 0.0f;
		}
	}

	/// <summary>
	/// Waits for the OkCancel window to end; Ok starts the request and Cancel returns to MainStart,
	/// and the window is then destroyed so the next pick creates a fresh one.
	/// </summary>
	private void UpdateLevelUpConfirm() {
		if (this.m_MessageWindowNGUI.isEnd == false) {
			return;
		}
		// YesNoの結果で処理を分岐
		switch (this.m_MessageWindowNGUI.result) {
		case MessageWindowNGUI.Result.Ok :
			// レベルアップ開始
			this.StartServerConnect();
			this.m_state = State.WaitServer;
			break;
		case MessageWindowNGUI.Result.Cancel :
			// 戻る・押せるように
			this.m_state = State.MainStart;
			break;
		}
		Destroy(this.m_MessageWindowNGUI.gameObject);
		this.m_MessageWindowNGUI = null;
	}

	/// <summary>
	/// Any close of the Ok window returns to MainStart, which clears the rejected pick.
	/// </summary>
	private void UpdateLevelUpError() {
		if (this.m_MessageWindowNGUI.isEnd == false) {
			return;
		}
		this.m_state = State.MainStart;
		Destroy(this.m_MessageWindowNGUI.gameObject);
		this.m_MessageWindowNGUI = null;
	}

	/// <summary>
	/// Spawns the request object and hands it the chosen kind; only the Normal case calls
	/// InitNormal, which is what moves that object out of its idle state.
	/// </summary>
	private void StartServerConnect() {
		UnityEngine.Object 	obj = Instantiate(this.m_paramUpConnectPrefab);
		this.m_connectObject = obj as MyRoomParamUpConnect;

		switch(this.m_levelUpType){
		case LevelUpType.Normal :
			this.m_connectObject.InitNormal(this.m_paramKind);
			break;
		default :
			DebugUtil.LogError("未実装のパラメーターアップ方法");
			break;
		}
	}

	/// <summary>
	/// Polls the request object each frame; both results are only logged because the object has
	/// already updated PlayerData, so the scene just destroys it, returns to MainStart and redraws
	/// the labels.
	/// </summary>
	private void UpdateWaitServer() {
		if (this.m_connectObject.isEnd == true) {
			switch (this.m_connectObject.result) {
			case MyRoomParamUpConnect.Result.Success:
				DebugUtil.LogIxravio(this.m_paramKind.ToString() + "成長成功");
				break;
			case MyRoomParamUpConnect.Result.Failed:
				DebugUtil.LogIxravio(this.m_paramKind.ToString() + "成長失敗");
				break;
			default:
				DebugUtil.LogError("未知の結果" + this.m_connectObject.result.ToString());
				break;
			}

			Destroy(this.m_connectObject.gameObject); this.m_connectObject = null;
			this.m_state = State.MainStart;
			this.UpdateParam();
		}
	}

	/// <summary>
	/// Counts frame time up to 0.5 seconds before End pops the scene.
	/// </summary>
	private void UpdateFadeOut() {
		this.m_timer += Time.deltaTime;
		if(this.m_timer < (0.5f)) {
			return;
		}

		this.m_state = State.End;
	}

	/// <summary>
	/// Moves to WaitBreak right after PopScene so it is called once.
	/// </summary>
	private void UpdateEnd() {
		SceneManager.instance.PopScene();
		this.m_state = State.WaitBreak;
	}

	private void OnButtonBackPush(GameObject _sender) {
		this.m_pushBack = true;
	}

	/// <summary>
	/// Takes the kind from the button's itemNo cast to PlayerParamKind; unlike the four handlers
	/// below it does not check the state.
	/// </summary>
	private void OnButtonNormalPush(MenuDragButton _button) {
		this.m_levelUpType = LevelUpType.Normal;
		this.m_paramKind = (GameConst.PlayerParamKind)_button.itemNo;
	}

	/// <summary>
	/// Each of these four handlers records a pick only while in Main, so presses made during a
	/// window or request are ignored.
	/// </summary>
	private void OnButtonUpPushMaxHP(GameObject _sender) {
		if (this.m_state == State.Main) {
			DebugUtil.LogIxravio("OnButtonUpPushMaxHP");
			this.m_paramKind = GameConst.PlayerParamKind.MaxHP;
			this.m_levelUpType = LevelUpType.Normal;
		}
	}

	private void OnButtonUpPushHeal(GameObject _sender) {
		if (this.m_state == State.Main) {
			DebugUtil.LogIxravio("OnButtonUpPushHeal");
			this.m_paramKind = GameConst.PlayerParamKind.Heal;
			this.m_levelUpType = LevelUpType.Normal;
		}
	}

	private void OnButtonUpPushOverBoost(GameObject _sender) {
		if (this.m_state == State.Main) {
			DebugUtil.LogIxravio("OnButtonUpPushOverBoost");
			this.m_paramKind = GameConst.PlayerParamKind.OverBoost;
			this.m_levelUpType = LevelUpType.Normal;
		}
	}

	private void OnButtonUpPushAgility(GameObject _sender) {
		if (this.m_state == State.Main) {
			DebugUtil.LogIxravio("OnButtonUpPushAgility");
			this.m_paramKind = GameConst.PlayerParamKind.Agility;
			this.m_levelUpType = LevelUpType.Normal;
		}
	}

	// 上げるのに必要な成長点を求める実装
	private uint GetNeedGrowthPoint(uint _nowLevel, GameConst.PlayerParamKind _paramKind, PlayerBaseParam.Job _job) {
		// The cost is p1 * ratio * p3 truncated to uint, where p1 is the current level, p3 grows
		// with the level, and ratio depends on job and kind. Example: level 3 gives _nowLevel 2,
		// p1 3, p2 0.003 and p3 1.043, then one loop step adds 0.002 for 1.045; a Vanguard MaxHP
		// ratio of 1.5 gives 3 * 1.5 * 1.045 = 4.70, so 4.
		_nowLevel = _nowLevel - 1;

		float 	p1 = ((float)(_nowLevel) + 1.0f);
		float 	p2 = (0.001f) * (p1);
		float 	p3 = (1.0f) + (((0.02f) * ((float)(_nowLevel))) + (p2));

		float 	p4 = (0.0f);
		float 	p5 = (0.002f);
		// Adds 0.002 + 0.003 + ... for each level from 2 up, so the step itself grows by 0.001 per
		// level; it adds nothing while _nowLevel is below 2.
		for (uint i = 2; i <= _nowLevel; i++) {
			p4 = (p4) + p5;
			p5 = p5 + (0.001f);
		}
		p3 = p3 + (p4);
		DebugUtil.LogIxravio(string.Format("Param[{2}] p2={0}, p3={1}", p2, p3, _paramKind.ToString()));

		float[] 	vanNeedPoint = {
			(1.5f), (1.0f), (1.5f), (1.75f)
		};

		float[] 	jagNeedPoint = {
			(1.0f), (1.5f), (1.75f), (1.5f)
		};

		float[] 	scoNeedPoint = {
			(1.75f), (1.5f), (1.0f), (1.5f)
		};

		float[] 	strNeedPoint = {
			(1.5f), (1.75f), (1.5f), (1.0f)
		};

		// The kind order here is MaxHP, Heal, Agility, OverBoost, matching the ratio arrays; any
		// other kind falls back to index 0.
		int kind = 0;	// パラメータの配列index
		switch (_paramKind) {
		case GameConst.PlayerParamKind.MaxHP:		kind = 0; break;
		case GameConst.PlayerParamKind.Heal:		kind = 1; break;
		case GameConst.PlayerParamKind.Agility:		kind = 2; break;
		case GameConst.PlayerParamKind.OverBoost:	kind = 3; break;
		default:
			break;
		}

		float 	ratio = (0.0f);
		switch (_job) {
		case PlayerBaseParam.Job.Vanguard:	ratio = vanNeedPoint[kind];    break;
		case PlayerBaseParam.Job.Jaganote:	ratio = jagNeedPoint[kind];    break;
		case PlayerBaseParam.Job.Scout:		ratio = scoNeedPoint[kind];    break;
		case PlayerBaseParam.Job.Strider:	ratio = strNeedPoint[kind];    break;
		default:
			// An unknown job costs 0.
			DebugUtil.LogWarning("未知の職業？ " + _job.ToString());
			return 0;
		}
		return (uint)((p1) * ratio * (p3));
	}

	/// <summary>
	/// Drops 0.1 percent per level from 100, so level 100 gives 90 and level 1000 gives 0.
	/// </summary>
	private float GetParamUpRate(int _nowLevel) {
		return (100.0f) - (_nowLevel * 0.1f);
	}

	/// <summary>
	/// Maps job and kind to one of three cap curves, then reads the entry for phase 1 to 3.
	/// Example: Scout with kind 3 reads CAP_TYPE_SCO[3] = 2, the CAP_100 curve, and phase 2 gives
	/// index 1, a cap of 74. Only the first three entries of each curve can be reached, and a phase
	/// outside 1 to 3 returns 0, which UpdateMain treats as the cap already reached.
	/// </summary>
	public static int GetParamCap(PlayerBaseParam.Job _job, int _phase, GameConst.PlayerParamKind _paramKind)
	{
		// 上がり幅のタイプを割り出して
		int 	CapType = 0;
		// The kind cast to int indexes the four-entry CAP_TYPE arrays directly; an unknown job
		// leaves CapType 0, which selects the CAP_025 curve.
		int 	kind = (int)_paramKind;
		switch (_job) {
		case PlayerBaseParam.Job.Vanguard:	CapType = CAP_TYPE_VAN[kind];   	break;
		case PlayerBaseParam.Job.Jaganote:	CapType = CAP_TYPE_JAG[kind];    	break;
		case PlayerBaseParam.Job.Scout:		CapType = CAP_TYPE_SCO[kind];    	break;
		case PlayerBaseParam.Job.Strider:	CapType = CAP_TYPE_STR[kind];    	break;
		}

		// フェーズをインデックスに使うため
		if ( _phase < 1 || _phase > 3 ) 	{ DebugUtil.LogWarning("未知のフェイズ"); return 0; }
		--_phase;

		switch (CapType) {
		case CAP_TYPE_025:				return CAP_025[_phase];
		case CAP_TYPE_050:				return CAP_050[_phase];
		case CAP_TYPE_100:				return CAP_100[_phase];
		}
		DebugUtil.LogWarning("未知の種類");
		return 0;
	}

}
