/*
 * Carries out one parameter-up request once InitNormal supplies a kind. It shows a message window,
 * queues two requests on OnlineBehaviour, and waits at least 0.5 seconds and until that queue is
 * empty before reading the growth result. The outcome updates PlayerData, plays a sound and shows
 * a success or failure effect for m_effectWaitTime. The object then settles in End, where its
 * owner reads result and destroys it.
 */
using UnityEngine;

public sealed class MyRoomParamUpConnect : MonoBehaviour {
	public float 					m_effectWaitTime = (2.2f);
	const 	Result 					DUMMY_TEST_RESULT = Result.Failed;
	const 	float 					MESSAGE_MIN_DISP = (0.5f);
	const int 						COUNT_NUM = 3;
	public 	GameObject 				m_colliderObject;

	public 	GameObject 				m_effectSuccessPrefab = null;
	public 	GameObject 				m_effectFailedPrefab = null;
	public 	MessageWindowNGUI		m_messageWindowPrefab;


	private enum State {
		Invalid = 0,
		Init,
		Wait,
		WaitEffect,
		End,
	}

	private enum ParamUpType {
		Invalid = 0,
		Normal,
		Item,
	}	// ParamUpType

	public enum Result {
		Invalid = 0,
		Success,
		Failed,
	}	// Result


	private State 							m_state;
	private GameConst.PlayerParamKind 		m_paramKind;
	private float 							m_timer;
	private Result 							m_result;
	private int 							m_dispCount;
	private OnlineBehaviour 				m_onlineBehaviour;
	private GameObject 						m_effect = null;
	private	MessageWindowNGUI				m_messageWindow;

	/// <summary>
	/// Only acts from Invalid, so a second call, or one after the work has begun, is ignored.
	/// </summary>
	public void InitNormal(GameConst.PlayerParamKind _kind) {
		if (this.m_state == State.Invalid) {
			DebugUtil.LogIxravio(_kind.ToString() + "をクレジット＋成長ポイントでレベルアップ開始します");
			this.m_paramKind = _kind;
			this.m_state = State.Init;
		}
	}

	/// <summary>
	/// Logs an error when read before End but still returns the field, which stays Invalid until
	/// UpdateWait sets it.
	/// </summary>
	public Result result {
		get {
			if (this.isEnd == false) {
				DebugUtil.LogError("まだ結果がでていません");
			}
			return this.m_result;
		}
	}

	public bool isEnd {
		get {
			return (this.m_state == State.End);
		}
	}
	
	private void Awake() {
		this.m_onlineBehaviour = OnlineBehaviour.Instance();
		this.m_state = State.Invalid;
	}

	private void Start() {

	}

	private void Update() {
		switch (this.m_state) {
		case State.Invalid:
			break;
		case State.Init:
			this.UpdateInit();
			break;
		case State.Wait:
			this.UpdateWait();
			break;
		case State.WaitEffect:
			this.UpdateWaitEffect();
			break;
		case State.End:
			this.UpdateEnd();
			break;
		}
	}

	private void UpdateInit() {
		this.m_timer = (0.0f);
		this.m_state = State.Wait;

		string 	message = TextResourceManager.instance.GetString(TextResourceManager.TextGroup.MENU, 68);
		this.m_messageWindow = Instantiate(this.m_messageWindowPrefab) as MessageWindowNGUI;
		this.m_messageWindow.StartWindow(message, MessageWindowNGUI.MessageLevel.Normal, MessageWindowNGUI.MessageType.OutControl);

		// Maps each kind to the byte sent with the request; any other kind logs an error and sends
		// 0.
		byte	param = 0;
		switch(this.m_paramKind){
		case GameConst.PlayerParamKind.MaxHP:
			param = (byte)53;
			break;
		case GameConst.PlayerParamKind.Heal:
			param = (byte)54;
			break;
		case GameConst.PlayerParamKind.Agility:
			param = (byte)55;
			break;
		case GameConst.PlayerParamKind.OverBoost:
			param = (byte)56;
			break;
		default:
			DebugUtil.LogError("未知のパラメータです");
			break;
		}

		// With the scene's debug flag on, 0xc0 is ORed into that byte.
		uint 	enableDebug = param;
		if (MyRoomParamScene.enableDebug) {
			enableDebug = (uint)(param | 0xc0);
		}

		this.m_onlineBehaviour.setCommQueue(0x92, (byte)enableDebug);
		this.m_onlineBehaviour.setCommQueue(0x10, (byte)(0x34));
	}

	/// <summary>
	/// Both checks must pass, so the window stays up at least MESSAGE_MIN_DISP seconds even when
	/// the reply is quick.
	/// </summary>
	private void UpdateWait() {
		this.m_timer = this.m_timer + (Time.deltaTime);

		if (this.m_timer < MESSAGE_MIN_DISP) {
			// 最短表示の分の時間は待つ
			return;
		}

		if (this.m_onlineBehaviour.getCommQueue() > 0) {
			// まだサーバーからの指示がある（コールバックが入っていない）
			return;
		}

		Destroy(this.m_messageWindow.gameObject);
		this.m_state = State.WaitEffect;
		this.m_result = Result.Failed;
		this.m_timer = 0.0f;
		m_colliderObject.active = false;

		// Four result codes count as success; any other value is a failure.
		byte 	growthResult = this.m_onlineBehaviour.Get_growthresult();
		switch (growthResult) {
		case 0x35:           this.m_result = Result.Success; break;
		case 0x36:           this.m_result = Result.Success; break;
		case 0x37:           this.m_result = Result.Success; break;
		case 0x38:           this.m_result = Result.Success; break;
		default:             this.m_result = Result.Failed;  break;
		}

		// Both amounts are passed as 0; only the success flag differs between the two calls.
		int 	powerUp = 0;
		int 	needGrowthPoint = 0;
		DebugUtil.LogIxravio("result = " + this.m_onlineBehaviour.Get_growthresult());
		switch (this.m_result) {
		case Result.Success:
			this.m_effect = Instantiate(this.m_effectSuccessPrefab) as GameObject;
			PlayerData.instance.ParamUpSuccess(this.m_paramKind, powerUp, needGrowthPoint, true);
			SoundManager.instance.Play(SoundID.SE_SYSTEM_PARAMETER_UP);
			break;
		case Result.Failed:
			this.m_effect = Instantiate(this.m_effectFailedPrefab) as GameObject;
			PlayerData.instance.ParamUpSuccess(this.m_paramKind, powerUp, needGrowthPoint, false);
			SoundManager.instance.Play(SoundID.SE_SYSTEM_REINFORCE_MISS);
			break;
		}

		PlayerData.instance.RefreshGrowthPoint();
	}
	
	/// <summary>
	/// Counts from the 0 set in UpdateWait, so the effect stays for m_effectWaitTime, 2.2 seconds
	/// unless set in the inspector.
	/// </summary>
	private void UpdateWaitEffect() {
		this.m_timer += (Time.deltaTime);
		if (this.m_timer < (this.m_effectWaitTime)) {
			return;
		}
		
		Destroy(this.m_effect);
		// エフェクト終わり
		this.m_state = State.End;
	}
	
	/// <summary>
	/// Left empty so the object stays in End, where isEnd reports true until its owner destroys it.
	/// </summary>
	private void UpdateEnd() {
	}
}
