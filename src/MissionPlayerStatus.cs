/// <summary>
/// ミッションに参加しているプレイヤーのキャラクターデータ（通信番号ごと）
/// ミッションのロード時に、部屋のメンバー情報から作る
/// </summary>
public sealed class MissionPlayerStatus
{
	private const int	MEMBER_MAX		= 4;
	/// <summary>
	/// Slot i holds communication number 255 - i, so the four slots cover 255, 254, 253 and 252.
	/// </summary>
	private const byte	COMM_NO_TOP		= 255;	// 通信番号は 255 から MEMBER_MAX 人分

	private static MissionPlayerStatus s_instance = null;

	private CharacterData[] m_status = new CharacterData[ MEMBER_MAX ];

	public static MissionPlayerStatus instance
	{
		get
		{
			if( s_instance == null )
			{
				// Created on first access; after DestroyMissionPlayerStatus the next access builds
				// a new instance whose slots stay null until Init is called.
				s_instance = new MissionPlayerStatus();
			}
			return s_instance;
		}
	}

	/// <summary>
	/// ミッション終了時に破棄する
	/// </summary>
	public static void DestroyMissionPlayerStatus()
	{
		s_instance = null;
	}

	/// <summary>
	/// メンバーのアバター・職業・武器を取ってくる
	/// </summary>
	public void Init()
	{
		OnlineBehaviour online = OnlineBehaviour.Instance();

		for( int i = 0;i < MEMBER_MAX;++i )
		{
			byte commNo = (byte)( COMM_NO_TOP - i );

			Avatar_Info info = online.getMember_avatar( commNo );

			CharacterData data = new CharacterData();
			data.InitFromAbatarInfo( info );
			data.job		= info.m_job;
			data.avatarFace	= info.m_avatarFace;

			m_status[ i ] = data;
		}
	}

	/// <summary>
	/// 通信番号のプレイヤーのキャラクターデータ（なければnull）
	/// </summary>
	public CharacterData GetStatus( byte _commNo )
	{
		// For example 253 maps to slot 2, while 251 maps to 4, which is out of range and returns
		// null; a byte never exceeds 255, so the index is never negative.
		int index = COMM_NO_TOP - _commNo;
		if( index < 0 || index >= MEMBER_MAX )
		{
			return null;
		}

		return m_status[ index ];
	}
}
