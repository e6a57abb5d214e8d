/*
 * Sends a single Str_arms request through OnlineBehaviour and turns the server's answer into
 * Success or Failed. InitNormal stores the target weapon, the step and the action type. The next
 * Update picks the request category, sends Str_arms and queues two comm entries. It then waits
 * until the comm queue is empty, reads and clears the result code, and refreshes the player's item
 * and weapon data. Callers poll isEnd before reading result.
 */
using UnityEngine;

public sealed class ShopWeaponReinforceConnect : MonoBehaviour
{
	public enum Result
	{
		Invalid,
		Success,
		Failed,
	}
	
	public enum ParamUpStatus
	{
		First,
		Second,
		Third,
		
		Max,
		Invalid,
	}
	
	private enum State
	{
		Invalid,
		Init,
		Wait,
		End,
	}
	
	private State m_state;
	
	private ItemBoxWeaponSingle m_itemBoxWeaponSingle;
	
	private ParamUpStatus m_reinforceStatus;
	private WeaponData.ActionType m_actionType;
	
	private Result m_result;
	
	private enum ParamUpType
	{
		Invalid,
		
		Normal,			// 既存素材
		Item,			// ジェム
	}
	
	// オンラインモジュール
	private OnlineBehaviour m_onlineBehaviour;	
	
	/// <summary>
	/// Accepted only while the component is still in the Invalid state that Awake set, so a second
	/// call on the same instance is ignored.
	/// </summary>
	public void InitNormal( ItemBoxWeaponSingle _single, ParamUpStatus _status, WeaponData.ActionType _actionType )
	{
		if( m_state != State.Invalid ){
			return;
		}
		
		DebugUtil.LogIxravio( _status.ToString() + "をクレジット＋IEでレベルアップ開始します" );

		m_itemBoxWeaponSingle = _single;
		m_actionType     = _actionType;
		m_reinforceStatus = _status;

		
		m_state  = State.Init;
	}
	
	/// <summary>
	/// Read before the end, this logs an error but still returns the stored value, which is then
	/// still Invalid because nothing has assigned it yet.
	/// </summary>
	public Result result
	{
		get{
			if( isEnd == false ){
				DebugUtil.LogError( "まだ結果がでていません" );
			}
			return m_result;
		}
	}
	
	public bool isEnd
	{
		get{
			return m_state == State.End;
		}
	}

	const Result DUMMY_TEST_RESULT = Result.Failed;
	
	public int m_dispCount;
	const int COUNT_NUM = 3;
	
	void Awake()
	{
		//オンラインモジュールクラス取得
		m_onlineBehaviour = OnlineBehaviour.Instance();
		
		m_reinforceStatus = ParamUpStatus.Invalid;
		m_state = State.Invalid;
	}
	
	void Start()
	{
	}
	
	void Update()
	{
		switch( m_state ){
			case State.Invalid:
				break;
			
			case State.Init:
				UpdateInit ();
				break;
				
			case State.Wait:
				UpdateWait ();
				break;
		
			case State.End:
				UpdateEnd ();
				break;
		}
	}
	
	private void UpdateInit()
	{
		// The state changes first, so this request step runs only once, even though the answer
		// arrives in later frames.
		m_state = State.Wait;
		
		// 回数に応じてstrArms
		uint commCategory = 0;
		
		// m_actionTypeによって違う
		// action_type 0:歩兵 1:重歩兵 2:航空機
		
		uint[] commCategoryNormalTable = new uint[]{
			128, 131, 134,
		};
		
		uint[] commCategoryGoldTable = new uint[]{
			129, 132, 135,
		};
		
		uint[] commCategoryOtherTable = new uint[]{
			130, 133, 136,
		};
		
		// This is an index into each three-entry table, so the action type must convert to 0, 1 or
		// 2. The status picks the table and the action type picks the entry. For example, Second
		// with index 1 gives commCategoryGoldTable[1] = 132.
		int actionTypeIndex = (int)m_actionType;

		switch( m_reinforceStatus ){
		case ParamUpStatus.First:
			commCategory = commCategoryNormalTable[ actionTypeIndex ];
			break;
		case ParamUpStatus.Second:
			commCategory = commCategoryGoldTable[ actionTypeIndex ];
			break;
		case ParamUpStatus.Third:
			commCategory = commCategoryOtherTable[ actionTypeIndex ];
			break;
		default:
			DebugUtil.LogError( "未知のパラメータです" );
			break;
		}
		
		DebugUtil.LogIxravio( "武器強化 attackTypeIndex = " + actionTypeIndex + " commCategory = " + commCategory + "(" + m_reinforceStatus + ")" );
		DebugUtil.LogIxravio ("武器強化 コンテナ番号:" + m_itemBoxWeaponSingle.containerNo + " コンテナ内ローカル番号" + m_itemBoxWeaponSingle.containerLocalIndex);
		
		// a_success_forceはデバック用、普通別にいらん
		enumARMSSTR failType = enumARMSSTR.a_normal;
		
		if( ShopScene.debugReinforce == true ){
			failType = enumARMSSTR.a_success_force;
		}
		
		//武器強化リクエスト
		if( !m_onlineBehaviour.Str_arms( m_itemBoxWeaponSingle.containerLocalIndex,
		                                 m_itemBoxWeaponSingle.containerNo, 
		                                 commCategory,
		                                 failType ) ){
			//送信失敗時
			DebugUtil.LogWarning( "OnlineBehaviour.Str_armsがfalseを返しました" );							
		}

		// UpdateWait treats the request as finished only when getCommQueue() drops back to zero.
		m_onlineBehaviour.setCommQueue( (int)CommonDefine.COMM_CATEGORY.COMM_CATEGORY_CREDIT, (byte)0 );
		m_onlineBehaviour.setCommQueue( (int)CommonDefine.COMM_CATEGORY.COMM_CATEGORY_IE, (byte)57 );
	}
	
	private void UpdateWait()
	{
		if( m_onlineBehaviour.getCommQueue() > 0 ){
			return;
		}
		
		m_state = State.End;
		
		// 結果確認
		uint resultValue = m_onlineBehaviour.Get_strresult();
		
		// Starts as Failed, so any code not listed as a success, whether known or unknown, ends as
		// a failure.
		m_result = Result.Failed;
		
		switch( resultValue )
		{
		// 成功.
		case (uint)enumERR_CODE.STR_RE_ARMS:
		case (uint)enumERR_CODE.STR_RE_ARMS_G:
		case (uint)enumERR_CODE.STR_RE_ARMS_HM:
		case (uint)enumERR_CODE.STR_RE_ARMS_G_HM:
		case (uint)enumERR_CODE.STR_RE_ARMS_HM2:
		case (uint)enumERR_CODE.STR_RE_ARMS_G_HM2:
		case (uint)enumERR_CODE.STR_RE_ARMS_HM3:
		case (uint)enumERR_CODE.STR_RE_ARMS_G_HM3:
		case (uint)enumERR_CODE.STR_RE_ARMS_KAKO:
			
			//武器強化-->成功
			m_result = Result.Success;
			
			break;
			
		// 失敗 不明.
		case (uint)enumERR_CODE.ERR_UNKOWN:
		// 失敗 承認処理完了されていません.
		case (uint)enumERR_CODE.STR_NO_PROC:
		// 失敗 IEトークンが不正です.
		case (uint)enumERR_CODE.STR_NO_IE:
		// 失敗 武器強化不可能か;対象武器が登録されていません.
		case (uint)enumERR_CODE.STR_NO_ARMS:
		// 失敗 ゴールド不足.
		case (uint)enumERR_CODE.STR_NO_GOLD:
		// 失敗 IEトークン再取得;一日一回の最後に取得が行われる
		case (uint)enumERR_CODE.RE_NO_IEP:						
	
		// 失敗 システムメンテ中.
		case (uint)enumERR_CODE.ERR_IN_MAINTENANCE:
			
			DebugUtil.LogIxravio( "武器強化失敗 " + (enumERR_CODE)resultValue );
			
			//武器強化-->失敗
			m_result = Result.Failed;
			
			break;
		
		default:
			
			Debug.LogWarning( "未知のエラーコード " + resultValue + " が検出されました" );
			
			//武器強化-->失敗
			m_result = Result.Failed;
			
			break;			
		}
		
		DebugUtil.LogIxravio( "result = " + resultValue );
		// Cleared after reading, so a later request does not pick up this result.
		m_onlineBehaviour.Clear_strresult();
		
		// Refreshed on every outcome, failures included.
		PlayerData.instance.RefreshItemElement( PlayerData.instance.ActiveCharacterData );
		PlayerData.instance.RefreshWeaponBoxAndSlot();
	}
	
	private void UpdateEnd()
	{

	}

}
