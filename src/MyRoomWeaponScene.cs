/*
 * Runs the weapon equip screen as a state machine stepped once per frame, over a weapon storage
 * list and weapon slot icons. Pushing a storage or slot icon opens a detail window through
 * StartWeaponSpecWindow, which plays tweens that move the storage list and back button out. A back
 * or blank-area push plays those tweens the other way. Drag-drop callbacks equip a storage weapon
 * into a slot, swap two slots, or move a slot's weapon back to storage, using the dragged button's
 * itemNo2 to tell where the drag began. Button flags last one frame, and back from selection leads
 * through FadeStart and Fade to popping the scene.
 */
using UnityEngine;

public sealed class MyRoomWeaponScene : MonoBehaviour
{
	public enum State
	{
		Init = 0,
		SelectWeapon,		//武器選択中
		WeaponDetail,
		WeaponRegistDecide,	//武器装着・乗り換え時に確認
		FadeStart,			//Fade開始前
		Fade,				//フェード処理中
		End,
	}

	private const float FADE_TIME = 0.5f;	//!< フェードにかかる時間

	/// <summary>
	/// Values of a dragged button's itemNo2: 0 for a storage icon and 1 for a weapon slot. Both
	/// drop handlers switch on these values.
	/// </summary>
	private const int BUTTON_ITEMNO2_DEFAULT = 0;
	private const int BUTTON_ITEMNO2_SLOT = 1;
	/// <summary>
	/// Public, so it starts from its serialized value; from Init the first Update moves to
	/// SelectWeapon.
	/// </summary>
	public State m_state;

	public Camera m_weaponCamera;	//モデル表示用のカメラ
	
	public ItemBoxContainer m_itemBoxGUI;	//武器情報の格納
	public UITweener m_itemBoxTween;	//アイテムボックスの移動
	public UITweener m_backButtonTween;
	public ShopRecipeWeaponDetail m_weaponDetailWindow;
	public UITweener m_weaponDetailTween;
	public MyRoomWeaponSlotIcon[] m_weaponSlot;
	private bool m_onPushOK;
	private bool m_onPushBack;
	private bool m_onPushBlankArea;		//何もないところを押したかどうか
	private bool m_onPushBackInDetail;		//何もないところを押したかどうか
	/// <summary>
	/// Target slot and source index recorded by OnDragDropWeaponSlot; UpdateWeaponRegistDecide uses
	/// them when OK is pushed.
	/// </summary>
	private int m_changeSlotNo;			//交換するスロットのNo
	/// <summary>
	/// Stored as short to suit EnableEquipWeapon and SetWeaponSlot, and cast from the dragged
	/// button's int itemNo.
	/// </summary>
	private short m_registWeaponIndex;
	/// <summary>
	/// Null entries in the slot array are skipped. Opening or closing the detail window calls this
	/// with false, and drag comes back only in OnItemBoxTweenEnd.
	/// </summary>
	void SetDragEnable(bool _enable){
		foreach (var slot in m_weaponSlot)
		{
			if (slot != null)
			{
				slot.enableDrag = _enable;
			}
		}
	}
	/// <summary>
	/// Stays null when no COMMObject is found, and is passed on as it is to the slot calls.
	/// </summary>
	private OnlineBehaviour m_onlineBehaviour;
	private float m_timer;


	//------------------------------------------------------------------------
	/// <summary>
	/// カメラ起動時のイベント
	/// </summary>
	//------------------------------------------------------------------------

	void Awake()
	{
		m_weaponCamera.enabled = false;
	}

	// 初期化
	void Start () {
		m_itemBoxGUI.InitWeapon();
		// The storage list and every non-null slot icon report pushes to the same handler.
		m_itemBoxGUI.pushWeaponEvent += OnButtonWeaponPush;
		foreach (var slot in m_weaponSlot)
		{
			if (slot != null)
			{
				slot.pushWeaponEvent += OnButtonWeaponPush;
			}
		}

		// Looked up by name. If the object is absent, m_onlineBehaviour stays null.
		GameObject comm = GameObject.Find("COMMObject");
		if (comm != null) {
			m_onlineBehaviour = comm.GetComponent("OnlineBehaviour") as OnlineBehaviour;
		}

        Fade.instance.BlackIn(FADE_TIME);
		LoadingDisp.needDispRequest = false;
		TextResourceManager.instance.Load(TextResourceManager.TextGroup.MENU);
		TextResourceManager.instance.Load(TextResourceManager.TextGroup.WEAPON_NAME);
		TextResourceManager.instance.Load(TextResourceManager.TextGroup.WEAPON_NAME_SUB);
		TextResourceManager.instance.Load(TextResourceManager.TextGroup.WEAPON_NAME_CHARGE);
		TextResourceManager.instance.Load(TextResourceManager.TextGroup.COMMON);

		GUIMyRoomWeaponSpecWindow.LoadText();

		UpdateWeaponSlotIcon();

		HelpSystem.type = HelpSystem.HelpType.WEAPON_SET;
	}
	void UpdateWeaponSlotIcon()
	{
		if(PlayerData.instance == null) {
			return;
		}
	}
	// 更新
	void Update () {
		switch (m_state) {
		case State.Init:				UpdateInit();				break;
		case State.SelectWeapon:		UpdateSelectWeapon();		break;
		case State.WeaponDetail:		UpdateWeaponDetail();		break;
		case State.WeaponRegistDecide:	UpdateWeaponRegistDecide();	break;
		case State.FadeStart:			UpdateFadeStart();			break;
		case State.Fade:				UpdateFade();				break;
		}
		// Flags are cleared after dispatch, so a push not read by the current state's handler is
		// lost.
		m_onPushBack = false;
		m_onPushOK = false;
		m_onPushBackInDetail = false;
		m_onPushBlankArea = false;
	}
	//------------------------------------------------------------------------
	/// <summary>
	/// 状態更新
	/// </summary>
	//------------------------------------------------------------------------
	
	private void UpdateInit()
	{
		// Init lasts one frame.
		m_state = State.SelectWeapon;
	}
	private void UpdateSelectWeapon()
	{
		// In selection only the back flag is read; icon pushes arrive through OnButtonWeaponPush
		// instead.
		if (m_onPushBack == true)
		{
			m_state = State.FadeStart;
		}
	}
	private void UpdateWeaponDetail()
	{
		// Either the detail back button or a push on the blank area closes the window.
		if(m_onPushBackInDetail || m_onPushBlankArea)
		{
			// Reverses StartWeaponSpecWindow's tweens: the detail window goes out, and the storage
			// list and back button come back in. Drag stays off until OnItemBoxTweenEnd runs at
			// the end of the storage tween.
			m_weaponDetailTween.Play(false);
			m_itemBoxTween.Play(true);
			SetDragEnable(false);
			m_backButtonTween.Play(true);
			m_state = State.SelectWeapon;

			SetWeaponIconEnable(true);
			SetWeaponSlotEnable(true);
		}
	}
	private void UpdateWeaponRegistDecide()
	{
		// Back and OK both return to selection; only OK with player data loaded writes the slot.
		if (m_onPushBack == true || m_onPushOK == true)
		{
			m_state = State.SelectWeapon;
			SetWeaponIconEnable(true);
			SetWeaponSlotEnable(true);
			if (m_onPushOK == true && PlayerData.instance != null)
			{
				CharacterData character = PlayerData.instance.ActiveCharacterData;
				character.SetWeaponSlot(m_changeSlotNo, m_registWeaponIndex, PlayerData.instance.itemBoxWeapon, m_onlineBehaviour);
				// The character data is sent after the slot has been changed locally.
				PlayerData.instance.CharacterDataSendRequest();
			}
			UpdateWeaponSlotIcon();
		}
	}
	
	private void UpdateFadeStart()
	{
		LoadingDisp.needDispRequest = true;
		m_state = State.Fade;
		m_timer = FADE_TIME;
		// Drag buttons under this object are stopped before the fade.
		MenuDragButton.StopAllButton(gameObject);
	}
	
	private void UpdateFade()
	{	
		m_timer -= Time.deltaTime;

		if (m_timer <= 0)
		{
			// PopScene runs once, because End has no handler in Update.
			SceneManager.instance.PopScene();
			m_state = State.End;
		}
	}
	//------------------------------------------------------------------------
	/// <summary>
	/// ボタンイベント
	/// </summary>
	//------------------------------------------------------------------------

	//------------------------------------------------------------------------
	/// <summary>
	/// 倉庫内のアイコンがタッチされたときに呼ばれるメソッド
	/// </summary>
	//------------------------------------------------------------------------

	ItemBoxWeaponSingle GetWeaponSingleFromItemBoxButton(MenuDragButton _button)
	{
		var player = PlayerData.instance;
		if (player == null)
		{
			return null;
		}

		return null;
	}

	void OnButtonWeaponPush(ItemBoxWeaponSingle _single)
	{
		DebugUtil.LogIxravio("武器倉庫内アイコンをタッチ");

		//武器選択中なら詳細ウィンドウを開く
		if (m_state == State.SelectWeapon)
		{
			StartWeaponSpecWindow(_single);
		}			
	}

	void OnButtonBackPushDetail(GameObject _sender)
	{
		m_onPushBackInDetail = true;
	}
	void OnButtonBackPush(GameObject _sender)
	{
		m_onPushBack = true;
	}
	
	void OnButtonOKPush(MenuDragButton _button)
	{
		m_onPushOK = true;
		DebugUtil.LogIxravio("OnButtonOkPush State = " + m_state);
	}
	/// <summary>
	/// Does not check m_state. It opens details only for a non-empty slot and plays the decide
	/// sound only in that case.
	/// </summary>
	void OnButtonSlotPush(MenuDragButton _button)
	{
		var player = PlayerData.instance;
		var character = player.ActiveCharacterData;
		ItemBoxWeaponSingle data = character.GetWeaponSlot(_button.itemNo);
		if(data.isEmpty == false)
		{
			StartWeaponSpecWindow(data);
			// Set even when StartWeaponSpecWindow returns early, for example when no ACT1 data
			// exists for the body id.
			m_state = State.WeaponDetail;
			SoundManager.instance.Play(SoundID.SE_SYSTEM_DECIDE);
		}
	}
	void OnButtonBlankAreaPush(MenuDragButton _button)
	{
		m_onPushBlankArea = true;
	}
	/// <summary>
	/// Rejects a null entry, an empty entry, and a weapon with no ACT1 parameters. Only after these
	/// checks does it change state and play the tweens.
	/// </summary>
	void StartWeaponSpecWindow(ItemBoxWeaponSingle _single)
	{
		if (_single == null)
		{
			return;
		}

		if(_single.isEmpty)
		{
			return;
		}

		var param = WeaponParamCollection.instance.GetData( _single.idBody, WeaponData.ActionType.ACT1);
		if (param == null )
		{
			DebugUtil.LogWarning(_single.idBody + " が発見できない？");
			return;
		}

		//▼トゥイーン再生
		DebugUtil.LogIxravio("詳細ウィンドウ表示開始");
		m_state = State.WeaponDetail;
		SetWeaponIconEnable(false);
		SetWeaponSlotEnable(false);

		// Detail window in; storage list and back button out.
		m_weaponDetailTween.Play(true);
		m_itemBoxTween.Play(false);
		SetDragEnable(false);
		m_backButtonTween.Play(false);
		m_weaponDetailWindow.Init(_single);
	}

	void SetWeaponIconEnable(bool _enable)
	{
	}
	void SetWeaponSlotEnable(bool _enable)
	{
	}

	//------------------------------------------------------------------------
	/// <summary>
	/// ドラッグイベント
	/// </summary>
	//------------------------------------------------------------------------

	void OnItemBoxTweenEnd(UITweener _tween)
	{
		// Runs when the storage list tween ends in either direction, and is the only place in this
		// class that turns slot drag back on.
		SetDragEnable(true);
	}


	void OnDragDropWeaponSlot(MenuDragTarget _target, MenuDragButton _dragButton)
	{
		DebugUtil.LogIxravio(_target.name + "WeaponSlot OnDrag targetItemNo = " + _target.itemNo);

		//▼これ今更かよ・・・タイプじゃなくてウエポンスロットと倉庫の押された情報じゃん・・・・
		int type = _dragButton.itemNo2;
		if(PlayerData.instance == null) {
			return;
		}
		var player = PlayerData.instance;
		var character = player.ActiveCharacterData;

		// Both fields are written even for a slot-to-slot drag, where m_registWeaponIndex then
		// holds a slot number.
		m_changeSlotNo = _target.itemNo;
		m_registWeaponIndex = (short)_dragButton.itemNo;

		switch (type)
		{
			case BUTTON_ITEMNO2_DEFAULT:
			{
				DebugUtil.LogIxravio("倉庫→スロットへのドラッグ");
				// The character's equip check runs first; a refused weapon is only logged and the
				// slot is left unchanged.
				bool complete = character.EnableEquipWeapon(player.itemBoxWeapon, m_registWeaponIndex);
				if(complete == true)
					character.SetWeaponSlot(m_changeSlotNo, m_registWeaponIndex, player.itemBoxWeapon, m_onlineBehaviour);
				else
				{
					DebugUtil.Log("装備できない武器です");
				}
				break;
			}
			case BUTTON_ITEMNO2_SLOT:
			{
				DebugUtil.LogIxravio("武器スロット→武器スロットのドラッグ");
				// The source slot number is swapped with the target slot number.
				int containerNo = _dragButton.itemNo;
				character.SwapWeaponSlot(m_changeSlotNo, containerNo, m_onlineBehaviour);
				break;
			}
		};
		UpdateWeaponSlotIcon();
	}

	void OnDragDropItemBoxIcon(MenuDragTarget _target, MenuDragButton _dragButton)
	{
		// Only drags that began in a weapon slot act; dropping a storage icon onto storage does
		// nothing.
		int type = _dragButton.itemNo2;
		int targetNo = _target.itemNo;
		switch (type)
		{
			case BUTTON_ITEMNO2_DEFAULT:
				{
					break;
				}
			case BUTTON_ITEMNO2_SLOT:
				DebugUtil.LogIxravio("Drop from WeaponSlot to " + targetNo);
				OnDragDropWeaponSlotToItemBox(_target, _dragButton);
				break;
			default:
				DebugUtil.LogIxravio("Unknown DropType:" + type);
				break;
		}
		// Calls UpdateSelectWeapon directly, which changes state only if back was pushed in this
		// frame.
		UpdateSelectWeapon();
	}
	void OnDragDropWeaponSlotToItemBox(MenuDragTarget _target, MenuDragButton _dragButton)
	{
		int containerIndex = _dragButton.itemNo;
		// The target's itemNo is used both as the screen position converted to page and container,
		// and as the slot number passed on.
		int screenX = _target.itemNo;
		int slotNo = _target.itemNo;
	
		int page;
		int containerNo;
		ItemBoxWeapon.GetIndexToContainer(screenX, out page, out containerNo);

		var r = PlayerData.instance.ActiveCharacterData;
		r.RemoveFromWeaponSlot(containerIndex, PlayerData.instance.itemBoxWeapon, page, slotNo, m_onlineBehaviour);
		UpdateWeaponSlotIcon();
	}
}
