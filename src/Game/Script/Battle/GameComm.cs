/*
 * Keeps one mission's UDP session with the game server as a lazily created singleton. Each frame,
 * Update drains new datagrams from OnlineBehaviour's shared receive ring. Server-info packets from
 * sender 0 become member, boss and result snapshots, and any-time packets from comm numbers
 * 252–255 go into per-member slots. Every SEND_INTERVAL seconds, Update also serialises this
 * player's own any-time record and sends it. Callers stage outgoing data with SendPlayerInfo and
 * SendItemUseReturn and read snapshots through MemberInfo, BossInfo and GetAnyTimeInfo.
 * DestroyGameComm blocks re-creation until CheckIn clears the flag.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Threading;
using CommPacketUtil;

/// <summary>
/// ミッション中のUDPセッション.
/// ゲームサーバにチェックインしている間だけ存在し、サーバ情報(メンバー・ボス・結果)と
/// 他のメンバーの随時情報(位置・行動・アイテム使用)を受け取り、自分の随時情報を送る.
/// </summary>
public sealed class GameComm : MonoBehaviour
{
	/// <summary>
	/// UDP(種別1)のサービスコード. 1～3 は SendGameInfo / PlayerAttackSendComm / OtherSendComm が使う
	/// </summary>
	public const int SERVICE_ANY_TIME		= 4;
	public const int SERVICE_TRAP_SET		= 5;
	/// <summary>
	/// Accepted only when the sender byte is 0, i.e. from the server.
	/// </summary>
	public const int SERVICE_SERVER_INFO	= 16;

	/// <summary>
	/// Slot index i holds comm number 255 - i, so the slots cover 255 down to 252.
	/// </summary>
	public const int MEMBER_MAX				= 4;

	/// <summary>
	/// 随時情報の送信間隔[秒]
	/// </summary>
	public const float SEND_INTERVAL		= SendGameInfo.SEND_INTERVAL_SEC;

	/// <summary>
	/// アイテム使用の返答を続けて送る回数
	/// </summary>
	private const int ITEM_RETURN_SEND_COUNT = 3;

	private const byte UDP_KIND_GAME		= 1;
	/// <summary>
	/// 8 + 256 = 264 bytes, which is the stride between entries in OnlineBehaviour's receive ring.
	/// </summary>
	private const int UDP_ENTRY_SIZE		= LanClient.UDP_HEADER_SIZE + LanClient.UDP_DATA_SIZE;

	/// <summary>
	/// プレイヤーの随時情報
	/// </summary>
	public class PlayerComm
	{
		public enum ActionType
		{
			NO_TARGET,
			LOCK_TARGET,
			/// <summary>
			/// An alias, so LockOn and LOCK_TARGET are the same value (1).
			/// </summary>
			LockOn = LOCK_TARGET,
		}

		public enum AttackTarget
		{
			/// <summary>
			/// 255 marks no target; attackTarget starts at this value.
			/// </summary>
			NULL = 255,
		}

		public enum AutoRaseDeadEnable
		{
			FALSE,
			TRUE,
		}

		public enum OverBoostEnable
		{
			FALSE,
			TRUE,
		}

		public Vector3		position;
		public Quaternion	rotation = Quaternion.identity;
		public byte			actionType;
		public int			attackTarget = (int)AttackTarget.NULL;
		public byte			selectWeapon;
		public byte			haveRaseDeadSelfAuto;
		public byte			playerActionType;
		public float		totalDamage;
		public int			itemCount;
		public float		lifeMax;
		public int			deadCount;
		public byte			overBoostEnable;
		public byte			trapCount0;
		public byte			trapCount1;
		public byte			trapCount2;
		public byte			trapCount3;
		public float		life;

		/// <summary>
		/// One method serves both reading and writing, so field order is the wire order. Adding or
		/// moving a field shifts every later field for both sender and receiver.
		/// </summary>
		public void CommSerialize( CommSerializer _serialize )
		{
			_serialize.SerializeVector3( ref position );
			_serialize.SerializeQuaternion( ref rotation );
			_serialize.SerializeByte( ref actionType );
			_serialize.SerializeInt32( ref attackTarget );
			_serialize.SerializeByte( ref selectWeapon );
			_serialize.SerializeByte( ref haveRaseDeadSelfAuto );
			_serialize.SerializeByte( ref playerActionType );
			_serialize.SerializeFloat( ref totalDamage );
			_serialize.SerializeInt32( ref itemCount );
			_serialize.SerializeFloat( ref lifeMax );
			_serialize.SerializeInt32( ref deadCount );
			_serialize.SerializeByte( ref overBoostEnable );
			_serialize.SerializeByte( ref trapCount0 );
			_serialize.SerializeByte( ref trapCount1 );
			_serialize.SerializeByte( ref trapCount2 );
			_serialize.SerializeByte( ref trapCount3 );
			_serialize.SerializeFloat( ref life );
		}
	}

	/// <summary>
	/// サーバが持つメンバー情報
	/// </summary>
	public class ServerMemberInfo
	{
		public int		n_members;
		/// <summary>
		/// Awake and the constructor default fill this array; -1 is what FindMemberInfo never
		/// matches.
		/// </summary>
		public int[]	member_id = new int[MEMBER_MAX];	// -1 = いない
		public int[]	a_damage = new int[MEMBER_MAX];		// メンバー毎のボスへの総ダメージ
		public int		boss_id;
		public int		boss_rank;
		public int		boss_mhp_init;
	}

	/// <summary>
	/// サーバが持つボス情報
	/// </summary>
	public class ServerBossInfo
	{
		public int		hp;
		public int		mhp;
		public int		cur_life_max;
		public int		target_chk_in_no;
		public bool		b_is_target_me;
		public int		LastAttack;
		public int		downflg;
		public int		initposNo;
		public int		action;
		public bool		b_action_update;
		public float	bindTime;
		public Vector3	position;
		public bool		b_updated;
		public IBossUnqRecvElem boss_unq_info;

		/// <summary>
		/// MemberwiseClone is shallow: value fields such as position are copied, but boss_unq_info
		/// is the same object in both.
		/// </summary>
		public ServerBossInfo Clone()
		{
			return (ServerBossInfo)MemberwiseClone();
		}
	}

	/// <summary>
	/// 他のプレイヤーへのアイテム使用依頼
	/// </summary>
	public class ItemUseInfo
	{
		public int		itemID;
		public short	packetID;
		public int		target;			// 効果を受けるプレイヤーの通信番号
	}

	/// <summary>
	/// アイテム使用依頼への返答
	/// </summary>
	public class ItemUseReturn
	{
		public enum Result
		{
			INVALID,
			VALID,
		}

		public byte		commNo;			// 依頼したプレイヤーの通信番号
		public short	packetID;
		public byte		result;
	}

	/// <summary>
	/// メンバーから随時届く情報
	/// </summary>
	public class AnyTimeInfo
	{
		public byte				commNo;
		public int				sendNo;
		public float			resultTime;
		public PlayerComm		playerComm = new PlayerComm();
		public byte				enableItemInfo;
		public ItemUseInfo		itemInfo = new ItemUseInfo();
		public byte				enableItemReturn;
		public ItemUseReturn	itemReturn = new ItemUseReturn();
		public bool				enablePlayer;
	}

	/// <summary>
	/// サーバから届いたミッション結果
	/// </summary>
	public class MissionResultInfo
	{
		public int		missionResult;	// MissionResult.Result
		public int		missionFactor;	// MissionFactor.FactorType
	}

	/// <summary>
	/// Set by DestroyGameComm so the instance getter refuses to build a new session until CheckIn
	/// or a dropped connection clears it.
	/// </summary>
	private static GameComm		s_instance;
	private static bool			s_destroy;

	private OnlineBehaviour		m_onlineBehaviour;
	private int					m_localCommNo;
	/// <summary>
	/// Ring position already read; it is a byte so it wraps at 256 in step with getUDPPT.
	/// </summary>
	private byte				m_readPT;
	private bool				m_memberInfoEnable;
	private ServerMemberInfo	m_memberInfo = new ServerMemberInfo();
	private ServerBossInfo		m_bossInfo = new ServerBossInfo();
	private bool				m_bossInfoEnable;
	private AnyTimeInfo[]		m_anyTimeInfo = new AnyTimeInfo[MEMBER_MAX];
	private MissionResultInfo	m_missionResult = new MissionResultInfo();

	/// <summary>
	/// The single outgoing record; sendNo rises per send so receivers can drop older datagrams.
	/// </summary>
	private AnyTimeInfo			m_send = new AnyTimeInfo();
	/// <summary>
	/// Counts how many more sends still carry the item-use return.
	/// </summary>
	private int					m_itemReturnCount;
	private float				m_sendTimer;
	/// <summary>
	/// Shared by SendAnyTime and TrapSetSend; each overwrites it from the start.
	/// </summary>
	private byte[]				m_sendBuffer = new byte[LanClient.UDP_DATA_SIZE];
	private byte[]				m_entry = new byte[UDP_ENTRY_SIZE];

	/// <summary>
	/// ゲームサーバにチェックインしている間のセッション. オフライン(ロビー)なら null
	/// </summary>
	public static GameComm instance
	{
		get
		{
			if( s_instance == null )
			{
				GameObject comm = GameObject.Find( "COMMObject" );
				OnlineBehaviour online = ( comm != null ) ? comm.GetComponent<OnlineBehaviour>() : null;
				// With no game-server connection this returns null and also clears s_destroy, so
				// the next mission can get a session without an explicit CheckIn.
				if( online == null || !online.isConnectGameServer() )
				{
					s_destroy = false;
					return null;
				}
				// Already destroyed for this check-in: stays null until CheckIn.
				if( s_destroy )
				{
					return null;
				}
				// AddComponent runs Awake immediately, which also assigns s_instance, so the
				// object is ready before this returns.
				GameObject obj = new GameObject( "GameComm" );
				s_instance = obj.AddComponent<GameComm>();
			}
			return s_instance;
		}
	}

	/// <summary>
	/// ミッション終了時にセッションを破棄する(チェックアウトするまで作り直さない)
	/// </summary>
	public static void DestroyGameComm()
	{
		if( s_instance != null )
		{
			// Destroy takes effect at end of frame, so s_instance is cleared now to make the
			// getter return null at once.
			Destroy( s_instance.gameObject );
			s_instance = null;
			s_destroy = true;
		}
	}

	/// <summary>
	/// ゲームサーバへのチェックイン(リダイレクト)で、次のミッションのセッションを作れるようにする
	/// </summary>
	public static void CheckIn()
	{
		s_destroy = false;
	}

	/// <summary>
	/// 自分の通信番号(252～255)
	/// </summary>
	public int localCommNo
	{
		get { return m_localCommNo; }
	}

	public bool receiveMissionResultEnable
	{
		// A missionResult of 0 is treated as "nothing received"; ReadServerInfo latches the first
		// nonzero value.
		get { return m_missionResult.missionResult != 0; }
	}

	public MissionResultInfo receiveMissionResult
	{
		get { return m_missionResult; }
	}

	/// <summary>
	/// 受信済みのメンバーの随時情報
	/// </summary>
	public List<AnyTimeInfo> allAnyTimeInfoCollection
	{
		get
		{
			// Builds a new list on every read; slots emptied by ReadServerInfo are not included.
			List<AnyTimeInfo> list = new List<AnyTimeInfo>();
			foreach( AnyTimeInfo info in m_anyTimeInfo )
			{
				if( info != null )
				{
					list.Add( info );
				}
			}
			return list;
		}
	}

	void Awake()
	{
		s_instance = this;
		// Lets the session survive scene loads between check-in and DestroyGameComm.
		DontDestroyOnLoad( gameObject );
		m_onlineBehaviour = OnlineBehaviour.Instance();
		m_localCommNo = m_onlineBehaviour.isLobby();
		// Starts at the current write position, so datagrams buffered before the session existed
		// are skipped.
		m_readPT = m_onlineBehaviour.getUDPPT();
		m_send.commNo = (byte)m_localCommNo;
		for( int i = 0; i < MEMBER_MAX; i++ )
		{
			m_memberInfo.member_id[i] = -1;
		}
	}

	void OnDestroy()
	{
		if( s_instance == this )
		{
			s_instance = null;
		}
	}

	void Update()
	{
		Receive();

		// m_sendTimer starts at 0, so the first Update sends immediately.
		m_sendTimer -= Time.deltaTime;
		if( m_sendTimer <= 0.0f )
		{
			m_sendTimer = SEND_INTERVAL;
			SendAnyTime();
		}
	}

	// ------------------------------------------------------------------ 受信

	/// <summary>
	/// 前回から届いたUDPを全て読む(OnlineBehaviour の拡張バッファは全受信のリング)
	/// </summary>
	private void Receive()
	{
		byte pt = m_onlineBehaviour.getUDPPT();
		// Byte subtraction survives wraparound: pt 3 and read 250 gives (byte)(3-250) = 9 unread.
		int unread = (byte)( pt - m_readPT );
		// More than 16 unread means older entries were already overwritten. Reading jumps to the
		// oldest 16 still held; e.g. pt 40 and read 10 moves read to 24.
		if( unread > LanClient.UDP_RING_NUM )
		{
			m_readPT = (byte)( pt - LanClient.UDP_RING_NUM );
		}
		while( m_readPT != pt )
		{
			Mutex mutex = null;
			// The entry is copied under the ring mutex so the UDP thread cannot overwrite it
			// mid-copy. Parsing then runs on the private m_entry after release.
			m_onlineBehaviour.getUDPMutex( ref mutex, 0 );
			byte[] ring = m_onlineBehaviour.getUDPBuff( 0 );
			mutex.WaitOne();
			// The entry offset is (read % 16) × 264 bytes.
			System.Array.Copy( ring, ( m_readPT % LanClient.UDP_RING_NUM ) * UDP_ENTRY_SIZE, m_entry, 0, UDP_ENTRY_SIZE );
			mutex.ReleaseMutex();
			m_readPT++;
			ReadEntry();
		}
	}

	private void ReadEntry()
	{
		// The low nibble of byte 1 is the kind and the high nibble the version; only kind 1 is
		// handled.
		if( ( m_entry[1] & 0x0f ) != UDP_KIND_GAME )
		{
			return;
		}
		// Little-endian payload size in bytes 2–3; under 4 bytes cannot even hold the service int.
		int size = m_entry[2] | ( m_entry[3] << 8 );
		if( size < 4 )
		{
			return;
		}
		CommReader reader = new CommReader( m_entry, LanClient.UDP_HEADER_SIZE );
		CommSerializer serializer = new CommSerializer( reader );
		int service = 0;
		serializer.SerializeInt32( ref service );
		// Byte 0 is the sender's check-in number; 0 is the server.
		byte sender = m_entry[0];
		if( sender == 0 && service == SERVICE_SERVER_INFO )
		{
			ReadServerInfo( serializer );
		}
		else if( EnableCommNo( sender ) && service == SERVICE_ANY_TIME )
		{
			AnyTimeInfo info = new AnyTimeInfo();
			info.commNo = sender;
			SerializeAnyTime( serializer, info );
			AnyTimeInfo old = m_anyTimeInfo[CommNoToArrayIndex( sender )];
			// sendNo ordering discards late or duplicate datagrams; the first packet for an empty
			// slot is always kept.
			if( old == null || info.sendNo > old.sendNo )
			{
				m_anyTimeInfo[CommNoToArrayIndex( sender )] = info;
			}
		}
	}

	/// <summary>
	/// サーバ情報: メンバー、ボス、ミッション結果、ボス固有情報(書式は stubs/GameServer の ServerInfo と同じ)
	/// </summary>
	private void ReadServerInfo( CommSerializer _s )
	{
		// Fresh objects are filled and swapped in at the end, so a reader holding the previous
		// ServerMemberInfo keeps a consistent snapshot. Read order must match the server's write
		// order exactly.
		ServerMemberInfo member = new ServerMemberInfo();
		_s.SerializeInt32( ref member.n_members );
		for( int i = 0; i < MEMBER_MAX; i++ )
		{
			_s.SerializeInt32( ref member.member_id[i] );
		}
		for( int i = 0; i < MEMBER_MAX; i++ )
		{
			_s.SerializeInt32( ref member.a_damage[i] );
		}
		_s.SerializeInt32( ref member.boss_id );
		_s.SerializeInt32( ref member.boss_rank );
		_s.SerializeInt32( ref member.boss_mhp_init );

		ServerBossInfo boss = new ServerBossInfo();
		_s.SerializeInt32( ref boss.hp );
		_s.SerializeInt32( ref boss.mhp );
		_s.SerializeInt32( ref boss.cur_life_max );
		_s.SerializeInt32( ref boss.target_chk_in_no );
		_s.SerializeInt32( ref boss.LastAttack );
		_s.SerializeInt32( ref boss.downflg );
		_s.SerializeInt32( ref boss.initposNo );
		_s.SerializeInt32( ref boss.action );
		_s.SerializeFloat( ref boss.bindTime );
		_s.SerializeVector3( ref boss.position );
		_s.SerializeBool( ref boss.b_action_update );
		// Derived locally by comparing the server's target check-in number with this player's.
		boss.b_is_target_me = ( boss.target_chk_in_no == m_localCommNo );
		boss.b_updated = true;

		MissionResultInfo result = new MissionResultInfo();
		_s.SerializeInt32( ref result.missionResult );
		_s.SerializeInt32( ref result.missionFactor );

		// ボス固有情報: ボス固有ID(0 なら無し)に続いてそのボスの BossUnq*Recv
		int uniqueID = 0;
		_s.SerializeInt32( ref uniqueID );
		BossRecvUnique unique = new BossRecvUnique();
		// The id is cast to GameConst.BossType to choose which boss-specific layout Serialize
		// reads.
		unique.Serialize( (GameConst.BossType)uniqueID, _s );
		boss.boss_unq_info = unique.BossUnqElem();

		m_memberInfo = member;
		m_memberInfoEnable = true;
		m_bossInfo = boss;
		m_bossInfoEnable = true;
		// Only the first nonzero result is kept; later results in this session are ignored.
		if( m_missionResult.missionResult == 0 )
		{
			m_missionResult = result;
		}
		// Slot i is comm 255 - i; a slot whose member is no longer listed is cleared so departed
		// players vanish from allAnyTimeInfoCollection.
		for( int i = 0; i < MEMBER_MAX; i++ )
		{
			if( m_anyTimeInfo[i] != null && !FindMemberInfo( 255 - i ) )
			{
				m_anyTimeInfo[i] = null;
			}
		}
	}

	/// <summary>
	/// Shared by send and receive, so this field order is the any-time wire format, with sendNo
	/// first.
	/// </summary>
	private void SerializeAnyTime( CommSerializer _s, AnyTimeInfo _info )
	{
		_s.SerializeInt32( ref _info.sendNo );
		_s.SerializeFloat( ref _info.resultTime );
		_s.SerializeBool( ref _info.enablePlayer );
		_info.playerComm.CommSerialize( _s );
		_s.SerializeByte( ref _info.enableItemInfo );
		_s.SerializeInt32( ref _info.itemInfo.itemID );
		_s.SerializeShort( ref _info.itemInfo.packetID );
		_s.SerializeInt32( ref _info.itemInfo.target );
		_s.SerializeByte( ref _info.enableItemReturn );
		_s.SerializeByte( ref _info.itemReturn.commNo );
		_s.SerializeShort( ref _info.itemReturn.packetID );
		_s.SerializeByte( ref _info.itemReturn.result );
	}

	// ------------------------------------------------------------------ 問い合わせ

	/// <summary>
	/// サーバからメンバー情報が届いていれば true
	/// </summary>
	public bool MemberInfo( out ServerMemberInfo _info )
	{
		// Returns the stored object itself, not a copy; it is replaced as a whole on each
		// server-info packet.
		_info = m_memberInfo;
		return m_memberInfoEnable;
	}

	/// <summary>
	/// サーバからボス情報が届いていれば true. b_updated は前回の問い合わせ以降に更新があったとき true
	/// </summary>
	public bool BossInfo( out ServerBossInfo _info )
	{
		_info = m_bossInfo;
		if( !m_bossInfoEnable )
		{
			return false;
		}
		// The caller gets a clone while the stored flags are cleared. The next call therefore
		// reports b_updated and b_action_update true only if another server-info packet arrived in
		// between.
		ServerBossInfo copy = m_bossInfo.Clone();
		m_bossInfo.b_updated = false;
		m_bossInfo.b_action_update = false;
		_info = copy;
		return true;
	}

	/// <summary>
	/// その通信番号のメンバーがミッションにいるか
	/// </summary>
	public bool FindMemberInfo( int _commNo )
	{
		if( !m_memberInfoEnable )
		{
			return false;
		}
		for( int i = 0; i < MEMBER_MAX; i++ )
		{
			if( m_memberInfo.member_id[i] == _commNo )
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// メンバーの通信番号(252～255)か
	/// </summary>
	public bool EnableCommNo( int _commNo )
	{
		// With MEMBER_MAX 4 this accepts 252 through 255.
		return _commNo >= 256 - MEMBER_MAX && _commNo <= 255;
	}

	public int CommNoToArrayIndex( int _commNo )
	{
		// 255 maps to 0 and 252 to 3; there is no range check, so callers check EnableCommNo
		// first.
		return 255 - _commNo;
	}

	/// <summary>
	/// そのメンバーのプレイヤー情報が届いていれば true
	/// </summary>
	public bool GetAnyTimeInfo( byte _commNo, out AnyTimeInfo _info )
	{
		_info = null;
		if( !EnableCommNo( _commNo ) )
		{
			return false;
		}
		_info = m_anyTimeInfo[CommNoToArrayIndex( _commNo )];
		// Also requires enablePlayer, which the sender sets only after its own SendPlayerInfo.
		return _info != null && _info.enablePlayer;
	}

	/// <summary>
	/// ミッションの判定を行うのは、いるメンバーの中で一番若い番号(255側)のプレイヤー
	/// </summary>
	public bool IsHost()
	{
		// Before any server info arrives, comm 255 assumes the host role.
		if( !m_memberInfoEnable )
		{
			return m_localCommNo == 255;
		}
		for( int i = 0; i < MEMBER_MAX; i++ )
		{
			// Scans 255, 254 and so on; the first listed member is host. With members 254 and 252
			// present, 254 is host.
			if( FindMemberInfo( 255 - i ) )
			{
				return m_localCommNo == 255 - i;
			}
		}
		return false;
	}

	/// <summary>
	/// ミッションに残っているのが自分だけなら true
	/// </summary>
	public bool IsLastOne()
	{
		// Stays false until server info arrives, even if this player is alone.
		return m_memberInfoEnable && m_memberInfo.n_members <= 1;
	}

	// ------------------------------------------------------------------ 送信

	/// <summary>
	/// 自分のプレイヤー情報(次の随時情報で送る)
	/// </summary>
	public void SendPlayerInfo( PlayerComm _info )
	{
		// Stores the reference, so later changes to _info before the next send are transmitted as
		// they stand.
		m_send.playerComm = _info;
		m_send.enablePlayer = true;
	}

	/// <summary>
	/// アイテム使用依頼への返答(続く随時情報で数回送る)
	/// </summary>
	public void SendItemUseReturn( byte _commNo, short _packetID, bool _valid )
	{
		m_send.itemReturn.commNo = _commNo;
		m_send.itemReturn.packetID = _packetID;
		m_send.itemReturn.result = (byte)( _valid ? ItemUseReturn.Result.VALID : ItemUseReturn.Result.INVALID );
		m_send.enableItemReturn = 1;
		// The immediate send below counts as one, and two timed sends follow: 3 becomes 2, then 1,
		// then 0, and the flag clears after the third packet.
		m_itemReturnCount = ITEM_RETURN_SEND_COUNT;
		SendAnyTime();
	}

	/// <summary>
	/// トラップを仕掛けたことを送る
	/// </summary>
	public void TrapSetSend( Vector3 _position, int _identity, short _weaponIndex )
	{
		CommWriter writer = new CommWriter( m_sendBuffer );
		CommSerializer serializer = new CommSerializer( writer );
		int service = SERVICE_TRAP_SET;
		serializer.SerializeInt32( ref service );
		serializer.SerializeVector3( ref _position );
		serializer.SerializeInt32( ref _identity );
		serializer.SerializeShort( ref _weaponIndex );
		// Sent as kind 1 with the serialised length as the size byte; nothing is retried.
		m_onlineBehaviour.setUDPSendData( (byte)writer.size, ref m_sendBuffer, UDP_KIND_GAME );
	}

	private void SendAnyTime()
	{
		// Incremented before serialising, so the first packet carries sendNo 1.
		m_send.sendNo++;
		m_send.resultTime = StageStatic.playTimeSecond;
		CommWriter writer = new CommWriter( m_sendBuffer );
		CommSerializer serializer = new CommSerializer( writer );
		int service = SERVICE_ANY_TIME;
		serializer.SerializeInt32( ref service );
		SerializeAnyTime( serializer, m_send );
		m_onlineBehaviour.setUDPSendData( (byte)writer.size, ref m_sendBuffer, UDP_KIND_GAME );

		// When the count reaches 0 the flag is cleared only after this packet went out, so the
		// last counted send still carries the return.
		if( m_itemReturnCount > 0 && --m_itemReturnCount == 0 )
		{
			m_send.enableItemReturn = 0;
		}
	}
}
