/*
 * Requests a ranking from the online layer and turns the reply into display rows for a menu. A
 * caller picks a list with StartRankingGet or StartMyRankingGet while the state is Init. Update
 * then queues one request of command 150 and polls until the communication queue is empty. It
 * reads the result code and the score block and fills m_menuScoreInfo. The rows are readable
 * through GetMenuScoreInfo and errorType while isEnd is true, which lasts until the next Update
 * returns the state to Init.
 */
using UnityEngine;

/// <summary>
/// ランキング情報の取得問い合わせ
/// </summary>
public sealed class RankingComm : MonoBehaviour
{
	public enum RankingType
	{
		Invalid,		// 無効
		MyRank,			// マイランク
		Top10,			// 世界上位10名
		Max,
	}
	
	// マイランクの時の対象選択
	public enum MyRankingJob
	{
		Invalid,		// 無効
		All,			// 全職
		Self,			// 自身の職
	}
	
	
	// 上位10名の場合の対象選択
	public enum RankingJob
	{
		Invalid,		// 無効
		All,			// 全職
		Vanguard,		// 狂戦士専用
		Jaganote,		// 翔剣士専用
		Scout,			// 師刃専用
		Strider,		// 絶影専用
		Max,
	}
	
	private enum State
	{
		Init,
		StartRequest,
		Wait,
		Active,
	}
	
	const int RANKING_COUNT = 10;
	private static RankingComm s_instance = null;		// なんか直で参照されている片面参照のシングルトン
	
	private OnlineBehaviour m_onlineBehaviour;
    private State m_state = State.Init;
	
	private RankingType m_rankingType = RankingType.Invalid;
	private RankingJob m_rankingJob = RankingJob.Invalid;
	private MyRankingJob m_myRankingJob = MyRankingJob.Invalid;
	
	private ErrorType m_errorType = ErrorType.NONE;
	
	public enum ErrorType
	{
		NONE,				// エラー無し
		BUSSY,				// 通信失敗時
		NOT_EXIST,			// データがないとき
	}
	
	
	public struct ScoreSingle
	{
		public string		name;			// プレイヤネーム
		public bool			isMale;			// 性別 空でないとき男性
		public bool			isMyScore;		// プレイヤの得点リスト内に自身のものが含まれているか
		public int			score;			// プレイヤ最大LV
		public int			rank;			// 何位か
		
		public PlayerBaseParam.Job		job;
	}
	
	
	public struct MenuScoreInfo
	{
		public ScoreSingle[] 			singleData;
	}
	
	private MenuScoreInfo m_menuScoreInfo;
	
	
	public static RankingComm instance
	{
		get { return s_instance; }
	}
	
	/// <summary>
	/// Accepted only in Init; a call during a running request is logged and ignored. m_myRankingJob
	/// keeps whatever an earlier StartMyRankingGet left there.
	/// </summary>
	public void StartRankingGet(RankingType _type, RankingJob _job)
	{
		if(m_state == State.Init)
		{
			m_rankingType = _type;
			m_rankingJob = _job;
			m_state = State.StartRequest;
		}
		else
		{
			DebugUtil.LogWarningIxravio("Please wait...");
		}
	}
	
	public void StartMyRankingGet(RankingType _type, MyRankingJob _job)
	{
		if(m_state == State.Init)
		{
			m_rankingType = _type;
			m_myRankingJob = _job;
			m_state = State.StartRequest;
		}
		else
		{
			DebugUtil.LogWarningIxravio("Please wait...");
		}
	}
	
	public MenuScoreInfo GetMenuScoreInfo()
	{
		return m_menuScoreInfo;
	}
	
	public ErrorType errorType
	{
		get { return m_errorType; }
	}
	
	/// <summary>
	/// True only in Active, which UpdateActive turns back to Init on the following Update, so a
	/// caller has to poll every frame to catch it.
	/// </summary>
	public bool isEnd
	{
		get { return m_state == State.Active; }
	}
	
	void Awake()
	{
		m_onlineBehaviour = OnlineBehaviour.Instance();
		s_instance = this;
	}
	
	// Use this for initialization
	void Start()
	{
		
	}
	
	// Update is called once per frame
	void Update()
	{
		switch(m_state)
		{
		case State.Init:
			break;
			
		case State.StartRequest:
			UpdateStartRequest();
			break;
			
		case State.Wait:
			UpdateWait();
			break;
			
		case State.Active:
			UpdateActive();
			break;
		}
	}
	
	/// <summary>
	/// Stays in StartRequest while Awake found no OnlineBehaviour. Any type other than Top10,
	/// including Invalid, is sent as a my-rank request, and the state moves to Wait even if the
	/// request method queued nothing.
	/// </summary>
	private void UpdateStartRequest()
	{
		if(m_onlineBehaviour == null)
			return;
		
		switch(m_rankingType)
		{
		case RankingType.Top10:
			RequestTop10();
			break;
			
		case RankingType.MyRank:
		default:
			RequestMyRank();
			break;
		}
		
		m_state = State.Wait;
	}
	
	/// <summary>
	/// Each job maps to its own argument of command 150; Invalid and Max queue nothing.
	/// </summary>
	private void RequestTop10()
	{
		DebugUtil.LogIxravio("RequestTop10 Job = " + m_rankingJob.ToString());
		
		switch(m_rankingJob)
		{
		case RankingJob.All:
			m_onlineBehaviour.setCommQueue(150, (byte)28);
			break;
			
		case RankingJob.Vanguard:
			m_onlineBehaviour.setCommQueue(150, (byte)4);
			break;
			
		case RankingJob.Jaganote:
			m_onlineBehaviour.setCommQueue(150, (byte)8);
			break;
			
		case RankingJob.Scout:
			m_onlineBehaviour.setCommQueue(150, (byte)12);
			break;
			
		case RankingJob.Strider:
			m_onlineBehaviour.setCommQueue(150, (byte)16);
			break;
		}
	}
	
	/// <summary>
	/// Returns without queuing when no player data exists; with Self, a job outside the four listed
	/// cases queues nothing.
	/// </summary>
	private void RequestMyRank()
	{
		DebugUtil.LogIxravio("マイランク取得リクエスト");
		
		if(PlayerData.exist == false)
			return;
		
		if(m_myRankingJob == MyRankingJob.All)
		{
			m_onlineBehaviour.setCommQueue(150, (byte)30);
		}
		else
		{
			switch((PlayerBaseParam.Job)PlayerData.instance.ActiveCharacterData.job)
			{
			case PlayerBaseParam.Job.Vanguard:
				m_onlineBehaviour.setCommQueue(150, (byte)6);
				break;
				
			case PlayerBaseParam.Job.Jaganote:
				m_onlineBehaviour.setCommQueue(150, (byte)10);
				break;
				
			case PlayerBaseParam.Job.Scout:
				m_onlineBehaviour.setCommQueue(150, (byte)14);
				break;
				
			case PlayerBaseParam.Job.Strider:
				m_onlineBehaviour.setCommQueue(150, (byte)18);
				break;
			}
		}
	}
	
	/// <summary>
	/// An empty queue is taken as the reply having arrived. The error resets to NONE and is then
	/// set from the result of command 150 (13 gives BUSSY, 18 and 19 give NOT_EXIST); the score
	/// block is read whatever the error.
	/// </summary>
	private void UpdateWait()
	{
		if(m_onlineBehaviour == null)
			return;
		
		if(m_onlineBehaviour.getCommQueue() > 0)
			return;											// まだレスポンスを受け取っていない
		
		m_errorType = ErrorType.NONE;
		switch(m_onlineBehaviour.Get_C_result(150))
		{
		case 13:
			m_errorType = ErrorType.BUSSY;
			break;
			
		case 18:
			m_errorType = ErrorType.NOT_EXIST;
			break;
			
		case 19:
			m_errorType = ErrorType.NOT_EXIST;
			break;
		}
		
		
		
		Score_info	commRank = m_onlineBehaviour.Get_Score_info();
		int 		count = 0;
		// A reply with no player array ends with an empty row array, so the menu gets no rows.
		if(commRank.m_pc == null)
		{
			m_menuScoreInfo.singleData = new ScoreSingle[0];
			m_state = State.Active;
			return;										// 受け取ったランキング情報に誰も表示できる者がいない(人が来ていませんと表示で終了)
		}
		
		DebugUtil.LogIxravio("Get_Score_Info().Length = " + commRank.m_pc.Length);
		
		// 受け取った個数を調べておく
		for(int i=0;i<commRank.m_pc.Length;i++)
		{
			if(commRank.m_pc[i].m_name == null)
			{
				DebugUtil.LogIxravio("commRank [" + i + "] name = null");
				continue;
			}
			count++;
		}
		
		// Only entries with a name are counted, and the count is capped at RANKING_COUNT; rows are
		// then filled from index 0 up to that count.
		if(count > RANKING_COUNT)
			count = RANKING_COUNT;
		
		if(count < 0)
		{
			DebugUtil.LogWarningIxravio("count = " + count);
			count = 0;
		}
		
		// 同点のプレイヤは同じ順位にする
		int rank = commRank.m_jun;
		// Ranks start at m_jun and tied scores share a rank, with the next score skipping past the
		// tied group. With m_jun 1 and scores 100, 100, 90, the first two get rank 1,
		// sameRankCount reaches 2, so 90 gets rank 3.
		int prevScore = commRank.m_pc[0].m_score;
		int sameRankCount = 0;
		
		// メニュー表示用データを用意する
		m_menuScoreInfo.singleData = new ScoreSingle[count];
		DebugUtil.LogIxravio("RankCount = " + sameRankCount);
		for(int i=0;i<count;i++)
		{
			Score_info_pc	temp = commRank.m_pc[i];
			if(temp.m_name == null)
				continue;
			
			if(temp.m_score != prevScore)
			{
				prevScore = temp.m_score;
				rank += sameRankCount;
				sameRankCount = 0;
			}
			
			m_menuScoreInfo.singleData[i].name = System.Text.Encoding.GetEncoding("UTF-16").GetString(temp.m_name);
			m_menuScoreInfo.singleData[i].isMale = false;
			if(temp.m_isMale != 0)
				m_menuScoreInfo.singleData[i].isMale = true;
			m_menuScoreInfo.singleData[i].score = temp.m_score;
			m_menuScoreInfo.singleData[i].rank = rank;
			m_menuScoreInfo.singleData[i].isMyScore = IsSelfCheck(temp.m_name, PlayerData.instance.ActiveCharacterData.name);
			m_menuScoreInfo.singleData[i].job = (PlayerBaseParam.Job)temp.m_job;
			sameRankCount++;
		}
		
		m_state = State.Active;
	}
	
	// チェックをバイナリで実施する
	private bool IsSelfCheck(byte[] _binaryName, string _myName)
	{
		// Encodes the player's name as UTF-16 and pads it with zero bytes up to the received
		// length, so a match needs the received name followed only by zero bytes. A two-character
		// name gives 4 bytes, so in a 32-byte field bytes 4 to 31 must be zero; a longer name
		// never matches.
		byte[] 		fromMyName = System.Text.Encoding.Unicode.GetBytes(_myName);
		int 		length = _binaryName.Length;
		
		if(fromMyName.Length > _binaryName.Length)
			return false;
		
		// 配列クリア
		byte[] sz_name = new byte[length];
		System.Array.Clear(sz_name, 0, sz_name.Length);
		System.Array.Copy(fromMyName, sz_name, fromMyName.Length);
		
		// チェック
		for(int i=0;i<length;i++)
		{
			if(sz_name[i] != _binaryName[i])
				return false;
		}
		
		
		return true;
	}
	
	/// <summary>
	/// The rows stay in m_menuScoreInfo until the next reply replaces them.
	/// </summary>
	private void UpdateActive()
	{
		m_state = State.Init;
	}
}
