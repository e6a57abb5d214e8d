/*
 * Drives character creation as a per-frame state machine. Each Update calls the handler for the
 * current state, which starts the next panel and switches state once the current panel reports
 * isEnd, or goes back a panel on isBack. The panels receive this scene, whose properties hold
 * gender, face set and job. When the name is done, a CharacterData is built from those values plus
 * the male or female starting equipment and sent through PlayerData. Success, or the back button
 * in gender select, fades out and pops the scene; a name error shows a message window and returns
 * to name entry.
 */
using UnityEngine;

//===========================================================================
/// <summary>
/// キャラメイクシーン
/// 性別 → 顔 → 色 → 職業 → 名前 の順にパネルを進め、
/// 作ったキャラクターをサーバに書き込んでキャラセレクトに戻る
/// </summary>
//===========================================================================
public sealed class CharaMakeScene : MonoBehaviour
{
	enum State
	{
		Init,
		GenderSelect,		// 性別選択
		HairSelect,			// 顔選択
		ColorSelect,		// 色選択
		JobSelect,			// 職業選択
		NameEntry,			// 名前入力
		CreateWait,			// キャラ作成の通信待ち
		CreateError,		// キャラ作成エラーメッセージ
		Fade,				// フェード中
		End,				// 終了
	}

	/// <summary>
	/// Used both as the fade duration and as the wait timer in UpdateFade, so the scene is popped
	/// only after the 0.5 s black-out has run.
	/// </summary>
	private const float FADE_TIME = 0.5f;

	/// <summary>
	/// 名前が他のプレイヤーと重複した時のメッセージ番号 (CHARA_MAKE)
	/// </summary>
	private const int TEXT_NAME_CONFLICT = 10;

	public CharaMakeGenderSelect	m_genderSelect;
	public CharaMakeHairSelect		m_hairSelect;
	public CharaMakeColorSelect		m_colorSelect;
	public CharaMakeJobSelect		m_jobSelect;
	public CharaMakeNameEntry		m_nameEntry;

	public Object					m_messageWindowPrefab;

	public CharaMakeAvatarSet		m_avatarSetMale;	// 男性の初期装備
	public CharaMakeAvatarSet		m_avatarSetFemale;	// 女性の初期装備

	//===========================================================================
	/// <summary>
	/// 男性かどうか
	/// </summary>
	//===========================================================================
	public bool isMale
	{
		get { return m_isMale; }
		set { m_isMale = value; }
	}

	//===========================================================================
	/// <summary>
	/// 顔セット番号(1から)
	/// </summary>
	//===========================================================================
	public int faceSetNo
	{
		get { return m_faceSetNo; }
		set { m_faceSetNo = value; }
	}

	//===========================================================================
	/// <summary>
	/// 職業
	/// </summary>
	//===========================================================================
	public PlayerBaseParam.Job job
	{
		get { return m_job; }
		set { m_job = value; }
	}

	//===========================================================================
	/// <summary>
	/// 起動時
	/// </summary>
	//===========================================================================
	void Awake()
	{
		// Init makes the first Update open gender select, after Start has hooked up the back
		// button.
		m_state = State.Init;
		TextResourceManager.instance.Load( TextResourceManager.TextGroup.CHARA_MAKE );
		TextResourceManager.instance.Load( TextResourceManager.TextGroup.MENU );
	}

	//===========================================================================
	/// <summary>
	/// 最初の更新前に一度だけ
	/// </summary>
	//===========================================================================
	void Start()
	{
		// Only gender select's back button is hooked here. Later panels report going back through
		// their own isBack.
		m_genderSelect.m_backButton.onPush += OnPushButtonBack;
		m_jobSelect.Init( this );
		Fade.instance.BlackIn( FADE_TIME, 0.0f );
		LoadingDisp.needDispRequest = false;
	}

	//===========================================================================
	/// <summary>
	/// 毎フレーム
	/// </summary>
	//===========================================================================
	void Update()
	{
		switch( m_state )
		{
		case State.Init:
			UpdateInit();
			break;
		case State.GenderSelect:
			UpdateGenderSelect();
			break;
		case State.HairSelect:
			UpdateHairSelect();
			break;
		case State.ColorSelect:
			UpdateColorSelect();
			break;
		case State.JobSelect:
			UpdateJobSelect();
			break;
		case State.NameEntry:
			UpdateNameEntry();
			break;
		case State.CreateWait:
			UpdateCreateWait();
			break;
		case State.CreateError:
			UpdateCreateError();
			break;
		case State.Fade:
			UpdateFade();
			break;
		case State.End:
			break;
		}
		// The back flag is cleared every frame after the handler has run, so a press made outside
		// gender select is dropped instead of firing later.
		m_pushBack = false;
	}

	private void UpdateInit()
	{
		m_genderSelect.StartSelect( this );
		m_state = State.GenderSelect;
	}

	private void UpdateGenderSelect()
	{
		if( m_pushBack )
		{
			// キャラセレクトに戻る
			StartFade();
			return;
		}
		if( m_genderSelect.isEnd )
		{
			m_hairSelect.StartSelect( this );
			m_state = State.HairSelect;
		}
	}

	private void UpdateHairSelect()
	{
		if( m_hairSelect.isEnd )
		{
			m_colorSelect.StartSelect();
			m_state = State.ColorSelect;
		}
		else if( m_hairSelect.isBack )
		{
			m_genderSelect.StartSelect( this );
			m_state = State.GenderSelect;
		}
	}

	private void UpdateColorSelect()
	{
		if( m_colorSelect.isEnd )
		{
			m_jobSelect.StartSelect( this );
			m_state = State.JobSelect;
		}
		else if( m_colorSelect.isBack )
		{
			m_hairSelect.StartSelect( this );
			m_state = State.HairSelect;
		}
	}

	private void UpdateJobSelect()
	{
		if( m_jobSelect.isEnd )
		{
			m_nameEntry.StartSelect( this );
			m_state = State.NameEntry;
		}
		else if( m_jobSelect.isBack )
		{
			m_colorSelect.StartSelect();
			m_state = State.ColorSelect;
		}
	}

	//===========================================================================
	/// <summary>
	/// 名前の入力(NGワード等のチェック込み)が終わったらキャラクターを書き込む
	/// </summary>
	//===========================================================================
	private void UpdateNameEntry()
	{
		if( !m_nameEntry.isEnd )
		{
			return;
		}
		m_nameEntry.EndSelect();

		// Head, body and leg come from the fixed starting set for the chosen gender. The face is
		// the selected face set number.
		CharaMakeAvatarSet avatarSet = m_isMale ? m_avatarSetMale : m_avatarSetFemale;
		CharacterData data = new CharacterData();
		data.name		= m_nameEntry.charaName;
		data.job		= (int)m_job;
		data.isMale		= m_isMale;
		data.avatarFace	= m_faceSetNo;
		data.avatarHead	= avatarSet.head;
		data.avatarBody	= avatarSet.body;
		data.avatarLeg	= avatarSet.leg;

		DebugUtil.LogIxravio( "CharaMake write name = " + data.name + " job = " + m_job );
		// CreateWait polls PlayerData.isCommEnd before reading the result of this write.
		PlayerData.instance.writeCharacterData( data );
		m_state = State.CreateWait;
	}

	//===========================================================================
	/// <summary>
	/// サーバの作成結果待ち
	/// </summary>
	//===========================================================================
	private void UpdateCreateWait()
	{
		if( !PlayerData.instance.isCommEnd )
		{
			return;
		}
		// Only Success and the two name errors are acted on. For any other result nothing changes
		// here and the state stays CreateWait.
		switch( PlayerData.instance.characterCreateResult )
		{
		case PlayerData.Result.Success:
			StartFade();
			break;
		case PlayerData.Result.CharaCreate_NameErrorConflict:
		case PlayerData.Result.CharaCreate_NameErrorUnknown:
			{
				// Both name error codes show the same message, TEXT_NAME_CONFLICT of the
				// CHARA_MAKE group loaded in Awake.
				string message = TextResourceManager.instance.GetString( TextResourceManager.TextGroup.CHARA_MAKE, TEXT_NAME_CONFLICT );
				GameObject obj = Instantiate( m_messageWindowPrefab ) as GameObject;
				m_messageWindow = obj.GetComponent<MessageWindow>();
				m_messageWindow.StartWindow( message, MessageWindow.MessageLevel.Error, MessageWindow.MessageType.Ok );
				m_state = State.CreateError;
			}
			break;
		}
	}

	//===========================================================================
	/// <summary>
	/// エラーメッセージを閉じたら名前を入れなおす
	/// </summary>
	//===========================================================================
	private void UpdateCreateError()
	{
		if( !m_messageWindow.isEnd )
		{
			return;
		}
		// The window object is destroyed once closed and the reference is cleared, so the next
		// name error spawns a new one.
		Destroy( m_messageWindow.gameObject );
		m_messageWindow = null;

		// Only the name is asked again; gender, face and job stay in this scene's fields.
		m_nameEntry.StartSelect( this );
		m_state = State.NameEntry;
	}

	private void StartFade()
	{
		Fade.instance.BlackOut( FADE_TIME );
		m_timer = FADE_TIME;
		m_state = State.Fade;
	}

	//===========================================================================
	/// <summary>
	/// フェードが終わったらキャラセレクトに戻る
	/// </summary>
	//===========================================================================
	private void UpdateFade()
	{
		// Example: at 60 fps deltaTime is about 0.0167, so the 0.5 timer reaches zero after about
		// 30 frames. State.End then stops all further handling before the scene is popped.
		m_timer -= Time.deltaTime;
		if( m_timer > 0.0f )
		{
			return;
		}
		m_state = State.End;
		SceneManager.instance.PopScene();
	}

	private void OnPushButtonBack( MenuDragButton _button )
	{
		m_pushBack = true;
	}

	//===========================================================================
	State				m_state;
	/// <summary>
	/// Defaults used if the panels leave them unchanged: male, face set 1, Vanguard.
	/// </summary>
	bool				m_isMale	= true;
	int					m_faceSetNo	= 1;
	PlayerBaseParam.Job	m_job		= PlayerBaseParam.Job.Vanguard;
	MessageWindow		m_messageWindow;
	float				m_timer;
	bool				m_pushBack;
}
