// LanClient: the TCP/UDP client that OnlineBehaviour drives (one instance per server connection).
//
// Wire format (TCP, both directions; integers little-endian):
//   HeaderTCP[6] | command[1] | data[1] | code[1] | length[2] | block[length]
//   client -> server: command = setComm_command, data = its 1-byte argument (category, ~room, position, filter),
//                     code = 0, block = the argument block of the command (table below).
//   server -> client: command/data of the request answered, code = its enumERR_CODE result (127 = success),
//                     block = the reply data.  code 0 = a push the server sends by itself (chat line, member update,
//                     redirect); a push completes no request.  ERR_NOT_LOGIN/ERR_UNKNOWN/ERR_UNKNOWNCMD = refused.
//   Blocks (-> request block, <- reply block):
//     1 Login      -> hostbyte[32] IDver[4]                  <- SVver[4] gm[1] info text (UTF-16)
//     2 Chkin      -> pass[PWsize] hostbyte[32]              <- checkInNo[1] gm[1]
//     3 Rmsel      (data 0 lobby, 127 logout, ~room join, ~(room+32) create)      <- checkInNo[1] room[1] (255 none)
//     16, 18, 48, 49 Getst/Getgro/Itemreload/Armsreload   <- { category[1] length[2] bytes }* -> GameDataB[category-1]
//     144 Setst    -> GameDataB[data-1]                      68 Cmake -> CNAME[32] JOB SEI HEAD BODY LEGS FACE COLOR
//     147 Setrm    -> own room data[128]                     19 Getrm <- room data[128] -> RoomDataA[~data]
//     20 Getmm     <- own[1] { present[1] flags[1] (1 ready, 2 GM) nameLen[1] name avatar[25] }*4 (also pushed)
//     22 list      <- count[1] { room[1] nameLen[1] name }*   32 Itlist <- count[1] { iid[4] item[5] price[4] }*
//     35..38 buy   -> no_ID_buysell[5] no_box_buysell[1]     167/168 sell -> no_box_buysell[1] (data = position)
//     64/65 sort   -> Var_Item_Sort[5]                       66/67 post, 146 growth, 154, 12: data byte only
//     128 Chat     -> UTF-16 line; the server pushes it back to everyone in the same place (no reply)
//     145 Add_result -> growth[4] ie[4]                      149 Armsstr -> kind no_c no_box_c
//     152 Blacksmith -> recipeno[4] no_a no_box_a no_b no_box_b
//     153 Inquiry  <- RECIPE_NO[4] seconds left[4] arms[5] params[5]
//     150 GetHiscore <- jun[4] count[1] { job[1] isMale[1] score[4] nameLen[1] name }*
//     131 check-in request in a room: the lobby pushes a redirect to every member; 130 Chkout: the reply redirects
//       redirect <- port[2] checkInNo[1] pass[PWsize] host (ASCII) -> CheckInIP/Port/Pass/No + CheckOutReq
// UDP datagram: sender[1] (checkInNo, 0 = the server) | majorVer<<4 | kind [1] | size[2] | key[4] (first bytes of the
//   check-in pass) | payload[size].  kind 1 game info, 3 STUN, 4 START.  The server listens for UDP on its TCP port.

using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

/// <summary>
/// ロビー/ゲームサーバとのTCP・UDP通信クライアント
/// </summary>
public class LanClient
{
	/// <summary>
	/// 通信状態
	/// </summary>
	public class Child
	{
		/// <summary>
		/// Volatile because the UI thread and the TCP threads read and write these without a lock.
		/// </summary>
		public volatile bool	LogIn;
		public volatile bool	ThreadRunning;
		public bool				isGM;
		public int				UDPdatasize		= 2;		// UDPヘッダ内のデータサイズ位置
		public int				UDPmajorVer		= 1;		// UDPヘッダ内の種別位置
	}

	public const int	PWsize			= 16;
	public const int	ROOM_NUM		= 33;
	public const int	ROOM_DATA_SIZE	= 128;
	public const int	MEMBER_MAX		= 4;
	public const int	AVATAR_SIZE		= 25;
	public const int	CHAT_LINES		= 8;
	public const int	SHOP_MAX		= 16;
	public const int	UDP_HEADER_SIZE	= 8;
	public const int	UDP_DATA_SIZE	= 256;
	/// <summary>
	/// The extended receive buffer holds this many header+data entries in a ring.
	/// </summary>
	public const int	UDP_RING_NUM	= 16;

	/// <summary>
	/// 6 header bytes + command + data + code + 2-byte length = 11.
	/// </summary>
	private const int	TCP_HEAD_SIZE	= 11;
	private const byte	UDP_MAJOR_VER	= 1;

	public readonly int	_itemlen	= 3;
	/// <summary>
	/// A 5-byte arms record, used for buy/sell ids and shop items.
	/// </summary>
	public readonly int	_armslen	= 5;
	public readonly int	_paramlen	= 5;

	public Child		child = new Child();
	/// <summary>
	/// Set by a successful SocketInit and cleared by TCPthreadEnd; it gates UDP sending, getHostIP
	/// and TCPthreadStart.
	/// </summary>
	public bool			LinkON;
	public Thread		TCPts;
	public Thread		TCPtr;
	public Thread		UDPsr;

	/// <summary>
	/// Sent as bytes 32–35 of the Login block.
	/// </summary>
	public byte			IDver_0 = 1;
	public byte			IDver_1 = 0;
	public byte			IDver_2 = 4;
	public byte			IDver_3 = 2;
	public byte			SVver_0;
	public byte			SVver_1;
	public byte			SVver_2;
	public byte			SVver_3;

	public byte[]		hostbyte;
	public string		_sysstr = string.Empty;
	public int			xRoom;

	/// <summary>
	/// Set by Redirect on the receive thread, hence volatile.
	/// </summary>
	public volatile bool	CheckOutReq;
	public string		CheckInIP;
	public ushort		CheckInPort;
	public byte[]		CheckInPass = new byte[PWsize];

	public byte[]		no_ID_buysell;
	public byte			no_box_buysell;
	public Var_Item_Sort	sort_item;
	public Var_Blacksmith	black_arms;
	public Var_Arms_Str		str_arms;
	public int			ADD_GROWTH_POINT;
	public int			ADD_ITEM_ELEMENT;
	public string		StChat = string.Empty;

	/// <summary>
	/// Indexed by room number; every byte is 255 until that room's data arrives.
	/// </summary>
	public byte[][]		RoomDataA;
	public byte[][]		MemberDataA;
	public bool[]		MemberDataB;
	public byte[][]		MemberDataC;
	public byte[][]		MemberDataD;
	public bool[]		MemberDataG;
	public byte[][]		MemberListA;
	public byte[]		MemberListR;
	public uint[]		ShopIID;
	public byte[][]		ShopItem;
	public uint[]		ShopPrice;
	public Blacktime	m_blacktime;
	public string[]		_string;
	public Mutex		_chat_mutex = new Mutex();

	public UDP_Member[]	udp_members;
	/// <summary>
	/// Counts every received datagram as a byte. Because 256 is a multiple of 16, index % 16 stays
	/// continuous across the wrap.
	/// </summary>
	public byte			UDP_ExtendPT;

	private byte[][]	m_gameData;
	private byte[]		m_result;
	private byte[]		m_header;

	private Socket		m_tcp;
	private Socket		m_udp;
	private IPEndPoint	m_udpServer;
	/// <summary>
	/// Serialises TCP writes so packets from the send loop and from direct sendLogIn/sendCheckIn
	/// calls never interleave.
	/// </summary>
	private object		m_sendLock = new object();

	private setComm_command	m_pushkey;
	private byte		m_pushroom;
	/// <summary>
	/// Writing pushkey clears this and writing pushroom sets it, so callers must write pushkey
	/// before pushroom.
	/// </summary>
	private volatile bool	m_pushReady;
	private volatile byte	m_transmitted;
	private volatile byte	m_received;
	private byte		m_errCode;
	private byte		m_checkInNo;

	private UDP_Member	m_extend;
	private byte[]		m_udpRecv = new byte[UDP_HEADER_SIZE + UDP_DATA_SIZE];
	private byte[]		m_udpSend = new byte[UDP_HEADER_SIZE + UDP_DATA_SIZE];
	private DateTime	m_compTime;
	private Score_info	m_score;

	/// <summary>
	/// 生成. 受信データは _gameData(カテゴリ別) と _result(コマンド別結果) に書き込む
	/// </summary>
	public LanClient(byte[][] _gameData, byte[] _result, byte[] _header, ref byte[] _hostbyte)
	{
		// Stored by reference: received data is written straight into the caller's arrays.
		m_gameData = _gameData;
		m_result = _result;
		m_header = _header;
		hostbyte = _hostbyte;

		no_ID_buysell = new byte[_armslen];
		RoomDataA = new byte[ROOM_NUM][];
		for (int i = 0; i < ROOM_NUM; i++) {
			RoomDataA[i] = new byte[ROOM_DATA_SIZE];
			for (int j = 0; j < ROOM_DATA_SIZE; j++) {
				RoomDataA[i][j] = 255;			// 未受信
			}
		}
		MemberDataA = new byte[MEMBER_MAX][];
		MemberDataB = new bool[MEMBER_MAX];
		MemberDataD = new byte[MEMBER_MAX][];
		MemberDataG = new bool[MEMBER_MAX];
		for (int i = 0; i < MEMBER_MAX; i++) {
			MemberDataD[i] = new byte[AVATAR_SIZE];
		}
		MemberDataC = new byte[ROOM_NUM * MEMBER_MAX][];
		MemberListA = new byte[0][];
		MemberListR = new byte[0];
		ShopIID = new uint[SHOP_MAX];
		ShopPrice = new uint[SHOP_MAX];
		ShopItem = new byte[SHOP_MAX][];
		for (int i = 0; i < SHOP_MAX; i++) {
			ShopItem[i] = new byte[_armslen];
		}
		_string = new string[CHAT_LINES];
		OnlineStruct.Clear_blacktime(ref m_blacktime);
		m_compTime = DateTime.MinValue;

		udp_members = new UDP_Member[MEMBER_MAX];
		for (int i = 0; i < MEMBER_MAX; i++) {
			udp_members[i].UDPHEADER = new byte[UDP_HEADER_SIZE];
			udp_members[i].UDPDATA = new byte[UDP_DATA_SIZE];
			udp_members[i]._mutex = new Mutex();
		}
		m_extend.UDPHEADER = new byte[UDP_HEADER_SIZE];
		// 16 entries of 264 bytes, i.e. 4224 bytes.
		m_extend.UDPDATA = new byte[(UDP_HEADER_SIZE + UDP_DATA_SIZE) * UDP_RING_NUM];
		m_extend._mutex = new Mutex();
	}

	// ------------------------------------------------------------------ sockets

	/// <summary>
	/// サーバへ接続する. _bind はUDPの受信アドレス(null = 任意)
	/// </summary>
	public void SocketInit(string _ip, ushort _port, byte _checkInNo, IPEndPoint _bind)
	{
		m_checkInNo = _checkInNo;
		CheckInIP = _ip;
		CheckInPort = _port;
		try {
			IPAddress address;
			if (!IPAddress.TryParse(_ip, out address)) {
				// A name is resolved by DNS and its first address used; a resolution failure
				// throws SocketException, which is caught below.
				address = Dns.GetHostAddresses(_ip)[0];
			}
			m_tcp = new Socket(address.AddressFamily, SocketType.Stream, ProtocolType.Tcp);
			// Disables Nagle's algorithm so small command packets go out without delay.
			m_tcp.NoDelay = true;
			m_tcp.Connect(new IPEndPoint(address, _port));
			m_udp = new Socket(address.AddressFamily, SocketType.Dgram, ProtocolType.Udp);
			if (_bind == null) {
				// Binds to any local address of the matching family, with port 0 letting the OS
				// choose.
				_bind = new IPEndPoint(address.AddressFamily == AddressFamily.InterNetworkV6 ? IPAddress.IPv6Any : IPAddress.Any, 0);
			}
			m_udp.Bind(_bind);
			// UDP goes to the same host and port as the TCP connection.
			m_udpServer = new IPEndPoint(address, _port);
			LinkON = true;
		} catch (SocketException) {
			// Any socket failure leaves LinkON false, so TCPthreadStart refuses to run.
			LinkON = false;
		}
	}

	/// <summary>
	/// 通信スレッドを動かしてよいか
	/// </summary>
	public bool TCPthreadStart()
	{
		if (!LinkON) {
			return false;
		}
		child.ThreadRunning = true;
		return true;
	}

	/// <summary>
	/// 通信終了. ソケットを閉じて待機中の受信を終わらせる
	/// </summary>
	public void TCPthreadEnd()
	{
		// ThreadRunning is cleared before the sockets close. When the blocked Receive then fails,
		// TCPthread_RLoop returns 0 instead of reporting an error.
		child.ThreadRunning = false;
		child.LogIn = false;
		LinkON = false;
		if (m_tcp != null) {
			// Shutdown wakes a thread blocked in Receive; exceptions from an already closed socket
			// are ignored.
			try { m_tcp.Shutdown(SocketShutdown.Both); } catch (SocketException) { } catch (ObjectDisposedException) { }
			m_tcp.Close();
		}
		if (m_udp != null) {
			m_udp.Close();
		}
	}

	public string getHostIP()
	{
		if (m_tcp == null || !LinkON) {
			return null;
		}
		// The local address of the TCP socket, i.e. the interface used to reach the server.
		return ((IPEndPoint)m_tcp.LocalEndPoint).Address.ToString();
	}

	// ------------------------------------------------------------------ command channel

	/// <summary>
	/// 送信するコマンド. pushroom を書いた時点で送信可能になる
	/// </summary>
	public setComm_command pushkey
	{
		get { return m_pushkey; }
		set { m_pushReady = false; m_pushkey = value; }
	}

	public byte pushroom
	{
		get { return m_pushroom; }
		set { m_pushroom = value; m_pushReady = true; }
	}

	public byte Transmitted_command()
	{
		return m_transmitted;
	}

	public byte Received_command()
	{
		return m_received;
	}

	public byte Received_errCode()
	{
		return m_errCode;
	}

	public void clearCommand()
	{
		// Returns the command channel to idle and forgets the request in flight and its result.
		m_pushkey = setComm_command.C_Nop;
		m_pushReady = false;
		m_transmitted = 0;
		m_received = 0;
		m_errCode = 0;
	}

	public byte CheckInNo()
	{
		return m_checkInNo;
	}

	public int getxRoom()
	{
		return xRoom;
	}

	public void sendLogIn()
	{
		byte[] block = new byte[32 + 4];
		// Copies at most 32 bytes; a shorter hostbyte leaves the rest zero.
		Array.Copy(hostbyte, 0, block, 0, Math.Min(32, hostbyte.Length));
		block[32] = IDver_0;
		block[33] = IDver_1;
		block[34] = IDver_2;
		block[35] = IDver_3;
		SendRequest(1, 0, block);
	}

	public void sendCheckIn(ref byte[] _pass)
	{
		byte[] block = new byte[PWsize + 32];
		Array.Copy(_pass, 0, block, 0, PWsize);
		Array.Copy(hostbyte, 0, block, PWsize, Math.Min(32, hostbyte.Length));
		// Kept because its first 4 bytes become the key in every UDP header.
		Array.Copy(_pass, 0, CheckInPass, 0, PWsize);
		SendRequest(2, 0, block);
	}

	/// <summary>
	/// 送信スレッド1回分. pushkey のコマンドを引数ブロックと共に送る
	/// </summary>
	public int TCPthread_SLoop()
	{
		if (!child.ThreadRunning) {
			return 0;
		}
		// Key and room are read once so a concurrent change cannot mix one command's key with
		// another's data.
		setComm_command key = m_pushkey;
		if (key == setComm_command.C_Nop || !m_pushReady) {
			return 0;
		}
		byte cmd = (byte)key;
		byte data = m_pushroom;
		// On failure the command stays pending and -1 is returned.
		if (!SendRequest(cmd, data, ArgumentBlock(cmd, data))) {
			return -1;
		}
		// Cleared only after the whole packet has been sent.
		m_pushReady = false;
		m_pushkey = setComm_command.C_Nop;
		return 0;
	}

	private bool SendRequest(byte _cmd, byte _data, byte[] _block)
	{
		byte[] packet = new byte[TCP_HEAD_SIZE + _block.Length];
		Array.Copy(m_header, 0, packet, 0, 6);
		packet[6] = _cmd;
		packet[7] = _data;
		packet[8] = 0;
		// Little-endian length: a 300-byte block writes 0x2C, 0x01.
		packet[9] = (byte)(_block.Length & 0xff);
		packet[10] = (byte)(_block.Length >> 8);
		Array.Copy(_block, 0, packet, TCP_HEAD_SIZE, _block.Length);
		// Chat gets no reply, so it leaves m_transmitted and m_received alone and does not disturb
		// tracking of a request in flight.
		if (_cmd != (byte)setComm_command.C_Chat) {
			m_received = 0;
			m_transmitted = _cmd;
		}
		try {
			lock (m_sendLock) {
				int sent = 0;
				while (sent < packet.Length) {
					// Socket.Send may accept fewer bytes than asked, so this loops until the
					// packet is fully written.
					sent += m_tcp.Send(packet, sent, packet.Length - sent, SocketFlags.None);
				}
			}
		} catch (SocketException) {
			return false;
		} catch (ObjectDisposedException) {
			return false;
		}
		return true;
	}

	private byte[] ArgumentBlock(byte _cmd, byte _data)
	{
		switch (_cmd) {
		case 35:
		case 36:
		case 37:
		case 38: {
			byte[] block = new byte[_armslen + 1];
			Array.Copy(no_ID_buysell, 0, block, 0, _armslen);
			block[_armslen] = no_box_buysell;
			// The id is zeroed once copied, so the next buy starts from an empty id.
			Array.Clear(no_ID_buysell, 0, no_ID_buysell.Length);
			return block;
		}
		case 167:
		case 168:
			return new byte[] { no_box_buysell };
		case 64:
		case 65:
			return new byte[] { sort_item.itemnum, sort_item.no_a, sort_item.no_box_a, sort_item.no_b, sort_item.no_box_b };
		case 68: {
			byte[] block = new byte[32 + 7 * 4];
			// 32-byte name followed by seven 4-byte avatar fields: 60 bytes.
			Array.Copy(m_gameData[(int)category_gamedata.CNAME - 1], 0, block, 0, 32);
			int pos = 32;
			category_gamedata[] avatar = {
				category_gamedata.JOB, category_gamedata.SEI, category_gamedata.HEAD, category_gamedata.BODY,
				category_gamedata.LEGS, category_gamedata.FACE, category_gamedata.COLOR };
			foreach (category_gamedata cat in avatar) {
				Array.Copy(m_gameData[(int)cat - 1], 0, block, pos, 4);
				pos += 4;
			}
			return block;
		}
		case 128:
			// UTF-16 little-endian, the same encoding the receive side uses to decode chat.
			return Encoding.Unicode.GetBytes(StChat);
		case 144:
			// data is a 1-based category number; out-of-range values send an empty block.
			if (_data >= 1 && _data <= m_gameData.Length) {
				return (byte[])m_gameData[_data - 1].Clone();
			}
			return new byte[0];
		case 145: {
			byte[] block = new byte[8];
			int pos = 0;
			Bytecalc._int_to_byte(ADD_GROWTH_POINT, ref block, ref pos);
			Bytecalc._int_to_byte(ADD_ITEM_ELEMENT, ref block, ref pos);
			return block;
		}
		case 147:
			if (xRoom != 0) {
				// xRoom stores the complement of the room, so applying ~ again recovers it: room 5
				// is stored as 250 and comes back as 5.
				return (byte[])RoomDataA[(byte)~xRoom].Clone();
			}
			return new byte[0];
		case 149:
			return new byte[] { str_arms.kind, str_arms.no_c, str_arms.no_box_c };
		case 152: {
			byte[] block = new byte[8];
			int pos = 0;
			Bytecalc._int_to_byte(black_arms.recipeno, ref block, ref pos);
			block[4] = black_arms.no_a;
			block[5] = black_arms.no_box_a;
			block[6] = black_arms.no_b;
			block[7] = black_arms.no_box_b;
			return block;
		}
		}
		return new byte[0];
	}

	/// <summary>
	/// 受信スレッド1回分. 1パケットを受けて各格納先に書き込む. 負値 = 通信エラー
	/// </summary>
	public int TCPthread_RLoop()
	{
		if (!child.ThreadRunning) {
			return 0;
		}
		byte[] head = new byte[TCP_HEAD_SIZE];
		if (!ReceiveExact(head)) {
			// A receive failure after TCPthreadEnd is an expected shutdown and yields 0; otherwise
			// it yields -1.
			return child.ThreadRunning ? -1 : 0;
		}
		// The first 6 bytes must match the fixed header; a mismatch means the stream is out of
		// step, and -1 is returned.
		for (int i = 0; i < 6; i++) {
			if (head[i] != m_header[i]) {
				return -1;
			}
		}
		// Block length comes from bytes 9–10, little-endian.
		byte[] block = new byte[head[9] | (head[10] << 8)];
		if (!ReceiveExact(block)) {
			return child.ThreadRunning ? -1 : 0;
		}
		Dispatch(head[6], head[7], head[8], block);
		return 0;
	}

	private bool ReceiveExact(byte[] _buf)
	{
		int got = 0;
		try {
			while (got < _buf.Length) {
				int n = m_tcp.Receive(_buf, got, _buf.Length - got, SocketFlags.None);
				if (n <= 0) {
					return false;
				}
				got += n;
			}
		} catch (SocketException) {
			return false;
		} catch (ObjectDisposedException) {
			return false;
		}
		return true;
	}

	private void Dispatch(byte _cmd, byte _data, byte _code, byte[] _block)
	{
		// Code 0 is a push and code 127 (COMMAND_SUCCESS) is success; anything else is an error
		// reply.
		bool push = (_code == 0);
		bool ok = (_code == (byte)enumERR_CODE.COMMAND_SUCCESS);
		switch (_cmd) {
		case 1:
			if (ok) {
				SVver_0 = _block[0];
				SVver_1 = _block[1];
				SVver_2 = _block[2];
				SVver_3 = _block[3];
				// Byte 4 is the GM flag, and the rest from byte 5 is UTF-16 info text.
				child.isGM = _block[4] != 0;
				_sysstr = Encoding.Unicode.GetString(_block, 5, _block.Length - 5);
				xRoom = 0;
				child.LogIn = true;
			}
			break;
		case 2:
			if (ok) {
				m_checkInNo = _block[0];
				child.isGM = _block[1] != 0;
				child.LogIn = true;
			}
			break;
		case 3:
			if (ok) {
				m_checkInNo = _block[0];
				// 255 means no room and becomes 0; otherwise the complement is stored, so room 0
				// becomes 255 and xRoom 0 always means no room.
				xRoom = (_block[1] == 255) ? 0 : (byte)~_block[1];
				if (xRoom == 0) {
					ClearMembers();
				}
			}
			break;
		case 16:
		case 18:
		case 48:
		case 49:
			if (ok) {
				StoreCategories(_block);
			}
			break;
		case 19:
			if (ok) {
				// The command's data byte holds the complemented room number.
				int room = (byte)~_data;
				if (room < ROOM_NUM) {
					Array.Copy(_block, 0, RoomDataA[room], 0, Math.Min(ROOM_DATA_SIZE, _block.Length));
				}
			}
			break;
		case 20:
			if (ok || push) {
				// Member lists are stored whether they arrive as a reply or as a push.
				StoreMembers((byte)~_data, _block);
			}
			break;
		case 22:
			if (ok) {
				StoreMemberList(_block);
			}
			break;
		case 32:
			if (ok) {
				StoreShop(_block);
			}
			break;
		case 128:
			if (push) {
				AddChat(Encoding.Unicode.GetString(_block));
			}
			break;
		case 130:
		case 131:
			// 131 is accepted only as a push, 130 as a push or a successful reply; empty blocks
			// are ignored.
			if ((push || (_cmd == 130 && ok)) && _block.Length > 0) {
				Redirect(_block);
			}
			break;
		case 150:
			if (ok) {
				StoreScore(_block);
			}
			break;
		case 153:
			// Called for every code, because ERR_EMPTY is what clears the timer.
			StoreBlacksmith(_code, _block);
			break;
		}
		// A push completes no request, so the result fields are left untouched.
		if (push) {
			return;
		}
		m_result[_cmd] = _code;
		m_errCode = _code;
		if (_code == (byte)enumERR_CODE.ERR_NOT_LOGIN || _code == (byte)enumERR_CODE.ERR_UNKNOWN
			|| _code == (byte)enumERR_CODE.ERR_UNKNOWNCMD) {
			// For these three refusal codes m_received becomes 255 instead of the command number.
			m_received = 255;
		} else {
			m_received = _cmd;
		}
	}

	private void StoreCategories(byte[] _block)
	{
		int pos = 0;
		// Each entry is category, 2-byte length and bytes. At most the destination length is
		// copied, but pos always advances by the full len, so later entries stay aligned.
		while (pos + 3 <= _block.Length) {
			int cat = _block[pos];
			int len = _block[pos + 1] | (_block[pos + 2] << 8);
			pos += 3;
			// Unknown categories are skipped without a copy.
			if (cat >= 1 && cat <= m_gameData.Length) {
				byte[] dest = m_gameData[cat - 1];
				Array.Copy(_block, pos, dest, 0, Math.Min(len, dest.Length));
			}
			pos += len;
		}
	}

	private void ClearMembers()
	{
		for (int i = 0; i < MEMBER_MAX; i++) {
			MemberDataA[i] = null;
			MemberDataB[i] = false;
			MemberDataG[i] = false;
			Array.Clear(MemberDataD[i], 0, AVATAR_SIZE);
		}
	}

	private void StoreMembers(int _room, byte[] _block)
	{
		if (_room >= ROOM_NUM || _block.Length < 1) {
			return;
		}
		bool own = _block[0] != 0;
		int pos = 1;
		// Each member takes 3 + nameLen + 25 bytes.
		for (int i = 0; i < MEMBER_MAX && pos + 3 <= _block.Length; i++) {
			bool present = _block[pos] != 0;
			byte flags = _block[pos + 1];
			int len = _block[pos + 2];
			pos += 3;
			byte[] name = null;
			// An absent member gets a null name but still consumes its name and avatar bytes.
			if (present) {
				name = new byte[len];
				Array.Copy(_block, pos, name, 0, len);
			}
			pos += len;
			MemberDataC[_room * MEMBER_MAX + i] = name;
			// Only the player's own room updates MemberDataA/B/G/D; other rooms record just names,
			// in MemberDataC at room*4 + i.
			if (own) {
				MemberDataA[i] = name;
				MemberDataB[i] = present && (flags & 1) != 0;
				MemberDataG[i] = present && (flags & 2) != 0;
				Array.Copy(_block, pos, MemberDataD[i], 0, AVATAR_SIZE);
			}
			pos += AVATAR_SIZE;
		}
	}

	private void StoreMemberList(byte[] _block)
	{
		// An empty block yields an empty list.
		int count = _block.Length > 0 ? _block[0] : 0;
		byte[][] names = new byte[count][];
		byte[] rooms = new byte[count];
		int pos = 1;
		for (int i = 0; i < count; i++) {
			rooms[i] = _block[pos];
			int len = _block[pos + 1];
			names[i] = new byte[len];
			Array.Copy(_block, pos + 2, names[i], 0, len);
			pos += 2 + len;
		}
		// Both arrays are swapped in only after the full parse.
		MemberListR = rooms;
		MemberListA = names;
	}

	public void ShopClear()
	{
		for (int i = 0; i < SHOP_MAX; i++) {
			ShopIID[i] = 0;
			ShopPrice[i] = 0;
			Array.Clear(ShopItem[i], 0, _armslen);
		}
	}

	private void StoreShop(byte[] _block)
	{
		ShopClear();
		// Capped at 16 entries, each 4 + 5 + 4 = 13 bytes.
		int count = Math.Min(SHOP_MAX, (int)_block[0]);
		int pos = 1;
		for (int i = 0; i < count; i++) {
			ShopIID[i] = BitConverter.ToUInt32(_block, pos);
			Array.Copy(_block, pos + 4, ShopItem[i], 0, _armslen);
			ShopPrice[i] = BitConverter.ToUInt32(_block, pos + 4 + _armslen);
			pos += 8 + _armslen;
		}
	}

	private void AddChat(string _line)
	{
		// The same mutex guards any reader of _string.
		_chat_mutex.WaitOne();
		int i = 0;
		// Fills the first empty line. When all 8 are used, lines shift up dropping the oldest and
		// the new line goes into slot 7.
		while (i < CHAT_LINES && !string.IsNullOrEmpty(_string[i])) {
			i++;
		}
		if (i == CHAT_LINES) {
			Array.Copy(_string, 1, _string, 0, CHAT_LINES - 1);
			i = CHAT_LINES - 1;
		}
		_string[i] = _line;
		_chat_mutex.ReleaseMutex();
	}

	private void Redirect(byte[] _block)
	{
		// Little-endian port, then the check-in number at byte 2, the pass at byte 3 and the ASCII
		// host after it.
		CheckInPort = (ushort)(_block[0] | (_block[1] << 8));
		m_checkInNo = _block[2];
		Array.Copy(_block, 3, CheckInPass, 0, PWsize);
		CheckInIP = Encoding.ASCII.GetString(_block, 3 + PWsize, _block.Length - 3 - PWsize);
		// Only a nonzero check-in number re-enables GameComm creation; CheckOutReq is raised
		// either way.
		if (m_checkInNo != 0) {
			GameComm.CheckIn();		// a game server's check-in: the next mission's session
		}
		CheckOutReq = true;
	}

	public Score_info Get_Score_info()
	{
		return m_score;
	}

	private void StoreScore(byte[] _block)
	{
		Score_info score = new Score_info();
		score.m_jun = BitConverter.ToInt32(_block, 0);
		// Byte 4 is the entry count; each entry is 7 + nameLen bytes.
		int count = _block[4];
		score.m_pc = new Score_info_pc[count];
		int pos = 5;
		for (int i = 0; i < count; i++) {
			score.m_pc[i].m_job = _block[pos];
			score.m_pc[i].m_isMale = _block[pos + 1];
			score.m_pc[i].m_score = BitConverter.ToInt32(_block, pos + 2);
			int len = _block[pos + 6];
			score.m_pc[i].m_name = new byte[len];
			Array.Copy(_block, pos + 7, score.m_pc[i].m_name, 0, len);
			pos += 7 + len;
		}
		m_score = score;
	}

	private void StoreBlacksmith(byte _code, byte[] _block)
	{
		// ERR_EMPTY or a block shorter than 18 bytes (4 + 4 + 5 + 5) clears the pending job.
		if (_code == (byte)enumERR_CODE.ERR_EMPTY || _block.Length < 18) {
			OnlineStruct.Clear_blacktime(ref m_blacktime);
			m_compTime = DateTime.MinValue;
			return;
		}
		Array.Copy(_block, 0, m_gameData[(int)category_gamedata.RECIPE_NO - 1], 0, 4);
		m_blacktime.Recipeno = BitConverter.ToInt32(_block, 0);
		// The completion time is local now plus the server's seconds left.
		m_compTime = DateTime.Now.AddSeconds(BitConverter.ToInt32(_block, 4));
		m_blacktime.Comp_time = m_compTime.ToString("yyyy/MM/dd HH:mm:ss");
		m_blacktime.Comp_arms = new Arms_Palette();
		m_blacktime.Comp_arms.id_A = (ushort)(_block[8] | (_block[9] << 8));
		// id_A is 16 bits, while id_B and id_C share byte 11. With bytes 10–12 = 0x34, 0x12, 0xAB,
		// id_B = 0x234 and id_C = 0x1 | 0xAB0 = 0xAB1.
		m_blacktime.Comp_arms.id_B = (ushort)(_block[10] | ((_block[11] & 0x0f) << 8));
		m_blacktime.Comp_arms.id_C = (ushort)((_block[11] >> 4) | (_block[12] << 4));
		int pt = 0;
		byte[] param = new byte[_paramlen];
		Array.Copy(_block, 13, param, 0, _paramlen);
		// Nine 4-bit values are read in order: power, chambers, rapid for A, then B, then C.
		m_blacktime.Comp_arms.power_A = Bytecalc.get4bit(ref param, ref pt);
		m_blacktime.Comp_arms.chambers_A = Bytecalc.get4bit(ref param, ref pt);
		m_blacktime.Comp_arms.rapid_A = Bytecalc.get4bit(ref param, ref pt);
		m_blacktime.Comp_arms.power_B = Bytecalc.get4bit(ref param, ref pt);
		m_blacktime.Comp_arms.chambers_B = Bytecalc.get4bit(ref param, ref pt);
		m_blacktime.Comp_arms.rapid_B = Bytecalc.get4bit(ref param, ref pt);
		m_blacktime.Comp_arms.power_C = Bytecalc.get4bit(ref param, ref pt);
		m_blacktime.Comp_arms.chambers_C = Bytecalc.get4bit(ref param, ref pt);
		m_blacktime.Comp_arms.rapid_C = Bytecalc.get4bit(ref param, ref pt);
		// Runs once now so the current and remaining time are filled without waiting for a frame.
		FrameWork();
	}

	/// <summary>
	/// 毎フレームの処理. 武器作成の残り時間を現在時刻に合わせる
	/// </summary>
	public void FrameWork()
	{
		// MinValue marks no job in progress.
		if (m_compTime == DateTime.MinValue) {
			return;
		}
		DateTime now = DateTime.Now;
		m_blacktime.Current_time = now.ToString("yyyy/MM/dd HH:mm:ss");
		// Rounded up and clamped at 0: 2.1 seconds left shows 3, and a past time shows 0.
		m_blacktime.Diffrence_time = Math.Max(0, (int)Math.Ceiling((m_compTime - now).TotalSeconds));
	}

	/// <summary>
	/// 部屋にいるメンバー数
	/// </summary>
	public int getNOWmember()
	{
		int count = 0;
		for (int i = 0; i < MEMBER_MAX; i++) {
			// Counts non-null names in the player's own room.
			if (MemberDataA[i] != null) {
				count++;
			}
		}
		return count;
	}

	// ------------------------------------------------------------------ UDP

	/// <summary>
	/// UDP送信. _kind は下位4bitの種別
	/// </summary>
	public void setUDPSendData(byte _size, ref byte[] _buf, byte _kind)
	{
		if (m_udp == null || !LinkON) {
			return;
		}
		// Locking the shared send buffer keeps concurrent senders from overwriting each other's
		// header.
		lock (m_udpSend) {
			m_udpSend[0] = m_checkInNo;
			// Version in the high nibble and kind in the low nibble: kind 1 gives 0x11.
			m_udpSend[1] = (byte)((UDP_MAJOR_VER << 4) | (_kind & 0x0f));
			m_udpSend[2] = _size;
			// The size high byte is always 0, so payloads stay within 255 bytes.
			m_udpSend[3] = 0;
			// The key is the first 4 bytes of the check-in pass.
			Array.Copy(CheckInPass, 0, m_udpSend, 4, 4);
			Array.Copy(_buf, 0, m_udpSend, UDP_HEADER_SIZE, _size);
			try {
				m_udp.SendTo(m_udpSend, UDP_HEADER_SIZE + _size, SocketFlags.None, m_udpServer);
			} catch (SocketException) {
			} catch (ObjectDisposedException) {
			}
		}
	}

	/// <summary>
	/// UDP受信1回分. 受信したメンバーの枠(255..252)と拡張バッファ(全受信のリング)に書く. 受信なら非0
	/// </summary>
	public int UDPthreadLoop(ref UDP_Member _extend)
	{
		// _extend is set before any early return, so callers get the ring even when nothing
		// arrived.
		_extend = m_extend;
		if (m_udp == null || !child.ThreadRunning) {
			return 0;
		}
		int size;
		try {
			// Checking Available first keeps this call from blocking.
			if (m_udp.Available <= 0) {
				return 0;
			}
			EndPoint from = new IPEndPoint(m_udpServer.AddressFamily == AddressFamily.InterNetworkV6 ? IPAddress.IPv6Any : IPAddress.Any, 0);
			size = m_udp.ReceiveFrom(m_udpRecv, ref from);
		} catch (SocketException) {
			return 0;
		} catch (ObjectDisposedException) {
			return 0;
		}
		if (size < UDP_HEADER_SIZE) {
			return 0;
		}
		// The payload is the smallest of the header's size, the bytes actually received minus the
		// header, and 256.
		int payload = Math.Min(m_udpRecv[2] | (m_udpRecv[3] << 8), Math.Min(size - UDP_HEADER_SIZE, UDP_DATA_SIZE));
		byte sender = m_udpRecv[0];
		// Member senders 252–255 also fill slot 255 - sender; server packets (sender 0) go only to
		// the ring.
		if (sender >= 252) {
			UDP_Member slot = udp_members[255 - sender];
			slot._mutex.WaitOne();
			Array.Copy(m_udpRecv, 0, slot.UDPHEADER, 0, UDP_HEADER_SIZE);
			Array.Copy(m_udpRecv, UDP_HEADER_SIZE, slot.UDPDATA, 0, payload);
			slot._mutex.ReleaseMutex();
		}
		m_extend._mutex.WaitOne();
		Array.Copy(m_udpRecv, 0, m_extend.UDPHEADER, 0, UDP_HEADER_SIZE);
		// Ring offset (count % 16) × 264; the header and payload are stored together in one entry.
		int entry = (UDP_ExtendPT % UDP_RING_NUM) * (UDP_HEADER_SIZE + UDP_DATA_SIZE);
		Array.Copy(m_udpRecv, 0, m_extend.UDPDATA, entry, UDP_HEADER_SIZE + payload);
		// Advanced inside the mutex, after the copy has finished.
		UDP_ExtendPT++;
		m_extend._mutex.ReleaseMutex();
		return 1;
	}
}
