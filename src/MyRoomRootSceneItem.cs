/*
 * Runs the item screen, where items move between a storage box and the active character's bag, as
 * a state machine stepped once per frame. Button and icon callbacks only set request fields: mode
 * change, detail back, material warning and pushed item indexes. Update calls the handler for the
 * current state, which reads those requests, and then clears them all, so a request is either
 * acted on in that frame's dispatch or dropped. TakeOut and SendItemBox switch to each other
 * through ChangeMode, which waits a set time while a tween plays. Either mode can open the item
 * detail window and come back to itself, and leaving goes through FadeOutStart and FadeOut before
 * the scene is popped.
 */
using UnityEngine;

public sealed class MyRoomRootSceneItem : MonoBehaviour
{
	/// <summary>
	/// Update has handlers for Init, TakeOut, ChangeMode, SendItemBox, ItemDetail,
	/// MaterialDragWarning, FadeOutStart and FadeOut; in Fade and End it only clears the request
	/// fields.
	/// </summary>
	public enum State
	{
		Init = 0,
		Fade,        //フェード処理中
		TakeOut,			//取り出し画面表示中
		ChangeMode,			//取り出し画面⇔送る画面移行中
		SendItemBox,		//送る画面表示中
		ItemDetail,			//アイテム詳細表示中
		FadeOutStart,        //FadeOut開始
		FadeOut,        //フェード処理中
		MaterialDragWarning,	//素材アイテムドラッグ警告表示中
		End,
	}

	/// <summary>
	/// Seconds used both for the black fade-in in Start and for the countdown in FadeOut before the
	/// scene is popped.
	/// </summary>
	private const float FADE_TIME = 0.5f;
	private State m_state;
	public MessageWindowNGUI m_messageBoxPrefab;		//売却だけ確認する必要があるのでここにおいておく

	public ShopItemDetailWindowNGUI m_itemDetailWindow;

	///// ▼アイテムGUI
	public ItemBoxContainer m_guiItemBox;
	public ItemBoxContainer m_guiBag;	//画面下のやつ
	public Vector3 m_itemBagMove;		//下に移動する量

	//売却＆購入画面の切り替えアニメーション
	public UITweener m_tweenModeChange;
	public float m_modeChangeTime = 0.5f;
	public float m_modeChangeMove = 450.0f;
	public GameObject m_takeOutFromBagButtonRoot;
	public GameObject m_takeOutFromItemBoxButtonRoot;
	#region 状態管理

	/// <summary>
	/// Holds TakeOut or SendItemBox, set just before entering ItemDetail, so closing the detail
	/// window returns to the mode that opened it.
	/// </summary>
	private State m_detailBackState;

	#endregion // 状態管理
	#region イベント
	private State m_changeModeNext;		//ModeChange終了時のステータス
	private bool m_changeMode;			//アイテム⇔倉庫への切り替え操作
	private float m_timer;
	private Vector3 m_guiPositionFirst;

	private Vector3 m_itemBagFirstPos;
	private bool m_itemPushEventInitEnd;
	private bool m_pushItemDetailBack;	//アイテム詳細戻るボタンが押されたかどうか
	/// <summary>
	/// -1 means no storage icon was pushed this frame; the handlers act only on values of 0 or
	/// more.
	/// </summary>
	private int m_itemBoxDetailPush;		//アイテム詳細ウィンドウをを出す押されたアイテムの番号
	private bool m_itemBagPushEventInitEnd;
	private int m_itemBagDetailpush;		//アイテム詳細ウィンドウをを出す押されたアイテムの番号
	private bool m_materialTakeWarning;	//素材アイテムが入っている場合に出すウィンドウ


	#endregion // イベント
	#region ローカル変数

	private MessageWindowNGUI m_messageWindow;

	private float m_fadeTimer;

	#endregion // ローカル変数

	//------------------------------------------------------------------------
	/// <summary>
	/// カメラ起動時のイベント
	/// </summary>
	//------------------------------------------------------------------------

	void Awake () {
		// Starting at -1 rather than the default 0 keeps the first Update from treating slot 0 as
		// pushed.
		m_itemBoxDetailPush = -1;
		m_itemBagDetailpush = -1;
	}

	// 初期化
	void Start () {
		// Text and the fade-in are started before the containers are filled, and the icon events
		// are hooked up after InitItem and InitBag.
		ShopItemDetailWindow.LoadText();
		TextResourceManager.instance.Load(TextResourceManager.TextGroup.MENU);
		Fade.instance.BlackIn(FADE_TIME);
		LoadingDisp.needDispRequest = false;
		m_guiItemBox.InitItem();
		m_guiBag.InitBag();

		m_guiItemBox.pushItemEvent += OnPushItemBoxIcon;
		m_guiBag.pushItemBagEvent += OnPushItemBagIcon;
		// Init is skipped, so the screen opens directly in take-out mode.
		m_state = State.TakeOut;

		HelpSystem.type = HelpSystem.HelpType.ITEM_SET;
	}

	// 更新
	void Update () {
		//PlayerDataがまだロード完了していない場合は何もしない
		if(PlayerData.instance == null) {
			return;
		}

		switch (m_state) {
		case State.Init:					UpdateInit();					break;
		case State.TakeOut:					UpdateTakeOut();				break;
		case State.ChangeMode:				UpdateChangeMode();				break;
		case State.SendItemBox:				UpdateSendItemBox();			break;
		case State.ItemDetail:				UpdateItemDetail();				break;
		case State.MaterialDragWarning:		UpdateMaterialDragWarning();	break;
		case State.FadeOutStart:			UpdateFadeOutStart();			break;
		case State.FadeOut:					UpdateFadeOut();				break;
		}
		// Requests are cleared whatever the state. For example, an icon pushed during the 0.5 s
		// mode change is discarded rather than queued, so no detail window opens for it.
		m_changeMode = false;
		m_pushItemDetailBack = false;
		m_materialTakeWarning = false;
		m_itemBoxDetailPush = -1;
		m_itemBagDetailpush = -1;
	}
	//------------------------------------------------------------------------
	/// <summary>
	/// 状態更新
	/// </summary>
	//------------------------------------------------------------------------

	private void UpdateInit()
	{
	}
	/// <summary>
	/// Switches selection in both containers together. It is turned off when a mode change starts
	/// and turned back on only by OnModeChangeEnd when the tween finishes, not by the ChangeMode
	/// timer.
	/// </summary>
	private void SetBagEnable(bool _enable)
	{
		m_guiItemBox.enableSelect = _enable;
		m_guiBag.enableSelect = _enable;
	}
	/// <summary>
	/// Requests are checked in priority order: mode change, then material warning, then a storage
	/// icon push. Only one of them acts in a given frame.
	/// </summary>
	private void UpdateTakeOut()
	{
		///// 取り出し画面で行える動作
		//mode変更ボタン押下すると取り出し→送る
		if (m_changeMode == true)
		{
			m_state = State.ChangeMode;
			m_changeModeNext = State.SendItemBox;
			m_timer = 0;
			// Play(false) runs the tween backwards here and Play(true) forwards in
			// UpdateSendItemBox, so the two modes sit at the tween's two ends.
			m_tweenModeChange.Play(false);
			SetBagEnable(false);

			// Shows the button set that belongs to the mode being entered and hides the other.
			m_takeOutFromItemBoxButtonRoot.SetActiveRecursively(false);
			m_takeOutFromBagButtonRoot.SetActiveRecursively(true);
		}
		else if (m_materialTakeWarning == true)
		{
			m_state = State.MaterialDragWarning;
			// The text is looked up by id in the MENU group loaded in Start.
			string messageText = TextResourceManager.instance.GetString(TextResourceManager.TextGroup.MENU, 188);
			// The instance is kept so that UpdateMaterialDragWarning can poll it each frame and
			// destroy it afterwards.
			m_messageWindow = Instantiate(m_messageBoxPrefab) as MessageWindowNGUI;
			m_messageWindow.StartWindow(messageText, MessageWindowNGUI.MessageLevel.Normal, MessageWindowNGUI.MessageType.Ok);
		}
		//アイテムをタッチしたら詳細表示
		else if(m_itemBoxDetailPush >= 0)
		{
			DebugUtil.LogIxravio("倉庫内アイコンをタッチ");
			ItemBoxSingle single = PlayerData.instance.itemBox.Get(m_itemBoxDetailPush);
			// Pushing an empty slot does nothing, and the state stays TakeOut.
			if (single.isEmpty == false)
			{
				// The storage entry's id is cast to ItemParam.ID here, while the bag branch passes
				// its id unchanged.
				ItemParam item = ItemParamCollection.instance.GetParam((ItemParam.ID)single.id);
				
				DebugUtil.LogIxravio("Touch ItemID= " + (ItemParam.ID)single.id + " count = " + single.count);
				m_itemDetailWindow.StartWindow(item);
				
				// Saved before the state changes so that UpdateItemDetail can return here.
				m_detailBackState = m_state;
				m_state = State.ItemDetail;
			}
		}
	}
	private void UpdateChangeMode()
	{
		// Counts up from 0. With m_modeChangeTime 0.5 and frames of about 0.016 s, the state
		// switches on roughly the 32nd frame.
		m_timer += Time.deltaTime;
		if (m_timer >= m_modeChangeTime)
		{
			m_timer = m_modeChangeTime;
			m_state = m_changeModeNext;
		}
	}
	private void UpdateMaterialDragWarning()
	{
		// The warning state lasts until the window reports isEnd.
		if (m_messageWindow.isEnd == false)
		{
			return;
		}
		// Destroys the whole instantiated object before returning to take-out mode.
		Destroy(m_messageWindow.gameObject);
		m_state = State.TakeOut;
	}
	/// <summary>
	/// Mirrors UpdateTakeOut, but has no material warning branch and reads the pushed index from
	/// the bag instead of the storage box.
	/// </summary>
	private void UpdateSendItemBox()
	{
		///// 送る画面の動作
		//mode変更ボタン押下すると送る→取り出し

		if (m_changeMode == true)
		{
			m_state = State.ChangeMode;
			m_changeModeNext = State.TakeOut;
			m_timer = 0;
			m_tweenModeChange.Play(true);
			SetBagEnable(false);

			m_takeOutFromItemBoxButtonRoot.SetActiveRecursively(true);
			m_takeOutFromBagButtonRoot.SetActiveRecursively(false);
		}

		//アイテムをタッチしたら詳細表示
		else if (m_itemBagDetailpush >= 0)
		{
			// Bag slots come from the active character's item palette, not from the shared storage
			// box.
			PlayerDataItemPalette itemPalette = PlayerData.instance.ActiveCharacterData.itemPalette;
			PlayerDataItemPalette.PaletteSingle single = itemPalette.Get(m_itemBagDetailpush);
			if (single.isEmpty == false)
			{
				DebugUtil.LogIxravio("Touch ItemID= " + single.id + " count = " + single.count);
				ItemParam itemParam = ItemParamCollection.instance.GetParam(single.id);
				m_itemDetailWindow.StartWindow(itemParam);
				m_detailBackState = m_state;
				m_state = State.ItemDetail;
			}
		}
	}
	private void UpdateItemDetail()
	{
		// Only the detail back button closes the window; other requests are cleared unused while
		// it is open.
		if(m_pushItemDetailBack == true)
		{
			m_itemDetailWindow.Hide();
			m_state = m_detailBackState;
		}
	}
	private void UpdateFadeOutStart()
	{
		// Requests the loading display before the scene is left, undoing the false set in Start.
		LoadingDisp.needDispRequest = true;
		m_state = State.FadeOut;
		m_fadeTimer = FADE_TIME;
	}
	
	private void UpdateFadeOut()
	{	
		m_fadeTimer -= Time.deltaTime;

		// Once the countdown passes zero, PopScene runs and the state becomes End, which Update
		// does not dispatch. PopScene therefore runs only once.
		if (m_fadeTimer <= 0)
		{
			SceneManager.instance.PopScene();
			m_state = State.End;
		}
	}
	//------------------------------------------------------------------------
	/// <summary>
	/// ボタンイベント
	/// </summary>
	//------------------------------------------------------------------------

	//MenuScene戻るボタン
	void OnButtonBackPush(GameObject _sender)
	{
		// Sets the state directly instead of a request flag, so it takes effect in any state,
		// including ItemDetail and ChangeMode.
		m_state = State.FadeOutStart;
	}
	void OnButtonChangeModePush(GameObject _sender)
	{
		m_changeMode = true;
	}
	//ドラッグされていない時にアイテムをタッチした時の挙動
	void OnPushItemBoxIcon(ItemBoxSingle _itemSingle)
	{
		// Only the index is kept; UpdateTakeOut looks the entry up again from PlayerData.
		m_itemBoxDetailPush = _itemSingle.index;
	}
	void OnPushItemBagIcon(int _index)
	{
		m_itemBagDetailpush = _index;
		DebugUtil.LogIxravio("バッグの[" + _index + "]を選択");
	}
	void OnPushButtonDetailCancel(GameObject _sender)
	{
		m_pushItemDetailBack = true;
	}
	void OnModeChangeEnd(UITweener _tween)
	{
		// Called when the mode change tween ends, and is the only place in this class that turns
		// selection back on.
		SetBagEnable(true);
	}
	void OnTakeWarning(int _errorType)
	{
		// _errorType is not read, so every warning shows the same message.
		m_materialTakeWarning = true;
	}
}
