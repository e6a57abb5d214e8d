/*
 * Loads the boss achievement table once the online layer reports a high enough connection state,
 * then serves success counts by boss type and rank. Update moves from Init to LoadWait after
 * issuing the data request. LoadWait parses the received bytes into m_info once the command queue
 * is empty, and Main does nothing further. Until parsing ends, isEnable is false and
 * GetAchievement returns null.
 */
using UnityEngine;

/// <summary>
/// 実績情報の管理
/// サーバのMS_ACHIVE(ミッション実績)を読み込み、ボス種別・ランクごとの実績を返す
/// </summary>
public sealed class AchievementsManager : MonoBehaviour
{
	/// <summary>
	/// 1件の実績のバイト数 (MS_ACHIVE 240byte = NUM_TOTAL件)
	/// </summary>
	private const int INFO_SIZE = 10;

	/// <summary>
	/// ボス種別・ランクひとつ分の実績
	/// </summary>
	public sealed class AchieveInfo
	{
		/// <summary>
		/// ミッション成功数
		/// </summary>
		public int numMissionSuccessed;
	}

	enum State
	{
		Init,
		LoadWait,
		Main,
	}

	private State			m_state = State.Init;
	private AchieveInfo[,]	m_info;
	private bool			m_enable = false;

	/// <summary>
	/// 実績情報が読み込まれているかどうか
	/// </summary>
	public bool isEnable
	{
		get { return m_enable; }
	}

	/// <summary>
	/// ゲームのボス種別を実績のボス種別番号に変換します。実績対象外はー1
	/// </summary>
	public static int GameConstBossTypeToAchievementsBossType( GameConst.BossType _bossType )
	{
		// Only these four boss types have slots 0 to 3. Every other type, including DINOSAUR,
		// EAGLE and IGUANA, maps to -1.
		switch( _bossType )
		{
		case GameConst.BossType.GORILLA:
			return 0;
		case GameConst.BossType.WORM:
			return 1;
		case GameConst.BossType.TIGER:
			return 2;
		case GameConst.BossType.BEE:
			return 3;
		}
		return -1;
	}

	/// <summary>
	/// 実績のボス種別番号、ランク(0から)の実績を返します。番号が不正か、読み込まれていない場合はnull
	/// </summary>
	public AchieveInfo GetAchievement( int _bossType, int _rank )
	{
		if( !m_enable )
		{
			return null;
		}
		// Rejects indices outside the array bounds, so callers can pass -1 from the converter
		// without checking it first.
		if( _bossType < 0 || _bossType >= (int)GameConst.Achievement.NUM_BOSS_TYPES )
		{
			return null;
		}
		if( _rank < 0 || _rank >= (int)GameConst.Achievement.NUM_BOSS_RANK )
		{
			return null;
		}
		return m_info[ _bossType, _rank ];
	}

	void Awake()
	{
		m_info = new AchieveInfo[ (int)GameConst.Achievement.NUM_BOSS_TYPES, (int)GameConst.Achievement.NUM_BOSS_RANK ];
	}

	void Update()
	{
		switch( m_state )
		{
		case State.Init:
			UpdateInit();
			break;
		case State.LoadWait:
			UpdateLoadWait();
			break;
		case State.Main:
			break;
		}
	}

	/// <summary>
	/// ログインしていれば実績を読み込みに行く
	/// </summary>
	void UpdateInit()
	{
		if( OnlineBehaviour.Instance().getComm() < 2 )
		{
			return;
		}
		OnlineBehaviour.Instance().getGameDataRequest( category_gamedata.MS_ACHIVE );
		m_state = State.LoadWait;
	}

	/// <summary>
	/// 読み込み待ち
	/// </summary>
	void UpdateLoadWait()
	{
		if( OnlineBehaviour.Instance().getCommQueue() > 0 )
		{
			return;
		}
		byte[] _byteArray = OnlineBehaviour.Instance().getGameData( category_gamedata.MS_ACHIVE );
		for( int _type = 0; _type < (int)GameConst.Achievement.NUM_BOSS_TYPES; ++_type )
		{
			for( int _rank = 0; _rank < (int)GameConst.Achievement.NUM_BOSS_RANK; ++_rank )
			{
				// The offset is recomputed from type and rank each time, so any advance made
				// through the ref argument does not carry over. With 3 ranks, type 1 rank 2 reads
				// at (1 * 3 + 2) * 10 = 50.
				int _offset = ( _type * (int)GameConst.Achievement.NUM_BOSS_RANK + _rank ) * INFO_SIZE;
				AchieveInfo _info = new AchieveInfo();
				_info.numMissionSuccessed = Bytecalc._byte_to_int( ref _byteArray, ref _offset );
				m_info[ _type, _rank ] = _info;
			}
		}
		m_enable = true;
		m_state = State.Main;
	}
}
