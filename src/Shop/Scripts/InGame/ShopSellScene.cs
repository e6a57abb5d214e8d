/*
 * Runs the shop's sell screen as a per-frame state machine. StartItem or StartWeapon chooses
 * whether weapons or items are sold and sets State.Start, and then Update passes control to one
 * UpdateXxx method for the current state. Icon and button handlers only raise m_push flags and
 * store the chosen entry; the state methods read those flags, and Update clears them at the end of
 * every frame. A sale goes through the detail view, an OK/Cancel confirmation, a server sell
 * command that is polled until it ends, and a success message, and then returns to Start so the
 * shelf is rebuilt. isEnd is true whenever the screen is in Init.
 */
using System;
using System.Text.RegularExpressions;
using UnityEngine;

/// <summary>
/// 売却シーン.
/// </summary>
public sealed class ShopSellScene : MonoBehaviour 
{
    //--------------------------------------
    // enum
    //--------------------------------------
        
    public enum State
    {
        /// <summary>
        /// Init is the state before StartItem/StartWeapon is first called and the state UpdateMain
        /// sets on back, and Update does nothing while in it.
        /// </summary>
        Init,
        Start,                  // シーン開始時初期化
        Main,                   // メインループ
        DetailStart,            // 詳細表示開始
        Detail,                 // 詳細表示
        SellConfirmStart,       // 売却確認開始
        SellConfirm,            // 売却確認
        SellCommStart,          // 売却コマンド送信開始
        SellComm,               // 売却コマンド（サーバーへのやり取りで時間がかかるので、管理）
        SellEndMessageStart,    // 売却成功メッセージ
        SellEndMessage          // 売却成功メッセージ
    }

    /// <summary>
    /// Set by StartItem or StartWeapon and read by every branch that picks weapon or item widgets
    /// and data; with Invalid the switches do nothing, while the if/else branches take the item
    /// path.
    /// </summary>
    private enum SellType
    {
        Invalid,
        Weapon,             // 武器
        Item                // アイテム

    }

    //--------------------------------------
    // public変数
    //--------------------------------------

    public ItemBoxContainer m_guiItemBox;           // ショップ商品棚

    // アイテムボックス
    public GameObject m_guiItemBoxRoot;             // アイテムボックスのルートオブジェクト
    public UITweener m_itemBoxTween;                // アイテムボックスのトゥイーナーコンポーネント

    // 詳細表示
    public ShopRecipeWeaponDetail m_detailWindow;   // 詳細ウィンドウ
    public UITweener m_detailWindowTween;           // 詳細ウィンドウのトゥイーナーコンポーネント
    public GameObject m_detailWindowRoot;           // 詳細ウィンドウのルートオブジェクト

    public ShopItemDetailWindowNGUI m_itemDetailWindow; // アイテム詳細ウィンドウ
    public UITweener m_itemDetailWindowTween;       // 詳細ウィンドウのトゥイーナーコンポーネント
    public GameObject m_itemDetailWindowRoot;       // アイテム詳細ウィンドウのルートオブジェクト

    public MessageWindowNGUI        m_messageWindowPrefab;  // 売却確認時などに使用するメッセージウィンドウプレハブ

    // UI制御用コンポーネント（バックボタン）
    public UITweener        m_backButtonTween;
    public UITweener        m_rootParamTween;       // ルートステータスパネル制御フラグ


    //--------------------------------------
    // 変数
    //--------------------------------------
    
    public State    m_state = State.Init;                       // シーンの状態

    private SellType    m_sellType = SellType.Invalid;          // 売却対象タイプ

    /// <summary>
    /// Stored by OnPushWeapon; read in DetailStart, SellConfirmStart and SellCommStart when
    /// m_sellType is Weapon.
    /// </summary>
    private ItemBoxWeaponSingle     m_weaponSingle = null;      // 選択アイテム情報
    /// <summary>
    /// Item counterpart of m_weaponSingle, stored by OnPushItem and read on the item paths.
    /// </summary>
    private ItemBoxSingle     m_itemSingle = null;      // 選択アイテム情報
    /// <summary>
    /// Holds the window most recently created by StartMessage; each waiting state destroys it
    /// before the next one is created.
    /// </summary>
    private MessageWindowNGUI       m_messageWindow = null;     // メッセージウィンドウ

    /// <summary>
    /// These four flags last one frame: handlers set them between frames, and Update clears them
    /// after the current state ran, so a press that arrives while a state that does not check it is
    /// active is dropped.
    /// </summary>
    private bool    m_pushIcon = false;         // アイコンをプッシュした
    private bool    m_pushDetailSell = false;   // 詳細画面から売却ボタンを押した
    private bool    m_pushDetailCancel = false; // 詳細画面からキャンセルボタンを押した
    private bool    m_pushBack = false;         // 戻るボタンを押した

    /// <summary>
    /// Sell request returned by ShopCommBuy in UpdateSellCommStart; UpdateSellComm polls its isEnd.
    /// </summary>
    private ShopCommBuy     m_shopComm = null;

    //--------------------------------------
    // プロパティ
    //--------------------------------------
    public bool isEnd
    {
        get
        {
            // True both before the first start and after the back button sets Init.
            return m_state == State.Init;
        }
    }


    /// <summary>
    /// アイテムを売却タブから入ってきた場合に呼ばれる
    /// </summary>
    public void StartItem()
    {
        // 売却タイプを記憶
        m_sellType = SellType.Item;

        // 共通処理
        StartCommon();
    }

    /// <summary>
    /// 武器を売却タブから入ってきた場合に呼ばれる
    /// </summary>
    public void StartWeapon()
    {
        // 売却タイプを記憶
        m_sellType = SellType.Weapon;

        // 共通処理
        StartCommon();
    }

    /// <summary>
    /// Activates the GameObject so that Update runs, and selects Start so UpdateStart builds the
    /// shelf on the next frame; m_sellType must already be set by the caller.
    /// </summary>
    private void StartCommon()
    {
        // 表示
        gameObject.active = true;
        // 状態を初期化
        m_state = State.Start;
    }

	//--------------------------------------
	// MonoBehaviour継承
	//--------------------------------------
	
    // Awake
    void Awake()
    {
    }

	// Use this for initialization
	void Start () 
	{
        // イベント登録
        m_guiItemBox.pushWeaponEvent += this.OnPushWeapon;
        // Because the handlers are registered in Start, the shelf's push events reach this scene
        // only after Unity has called Start on it.
        m_guiItemBox.pushItemEvent += this.OnPushItem;
    }
	
	// Update is called once per frame
	void Update () 
	{
        // At most one state method runs per frame, and a state change takes effect on the next
        // frame, so Start to Main to DetailStart takes at least three frames.
        switch (m_state)
        {
        case State.Init:
            break;
        case State.Start:
            UpdateStart();
            break;
        case State.Main:
            UpdateMain();
            break;
        case State.DetailStart:
            UpdateDetailStart();
            break;
        case State.Detail:
            UpdateDetail();
            break;
        case State.SellConfirmStart:
            UpdateSellConfirmStart();
            break;
        case State.SellConfirm:
            UpdateSellConfirm();
            break;
        case State.SellCommStart:
            UpdateSellCommStart();
            break;
        case State.SellComm:
            UpdateSellComm();
            break;
        case State.SellEndMessageStart:
            UpdateSellEndMessageStart();
            break;
        case State.SellEndMessage:
            UpdateSellEndMessage();
            break;
        }

        // フラグをクリア
        m_pushIcon = false;
        // Clearing after the dispatch means a flag is seen only by the state method that runs in
        // the first Update after it was set.
        m_pushDetailCancel = false;
        m_pushDetailSell = false;
        m_pushBack = false;
	}

    /// <summary>
    /// ※State.Start
    /// </summary>
    void UpdateStart()
    {
        // アイテムボックスを表示
        UnityUtil.SetActiveRelativeGameObject(m_guiItemBoxRoot, true);
        // Plays the box and back button tweens forward and the root status panel tween in reverse;
        // UpdateMain's back branch reverses the box and panel tweens again.
        m_itemBoxTween.Play(true);
        m_rootParamTween.Play(false);
        m_backButtonTween.Play(true);


        // Also runs after every finished sale, because UpdateSellEndMessage returns to Start.
        switch (m_sellType)
        {
        case SellType.Weapon:
            m_guiItemBox.InitWeapon();
            break;
        case SellType.Item:
            m_guiItemBox.InitItem();
            break;
        default:
            break;
        }

        // 詳細画面を非表示
        if (m_sellType == SellType.Weapon)
        {
            // Plays the detail tween in reverse so that a window left showing after a sale is
            // closed.
            m_detailWindowTween.Play(false);
        }
        else
        {
            m_itemDetailWindowTween.Play(false);
        }
        
        // 次の状態
        m_state = State.Main;
    }

    /// <summary>
    /// ※State.Main
    /// </summary>
    void UpdateMain()
    {
        // 戻るボタンを押した場合
        if (m_pushBack)
        {
            // 初期化
            m_state = State.Init;
            // Back slides the box out and brings the status panel back; the back button tween is
            // not replayed here.
            m_itemBoxTween.Play(false);
            m_rootParamTween.Play(true);
            return;
        }

        // アイコンをプッシュした
        if (m_pushIcon)
        {
            // 詳細画面の表示開始状態に移行
            m_state = State.DetailStart;
            // Only the box is hidden here; the detail window is filled on the next frame from the
            // entry stored by the push handler.
            m_itemBoxTween.Play(false);
            return;
        }
    }

    /// <summary>
    /// ※State.DetailStart;
    /// </summary>
    void UpdateDetailStart()
    {
        // 詳細画面を表示状態へ
        m_state = State.Detail;
        // This state is also entered from SellConfirm on Cancel, so the window is initialized
        // again and its tween replayed each time.
        m_backButtonTween.Play(false);

        if (m_sellType == SellType.Weapon)
        {
            UnityUtil.SetActiveRelativeGameObject(m_detailWindowRoot, true);

            // 情報をセット
            m_detailWindow.Init(m_weaponSingle);

            m_detailWindowTween.Play(true);
        }
        else
        {
            UnityUtil.SetActiveRelativeGameObject(m_itemDetailWindowRoot, true);
            // The item path passes only itemParam to its window, while the weapon path passes the
            // whole entry.
            m_itemDetailWindow.StartWindow(m_itemSingle.itemParam);
            m_itemDetailWindowTween.Play(true);
        }
    }

    /// <summary>
    /// ※State.Detail     // 詳細表示
    /// </summary>
    void UpdateDetail()
    {
        // キャンセルボタンをプッシュした場合
        if (m_pushDetailCancel)
        {
            // メイン画面に戻る
            m_state = State.Main;
            // 詳細画面を非表示
            if (m_sellType == SellType.Weapon)
            {
                // Cancel reverses what DetailStart and Main's icon branch did: the detail window
                // goes out, and the box and back button come back.
                m_detailWindowTween.Play(false);
            }
            else
            {
                m_itemDetailWindowTween.Play(false);
            }

            m_itemBoxTween.Play(true);
            m_backButtonTween.Play(true);
            return;
        }

        // 売却ボタンを押した場合
        if (m_pushDetailSell)
        {
            // 売却確認画面へ
            m_state = State.SellConfirmStart;
            // The detail window stays shown beneath the confirmation window.
            return;
        }
    }

    /// <summary>
    /// ※State.SellConfirmStart
    /// </summary>
    void UpdateSellConfirmStart()
    {
        // メッセージウィンドウを生成
        string message =  TextResourceManager.instance.GetString(TextResourceManager.TextGroup.MENU, 54);

        // Stays empty when m_sellType is Invalid, so the placeholder is replaced with nothing.
        string itemName = string.Empty;

        switch (m_sellType)
        {
        case SellType.Weapon:
            itemName = TextResourceManager.instance.GetString(TextResourceManager.TextGroup.WEAPON_NAME, m_weaponSingle.baseParam.uniqueNo);
            break;

        case SellType.Item:
            itemName = TextResourceManager.instance.GetString(TextResourceManager.TextGroup.ITEM_NAME, m_itemSingle.id);
            break;
        default:
            break;
        }
        // Every "<Value>" in MENU text 54 is replaced by the name: a text "Sell <Value>?" with the
        // name "Sword" becomes "Sell Sword?".
        Regex regex = new Regex("<Value>");
        message = regex.Replace(message, itemName);

        StartMessage(message, MessageWindowNGUI.MessageLevel.Normal, MessageWindowNGUI.MessageType.OkCancel);           // メッセージウィンドウ開始（「売却する？」はい、いいえ）

        // 次の状態へ
        m_state = State.SellConfirm;
    }

    /// <summary>
    /// Instantiates a new window from the prefab on each call and overwrites m_messageWindow
    /// without destroying the previous one.
    /// </summary>
    private void StartMessage(string _message, MessageWindowNGUI.MessageLevel _level,
                                MessageWindowNGUI.MessageType _type)
    {
        // メッセージウィンドウを生成
        m_messageWindow = UnityEngine.Object.Instantiate(m_messageWindowPrefab) as MessageWindowNGUI;

        m_messageWindow.StartWindow(_message, 
                                    _level,
                                    _type);
    }

    /// <summary>
    /// ※State.SellConfirm      // 売却確認はい・いいえ
    /// </summary>
    void UpdateSellConfirm()
    {
        // Polled every frame until the player closes the window.
        if (!m_messageWindow.isEnd)
        {
            return;
        }

        switch (m_messageWindow.result)
        {
        case MessageWindowNGUI.Result.Ok:
            // 次の状態へ
            m_state = State.SellCommStart;
            break;

        case MessageWindowNGUI.Result.Cancel:
            // 詳細画面に戻る
            m_state = State.DetailStart;
            break;

        default:
            break;
        }

        // The window is destroyed whatever the result, and the reference is cleared.
        UnityEngine.Object.Destroy(m_messageWindow.gameObject);
        m_messageWindow = null;
        return;

    }

    /// <summary>
    /// ※State.SellCommStart;
    /// </summary>
    void UpdateSellCommStart()
    {
        // メッセージ作成
        string message = TextResourceManager.instance.GetString(TextResourceManager.TextGroup.MENU, 68);
        // The OutControl window stays up while the command runs; UpdateSellComm destroys it when
        // the command ends.
        StartMessage(message, MessageWindowNGUI.MessageLevel.Normal, MessageWindowNGUI.MessageType.OutControl);

        // 次の状態へ
        m_state = State.SellComm;

        DebugUtil.LogIxravio("売却コマンド送信");

        switch (m_sellType)
        {
        case SellType.Item:
            // The entry's containerNo and containerLocalIndex are turned back into a box container
            // for the request.
            m_shopComm = ShopCommBuy.StartItemSellFromItemBox (ItemBox.GetContainerToIndex(m_itemSingle.containerNo, m_itemSingle.containerLocalIndex) );
            break;

        case SellType.Weapon:
            m_shopComm = ShopCommBuy.StartWeaponSellFromItemBox (ItemBoxWeapon.GetContainerToIndex(m_weaponSingle.containerNo, m_weaponSingle.containerLocalIndex) );
            break;
        }

    }

    /// <summary>
    /// ※State.SellComm;
    /// </summary>
    void UpdateSellComm()
    {
        // No push flag is read in this state, so input is ignored until the command ends.
        if (!m_shopComm.isEnd)
        {
            return;
        }

        // Removes the waiting window created in UpdateSellCommStart.
        if (m_messageWindow != null)
        {
            UnityEngine.Object.Destroy(m_messageWindow.gameObject);
        }
        m_messageWindow = null;

        m_state = State.SellEndMessageStart;
    }

    /// <summary>
    /// ※State.SellEndMessageStart
    /// </summary>
    void UpdateSellEndMessageStart()
    {
        // メッセージ作成
        string message =  TextResourceManager.instance.GetString(TextResourceManager.TextGroup.MENU, 58);
        StartMessage(message, MessageWindowNGUI.MessageLevel.Normal, MessageWindowNGUI.MessageType.Ok);

        m_state = State.SellEndMessage;
    }

    /// <summary>
    /// ※State.SellEndMessage     // 売却成功メッセージ
    /// </summary>
    void UpdateSellEndMessage()
    {
        if (!m_messageWindow.isEnd)
        {
            return;
        }

        UnityEngine.Object.Destroy(m_messageWindow.gameObject);
        // Returning to Start rebuilds the shelf and replays the opening tweens for the next sale.
        m_state = State.Start;
    }



    /// <summary>
    /// 武器をプッシュ
    /// </summary>
    private void OnPushWeapon(ItemBoxWeaponSingle _weaponSingle)
    {
        // フラグ
        m_pushIcon = true;
        // The entry is kept for DetailStart; the flag counts only if Main is the state in the next
        // Update.
        m_weaponSingle = _weaponSingle;
    }

    // アイテムをプッシュしたとき
    private void OnPushItem(ItemBoxSingle _item)
    {
        DebugUtil.LogIxravio("onPushItem + " + _item.ToString() );

        m_pushIcon = true;
        m_itemSingle = _item;
    }

    /// <summary>
    /// キャンセルボタン押下
    /// </summary>
    private void OnPushButtonDetailCancel(GameObject _sender)
    {
        // Read only by UpdateDetail, so it counts only while the state is Detail.
        m_pushDetailCancel = true;
    }


    /// <summary>
    /// 売却ボタン押下
    /// </summary>
    private void OnPushButtonDetailSell(GameObject _sender)
    {
        m_pushDetailSell = true;
    }

    /// <summary>
    /// 戻るボタンを押下
    /// </summary>
    private void OnPushBackButton(GameObject _sender)
    {
        // Read only by UpdateMain, so it counts only in the Main state.
        m_pushBack = true;
    }
}
