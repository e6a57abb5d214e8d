/**
	MyRoomArmor.cs
	マイルーム防具カスタマイズ
*/

//#################################################################################################
// ▼インポート
//#################################################################################################

using UnityEngine;
using System;
using System.Text;

//#################################################################################################
// ▼クラス定義
//#################################################################################################

public sealed class MyRoomArmor : MonoBehaviour
{
	//=============================================================================================
	// [define]
	//=============================================================================================

	// 表示装備スロット
	private const int SLOT_NO_HEAD = 0;
	/// <summary>
	/// The slot numbers also serve as indices into m_buttonSlot and m_spriteArray, and as the
	/// itemNo that each slot button carries.
	/// </summary>
	private const int SLOT_NO_BODY = 1;
	private const int SLOT_NO_LEG = 2;

	// アイテムNo2の番号
	private const int ITEM_NO2_ITEMBOX = 0;
	/// <summary>
	/// The drag handlers read a sender's itemNo2 to tell where a drag came from: 0 is compared
	/// against for item box icons, and 1 is what Start gives the three slot buttons.
	/// </summary>
	private const int ITEM_NO2_ARMOR = 1;

	private const float POSITION_Z_ITEM = 30.0f;		// 一番上にアタッチされているアイテムの位置Z
	private const float POSITION_Z_ITEM_COUNT = 29.0f;	// アイテムの個数表示の位置Z
	/// <summary>
	/// This is the depth given to the warning message window.
	/// </summary>
	private const float POSITION_Z_MESSAGE = 10.0f;		// 表示関連の位置Z

	/// <summary>
	/// This is the length in seconds of both the fade-in in Start and the fade-out before leaving
	/// the scene.
	/// </summary>
	private const float FADE_TIME = 0.5f;				// フェードにかかる時間

	//=================================================================================================
	// [enum]
	//=================================================================================================

	// ステート
	private enum State
	{
		/// <summary>
		/// The screen stays in this state until the item box has built its icons (see UpdateInit).
		/// </summary>
		Init,		// 初期化
		SelectArmor,// 防具選択中
		ArmorSpec,	// 装備しているか詳細状態中
		ArmorError,	// 装備エラー状態
		/// <summary>
		/// This state lasts one frame: it starts the fade-out and moves on to Fade.
		/// </summary>
		FadeStart,	// フェードスタート
		Fade,		// シーン移動中
	}

	//=============================================================================================
	// [public]
	//=============================================================================================

	public GUIMyRoomItemSetting m_guiItemBox = null;					// 倉庫アイコン
	public GUIMyRoomItemSettingIconTexture m_iconTexture = null;// アイコンテクスチャ
	public GUIMyRoomArmorSpecWindow m_armorSpecWindow = null;	// 防具の情報ウィンドウ
	public GUIMYRoomPlayerStatucChange m_statusChange = null;	// ステータスの変化
	public MenuDragButton m_backButton = null;					// 戻るボタン
	public UnityEngine.Object m_messageWindowPrefab = null;		// メッセージウィンドウ

	//=============================================================================================
	// [private]
	//=============================================================================================

	private	State m_state = State.Init;							// ステート

	// スロットのアイコン
	private MenuDragButton m_buttonSlotHead;
	private MenuDragButton m_buttonSlotBody;
	private MenuDragButton m_buttonSlotLeg;
	// スロットのアイコン配列
	private MenuDragButton[] m_buttonSlot;
	// 説明ウィンドウが出ている場合に防具情報ウィンドウを閉じるための矩形
	private MenuDragButton m_buttonBlank;			

	private SpriteObject m_spriteIconHead;			// 装備のアイコン
	private SpriteObject m_spriteIconBody;
	private SpriteObject m_spriteIconLeg;
	private SpriteObject[] m_spriteArray;			// 装備のアイコン群
	/// <summary>
	/// These are the sprites the slot buttons had at Start. They are put back whenever a slot is
	/// empty.
	/// </summary>
	private SpriteObject[] m_spriteSlotDefaultArray;// 装備のスロットのアイコン-規定の装備されていない時の画像

	private OnlineBehaviour m_onlineBehaviour = null;			// オンライン
	
	/// <summary>
	/// Button callbacks set these push flags, and the current state's update reads them. Update
	/// clears all three at the end of every frame, so a push is acted on at most once and is
	/// dropped if the current state ignores it.
	/// </summary>
	private bool m_pushItemBoxIcon;
	private bool m_pushBlankButton;
	private bool m_pushSlotButton;
	
	/// <summary>
	/// Each index goes with its matching push flag and is only meaningful while that flag is set.
	/// </summary>
	private int m_pushItemBoxIndex;
	private int m_pushSlotIndex;

	/// <summary>
	/// This is the status before any change. It is handed to the status change display next to the
	/// preview.
	/// </summary>
	private CharacterStatus m_currentStatus = null;			// 現在のステータス

	private MessageWindow m_messageWindow;					// メッセージウィンドウ
	private float m_fadeTimer;								// フェードエフェクトのトータルタイマー

	//---------------------------------------------------------------------
	// 初期化
	//---------------------------------------------------------------------
	private void Awake()
	{
	}
	
	//---------------------------------------------------------------------
	// 初期化
	//---------------------------------------------------------------------
	private void Start()
	{
		LoadingDisp.instance.needDisp = false;

		// オンライン
		const string GUI_OBJ_NAME = "COMMObject";
		// If COMMObject is missing, m_onlineBehaviour stays null, and that null is what the equip
		// and unequip calls receive.
		GameObject guiObj = GameObject.Find( GUI_OBJ_NAME );
		if(guiObj != null)
		{
			m_onlineBehaviour = (OnlineBehaviour)guiObj.GetComponent( "OnlineBehaviour" );
		}

		// フェード
		Fade.instance.BlackIn(FADE_TIME, 0.0f);

		// テキストリソースのロード
		TextResourceManager.instance.Load(TextResourceManager.TextGroup.ITEM_NAME);
		TextResourceManager.instance.Load(TextResourceManager.TextGroup.COMMON);
		TextResourceManager.instance.Load(TextResourceManager.TextGroup.MENU);

		// オブジェクト・コンポーネントの取得
		m_buttonSlotHead = transform.FindChild("ButtonHead").gameObject.GetComponent<MenuDragButton>();
		m_buttonSlotBody = transform.FindChild("ButtonBody").gameObject.GetComponent<MenuDragButton>();
		m_buttonSlotLeg = transform.FindChild("ButtonLeg").gameObject.GetComponent<MenuDragButton>();
		m_buttonBlank = transform.FindChild("ButtonBlank").gameObject.GetComponent<MenuDragButton>();
		m_spriteIconHead = transform.FindChild("SpriteArmorIconHead").gameObject.GetComponent<SpriteObject>();
		m_spriteIconBody = transform.FindChild("SpriteArmorIconBody").gameObject.GetComponent<SpriteObject>();
		m_spriteIconLeg = transform.FindChild("SpriteArmorIconLeg").gameObject.GetComponent<SpriteObject>();

		// 装備スロットアイコンの初期化
		m_buttonSlot = new MenuDragButton[CharacterData.ARMOR_SLOT_SIZE];
		m_spriteSlotDefaultArray = new SpriteObject[CharacterData.ARMOR_SLOT_SIZE];
		m_buttonSlot[SLOT_NO_HEAD] = m_buttonSlotHead;
		m_buttonSlot[SLOT_NO_BODY] = m_buttonSlotBody;
		m_buttonSlot[SLOT_NO_LEG] = m_buttonSlotLeg;
		// Each slot's empty-slot sprite is saved here before UpdateArmorIcon starts replacing the
		// button sprites.
		for(int slot = 0; slot < m_buttonSlot.Length; ++slot)
		{
			m_spriteSlotDefaultArray[slot] = m_buttonSlot[slot].sprite;
		}

		// ドラッグイベントを有効化
		m_buttonSlotHead.enableDragEvent = true;
		m_buttonSlotBody.enableDragEvent = true;
		m_buttonSlotLeg.enableDragEvent = true;

		// イベントの設定
		m_buttonSlotHead.onDrag += OnDragDropArmorSlot;
		m_buttonSlotBody.onDrag += OnDragDropArmorSlot;
		m_buttonSlotLeg.onDrag += OnDragDropArmorSlot;
		m_backButton.onPush += OnPushBackButton;
		m_buttonSlotHead.onPush += OnPushArmorSlot;
		m_buttonSlotBody.onPush += OnPushArmorSlot;
		m_buttonSlotLeg.onPush += OnPushArmorSlot;

		// ドロップ先も決めておける
		m_buttonSlotHead.itemNo = m_buttonSlotHead.dragReceiver.itemNo = SLOT_NO_HEAD;
		m_buttonSlotBody.itemNo = m_buttonSlotBody.dragReceiver.itemNo = SLOT_NO_BODY;
		m_buttonSlotLeg.itemNo = m_buttonSlotLeg.dragReceiver.itemNo = SLOT_NO_LEG;

		// アイテムボックス種別
		m_buttonSlotHead.itemNo2 = ITEM_NO2_ARMOR;
		m_buttonSlotBody.itemNo2 = ITEM_NO2_ARMOR;
		m_buttonSlotLeg.itemNo2 = ITEM_NO2_ARMOR;

		// ブランクイベントの登録
		m_buttonBlank.isActive = false;
		m_buttonBlank.onPush += OnPushBlankButton;

		// スプライト配列の生成
		m_spriteArray = new SpriteObject[CharacterData.ARMOR_SLOT_SIZE];
		m_spriteArray[SLOT_NO_HEAD] = m_spriteIconHead;
		m_spriteArray[SLOT_NO_BODY] = m_spriteIconBody;
		m_spriteArray[SLOT_NO_LEG] = m_spriteIconLeg;

		// 現在のステータスを取得
		m_currentStatus = PlayerData.instance.ActiveCharacterData.currentStatus;

		// 更新
		UpdateArmorIcon();
	}
	//---------------------------------------------------------------------
	// アップデート
	//---------------------------------------------------------------------
	private void Update()
	{
		// Each state has its own update method. Only SelectArmor and ArmorSpec read the push
		// flags.
		switch(m_state)
		{
		case State.Init:
			UpdateInit();
			break;
		case State.SelectArmor:
			UpdateSelectArmor();
			break;
		case State.ArmorSpec:
			UpdateArmorSpec();
			break;
		case State.ArmorError:
			UpdateArmorError();
			break;
		case State.FadeStart:
			UpdateFadeStart();
			break;
		case State.Fade:
			UpdateFade();
			break;
		}
		// フラグのクリア
		m_pushItemBoxIcon = false;
		m_pushBlankButton = false;
		m_pushSlotButton = false;
	}
	//---------------------------------------------------------------------
	// [ステートアップデート] 初期化
	//---------------------------------------------------------------------
	private void UpdateInit()
	{
		// The item box builds its icons separately. This waits, frame by frame, until at least one
		// icon exists before hooking the icons.
		if(m_guiItemBox.itemIcon.Length <= 0)
		{
			return;
		}
		// イベントリスナの登録
		foreach(GUIMyRoomItemSettingIcon guiIcon in m_guiItemBox.itemIcon)
		{
			MenuDragButton icon = guiIcon.dragButton;
			icon.onPush += OnPushItemBoxIcon;
			icon.onDrag += OnDragDropBoxIcon;
		}
		m_state = State.SelectArmor;
		return;
	}
	//---------------------------------------------------------------------
	// [ステートアップデート] 防具を選んでる時
	//---------------------------------------------------------------------
	private void UpdateSelectArmor()
	{
		// アイコンを押すと、防具の情報ウィンドウを開く
		if(m_pushItemBoxIcon)
		{
			// The pushed icon's itemNo is used as the item box index.
			ItemBoxSingle single = PlayerData.instance.itemBox.Get(m_pushItemBoxIndex);
			var param = ItemParamCollection.instance.GetParam((ItemParam.ID)single.id);
			StartArmorSpecWindow(param);
		}
		// 防具欄のスロットを押すと、防具の情報ウィンドウを開く
		else if(m_pushSlotButton)
		{
			ItemParam param = null;
			// A slot index other than the three slots leaves param null, and no window opens.
			switch(m_pushSlotIndex)
			{
			case SLOT_NO_HEAD:
				param = ItemParamCollection.instance.GetParam((ItemParam.ID)PlayerData.instance.ActiveCharacterData.avatarHead);
				break;
			case SLOT_NO_BODY:
				param = ItemParamCollection.instance.GetParam((ItemParam.ID)PlayerData.instance.ActiveCharacterData.avatarBody);
				break;
			case SLOT_NO_LEG:
				param = ItemParamCollection.instance.GetParam((ItemParam.ID)PlayerData.instance.ActiveCharacterData.avatarLeg);
				break;
			}
			if(param != null)
			{
				StartArmorSpecWindow(param);
			}
		}
	}
	//---------------------------------------------------------------------
	// 防具の詳細ウィンドウ開始処理
	//---------------------------------------------------------------------
	private void StartArmorSpecWindow(ItemParam _param)
	{
		// For an item that is not armor, only a log line is written and the state stays
		// SelectArmor.
		if(_param.type == ItemParam.Type.ARMOR)
		{
			CharacterData data = PlayerData.instance.ActiveCharacterData;
			// 現在のステータス
			m_currentStatus = PlayerData.instance.ActiveCharacterData.currentStatus;
			// ステータスを決める
			CharacterStatus status = data.baseStatus;
			// This builds the preview: the base status, plus the armor worn in every other slot,
			// plus the candidate in place of its own slot. Example: a candidate with armorSlotKind
			// 0 (head) gives base + body armor + leg armor + candidate.
			for(int i = 0;i < CharacterData.ARMOR_SLOT_SIZE;++i)
			{
				if(i != _param.armorSlotKind)
				{
					status.AddItemParamChange(data.armorParam((CharacterData.ArmorSlotKind)i));
				}
			}
			status.AddItemParamChange(_param);
			// The display is given both the status before the change and the preview status after
			// it.
			m_statusChange.currentStatus = m_currentStatus;
			m_statusChange.newStatus = status;
			m_statusChange.visible = true;
			// ウィンドウの設定
			m_armorSpecWindow.StartNewParts(data, _param);
			m_state = State.ArmorSpec;
			// Activating the blank area gives the player a way to close the window. Disabling the
			// box blocks other selections while the window is open.
			m_buttonBlank.isActive = true;	// 矩形
			m_guiItemBox.isActive = false;
		}
		else
		{
			DebugUtil.LogIxravio(_param.itemName + " は防具じゃありません(Type=" + _param.type );
		}
	}
	//---------------------------------------------------------------------
	// [ステートアップデート] 防具のスペック表示中
	//---------------------------------------------------------------------
	private void UpdateArmorSpec()
	{
		// 匣矩形を押すと、ウィンドウをしまいます
		if(m_pushBlankButton)
		{
			// This undoes the window and status display set up by StartArmorSpecWindow, and
			// re-enables the box.
			m_armorSpecWindow.Hide();
			m_statusChange.visible = false;
			m_state = State.SelectArmor;
			m_guiItemBox.isActive = true;
		}
	}
	//---------------------------------------------------------------------
	// [ステートアップデート] エラー状態
	//---------------------------------------------------------------------
	private void UpdateArmorError()
	{
		// メッセージウィンドウの終了
		if(m_messageWindow.isEnd)
		{
			// This waits until the window reports that it has ended. It then destroys the window
			// and re-enables the buttons that SetAllButtonEnable(false) turned off.
			UnityEngine.Object.Destroy(m_messageWindow.gameObject);
			m_state = State.SelectArmor;
			SetAllButtonEnable(true);
		}
	}
	//---------------------------------------------------------------------
	// [ステートアップデート] フェードスタート
	//---------------------------------------------------------------------
	private void UpdateFadeStart()
	{
		Fade.instance.BlackOut(FADE_TIME, 0.0f);
		// The timer is set to the fade's own length, so the scene is popped only after the screen
		// has gone black.
		m_fadeTimer = FADE_TIME;
		m_state = State.Fade;
	}
	//---------------------------------------------------------------------
	// [ステートアップデート] シーン移動
	//---------------------------------------------------------------------
	private void UpdateFade()
	{
		// Example: at 60 frames per second, the 0.5 seconds run out after about 30 frames.
		m_fadeTimer -= Time.deltaTime;
		if(m_fadeTimer <= 0.0f)
		{
			SceneManager.instance.PopScene();
		}
	}

	//---------------------------------------------------------------------
	// アイコンの更新
	//---------------------------------------------------------------------
	private void UpdateArmorIcon()
	{
		// This redraws all three slots from the character's current equipment. It runs after every
		// equip and unequip.
		for(int slot = 0; slot < CharacterData.ARMOR_SLOT_SIZE; ++slot)
		{
			SpriteObject sprite = m_spriteArray[slot];
			ItemParam param = PlayerData.instance.ActiveCharacterData.GetArmorSlotParam((CharacterData.ArmorSlotKind)slot);
			MenuDragButton button = m_buttonSlot[slot];

			// アイテムが無い場合
			if(param.id == ItemParam.ID.INVALID )
			{	// 装備していない場合の見た目にする
				button.sprite = m_spriteSlotDefaultArray[slot];
				sprite.Release();
				button.enableDrag = false;
			}
			// アイテムがある場合
			else
			{
				// 装備の画像を用意                                   
				GUIMyRoomItemSettingIcon.InitSprite( sprite, param, m_iconTexture);
				// A filled slot uses the armor sprite prepared above as its button sprite and
				// allows dragging.
				button.enableDrag = true;
				button.sprite = sprite;
			}
		}
	}

	//---------------------------------------------------------------------
	// 防具スロットがおされたとき
	//---------------------------------------------------------------------
	private void OnPushArmorSlot(MenuDragButton _button)
	{
		// This only records the push; UpdateSelectArmor acts on it during Update.
		m_pushSlotButton = true;
		m_pushSlotIndex = _button.itemNo;
	}
	//---------------------------------------------------------------------
	// 防具スロットにドロップされました
	//---------------------------------------------------------------------
	private void OnDragDropArmorSlot(MenuDragTarget _targetReceiver, MenuDragButton _dragSenderButton)
	{
		DebugUtil.LogIxravio( "防具スロットに何かがドラッグされた SlotNo = " + _targetReceiver.itemNo );
		// Only item box icons can equip armor. Drags from anything else are ignored here.
		if( _dragSenderButton.itemNo2 != ITEM_NO2_ITEMBOX )
		{	// 倉庫アイコン以外からのドラッグなので、何もしない
			return;
		}
		// The value passed is the dragged box icon's itemNo, which is an item box index. The
		// receiving slot number is only logged.
		int slotNo = _dragSenderButton.itemNo;
		PlayerData.instance.ActiveCharacterData.SetArmorSlot( slotNo, PlayerData.instance.itemBox, m_onlineBehaviour );
		UpdateArmorIcon();
	}
	//---------------------------------------------------------------------
	// ボックス内アイコンにドロップされました
	//---------------------------------------------------------------------
	private void OnDragDropBoxIcon(MenuDragTarget _targetReceiver, MenuDragButton _dragSenderButton)
	{
		// Drags from one box icon to another are ignored. Only drags whose sender is an armor slot
		// are handled; other itemNo2 values have no effect.
		if( _dragSenderButton.itemNo2 == ITEM_NO2_ITEMBOX )
		{	// 倉庫アイコン同士のドラッグなので、何もしない
			return;
		}
		else if( _dragSenderButton.itemNo2 == ITEM_NO2_ARMOR )
		{	// スロットから倉庫へのドラッグドロップ
			DebugUtil.LogIxravio( "倉庫アイコンに " + _dragSenderButton.itemNo + " のitemNoを持つアイコンがドラッグされました" );
			ItemBox box = PlayerData.instance.itemBox;
			// dest is the box index that was dropped on. The sender's itemNo is the slot number
			// set in Start.
			int dest = _targetReceiver.itemNo;
			CharacterData characterData = PlayerData.instance.ActiveCharacterData;
			var ret = characterData.ArmorSlotToItemBox(box, dest, _dragSenderButton.itemNo, m_onlineBehaviour);
			// A weapon error opens a warning message from MENU text, switches to ArmorError, and
			// disables the box and the slots until the message ends.
			if( ret == CharacterData.ArmorSetResult.ERROR_WEAPON_PARAM )
			{	// 武器は装備できないようにエラーがメッセージを表示
				GameObject obj = Instantiate(m_messageWindowPrefab) as GameObject;
				string message = TextResourceManager.instance.GetString(TextResourceManager.TextGroup.MENU, 7);
				MessageWindow window = obj.GetComponent<MessageWindow>();
				window.StartWindow(message, MessageWindow.MessageLevel.Warning, MessageWindow.MessageType.Ok);
				window.dispZ = POSITION_Z_MESSAGE;
				m_messageWindow = window;
				m_state = State.ArmorError;
				SetAllButtonEnable(false);
			}
			// Both views are refreshed whatever the result.
			UpdateArmorIcon();
			m_guiItemBox.UpdateBoxIcon();
		}
	}
	//---------------------------------------------------------------------
	// ボタンの一括設定
	//---------------------------------------------------------------------
	private void SetAllButtonEnable(bool _enable)
	{
		// This covers only the item box and the three slots; the back and blank buttons are not
		// touched.
		m_guiItemBox.isActive = _enable;
		foreach(MenuDragButton button in m_buttonSlot)
		{
			button.isActive = _enable;
		}
	}
	//---------------------------------------------------------------------
	// 箱の中がおされました
	//---------------------------------------------------------------------
	private void OnPushItemBoxIcon(MenuDragButton _button)
	{
		DebugUtil.LogIxravio( "OnTouchItemBoxIcon Index = " + _button.itemNo);
		m_pushItemBoxIcon = true;
		m_pushItemBoxIndex = _button.itemNo;
	}
	//---------------------------------------------------------------------
	// 矩形ボタン
	//---------------------------------------------------------------------
	private void OnPushBlankButton(MenuDragButton _button)
	{
		m_pushBlankButton = true;
	}
	//---------------------------------------------------------------------
	// 戻るボタンが押された
	//---------------------------------------------------------------------
	private void OnPushBackButton(MenuDragButton _button)
	{
		// This switches state from any state, so the fade-out begins on the next Update even while
		// a spec window or error message is showing.
		m_state = State.FadeStart;
	}
}
