using UnityEngine;
using System.Text;
using Debug = UnityEngine.Debug;

public sealed class TitleScene : MonoBehaviour
{
	// タイトルの状態
	private enum State {
		Init,
		LogoFadeIn,
		Logo,
		LogoEffectWait,
		WaitLogInStart,
		WaitLogIn,
		FirstInfomationStart,
		FirstInfomation,
		ResourceUpdateStart,
		ResourceUpdate,
		FirstMenuStart,
		FirstMenu,
		InfomationStart,
		Infomation,
		Title,
		EndFadeStart,
		EndFadeWait,
		End,
		ConnectFailedStart,
		ConnectFailed,
		ConnectFailedAfter,
		BANorMaintenanceStart,
		BANorMaintenanceLoop,
		AutoUpdatePluginRunning,
		OldTitle,
		Exit,
	}


	// オンラインの状態
	private enum ServerState {
		WaitFirstChange,
		WaitCommand,
		ConnectSuccess,
		Connect,
		DisConnect,
		BANorMaintenance,
		NotLastestVersion,
		GarnorexIdError,					// ID取得エラー
	}



	private const float UPDATE_END_SOUND_TIME = 1.0f;

	//各種関数を呼ぶ間の待機時間
	private const float WAIT_TIME = 0.5f;

	//タイトルのZ
	private const float DISP_Z_GAME_TITLE = 50.0f;

	// サーバーに繋げました。のメッセージを出す最低の時間
	private const float SERVER_WAIT_MESSAGE_MIN_TIME = 1.0f;

	public Object m_titlePrefab = null;
	public Object m_messageWindowPrefab = null;
	public GameObject m_debugObject = null;
	private MessageWindow m_messageWindow = null;
	private MessageWindow m_errorMessage = null;
	public ResourceUpdate m_resourceUpdate;
	private State m_state = State.Init;
	private ServerState m_serverState;
	private bool m_notLastestVersion = false;

	// サーバー接続クラス
	private OnlineBehaviour m_onlineBehaviour = null;

	private bool m_pushStart = false; 			//スタートを押した時にＯｎ
	private bool m_informationMessageSetEnd = false;

	private float m_timer = 0.0f;
	private float m_messageTimer = 0.0f;		// 回線状態メッセージ用のタイマー

	private float m_updateTimer = 0.0f;		//アップデート音エフェクト用のタイマー

	//接続したらスタートを押せるようにするボタン
	private MenuDragButton
		m_buttonFirstGameStart = null,
		m_buttonFirstInformation = null,
		m_buttonFirstSupport = null,
		m_buttonFirstExit = null;

	private MenuDragButton
		m_buttonInfomationBack = null;

	private TextMesh
		m_fontFirstGameStart = null,
		m_fontFirstInfomation = null,
		m_fontFirstSupport = null,
		m_fontFirstExit;

	private SystemFont m_infomationMessage = null;

	// インフォメーション関連
	private SpriteObject	m_spriteInfomationWindow;
	private SpriteObject	m_spriteInfomationWindowBack;
	private SpriteObject	m_spriteGarnorexLogo;
	
	private bool	m_pushInfomation;
	private bool	m_pushInfomationBack;

	private byte	m_getCommResut;	// LogIn受け取り結果
	
	// LogoFadeIn用
	public float	m_garnorexFadeTime = 0.5f;
	public float	m_garnorexLogoWaitTime = 1.0f;
	
	private float	startTime;

	// errorのコードを格納
	private readonly uint ATP_ERR_NO_GOOGLE_ID = 0x80000001;
	private uint error_code;
	private bool b_error_atp;

	private bool	m_debugFirstDump =	true;

    // 認証トークン
    private string    m_garnorex_auth_token;

	public int		m_debugCommState;

	private bool m_charaLoadRequestEnd = false;
	private bool m_titleCreateEnd = false;
	private float	m_waitTimer;

	private bool		is_init_asbplgin = true;

	// google playプレイストア
	// 古いバージョンへ誘導する場合にアプリを開くURL
	static readonly string	OLD_VARSION_URL = "https://market.android.com/details?id=com.garnorex.fgun";

	private readonly string	winedit_id = "UnitywiN0228";

	private readonly bool	b_enable_garnorex_auth = true;

	int characterCount
	{
		get
		{
			return PlayerData.instance.characterCount;
		}
	}
	/// <summary>
	/// 初期化.
	/// </summary>
	void Awake()
	{
		TextResourceManager.instance.Load( TextResourceManager.TextGroup.MENU );

		// サーバー接続のシングルトンを取得
		m_onlineBehaviour = OnlineBehaviour.Instance();

        // トークンをゲットだぜ
        GarnorexTokenPluginWorks();

		// メニュー取得
		GameObject mainMenu = transform.FindChild( "TitleMenu" ).gameObject;
		GameObject infomationMenu = transform.FindChild( "InfomationMenu" ).gameObject;
		
		m_infomationMessage = infomationMenu.transform.FindChild( "FontInfomationMessage" ).GetComponent<SystemFont>();
			
		m_buttonFirstGameStart = mainMenu.transform.FindChild( "ButtonGameStart" ).gameObject.GetComponent<MenuDragButton>();
		m_buttonFirstInformation = mainMenu.transform.FindChild( "ButtonInfomation" ).gameObject.GetComponent<MenuDragButton>();
		m_buttonFirstSupport = mainMenu.transform.FindChild( "ButtonSupport" ).gameObject.GetComponent<MenuDragButton>();
		m_buttonFirstExit = mainMenu.transform.FindChild( "ButtonExit" ).gameObject.GetComponent<MenuDragButton>();

		m_buttonInfomationBack = transform.FindChild( "ButtonInfomationBack" ).gameObject.GetComponent<MenuDragButton>();

		m_fontFirstGameStart = GameObject.Find( "FontGameStart" ).GetComponent<TextMesh>();
		m_fontFirstInfomation = GameObject.Find( "FontInfomation" ).GetComponent<TextMesh>();
		m_fontFirstSupport = GameObject.Find( "FontSupport" ).GetComponent<TextMesh>();
		m_fontFirstExit = GameObject.Find( "FontExit" ).GetComponent<TextMesh>();

		// インフォメーション関連
		m_spriteInfomationWindow = GameObject.Find( "SpriteInfomationWindow" ).GetComponent<SpriteObject>();
		m_spriteInfomationWindowBack = GameObject.Find( "SpriteInfomationBackButton" ).GetComponent<SpriteObject>();
		m_spriteGarnorexLogo = GameObject.Find( "SpriteGarnorex").GetComponent< SpriteObject >();
		
		m_fontFirstGameStart.text = TextResourceManager.instance.GetString( TextResourceManager.TextGroup.MENU, 8 );
		m_fontFirstInfomation.text = TextResourceManager.instance.GetString( TextResourceManager.TextGroup.MENU, 9 );
		m_fontFirstSupport.text = TextResourceManager.instance.GetString( TextResourceManager.TextGroup.MENU, 10 );
		m_fontFirstExit.text = TextResourceManager.instance.GetString( TextResourceManager.TextGroup.MENU, 11 );
	}

			
	/// <summary>
	/// 最初のメニューボタンの表示切替
	/// </summary>
	/// <param name="_visible"></param>
	void FirstMenuVisible( bool _visible )
	{
		DebugUtil.LogIxravio( "FirstMenuVisible visible = " + _visible );
		m_buttonFirstGameStart.visible = _visible;
		m_buttonFirstInformation.visible = _visible;
		m_buttonFirstSupport.visible = _visible;
		m_buttonFirstExit.visible = _visible;

		m_fontFirstGameStart.renderer.enabled = _visible;
		m_fontFirstInfomation.renderer.enabled = _visible; 
		m_fontFirstSupport.renderer.enabled = _visible; 
		m_fontFirstExit.renderer.enabled = _visible; 
	}

	/// <summary>
	/// インフォメーションの表示非表示
	/// </summary>
	/// <param name="_visible"></param>
	void InfomationMenuVisible( bool _visible )
	{

		m_spriteInfomationWindow.visible = _visible; 
		m_spriteInfomationWindowBack.visible = _visible; 
		m_infomationMessage.enabled = _visible;

	}

	
	void Start()
	{

		SceneManager.instance.OnStartMenuTitle();
		SoundManager.instance.PlayBGM( SoundID.BGM_MENU_TITLE );
		LoadingDisp.instance.needDisp = false;

		startTime = Time.time;

		// メニュー初期化
		FirstMenuVisible( false );
		
		m_buttonFirstGameStart.onPush += OnPushStart;
		m_buttonFirstExit.onPush += OnPushButtonExit;
		m_buttonFirstInformation.onPush += OnPushButtonInfomation;
		m_buttonFirstSupport.onPush += OnPushButtonSupport;
		m_buttonInfomationBack.onPush += OnPushButtonInfomationBack;

		// 現在の状態を取得（サーバー電源落ちてるとここで止まる＼(’曾’)／）
		byte result = m_onlineBehaviour.getComm();
		switch ( result ) { 
			case 0:		// 初期値
						// 開始位置は最初に置いておく
			case 1:		// 通信待機中
			case 3:		// 通信処理完了
				// 待機状態に設定
				m_serverState = ServerState.WaitCommand;
				m_onlineBehaviour.setCommQueue( 1, 0 );
				break;
	
			case 2:		// 送受信データチェック
				m_serverState = ServerState.ConnectSuccess;
				break;
	
			default: 
				DebugUtil.LogError( "getComm UnknownResult " + result );
				break;
		}

		// シーンの状態遷移
		SceneManager.instance.OnStartTitleMenu();	
		
		Fade.instance.BlackIn( WAIT_TIME, 0.0f );



		if ( PlayerData.instance == null ) {
			GameObject playerDataObject = new GameObject( "PlayerData" );
			playerDataObject.AddComponent<PlayerData>();
		}

		// メニューデフォルト非表示
		InfomationMenuVisible( false );

		// Sprite非表示
		m_spriteGarnorexLogo.color = new Color( 0.0f, 0.0f, 0.0f, 0.0f );
	}
	
	/// <summary>
	/// 逐次更新処理
	/// </summary>
	void Update() {

		// 状態に応じた処理
		switch ( m_state )
		{
		case State.Init:
			UpdateInit();
			break;
		case State.LogoFadeIn:
			UpdateLogoFadeIn();
			break;
		case State.Logo:
			UpdateLogo();
			break;
		case State.LogoEffectWait:
			UpdateLogoEffectWait();
			break;
		case State.WaitLogInStart:
			UpdateWaitLogInStart();
			break;
		case State.WaitLogIn:
			UpdateWaitLogIn();
			break;
		case State.FirstInfomationStart:
			UpdateFirstInfomationStart();
			break;
		case State.FirstInfomation:
			UpdateFirstInfomation();
			break;
		case State.ResourceUpdateStart:
			UpdateResourceUpdateStart();
			break;
		case State.ResourceUpdate:
			UpdateResourceUpdate();
			break;
		case State.FirstMenuStart:
			UpdateFirstSelectStart();
			break;
		case State.FirstMenu:
			UpdateFirstSelect();
			break;
		case State.InfomationStart:
			UpdateInfomationStart();;
			break;
		case State.Infomation:
			UpdateInfomation();
			break;
		case State.Title:
			UpdateTitle();
			break;
		case State.EndFadeStart:
			UpdateEndFadeStart();
			break;
		case State.EndFadeWait:
			UpdateEndFadeWait();
			break;
		case State.End:
			UpdateEnd();
			break;
			
		case State.ConnectFailedStart:
			UpdateConnectFailedStart();
			break;
		case State.ConnectFailed:
			UpdateConnectFailed();
			break;
		case State.ConnectFailedAfter:
			UpdateConnectFailedAfter();
			break;

		case State.BANorMaintenanceStart:
			UpdateBANorMaintenanceStart();
			break;

		case State.BANorMaintenanceLoop:
			UpdateBANorMaintenanceLoop();
			break;
		case State.AutoUpdatePluginRunning:
			UpdateAutoUpdatePluginRunning();
			break;
		case State.OldTitle:
			SceneManager.LoadLevelTitleDirect();
			break;
		}

		// サーバーの状態に応じた処理
		UpdateServer();

		// ボタン押したフラグオフに
		m_pushStart = false;
		m_pushInfomation = false;
		m_pushInfomationBack = false;
	}


	/// <summary>
	/// サーバーの状態に応じた処理
	/// </summary>
	void UpdateServer()
	{
		if ( m_onlineBehaviour == null ) {
			return;
		}

		byte	commResut = m_onlineBehaviour.getComm();
		m_debugCommState = commResut;
		
#if DEBUG_ENABLE
		if ( m_debugFirstDump || m_getCommResut != commResut  ) {
			DebugUtil.LogIxravio( "getComm() = " + commResut );
			m_getCommResut = commResut;
			m_debugFirstDump = false;
		}
#endif
		switch ( m_serverState ) 
		{

		case ServerState.WaitFirstChange:
			UpdateWaitFirstChange();
			break;
		case ServerState.WaitCommand:
			UpdateServerWaitConnect();
			break;
		case ServerState.ConnectSuccess:
			UpdateConnectSuccess();
			break;
		case ServerState.Connect:
			UpdateServerConnect();
			break;
		case ServerState.DisConnect:
			UpdateServerDisConnect();
			break;
		}
	}


	/// <summary>
	/// サーバーとの接続待機時はここにくる
	/// </summary>
	void UpdateWaitFirstChange()
	{
		byte commResut = m_onlineBehaviour.getComm();
		byte loginResult = m_onlineBehaviour.Get_loginresult();

		if ( commResut != 0 || loginResult != 0 ) {
			m_serverState = ServerState.WaitCommand;
		}
		
	}

	
	/// <summary>
	/// 接続できるか確認
	/// </summary>
	void OnConnectEnd()
	{
		// バージョンが入り終わった時
		if ( m_onlineBehaviour.Get_server_version() == 0 ) {
			return;
		}

		// 接続成功
		// バージョンが最新か？
		if ( m_onlineBehaviour.Isnot_lastest_version() ) {
			m_serverState = ServerState.NotLastestVersion;
			m_notLastestVersion = true;
			DebugUtil.LogWarning( "バージョンが最新でないため接続できません" );						
		}
		else {
			m_serverState = ServerState.ConnectSuccess;
			DebugUtil.Log( "サーバに正常に接続しました" );
		}
	}
	
	/// <summary>
	/// サーバーに接続できたかどうか待つ
	/// </summary>
	void UpdateServerWaitConnect() {
		
		byte commResut = m_onlineBehaviour.getComm();
		byte loginResult = m_onlineBehaviour.Get_loginresult();
		
		// コマンドの結果を取得
		if ( loginResult != 0 ) {
				
			if ( loginResult == 127 ) {					// ログイン成功
				OnConnectEnd();
				return;
			}
			else if( loginResult == 16 ) {					// 認証コードエラー
				m_serverState = ServerState.GarnorexIdError;
			}
			else {
				m_serverState = ServerState.BANorMaintenance;
				DebugUtil.LogWarning( "BANかメンテで接続できません result = " + loginResult );
			}
			return;
		}
		
		switch ( commResut ) {
			case 0:		// 初期値
				m_serverState = ServerState.DisConnect;
				DebugUtil.LogWarning( "サーバに正常に接続できません(サーバの電源落ちてたりしませんか？)" );
				break;
	
			case 1:		// 通信待機中
				break;
	
			case 2:		// 通信データ正当性チェック
			case 3:		// 通信処理完了
				OnConnectEnd();
				break;
	
			default: 
				DebugUtil.LogError( "getComm UnknownResult " + commResut );
				break;
		}
	}

	
	/// <summary>
	/// 接続成功した時にはここにくる
	/// </summary>
	void UpdateConnectSuccess() {
		
		m_serverState = ServerState.Connect;
		
	}
	
	
	/// <summary>
	/// サーバーに接続中はここにくる
	/// </summary>
	void UpdateServerConnect() {
		
		// キャラクターのロードリクエストを投げる
		if( ( PlayerData.instance != null ) && ( m_charaLoadRequestEnd == false ) ) {
			SceneManager.instance.OnConnectServer();
			PlayerData.instance.AllCharacterDataLoadRequest();
			m_charaLoadRequestEnd = true;
		}
		
		// インフォメーション
		if ( m_informationMessageSetEnd == false ) {
			// サーバーの読み込み完了チェック
			if( m_onlineBehaviour.getSysmes() != null ) {
				m_infomationMessage.text = m_onlineBehaviour.getSysmes();
				DebugUtil.LogIxravio( "インフォメーション受信" );
				DebugUtil.LogIxravio( m_onlineBehaviour.getSysmes() );
				m_informationMessageSetEnd = true;
			}
		}
	}

	
	/// <summary>
	/// サーバーとの接続失敗時(ネットが通じないとかで、サーバーのPINGが通らない)はここにくる
	/// </summary>
	void UpdateServerDisConnect() {
	}

	//!brief  トークンプラグイン　たたき
	void GarnorexTokenPluginWorks() {
		DebugUtil.LogQualenix( "### TestPluginActivity" );
		
		AndroidJavaClass up = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject curActivity = up.GetStatic<AndroidJavaObject>("currentActivity");

		DebugUtil.LogQualenix( "### AndroidAuthUtil" );
		AndroidJavaObject _pluginUtil = new AndroidJavaObject("com.garnorex.fgun.AndroidAuthUtil");

		DebugUtil.LogQualenix( "### AndroJavaObj::Call<>" );
		m_garnorex_auth_token = _pluginUtil.Call<string>("GetGarnorexToken", curActivity);

		error_code = (uint)_pluginUtil.Call<int>("GetErrorCode");

		if ( error_code != 0 ) {
			b_error_atp = true;
			if (ATP_ERR_NO_GOOGLE_ID == error_code) {
				// エラー用処理
			}
			Debug.LogWarning( "### Garnorex Token Plugin ErrCode = " + error_code.ToString( "X8" ) );
		}
		
		// エディタでプレイされてた時に
		if ( Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXEditor) {
			
			// Debug用にキャラクター名の情報からHostNameを取る
			byte[]	_Login_lock = m_onlineBehaviour.clientHostName;
			string	temptoken = (string)(winedit_id + "");
			byte[]	UTF16Bytes = Encoding.Unicode.GetBytes(temptoken);
			if( UTF16Bytes.Length / 2 < _Login_lock.Length ) {
				for ( int i = 0; i < UTF16Bytes.Length / 2; ++i ) {
					_Login_lock[ _Login_lock.Length - ( UTF16Bytes.Length / 2 ) + i ] = UTF16Bytes[i * 2];
				}
			}else {
				for ( int i = 0; i < _Login_lock.Length; ++i ) {
					_Login_lock[i] = UTF16Bytes[i * 2];
				}
			}
			DebugUtil.LogQualenix( "### HostName=" + _Login_lock + " Len=" + _Login_lock.Length );
			m_onlineBehaviour.Login_lock = 0;
		}else if ( Application.platform == RuntimePlatform.Android ) {
			if ( m_garnorex_auth_token != null ) {
				DebugUtil.LogQualenix( "### garnorex plugin successed!" );
				byte[] _Login_lock = m_onlineBehaviour.clientHostName;
				
				if (_Login_lock != null) {
					int	len = _Login_lock.Length;
					if ( m_garnorex_auth_token.Length < len ) {
						len = m_garnorex_auth_token.Length;
					}
					
					DebugUtil.LogQualenix( "### HostName=" + _Login_lock + " _len=" + len );
					
					if ( b_enable_garnorex_auth) {
						System.Text.Encoding enc = System.Text.Encoding.UTF8;
						if (enc != null) {
							
							byte[] b = enc.GetBytes(m_garnorex_auth_token);
							
							DebugUtil.LogQualenix( "#### " + b + "len=" + b.Length );
							for ( int i = 0; i < len; ++i ) {
								_Login_lock[i] = b[i];
								DebugUtil.LogQualenix( "####[" + i + "]" );
							}
							m_onlineBehaviour.Login_lock = 0;
						}else {
							m_onlineBehaviour.Login_lock = -1;
						}
					}else {
						m_onlineBehaviour.Login_lock = -1;
					}
				} else {
					m_onlineBehaviour.Login_lock = -1;
				}
			}else {
				b_error_atp = true;
				m_onlineBehaviour.Login_lock = -1;
			}
		}else {
			m_onlineBehaviour.Login_lock = -1;
		}
		is_init_asbplgin = true;
	}

	void UpdateInit()	    
	{
		if ( is_init_asbplgin )
		{
			if ( b_error_atp ) {
				// エラー文章取得
				string text = TextResourceManager.instance.GetString( TextResourceManager.TextGroup.MENU, 16);
				// メッセージウィンドウ表示
				StartMessage ( text, MessageWindow.MessageLevel.Error, MessageWindow.MessageType.Ok );
				// ログイン時の地味なアレを抑止するために BANorMaintenanceLoop ステートにセットしてよー
				m_state = State.BANorMaintenanceLoop;				
			} else {
				m_state = State.LogoFadeIn;
				m_titleCreateEnd = false;
			}
		}
	}



	/// <summary>
	/// LogoをFadeInしていく
	/// </summary>
	void UpdateLogoFadeIn()
	{
		m_timer += Time.deltaTime;
		
		float currentAlpha = m_timer / m_garnorexFadeTime;
		currentAlpha = Mathf.Clamp( currentAlpha, 0.0f, 1.0f );
		m_spriteGarnorexLogo.color = new Color( 1.0f, 1.0f, 1.0f, currentAlpha );

		if ( m_timer >= m_garnorexFadeTime ) {
			m_timer = 0.0f;
			m_state = State.Logo;
		}

	}



	/// <summary>
	/// Logoを見てる状態
	/// </summary>
	void UpdateLogo()
	{

		m_waitTimer += Time.deltaTime;

		// タッチされたらWaitTimeを最後にしてしまう。
		InputTouchResource resource = InputTouchProxy.instance.RegistTouchAnywhere( "Logo" );
		if ( resource != null ) {
			resource.Release();
			m_waitTimer = m_garnorexLogoWaitTime;
		}


		if ( m_waitTimer < m_garnorexLogoWaitTime ) {
			return;
		}

		//色かえるか
		float useTime = m_garnorexFadeTime;

		m_timer +=Time.deltaTime;
		if ( m_timer >= useTime ) {

			m_state = State.LogoEffectWait;

			m_spriteGarnorexLogo.visible = false;

			m_timer = 0.0f;

			// 既にCreate済みの場合は何もしない
			if ( m_titleCreateEnd == false && ( m_titlePrefab != null ) ) {
				GameObject title = (GameObject)Instantiate( m_titlePrefab );
				Vector3 pos = title.transform.position;
				pos.z = DISP_Z_GAME_TITLE;
				title.transform.position = pos;

				m_titleCreateEnd = true;
			}
			
		}

		// ここからLogoFadeOutの処理
		float alpha = 1.0f; 
				
		m_timer = Mathf.Clamp( m_timer, 0.0f, useTime );
		alpha = m_timer / m_garnorexFadeTime;
		alpha = Mathf.Clamp( alpha, 0.0f, 1.0f );
		alpha = 1.0f - alpha;
		m_spriteGarnorexLogo.color = new Color( 1.0f, 1.0f, 1.0f, alpha );

	}


	/// <summary>
	/// Logo終わったあと、すこし時間を開ける
	/// </summary>
	void UpdateLogoEffectWait()
	{
		float time = 1.0f;
		m_timer += Time.deltaTime;
		if ( m_timer >= time ) {
			m_state = State.WaitLogInStart;
			m_timer = 0;
		}
	}


	void UpdateWaitLogInStart()
	{
		// 通信中アニメーション、メッセージ表示
		string text = TextResourceManager.instance.GetString( TextResourceManager.TextGroup.MENU, 12 );
		
		GameObject obj = (GameObject)Instantiate( m_messageWindowPrefab );
		
		m_messageWindow = obj.GetComponent<MessageWindow>();
		
		m_messageWindow.StartWindow( text, MessageWindow.MessageLevel.Silent, MessageWindow.MessageType.OutControl );

		// タイマー初期化
		m_messageTimer = 0.0f;

		// ログイン待ち処理へ
		m_state = State.WaitLogIn;
	}


	void UpdateWaitLogIn()
	{
		// ログイン待ち絶対時間最低１秒
		m_messageTimer += Time.deltaTime;
		if ( m_messageTimer < SERVER_WAIT_MESSAGE_MIN_TIME ) {
			return;
		} else {
			m_messageTimer = SERVER_WAIT_MESSAGE_MIN_TIME;
		}

		// サーバーのステータスが変わるまでは何もしない
		if (m_serverState == ServerState.WaitCommand) {
			return;
		}

		// 次へ
		m_state = State.FirstInfomationStart;

		// 最低１秒のビジー回線待ち解除
		m_messageWindow.EndWindow();

		// サーバーの状態
		switch ( m_serverState ) {
		case ServerState.DisConnect:
			m_state = State.ConnectFailedStart;
			break;

		default:
			if ( m_debugObject != null ) {
				Destroy( m_debugObject );
				m_debugObject = null;
			}
			break;
		}

	}
	
	
	void UpdateFirstInfomationStart()
	{
		// ボタンフラグリセット
		m_pushInfomationBack = false;

		// これでTheEnd
		InfomationMenuVisible( true );
		m_state = State.FirstInfomation;

		if ( m_onlineBehaviour.getSysmes() != null ) {
			m_infomationMessage.text = m_onlineBehaviour.getSysmes();
		}
	}
	
	void UpdateFirstInfomation()
	{
		// 戻るボタンを押したら
		if ( m_pushInfomationBack ) {
			InfomationMenuVisible( false );
			m_state = State.ResourceUpdateStart;
			
			// エラーの場合は処理
			switch ( m_serverState ) {
			case ServerState.DisConnect:
				m_state = State.ConnectFailedStart;
				break;

			case ServerState.BANorMaintenance:
			case ServerState.NotLastestVersion:
			case ServerState.GarnorexIdError: // IDによるエラー
				m_state = State.BANorMaintenanceStart;
				break;

			default:
				if ( m_debugObject != null ) {
					Destroy( m_debugObject );
					m_debugObject = null;
				}
				
				break;
			}
		}
	}
	
	void UpdateResourceUpdateStart()
	{
		m_resourceUpdate.StartUpdate();
		m_state = State.ResourceUpdate;
	}
	
	void UpdateResourceUpdate()
	{
		m_updateTimer += Time.deltaTime;

		if ( m_resourceUpdate.isEnd == true ) {
			// 次のステップへ
			m_state = State.FirstMenuStart;

			SoundManager.instance.Load( SoundGroupID.SYSTEM_BUNDLE );
			
			if ( m_updateTimer >= UPDATE_END_SOUND_TIME ) {
				SoundManager.instance.Play( SoundID.SE_SYSTEM_DECIDE );
			}
			
		}
	}
	
	void UpdateFirstSelectStart()
	{
		// 始める待ち状態に
		m_state = State.FirstMenu;

		FirstMenuVisible( true );
	}
	
	void UpdateFirstSelect()
	{
		if ( m_pushStart ) {
			DebugUtil.LogIxravio( "開始" );
			// メニュー無効化
			FirstMenuVisible( false );
			
			m_state = State.EndFadeStart;
			return;
		}

		if ( m_pushInfomation ) {
			// メニュー無効化
			FirstMenuVisible( false );
			m_state = State.InfomationStart;
			return;
		}
	}

	void UpdateInfomationStart() {
		m_state = State.Infomation;
		InfomationMenuVisible( true );
	}

	void UpdateInfomation() {
		if ( m_pushInfomationBack ) {
			InfomationMenuVisible( false );
			m_state = State.FirstMenuStart;
			return;
		}
	}
	
	void UpdateTitle()
	{
		if ( m_pushStart ) {
			DebugUtil.LogIxravio( "開始" );
			m_state = State.EndFadeStart;
			return;
		}
	}
	
	void UpdateEndFadeStart()
	{
		LoadingDisp.instance.needDisp = true;
		
		m_state = State.EndFadeWait;
		
		m_timer = WAIT_TIME;
	}
	
	void UpdateEndFadeWait()
	{
		m_timer -= Time.deltaTime;
		
		if ( m_timer <= 0 ) {

			// 終了状態へ
			m_state = State.End;
			
			// シーンの状態遷移
			SceneManager.instance.CharacterSelectStart();

			Debug.Log( "Font Plugin Load..." );
			GameObject targetObject = new GameObject( "SYstemfontRenderer" );
			targetObject.AddComponent< SystemFontRenderer>();
		}
	}
	
	void UpdateEnd()
	{
	}
	
	// サーバーに繋げなかったのでもう一度試す場合に入ります
	void UpdateConnectFailedStart() {
		
		GameObject obj = (GameObject)Instantiate( m_messageWindowPrefab );
		
		string text = TextResourceManager.instance.GetString( TextResourceManager.TextGroup.MENU, 23 );
		
		m_errorMessage = obj.GetComponent<MessageWindow>();
		
		m_errorMessage.StartWindow( text, MessageWindow.MessageLevel.Warning, MessageWindow.MessageType.OkCancel );
		
		m_state = State.ConnectFailed;
	}
	
	void UpdateConnectFailed()
	{
		// ウィンドウが表示されてる間
		if ( m_errorMessage.isEnd == false ) {
			return;
		}
		
		MessageWindow.Result result = m_errorMessage.result;
		
		switch ( result ) {
		case MessageWindow.Result.Cancel:
			//Cancelは終了
			m_state = State.Exit;
			Application.Quit();
			return;
		}
		
		// 破棄
		Destroy( m_errorMessage.gameObject );
		m_errorMessage = null;
		
		//サーバー再接続
		m_onlineBehaviour.setCommQueue( 1, 0 );
		
		m_state = State.ConnectFailedAfter;
	}
	
	void UpdateConnectFailedAfter()
	{

		//サーバーの接続待ち
		if ( m_onlineBehaviour.getComm() != 0 )
		{
			// サーバー接続待機にサーバー待機コマンド 
			m_serverState = ServerState.WaitCommand;

			// メッセージ処理へ戻る
			// 最初の状態へ戻る
			m_state = State.WaitLogInStart;
		}

	}

	/// <summary>
	/// BAN_OR_メンテで接続が失敗した場合はここに来る
	/// </summary>
	void UpdateBANorMaintenanceStart() {

		// メッセージ表示
		GameObject obj = (GameObject)Instantiate( m_messageWindowPrefab );
		m_messageWindow = obj.GetComponent<MessageWindow>();

		string text = string.Empty;

		switch ( m_serverState ) {

		case ServerState.NotLastestVersion:
			text = TextResourceManager.instance.GetString( TextResourceManager.TextGroup.MENU, 17);
			break;

		case ServerState.BANorMaintenance:
			text = TextResourceManager.instance.GetString( TextResourceManager.TextGroup.MENU, 15);
			break;
			
		case ServerState.GarnorexIdError:
			text = TextResourceManager.instance.GetString( TextResourceManager.TextGroup.MENU, 18);
			break;
			
		default:
			text = TextResourceManager.instance.GetString( TextResourceManager.TextGroup.MENU, 18);
			break;
		}
				
		if ( m_onlineBehaviour.Get_loginresult() == 254 ) {
			text = TextResourceManager.instance.GetString( TextResourceManager.TextGroup.MENU, 14);
		}
		
		m_messageWindow.StartWindow( text, MessageWindow.MessageLevel.Error, MessageWindow.MessageType.Ok );
		
		m_state = State.BANorMaintenanceLoop;

	}

	/// <summary>
	/// メッセージウィンドウを表示する
	/// </summary>
	/// <param name="_text"></param>
	/// <param name="_level"></param>
	/// <param name="_type"></param>
	void StartMessage( string _text, MessageWindow.MessageLevel _level, MessageWindow.MessageType _type ) {

		GameObject obj = (GameObject)Instantiate( m_messageWindowPrefab );
		m_messageWindow = obj.GetComponent<MessageWindow>();
		m_messageWindow.StartWindow( _text, _level, _type );

	}

	void UpdateBANorMaintenanceLoop() {

		if ( m_messageWindow.isEnd ) {

			// オーケーボタンを押しました
			//アプリケーション終了
			if ( m_notLastestVersion ) {
				
				Application.OpenURL( OLD_VARSION_URL );
				
				// 連打で開くのをやめさせる
				m_state = State.AutoUpdatePluginRunning;
			} else {
				Application.Quit();
			}
		}
	}

	void UpdateAutoUpdatePluginRunning() {

		Application.Quit();
	}

	/// <summary>
	/// スタートを押した時にコールバック
	/// </summary>
	void OnPushStart( MenuDragButton _button )
	{
		m_pushStart = true;
	}

	void OnPushButtonInfomation( MenuDragButton _button ) 
	{
		m_pushInfomation = true;
	}
	
	void OnPushButtonSupport( MenuDragButton _button ) 
	{
		Application.OpenURL( "http://game-support.example/support" );
	}

	void OnPushButtonExit( MenuDragButton _button ) 
	{
		DebugUtil.LogIxravio( "終了" );
		Application.Quit();
	}
	
	void OnPushButtonInfomationBack( MenuDragButton _back ) 
	{
		m_pushInfomationBack = true;
	}
	
	/// <summary>
	/// 各種情報表示
	/// </summary>
	void OnGUI()
	{
		if ( !DebugEnvironment.ixravio ) {
			return;
		}

		int drawLeft = 50;
		int drawHeight = 30;
		
		if ( m_onlineBehaviour != null ) {
			
			GUI.Label ( new Rect(100, drawLeft, 250, 30), "getComm()=" + m_onlineBehaviour.getComm());
			drawLeft += drawHeight;
			
			GUI.Label ( new Rect(100, drawLeft, 250, 30), "Get_loginresult()=" + m_onlineBehaviour.Get_loginresult());
			drawLeft += drawHeight;
			
			GUI.Label ( new Rect(100, drawLeft, 250, 30), "serverState = " + m_serverState);
			drawLeft += drawHeight;			

			GUI.Label ( new Rect(100, drawLeft, 250, 30), "state = " + m_state);
			drawLeft += drawHeight;			

			if ( PlayerData.instance.enableCharacterCount ) {
				GUI.Label ( new Rect(100, drawLeft, 250, 30), "characterCount = " + PlayerData.instance.characterCount );
				drawLeft += drawHeight;			
			}

			GUI.Label ( new Rect(100, drawLeft, 250, 30), "serverVersion = " + m_onlineBehaviour.Get_server_version() );
			drawLeft += drawHeight;			

		} else {
			
			GUI.Label ( new Rect(100, drawLeft, 250, 30), "OnlinieBehaviour Not Found" );
			drawLeft += drawHeight;			

		}
		
	}

}
