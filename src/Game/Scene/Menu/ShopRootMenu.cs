/*
 * A shop root menu that shows the buy, sell and reinforce buttons and records which one the player
 * pushes. The owner calls Init, polls isEnd each frame, then reads result. Button callbacks only
 * write m_result or m_pushButtonBack. Update turns those values into the End state, which hides
 * the buttons. Init must run again before the menu can be reused.
 */
using UnityEngine;

/// <summary>
/// ショップの初期メニュー
/// </summary>
public sealed class ShopRootMenu : MonoBehaviour
{
	/// <summary>
	/// 結果
	/// </summary>
	public enum Result
	{
		/// <summary>
		/// No choice yet. UpdateMain treats any other value as the end of the menu.
		/// </summary>
		Invalid,		

		Buy,			// 購入
		Sale,			// 売却

		Reinrorce,		// 強化

		Back,			// 戻る
	}
	/// <summary>
	/// Init sets this view visible, so it must be assigned before Init is called.
	/// </summary>
	public GUIMyRoomPlayerStatusView m_playerStatusView = null;
	private MenuDragButton m_buttonBack	= null;			// 戻るボタン
	private MenuDragButton m_buttonBuy	= null;			// 購入ボタン
	private MenuDragButton m_buttonSale	= null;			// 売却ボタン
    private MenuDragButton m_buttonReinforce = null;    // 強化

	private SpriteObject m_spriteBuy = null;					// 購入ボタンスプライト
	private SpriteObject m_spriteSale = null;					// 売却ボタンスプライト
    private SpriteObject m_spriteReinforce = null;              // 強化ボタンスプライト

	/// <summary>
	/// ステート
	/// </summary>
	private enum State : int
	{
		Main,	// メイン


		End,	// 終了

	}

	private State		m_state			= State.Main;			// ステート
	private Result		m_result		= Result.Invalid;		// 結果
	/// <summary>
	/// Set by the back-button callback and cleared at the end of every Update, so a push counts
	/// only for the next Update that runs after it.
	/// </summary>
	private bool		m_pushButtonBack= false;				// 戻るボタンを押したかどうか

	/// <summary>
	/// 初期化。
	/// </summary>
	public void Init()
	{
		// Resetting both fields lets the menu be reused after it has reached End.
		m_state	= State.Main;
		m_result= Result.Invalid;

		this.SetVisible( true );
		m_playerStatusView.visible = true;
	}

	/// <summary>
	/// 終了しているかどうか
	/// </summary>
	public bool isEnd
	{
		get { return m_state == State.End; }
	}

	/// <summary>
	/// 結果の取得
	/// </summary>
	public Result result
	{
		get { return m_result; }
	}

	/// <summary>
	/// Awake
	/// </summary>
	void Awake()
	{
		// The child object names must match these strings exactly.
		m_buttonBuy = this.transform.FindChild( "ButtonBuy" ).GetComponent<MenuDragButton>();
		m_buttonSale = this.transform.FindChild( "ButtonSale" ).GetComponent<MenuDragButton>();
        m_buttonReinforce = this.transform.FindChild("ButtonReinforce").GetComponent<MenuDragButton>();

		m_spriteBuy = this.transform.FindChild( "SpriteButtonBuy" ).GetComponent<SpriteObject>();
		m_spriteSale = this.transform.FindChild( "SpriteButtonSale" ).GetComponent<SpriteObject>();
        m_spriteReinforce = this.transform.FindChild("SpriteButtonReinforce").GetComponent<SpriteObject>();

		// The back button is searched for across the whole scene, not under this transform.
		m_buttonBack	= GameObject.Find( "ButtonBack" ).GetComponent<MenuDragButton>();
	}

	/// <summary>
	/// Start
	/// </summary>
	void Start()
	{
		// itemNo holds the Result cast to int, so the shared OnPushButton can cast it back. For
		// example, Sale is 2, which maps back to Result.Sale.
		m_buttonBuy.itemNo	= (int)Result.Buy;
		m_buttonSale.itemNo	= (int)Result.Sale;
        m_buttonReinforce.itemNo = (int)Result.Reinrorce;

		m_buttonBuy.onPush		+= OnPushButton;
		m_buttonSale.onPush		+= OnPushButton;
        m_buttonReinforce.onPush += OnPushButton;

		m_buttonBack.onPush		+= OnPushButtonBack;
	}

	/// <summary>
	/// 表示ON/OFF
	/// </summary>
	void SetVisible( bool _visible )
	{
		// The back button is not hidden here.
		m_buttonBuy.visible = _visible;
		m_buttonSale.visible = _visible;
        m_buttonReinforce.visible = _visible;

		m_spriteBuy.visible = _visible;
		m_spriteSale.visible = _visible;
        m_spriteReinforce.visible = _visible;
	}

	/// <summary>
	/// Update
	/// </summary>
	void Update()
	{
		switch( m_state ){
		case State.Main:
			UpdateMain();
			break;
		case State.End:
			break;
		}

		m_pushButtonBack = false;
	}

	/// <summary>
	/// 更新・メイン
	/// </summary>
	void UpdateMain()
	{
		// This runs after any button push in the same frame, so Back overrides it.
		if( m_pushButtonBack ){
			m_result    = Result.Back;
            DebugUtil.LogIxravio("ショップから戻ります");
		}

		// Once the state is End, Update does nothing more until Init is called again.
		if( m_result != Result.Invalid ){
			m_state	= State.End;
			SetVisible( false );
			return;
		}
	}

	/// <summary>
	/// ボタンを押した
	/// </summary>
	void OnPushButton( MenuDragButton _button )
	{
		m_result	= (Result)_button.itemNo;
	}

    /// <summary>
    /// 戻るボタンを押した
    /// </summary>
    /// <param name="_button"></param>
    void OnPushButtonBack(MenuDragButton _button)
    {
        m_pushButtonBack = true;
    }
}
