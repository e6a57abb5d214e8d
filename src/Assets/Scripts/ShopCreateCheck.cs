/*
 * Drives the screen that checks on the weapon being developed for the active character, as a state
 * machine stepped once per frame by Update. Init moves it from the idle Init state to Start. Start
 * picks one of two views from the character's weaponCreateStatus: the in-progress view, with a
 * countdown read from ShopCreateCountDown.lostSecond and the OK button hidden, or the finished
 * view, with a completion message and the OK button shown. In the finished view, OK starts the
 * receive request and waits for it behind a message window, then shows an error message if it
 * fails. BACK from either view, or the end of receiving, returns to Init, which isEnd reports. The
 * material list can be opened from either view, and its BACK re-enters Start.
 */
using UnityEngine;
using System;

public sealed class ShopCreateCheck : MonoBehaviour
{
	//状態
	public enum State
	{
		Init = 0,			//BACKボタンでの終了待ち
		Start,				//初期化
		CreatingDispStart,	//武器合成詳細確認表示開始
		CreatingDisp,		//武器合成詳細確認表示
		CreateEndDispStart,	//武器合成終了詳細確認表示開始
		CreateEndMessage,	//完成メッセージ
		CreateEndDisp,		//武器合成終了詳細確認表示
		CreateReceiveStart,	//受け取り開始
		CreateReceive,		//受け取り
		CreateReceiveError,	//受け取りエラー
		MaterialListStart,	//素材リスト
		MaterialList,		//素材リスト確認
	}

	//演出用インスタンス達
	public UILabel			m_labelLostTime;			//開発時間
	public UITweener		m_tweenBackButton;			//BACKボタンのツイーン
	public UITweener		m_tweenWeaponDetail;		//武器詳細のツイーン
	public UITweener		m_tweenMaterialList;		//素材リストのツイーン
	public ShopRecipeWeaponDetail m_weaponDetailWindow;	//武器詳細ウィンドウ
	public GameObject		m_weaponDetailButtonOk;		//OKボタン
	public MessageWindowNGUI m_messageWindowPrefab;		//メッセージウィンドウのプレハブ
	public ShopRecipeMaterialList m_materialList;		//レシピ素材リスト
	public UISprite			m_developTimeBase;			//開発時間表示の周りの飾り

	//内部変数
	public State			m_state;					//状態
	/// <summary>
	/// These three flags are raised by the OnPushButtonDetail handlers and read by whichever state
	/// handler runs next.
	/// </summary>
	private bool			m_pushDetailOk;				//詳細のOKボタン押した
	private bool			m_pushDetailBack;			//詳細のBACKボタン押した
	private bool			m_pushDetailMaterialList;	//素材リストボタンを押した
	/// <summary>
	/// Created in UpdateCreateReceiveStart and destroyed once its isEnd becomes true.
	/// </summary>
	private ShopCommCreateReceive m_receiveComm;		//受け取りのための通信インスタンス
	/// <summary>
	/// Holds whichever message window is open; the waiting states poll its isEnd and destroy its
	/// object when it ends.
	/// </summary>
	private MessageWindowNGUI m_messageWindow;			//メッセージウィンドウ
	/// <summary>
	/// Filled in UpdateStart and used only for the material list; the display states look the
	/// recipe up again themselves.
	/// </summary>
	private WeaponRecipe	m_recipe;					//現在開発中のレシピ

	/// <summary>
	/// 終了判定
	/// </summary>
	public bool isEnd
	{
		get
		{
			return m_state == State.Init;
		}
	}

	/// <summary>
	/// 初期化
	/// </summary>
	private void Awake()
	{
	}

	/// <summary>
	/// 初期化
	/// </summary>
	private void Start()
	{
	}

	////////////////////////////////////////
	// 情報を更新
	////////////////////////////////////////

	/// <summary>
	/// 初期化
	/// </summary>
	public void Init()
	{
		// Only sets the state; all setup happens in UpdateStart on the next Update.
		m_state = State.Start;
	}

	/// <summary>
	/// 更新
	/// </summary>
	private void Update()
	{
		switch(m_state)
		{
		case State.Start:					//開始
			UpdateStart();
			break;
		case State.CreatingDispStart:		//武器合成表示開始
			UpdateCreatingDispStart();
			break;
		case State.CreatingDisp:			//武器合成表示
			UpdateCreatingDisp();
			break;
		case State.CreateEndDispStart:		//武器合成表示開始（終了状態）
			UpdateCreateEndDispStart();
			break;
		case State.CreateEndMessage:		//武器合成表示開始（メッセージ表示）
			UpdateCreateEndMessage();
			break;
		case State.CreateEndDisp:			//武器合成表示（終了状態）
			UpdateCreateEndDisp();
			break;
		case State.CreateReceiveStart:		//合成受け取り開始
			UpdateCreateReceiveStart();
			break;
		case State.CreateReceive:			//合成受け取り
			UpdateCreateReceive();
			break;
		case State.CreateReceiveError:		//合成受け取りエラー
			UpdateCreateReceiveError();
			break;
		case State.MaterialListStart:		//素材リスト
			UpdateMaterialListStart();
			break;
		case State.MaterialList:			//素材リスト
			UpdateMaterialList();
			break;
		}
		// Clearing after the handler drops any press the current state did not read, so it cannot
		// take effect later in a different state.
		m_pushDetailOk = false;
		m_pushDetailBack = false;
		m_pushDetailMaterialList = false;
	}

	//----------------------------- 実際の処理部

	/// <summary>
	/// 初期化
	/// </summary>
	private void UpdateStart()
	{
		// Plays the back button tween in reverse while this screen is open; every path back to
		// Init plays it forward again.
		m_tweenBackButton.Play(false);
		m_recipe = RecipeCollection.Get(PlayerData.instance.ActiveCharacterData.weaponCreateRecipeNo);
		//開発状況に応じて処理変更
		if(PlayerData.instance.ActiveCharacterData.weaponCreateStatus == CharacterData.WeaponCreateStatus.CREATING)	//開発中
		{
			//合成中
			m_state = State.CreatingDispStart;
		}
		else
		{
			//合成完了
			m_state = State.CreateEndDispStart;
		}
	}

	/// <summary>
	/// 日付から表示文字列を取得
	/// </summary>
	private string GetDispTimeString(DateTime _dateTime)
	{
		string format = TextResourceManager.instance.GetString(TextResourceManager.TextGroup.MENU, 76);
		return _dateTime.ToString(format);
	}
	private string GetDispTimeStringFromSecond(int _lostSecond)
	{
		// Splits seconds into hours, minutes and seconds, e.g. 3725 gives hour 1, remainder 125,
		// minute 2, second 5, written 01, 02, 05; hours are not capped, so 100 hours or more
		// prints three digits.
		int hour = _lostSecond / 3600;
		_lostSecond = (_lostSecond) % 3600;
		int min = _lostSecond / 60;
		_lostSecond = (_lostSecond) % 60;
		// The MENU text carries <Hour>, <Minute> and <Second> placeholders; any placeholder absent
		// from the text is simply left out.
		string timeFormat = TextResourceManager.instance.GetString(TextResourceManager.TextGroup.MENU, 77);
		System.Text.RegularExpressions.Regex hourMatch = new System.Text.RegularExpressions.Regex("<Hour>");
		System.Text.RegularExpressions.Regex minMatch = new System.Text.RegularExpressions.Regex("<Minute>");
		System.Text.RegularExpressions.Regex secMatch = new System.Text.RegularExpressions.Regex("<Second>");
		timeFormat = hourMatch.Replace(timeFormat, hour.ToString("D2"));
		timeFormat = minMatch.Replace(timeFormat, min.ToString("D2"));
		timeFormat = secMatch.Replace(timeFormat, _lostSecond.ToString("D2"));
		return timeFormat;
	}

	/// <summary>
	/// 武器開発中表示開始
	/// </summary>
	private void UpdateCreatingDispStart()
	{
		//UI部品への設定
		int weaponID = PlayerData.instance.ActiveCharacterData.weaponCreateRecipeNo;
		// The detail window shows the ACT1 parameters of the weapon the recipe produces.
		WeaponRecipe recipe = RecipeCollection.Get(weaponID);
		WeaponParam param = WeaponParamCollection.instance.GetData(recipe.weaponID, WeaponData.ActionType.ACT1);
		// Filled here as well, so the label already has a value on the frame the detail window
		// opens.
		UpdateTimeDisp();
		m_weaponDetailWindow.Init(param);
		m_tweenWeaponDetail.Play(true);
		m_weaponDetailButtonOk.SetActiveRecursively(false);	//OKボタン非表示
		// The decoration around the time is shown only in the in-progress view and is hidden in
		// the finished view.
		m_developTimeBase.gameObject.active = true;
		m_state = State.CreatingDisp;
	}

	/// <summary>
	/// 時間表示更新
	/// </summary>
	private void UpdateTimeDisp()
	{
		int lostSecond = ShopCreateCountDown.lostSecond;
		m_labelLostTime.text = GetDispTimeStringFromSecond(lostSecond);
	}

	/// <summary>
	/// 武器開発中表示
	/// </summary>
	private void UpdateCreatingDisp()
	{
		//表示更新
		UpdateTimeDisp();
		//さらなる遷移は可能？
		if(m_pushDetailBack)
		{
			// BACK is checked before the material list button, so BACK wins if both were pressed
			// in the same frame.
			m_state = State.Init;	//終了待ち
			m_tweenWeaponDetail.Play(false);
			m_tweenBackButton.Play(true);
		}
		else if(m_pushDetailMaterialList)
		{
			// Only the detail window closes; the back button stays as it is, since BACK on the
			// list reuses the same flag.
			m_state = State.MaterialListStart;
			m_tweenWeaponDetail.Play(false);
		}
		else if(PlayerData.instance.ActiveCharacterData.weaponCreateStatus == CharacterData.WeaponCreateStatus.END)
		{
			// Switches to the finished view when the status reaches END while this view is open;
			// CreateEndDispStart plays the detail tween forward again.
			m_state = State.CreateEndDispStart;
		}
	}
	/// <summary>
	/// 完成状態開始表示
	/// </summary>
	private void UpdateCreateEndDispStart()
	{
		//UI部品への設定
		m_tweenWeaponDetail.Play(true);
		// CreateEndMessage polls the window created below every frame until it ends.
		m_state = State.CreateEndMessage;
		m_weaponDetailButtonOk.SetActiveRecursively(true);	//OKボタン表示
		// Cleared because the finished view shows no countdown.
		m_labelLostTime.text = String.Empty;
		int weaponID = PlayerData.instance.ActiveCharacterData.weaponCreateRecipeNo;
		WeaponRecipe recipe = RecipeCollection.Get(weaponID);
		WeaponParam param = WeaponParamCollection.instance.GetData(recipe.weaponID, WeaponData.ActionType.ACT1);
		m_weaponDetailWindow.Init(param);
		m_developTimeBase.gameObject.active = false;
		//メッセージを表示
		string message = TextResourceManager.instance.GetString(TextResourceManager.TextGroup.MENU, 82);
		m_messageWindow = Instantiate(m_messageWindowPrefab) as MessageWindowNGUI;
		m_messageWindow.StartWindow(message, MessageWindowNGUI.MessageLevel.Normal, MessageWindowNGUI.MessageType.Ok);
	}
	/// <summary>
	/// 完成状態開始メッセージ
	/// </summary>
	private void UpdateCreateEndMessage()
	{
		//メッセージが終了するまで待って表示を消去
		if(!m_messageWindow.isEnd)
		{
			// Presses during the message are cleared by Update with no effect, because this state
			// reads no flags.
			return;
		}
		GameObject.Destroy(m_messageWindow.gameObject);
		m_state = State.CreateEndDisp;
	}
	/// <summary>
	/// 武器合成完了状態表示
	/// </summary>
	private void UpdateCreateEndDisp()
	{
		// OK returns at once, so BACK or the material list pressed in the same frame is ignored.
		// The material list is checked separately from BACK, so if both arrive together the state
		// ends at MaterialListStart while the back tween still plays.
		if(m_pushDetailOk)
		{
			DebugUtil.LogIxravio("合成完了した武器を受け取り");
			m_state = State.CreateReceiveStart;
			return;
		}
		else if(m_pushDetailBack)
		{
			m_state = State.Init;	//終了待ち
			m_tweenWeaponDetail.Play(false);
			m_tweenBackButton.Play(true);
		}
		if(m_pushDetailMaterialList)
		{
			m_state = State.MaterialListStart;
			m_tweenWeaponDetail.Play(false);
		}
	}

	/// <summary>
	/// 合成完了した武器を受け取り開始
	/// </summary>
	private void UpdateCreateReceiveStart()
	{
		// Starts the request and moves straight to CreateReceive, which polls it; the OutControl
		// window stays up until that state destroys it.
		m_receiveComm = ShopCommCreateReceive.StartWeaponCreateReceive();
		m_state = State.CreateReceive;
		//メッセージを表示
		string message = TextResourceManager.instance.GetString(TextResourceManager.TextGroup.MENU, 68);
		m_messageWindow = Instantiate(m_messageWindowPrefab) as MessageWindowNGUI;
		m_messageWindow.StartWindow(message, MessageWindowNGUI.MessageLevel.Normal, MessageWindowNGUI.MessageType.OutControl);
	}
	/// <summary>
	/// 合成完了した武器を受け取り
	/// </summary>
	private void UpdateCreateReceive()
	{
		// Waits for the request; the result is read before the request object and the waiting
		// window are destroyed.
		if(!m_receiveComm.isEnd)
		{
			return;
		}
		enumERR_CODE ret = m_receiveComm.result;
		GameObject.Destroy(m_messageWindow.gameObject);
		GameObject.Destroy(m_receiveComm.gameObject);
		m_messageWindow = null;
		// The detail window closes on both success and error.
		m_tweenWeaponDetail.Play(false);
		//何かエラーが出たらメッセージ表示
		if(ret != enumERR_CODE.COMMAND_SUCCESS)
		{
			DebugUtil.Log("受け取りエラー：" + ret);
			string errMessage = TextResourceManager.instance.GetString(TextResourceManager.TextGroup.MENU, 79);
			// A full bag gets its own text; every other failure uses the general error text.
			if(ret == enumERR_CODE.ERR_BAG_FULL)
			{
				errMessage = TextResourceManager.instance.GetString(TextResourceManager.TextGroup.MENU, 80);
			}
			// The error window takes the place of the destroyed waiting window in m_messageWindow,
			// for CreateReceiveError to poll.
			m_messageWindow = Instantiate(m_messageWindowPrefab) as MessageWindowNGUI;
			m_messageWindow.StartWindow(errMessage, MessageWindowNGUI.MessageLevel.Normal, MessageWindowNGUI.MessageType.Ok);
			m_state = State.CreateReceiveError;
		}
		else
		{
			// On success the screen ends directly, with no message.
			m_state = State.Init;
			m_tweenBackButton.Play(true);
		}
	}
	/// <summary>
	/// 合成受け取りエラーメッセージ表示
	/// </summary>
	private void UpdateCreateReceiveError()
	{
		if(!m_messageWindow.isEnd)
		{
			return;
		}
		// Once the error is acknowledged, the screen ends the same way as BACK.
		GameObject.Destroy(m_messageWindow.gameObject);
		m_state = State.Init;
		m_tweenBackButton.Play(true);
	}

	/// <summary>
	/// 素材リスト
	/// </summary>
	private void UpdateMaterialListStart()
	{
		//内容反映
		m_materialList.Init(m_recipe, null);
		m_tweenMaterialList.Play(true);
		//表示
		m_state = State.MaterialList;
	}
	/// <summary>
	/// 素材リスト実行
	/// </summary>
	private void UpdateMaterialList()
	{
		if(m_pushDetailBack)
		{
			m_tweenMaterialList.Play(false);
			// Returning to Start reruns UpdateStart, which reloads the recipe and reopens the
			// in-progress or finished view from the current status.
			m_state = State.Start;
		}
	}

	/// <summary>
	/// OKボタンを押した
	/// </summary>
	/// <param name="_sender"></param>
	private void OnPushButtonDetailOK(GameObject _sender)
	{
		// Only raises the flag; the effect comes from the state handler in the next Update.
		m_pushDetailOk = true;
	}
	/// <summary>
	/// BACKボタン押した
	/// </summary>
	/// <param name="_sender"></param>
	private void OnPushButtonDetailBack(GameObject _sender)
	{
		m_pushDetailBack = true;
	}
	/// <summary>
	/// 素材リスト呼ぶボタンが押された
	/// </summary>
	/// <param name="_sender"></param>
	private void OnPushButtonDetailMaterialList(GameObject _sender)
	{
		m_pushDetailMaterialList = true;
	}
}
