/*
 * Shows a details panel for a chosen mission and collects the player's choice. Init fills in the
 * stage, rank, detail text, room number and a 3D boss preview. A state machine then runs each
 * frame and moves between the details view, the boss view, password entry and a password error
 * message. Button callbacks set flags, and Update clears them after each dispatch. Close or Create
 * from either view ends the panel with a Cancel or Create result, and isSelectEnd, result and
 * password report the outcome once the state is End.
 */
using UnityEngine;

/// <summary>
/// ミッションの詳細を指定するクラス
/// </summary>
public sealed class MissionDetailSetting : MonoBehaviour
{
	//====================================================================================
	//定数
	//====================================================================================
	const int MAX_LENGTH_PASSWORD = 15;		//パスワードの文字数の制限
	const float MESSAGE_DISP_Z = 5f;		//エラーメッセージの表示Z位置
	/// <summary>
	/// InitBossDisp puts each boss model it creates on this layer.
	/// </summary>
	const int BOSS_CAMERA_LAYER = 18;		//ボスカメラのレイヤー

	//====================================================================================
	//public変数
	//====================================================================================
	public Object[] m_bossModelPrefab = new Object[ 11 ];
	public Camera m_bossCamera;								//ボスをみるカメラ
	/// <summary>
	/// m_bossModelPrefab, m_cameraPosition and m_rotationY are indexed by the integer value of the
	/// boss type, so every boss type used must be below 11.
	/// </summary>
	public Vector3[] m_cameraPosition = new Vector3[ 11 ];	//カメラの位置
	public float[] m_rotationY = new float[ 11 ];			//ボスモデルのrotationY
	public Object m_stringInputPrefab;						//文字列入力のプレハブ
	public MessageWindow m_messageWindowPrefab;	//メッセージウィンドウのプレハブ

	//====================================================================================
	//private変数
	//====================================================================================
	private MessageWindow m_messageWindow;	//メッセージウィンドウを表示する変数
	
	/// <summary>
	/// Holds at most one boss instance, the one for m_bossIndex. InitBossDisp destroys and nulls
	/// every other slot.
	/// </summary>
	Object[] m_bossModel;				//ボス
	/// <summary>
	/// Created together with the boss instance. Destroying it in InitBossDisp also removes the
	/// previous boss, which is its child.
	/// </summary>
	GameObject m_bossParent;			//ボスの親

	/// <summary>
	/// Set by InitBossDisp; UpdateBossModel uses it to pick the rotation.
	/// </summary>
	int m_bossIndex;					//表示中のボスの番号
	TextMesh[] m_textAll;				//TextMesh
	SpriteObject[] m_spriteAll;			//SpriteObject
	MenuDragButton m_buttonInfo;		//次の情報ボタン
	MenuDragButton m_buttonBack;		//戻るボタン
	MenuDragButton m_buttonCreate;		//ミッション作成ボタン
	MenuDragButton m_buttonPassword;	//パスワード入力ボタン

	//ボタンを押したかどうか
	bool m_pushButtonInfo;		//情報ボタンを押したかどうか
	/// <summary>
	/// The callbacks subscribed in Start set these four flags, and the end of each Update clears
	/// them.
	/// </summary>
	bool m_pushButtonClose;		//閉じるボタンを押したかどうか
	bool m_pushButtonCreate;	//ミッション作成ボタンを押したかどうか
	bool m_pushButtonPassword;	//パスワード入力ボタンを押したかどうか

	//状態
	public State m_state;			//状態
	/// <summary>
	/// Stays Invalid until CommonButtonProc sets Cancel or Create.
	/// </summary>
	Result m_result;				//結果

	//スプライト
	SpriteObject m_spriteBlack;
	SpriteObject m_spriteStage;
	SpriteObject m_spriteLine;
	SpriteObject m_spritePasswordBase;
	SpriteObject m_spritePasswordIcon;
	SpriteObject m_spriteRank_1;
	SpriteObject m_spriteRank_10;
	SpriteObject m_spriteRoomNo_1;	//ルームナンバーの一の位
	SpriteObject m_spriteRoomNo_10;	//ルームナンバーの十の位

	/// <summary>
	/// Starts empty in Awake. It changes only when StringInput returns text of at most
	/// MAX_LENGTH_PASSWORD characters.
	/// </summary>
	string m_password;				//パスワード
	TextMesh m_fontPassword;
	TextMesh m_fontMissionDetail;
	StringInput m_stringInput;

	//====================================================================================
	// プロパティ
	//====================================================================================
	/// <summary>
	/// Result
	/// </summary>
	public enum Result
	{
		Invalid,		//デフォルト値
		Cancel,			//キャンセルボタンを押した
		Create,			//作成ボタンを押した
	};

	public enum State
	{
		MissionDetailSetting,		//ミッションの詳細を設定する
		BossModel,					//ボスモデルの情報を表示する
		PasswordSetting,			//パスワードを設定する
		PasswordError,				//パスワードエラーメッセージ表示中
		End,						//終了
	}

	/// <summary>
	/// 選択が終了したかどうか
	/// </summary>
	public bool isSelectEnd
	{
		// Becomes true once Close or Create has been handled and stays true until Init resets the
		// state.
		get { return m_state == State.End; }
	}

	/// <summary>
	/// 選択結果
	/// </summary>
	public Result result
	{
		get { return m_result; }
	}

	/// <summary>
	/// 入力されたパスワード
	/// </summary>
	public string password
	{
		get { return m_password; }
	}

	//====================================================================================
	// MonoBehaviour
	//====================================================================================
	/// <summary>
	/// 起こされたときの処理
	/// </summary>
	private void Awake()
	{
		//パスワードを空にする
		m_password = string.Empty;

		//ボスモデルの配列を作成
		m_bossModel = new Object[ 11 ];

		// Collected once so that SetVisible and SetDetailVisible can toggle every text and sprite
		// under this object. Each child named in the lookups below must exist.
		m_textAll = GetComponentsInChildren<TextMesh>();
		m_spriteAll = GetComponentsInChildren<SpriteObject>();
		m_buttonInfo = transform.FindChild( "ButtonInfo" ).GetComponent<MenuDragButton>();
		m_buttonBack = transform.FindChild( "ButtonClose" ).GetComponent<MenuDragButton>();
		m_buttonCreate = transform.FindChild( "ButtonJoin" ).GetComponent<MenuDragButton>();
		m_buttonPassword = transform.FindChild( "ButtonPassword" ).GetComponent<MenuDragButton>();

		m_spriteStage = transform.FindChild( "SpriteStage" ).GetComponent<SpriteObject>();
		m_spriteLine = transform.FindChild( "SpriteLine" ).GetComponent<SpriteObject>();
		m_spritePasswordBase = transform.FindChild( "SpritePasswordBase" ).GetComponent<SpriteObject>();
		m_spritePasswordIcon = transform.FindChild( "SpritePasswordIcon" ).GetComponent<SpriteObject>();
		m_spriteRank_1 = transform.FindChild( "SpriteRankNo_1" ).GetComponent<SpriteObject>();
		m_spriteRank_10 = transform.FindChild( "SpriteRankNo_10" ).GetComponent<SpriteObject>();
		m_spriteRoomNo_1 = transform.FindChild( "SpriteRoomNo_1" ).GetComponent<SpriteObject>();
		m_spriteRoomNo_10 = transform.FindChild( "SpriteRoomNo_10" ).GetComponent<SpriteObject>();

		m_fontPassword = transform.FindChild( "FontPassword" ).GetComponent<TextMesh>();
		m_fontMissionDetail = transform.FindChild( "FontMissionDetail" ).GetComponent<TextMesh>();
		m_spriteBlack = transform.FindChild( "SpriteBlack" ).GetComponent<SpriteObject>();
	}
	/// <summary>
	/// ステージのスプライトを設定する
	/// </summary>
	/// <param name="_sprite"></param>
	/// <param name="_mapType"></param>
	public static void SetStageSprite( SpriteObject _sprite, GameConst.MapType _mapType )
	{
		// Sets topPixelY for each listed map type. Any other map type leaves the sprite unchanged.
		switch( _mapType )
		{
		case GameConst.MapType.DOME:
			_sprite.topPixelY = 640;
			break;
		case GameConst.MapType.SAVANNA:
			_sprite.topPixelY = 808;
			break;
		case GameConst.MapType.MOUNTAIN:
			_sprite.topPixelY = 920;
			break;
		case GameConst.MapType.CAVE:
			_sprite.topPixelY = 864;
			break;
		case GameConst.MapType.DESERT:
			_sprite.topPixelY = 696;
			break;
		case GameConst.MapType.CREATURE_TECHNOLOGY:
			_sprite.topPixelY = 920;
			break;
		}
	}

	/// <summary>
	/// 可視/不可視を設定する
	/// </summary>
	/// <param name="_visible"></param>
	private void SetVisible( bool _visible )
	{
		// Hiding the panel also turns off the boss camera, but showing it does not turn the camera
		// on.
		foreach( SpriteObject sprite in m_spriteAll )
		{
			sprite.visible = _visible;
		}
		foreach( TextMesh text in m_textAll )
		{
			text.renderer.enabled = _visible;
		}
		if( _visible == false )
		{
			m_bossCamera.enabled = false;
		}
		m_spriteBlack.visible = _visible;
	}

	private void SetDetailVisible( bool _visible )
	{
		// Toggles only the detail texts and four detail sprites and leaves the other sprites as
		// they are. The info button uses it to switch between the details view and the boss view.
		foreach( TextMesh text in m_textAll )
		{
			text.renderer.enabled = _visible;
		}
		m_spriteStage.visible = _visible;
		m_spriteLine.visible = _visible;
		m_spritePasswordBase.visible = _visible;
		m_spritePasswordIcon.visible = _visible;
	}

	/// <summary>
	/// 起動時に呼び出される
	/// </summary>
	void Start()
	{
		// Everything stays hidden until Init is called, and the callbacks only set flags for
		// Update to read.
		SetVisible( false );
		m_buttonInfo.onPush += OnPushButtonInfo;
		m_buttonBack.onPush += OnPushButtonClose;
		m_buttonCreate.onPush += OnPushButtonMissioCreate;
		m_buttonPassword.onPush += OnPushButtonPassword;		
	}

	/// <summary>
	/// ミッションの詳細テキストを取得する
	/// </summary>
	public static string GetMissionDetail( GameConst.BossType _bossType, int _rank )
	{
		// Boss types without a case use base 0, like GORILLA. The bases are spaced 6 apart and the
		// rank is added on top: TIGER at rank 3 gives 12 + 2 = 14.
		int index = 0;

		switch( _bossType )
		{
		case GameConst.BossType.GORILLA:
			index = 0;
			break;
		case GameConst.BossType.WORM:
			index = 6;
			break;
		case GameConst.BossType.TIGER:
			index = 12;
			break;
		case GameConst.BossType.BEE:
			index = 18;
			break;
		}
		index = index + ( _rank - 1 );

		return TextResourceManager.instance.GetString( TextResourceManager.TextGroup.MISSION_DETAIL, index );
	}

	/// <summary>
	/// 初期化
	/// </summary>
	public void Init( MissionList.MissionInfo _info, int _roomNo )
	{
		// Shows the panel and resets the state to the details view, so the same panel can be set
		// up again for another mission.
		SetVisible( true );
		m_state = State.MissionDetailSetting;
		SetStageSprite( m_spriteStage, _info.mapType );
		MissionSelectRoomButton.InitMissionRankSprite( _info.rank, m_spriteRank_1, m_spriteRank_10 );
		m_fontMissionDetail.text = GetMissionDetail( _info.bossType, _info.rank );
		InitBossDisp( _info.bossType, m_bossCamera );

		// The boss camera stays off until the info button opens the boss view.
		if( m_bossCamera != null )
		{
			m_bossCamera.enabled = false;
		}

		//ルーム番号を1～99
		_roomNo++;
		// The room number is shown starting from 1 and is clamped to 0..99. For example, 11
		// becomes 12, so the tens digit uses u[1], v[1] and the ones digit uses u[2], v[2] = 808,
		// 292.
		_roomNo = Mathf.Clamp( _roomNo, 0, 99 );

		// Digits 0 to 4 share one v value and digits 5 to 9 share the other, and u steps by 24
		// within each group.
		int[] u = { 760, 784, 808, 832, 856, 760, 784, 808, 832, 856 };
		int[] v = { 292, 292, 292, 292, 292, 340, 340, 340, 340, 340 };
		// Below 10 only the ones digit is drawn: 4 becomes 5 and uses u[5], v[5] = 760, 340.
		if( _roomNo >= 10 )
		{
			m_spriteRoomNo_10.visible = true;
			m_spriteRoomNo_10.leftPixelX = u[ _roomNo / 10 ];
			m_spriteRoomNo_10.topPixelY = v[ _roomNo / 10 ];
		}
		else
		{
			m_spriteRoomNo_10.visible = false;
		}
		m_spriteRoomNo_1.leftPixelX = u[ _roomNo % 10 ];
		m_spriteRoomNo_1.topPixelY = v[ _roomNo % 10 ];
	}

	/// <summary>
	/// ボスを初期化
	/// </summary>
	/// <param name="_bossType"></param>
	/// <param name="_camera"></param>
	public void InitBossDisp( GameConst.BossType _bossType, Camera _camera )
	{
		int bossTypeInt = (int)_bossType;
		m_bossIndex = bossTypeInt;

		// Every other slot is destroyed first. The selected slot survives this loop only to be
		// cleared below when a parent exists.
		for( int n = 0; n < 11; ++n )
		{
			if( n == bossTypeInt )
			{
				continue;
			}

			//違うボスを削除
			UnityEngine.Object.Destroy( m_bossModel[ n ] );
			m_bossModel[ n ] = null;
		}

		//親が存在したら破棄
		if( m_bossParent != null )
		{
			// A previous parent means a boss was built before. The array is cleared and the parent
			// destroyed together with its children, so the selected boss is always rebuilt below.
			for( int i = 0; i < 11; ++i )
			{
				m_bossModel[ i ] = null;
			}
			UnityEngine.Object.Destroy( m_bossParent );
			m_bossParent = null;
		}

		DebugUtil.LogIxravio( "bossType = " + _bossType.ToString() );

		// The slot is always empty at this point, so this runs whenever the prefab for the type is
		// set. Without a prefab no preview is built, but the camera is still positioned.
		if( m_bossModel[ bossTypeInt ] == null && m_bossModelPrefab[ bossTypeInt ] != null )
		{
			//ボスモデルを作成
			m_bossModel[ bossTypeInt ] = Instantiate( m_bossModelPrefab[ bossTypeInt ] );
			m_bossParent = new GameObject( "BossParent" );

			GameObject obj = m_bossModel[ bossTypeInt ] as GameObject;
			UnityUtil.SetLayerRelativeGameObject( obj, BOSS_CAMERA_LAYER );

			DebugUtil.LogIxravio( "Boss " + bossTypeInt + "を作成しました" );

			//待機アニメーションを再生する
			Animation anim = obj.GetComponentInChildren<Animation>();
			// Only four boss types have a named idle clip; other types play nothing here.
			if( anim != null )
			{
				switch( _bossType )
				{
				case GameConst.BossType.GORILLA:
					anim.Play( "bs001_ftw" );
					break;
				case GameConst.BossType.WORM:
					anim.Play( "bs002_ftw" );
					break;
				case GameConst.BossType.TIGER:
					anim.Play( "bs003_ftw" );
					break;
				case GameConst.BossType.BEE:
					anim.Play( "bs008_ftw" );
					break;
				default:
					break;
				}
			}

			obj.transform.parent = m_bossParent.transform;
			// The rotation is set on the parent, not on the model, and UpdateBossModel applies it
			// again every frame.
			m_bossParent.transform.rotation = Quaternion.AngleAxis( m_rotationY[ bossTypeInt ], Vector3.up );
		}

		//ボスカメラの位置を設定
		if( _camera != null && m_cameraPosition[ bossTypeInt ] != Vector3.zero )
		{
			// A zero vector in m_cameraPosition means no position is configured, and the camera
			// stays where it is.
			_camera.transform.position = m_cameraPosition[ bossTypeInt ];
		}
	}

	/// <summary>
	/// ボスを消す
	/// </summary>
	public void ReleaseBossDisp()
	{
	}

	/// <summary>
	/// 更新
	/// </summary>
	private void Update()
	{
		// End has no handler, so after Close or Create the panel only clears flags until Init is
		// called again.
		switch( m_state )
		{
		case State.MissionDetailSetting:
			UpdateMissionDetailSetting();
			break;
		case State.BossModel:
			UpdateBossModel();
			break;
		case State.PasswordSetting:
			UpdatePasswordSetting();
			break;
		case State.PasswordError:
			UpdatePasswordError();
			break;
		}

		//ボタンを押していないことにする
		m_pushButtonInfo = false;
		m_pushButtonClose = false;
		m_pushButtonCreate = false;
		m_pushButtonPassword = false;
	}

	private void UpdateMissionDetailSetting()
	{
		// Close and Create are checked first and take precedence over Info and Password.
		if( CommonButtonProc() == true )
		{
			return;
		}

		// Entering the boss view turns the camera on and hides only the detail parts of the panel.
		if( m_pushButtonInfo == true ) 
		{
			m_bossCamera.enabled = true;
			m_state = State.BossModel;
			SetDetailVisible( false );
		}
		if( m_pushButtonPassword == true )
		{
			//パスワード設定画面へ
			GameObject obj = Instantiate( m_stringInputPrefab ) as GameObject;
			m_stringInput = obj.GetComponent<StringInput>();
			// Fills the keyboard with the current password in advance.
			m_stringInput.SetKeyboardString( m_password );
			m_state = State.PasswordSetting;
		}
	}

	private void UpdatePasswordSetting()
	{
		if( m_stringInput.isEnd == true )
		{
			// A result of exactly 15 characters is accepted. One of 16 or more shows an error,
			// discards the input and keeps the old password.
			if( m_stringInput.result.Length > MAX_LENGTH_PASSWORD )
			{
				//パスワードが長すぎるエラーメッセージを表示
				string text = TextResourceManager.instance.GetString( TextResourceManager.TextGroup.MENU, 42 );
				m_messageWindow = Instantiate( m_messageWindowPrefab ) as MessageWindow;
				m_messageWindow.StartWindow( text, MessageWindow.MessageLevel.Normal, MessageWindow.MessageType.Ok );
				m_messageWindow.dispZ = MESSAGE_DISP_Z;
				m_state = State.PasswordError;

				Destroy( m_stringInput.gameObject );
				m_stringInput = null;
				return;
			}
			m_password = m_stringInput.result;
			m_state = State.MissionDetailSetting;
			Destroy( m_stringInput.gameObject );
			m_stringInput = null;
			// The accepted password is also shown in the panel's password text.
			m_fontPassword.text = m_password;
		}
	}

	private void UpdatePasswordError()
	{
		// The panel returns to the details view only after the error window reports isEnd.
		if( m_messageWindow.isEnd == false )
		{
			//最後まで表示しきっていなかったら、終了しない
			return;
		}
		UnityEngine.GameObject.Destroy( m_messageWindow.gameObject );
		m_state = State.MissionDetailSetting;
		return;
	}

	private void UpdateBossModel()
	{
		DebugUtil.LogIxravio( "ボスモデル index = " + m_bossIndex );

		// While the boss view is open, the rotation is reset to the configured angle every frame.
		m_bossParent.transform.rotation = Quaternion.AngleAxis( m_rotationY[ m_bossIndex ], Vector3.up );

		if( CommonButtonProc() == true )
		{
			return;
		}

		if( m_pushButtonInfo == true ) 
		{
			m_bossCamera.enabled = false;
			m_state = State.MissionDetailSetting;
			SetDetailVisible( true );
		}
	}

	private bool CommonButtonProc()
	{
		// Close is checked before Create, so Cancel wins if both arrive in one frame. Either way
		// the panel is hidden and the state ends.
		if( m_pushButtonClose == true )
		{
			m_result = Result.Cancel;
			m_state = State.End;
			SetVisible( false );
			return true;
		}

		if( m_pushButtonCreate == true ) 
		{
			m_state = State.End;
			m_result = Result.Create;
			SetVisible( false );
			return true;
		}
		return false;
	}

	/// <summary>
	/// パスワード入力ボタンを押した
	/// </summary>
	/// <param name="_button"></param>
	private void OnPushButtonPassword( MenuDragButton _button )
	{
		m_pushButtonPassword = true;
	}

	/// <summary>
	/// 情報ボタンを押した
	/// </summary>
	/// <param name="_button"></param>
	private void OnPushButtonInfo( MenuDragButton _button )
	{
		m_pushButtonInfo = true;
	}

	/// <summary>
	/// 戻るボタンを押した
	/// </summary>
	/// <param name="_button"></param>
	private void OnPushButtonClose( MenuDragButton _button )
	{
		m_pushButtonClose = true;
	}

	/// <summary>
	/// ミッションの作成ボタンを押した
	/// </summary>
	/// <param name="_button"></param>
	private void OnPushButtonMissioCreate( MenuDragButton _button )
	{
		m_pushButtonCreate = true;
	}
}
