/*
 * Shows a help button while a help type is requested, and opens the matching child HelpView either
 * when the button is pressed or automatically the first time a character meets that type. A static
 * instance lets other code set the type, query isActive and report exit. Update runs the None,
 * Idle and Active handlers in a loop until one returns true, so several states can pass in one
 * frame.
 */
using UnityEngine;

/// <summary>
/// ヘルプシステム
/// </summary>
public sealed class HelpSystem : MonoBehaviour
{
	public enum HelpType
	{
		NONE	= 0,			// ヘルプなし
		UPGRADE,			// 将来用？
		CREATE,				// 将来用？
		CUSTOM,				// カスタム
		PLAYER_STATUS,	// ステータス説明
		GAME_FLOW,			// ゲームの流れ
		SHOP,			// ショップ
		WEAPON_GUIDE,	// 武器ガイド
		WEAPON_SET,	// 武器セットアップ
		ITEM_SET,		// アイテムセットアップ
		STATUS_UP,		// おまけ：ステータスアップ
		MAX			//
	}
	private static HelpSystem s_instance;
	
	private	const	int	HELP_TYPE_MAX	= (int)HelpType.MAX;
	
	private HelpType m_typeRequest;
	private HelpType m_currentType;
	
	public	GameObject m_helpButton;
	
	enum State
	{
		None,
		Idle,
		Active
	}
	State m_state;
	
	HelpView[] m_helpView;
	
	bool m_pushButtonHelp;
	bool m_exitHelp;
	
	/// <summary>
	/// Child object names, indexed by HelpType; the entry for NONE is empty.
	/// </summary>
	readonly string[] HELP_NAME = new string[]{
		string.Empty,
		"Upgrade",
		"Create",
		"Custom",
		"PlayerStatus",
		"GameFlow",
		"Shop",
		"WeaponGuide",
		"WeaponSet",
		"ItemSet",
		"StatusUp"
	};
	
	public static HelpSystem.HelpType type{
		set{
			if( s_instance != null ){
				s_instance.SetType( value );
			}
		}
	}
	
	public static bool isActive{
		get{
			if( s_instance != null ){
				return s_instance.IsActive();
			}
			return	false;
		}
	}
	
	public static void OnHelpExit()
	{
		if( s_instance != null ){
			s_instance.OnExit();
		}
	}
	
	void SetType( HelpType _type )
	{
		m_typeRequest = _type;
	}
	
	void OnExit()
	{
		m_exitHelp = true;
	}
	
	bool IsActive()
	{
		return	m_state == State.Active;
	}

	void Awake()
	{
		s_instance = this;
		m_helpButton.SetActiveRecursively( false );

		m_helpView = new HelpView[HELP_TYPE_MAX];
		// A missing child leaves a null slot, which UpdateIdle reports instead of opening.
		for( int i=0; i<HELP_TYPE_MAX; ++i ){
			Transform child = transform.Find( HELP_NAME[i] );
			if( child == null ){
				continue;
			}
			m_helpView[i] = child.GetComponent<HelpView>();
			if( m_helpView[i] == null ){
				DebugUtil.LogWarning( HELP_NAME[i] + " にHelpViewがありません" );
			}
		}
	}
	
	void Start()
	{
	}

	void OnDestroy()
	{
		if( s_instance == this ){
			s_instance	= null;
		}
	}
	
	void Update()
	{
		bool brk=false;
		// Handlers return false after a state change so the next state runs in the same frame; for
		// example, a request can go from None to Idle to Active at once.
		while( !brk ){
			switch( m_state ){
			case State.None:
				brk	= UpdateNone();
				break;
			case State.Idle:
				brk	= UpdateIdle();
				break;
			case State.Active:
				brk	= UpdateActive();
				break;
			default:
				brk	= true;
				break;
			}
		}
		
		m_pushButtonHelp = false;
		
	}
	
	bool UpdateNone()
	{
		if( m_typeRequest != HelpType.NONE ){
			m_helpButton.SetActiveRecursively( true );
			m_state = State.Idle;
			return	false;
		}
		return	true;
	}
	
	bool IsNeedAuto()
	{
		if( m_typeRequest == HelpType.NONE ){
			return	false;
		}
		
		// Per-character help ids start at 0 for UPGRADE, so SHOP (6) checks id 5.
		int id = (int)m_typeRequest-1;
		if( !PlayerData.instance.ActiveCharacterData.IsEndHelp( id ) ){
			return	true;
		}
		return	false;
	}
	
	bool UpdateIdle()
	{
		if( m_typeRequest == HelpType.NONE ){
			m_helpButton.SetActiveRecursively( false );
			m_state = State.None;
			return	true;
		}
			
		if( m_pushButtonHelp || IsNeedAuto() ){
			int index = (int)m_typeRequest;
			if( index < 0 || index >= m_helpView.Length ){
				return	true;
			}
			if( m_helpView[index] == null ){
				DebugUtil.LogWarning( "ヘルプアイコンは有るけど肝心のヘルプがありません type = " + m_typeRequest );
				return	true;
			}
			m_helpView[index].StartDisp();
			// Records the help as viewed under the same id - 1 scheme that IsNeedAuto uses.
			PlayerData.instance.ActiveCharacterData.OnViewHelp( index-1 );
			m_state = State.Active;
			return	false;
		}
		return	true;
	}
	
	bool UpdateActive()
	{
		if( m_exitHelp ){
			m_state = State.Idle;
			m_exitHelp = false;
			// Returns to Idle after exit; HelpView sets the exit flag through OnHelpExit.
			return	true;
		}
		return	true;
	}

	void OnPushButtonHelp( GameObject _sender )
	{
		m_pushButtonHelp	= true;
	}
}
