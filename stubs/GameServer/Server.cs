// Stand-in for the game's lobby server and game (room) server: TCP/UDP on loopback, LanClient's wire format.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace GameServer
{
	/// <summary>
	/// The lobby listens on the given port, the game server (mission check-in, UDP) on port+1; both share one store.
	/// </summary>
	public sealed partial class Server
	{
		/// <summary>One TCP connection.</summary>
		private sealed class Session
		{
			public Socket socket;
			public bool game;					// connected to the game-server port
			public Account account;
			public int charNo;
			public int room = -1;				// lobby room index
			public int slot = -1;				// member slot in the room/mission (member id = 255 - slot)
			public Mission mission;
			public readonly object sendLock = new object();
			public Character character { get { return account == null ? null : account.chars[charNo]; } }
			public bool loggedIn { get { return account != null; } }
		}

		/// <summary>A check-in ticket handed out with a redirect.</summary>
		private sealed class Ticket
		{
			public Account account;
			public int charNo;
			public Mission mission;				// null = back to the lobby
			public int slot;
		}

		private readonly object m_lock = new object();
		private readonly string m_host;
		private readonly int m_lobbyPort;
		private readonly int m_gamePort;
		private TcpListener m_lobby;
		private TcpListener m_game;
		private Socket m_udp;
		private volatile bool m_running;
		private readonly List<Thread> m_threads = new List<Thread>();
		private readonly List<Session> m_sessions = new List<Session>();
		private readonly Dictionary<string, Account> m_accounts = new Dictionary<string, Account>();
		private readonly Dictionary<string, Ticket> m_tickets = new Dictionary<string, Ticket>();
		private readonly Room[] m_rooms = new Room[Tables.RoomMax];
		private readonly Random m_random = new Random();

		/// <summary>Starts a server listening on _ip:_port (lobby) and _ip:_port+1 (game), in background threads.</summary>
		public static Server Start(string _ip, int _port)
		{
			Server server = new Server(_ip, _port);
			server.Run();
			return server;
		}

		private Server(string _ip, int _port)
		{
			m_host = _ip;
			m_lobbyPort = _port;
			m_gamePort = _port + 1;
			for (int i = 0; i < m_rooms.Length; i++) {
				m_rooms[i] = new Room();
			}
		}

		public int lobbyPort { get { return m_lobbyPort; } }
		public int gamePort { get { return m_gamePort; } }

		private void Run()
		{
			IPAddress address = IPAddress.Parse(m_host);
			m_lobby = new TcpListener(address, m_lobbyPort);
			m_game = new TcpListener(address, m_gamePort);
			m_lobby.Start();
			m_game.Start();
			m_udp = new Socket(address.AddressFamily, SocketType.Dgram, ProtocolType.Udp);
			m_udp.Bind(new IPEndPoint(address, m_gamePort));
			m_running = true;
			StartThread(() => AcceptLoop(m_lobby, false), "GameServer lobby");
			StartThread(() => AcceptLoop(m_game, true), "GameServer game");
			StartThread(UdpLoop, "GameServer udp");
		}

		/// <summary>Stops listening and closes every connection.</summary>
		public void Stop()
		{
			m_running = false;
			m_lobby.Stop();
			m_game.Stop();
			m_udp.Close();
			lock (m_lock) {
				foreach (Session s in m_sessions) {
					s.socket.Close();
				}
			}
			foreach (Thread t in m_threads.ToArray()) {
				t.Join(1000);
			}
		}

		private void StartThread(ThreadStart _start, string _name)
		{
			Thread t = new Thread(_start);
			t.IsBackground = true;
			t.Name = _name;
			lock (m_threads) {
				m_threads.Add(t);
			}
			t.Start();
		}

		private void AcceptLoop(TcpListener _listener, bool _game)
		{
			while (m_running) {
				Socket socket;
				try {
					socket = _listener.AcceptSocket();
				} catch (SocketException) {
					return;
				} catch (ObjectDisposedException) {
					return;
				}
				socket.NoDelay = true;
				Session session = new Session { socket = socket, game = _game };
				lock (m_lock) {
					m_sessions.Add(session);
				}
				StartThread(() => SessionLoop(session), "GameServer session");
			}
		}

		private void SessionLoop(Session _s)
		{
			byte[] head = new byte[11];
			while (m_running && ReceiveExact(_s.socket, head)) {
				bool header = true;
				for (int i = 0; i < 6; i++) {
					header &= head[i] == Tables.Header[i];
				}
				byte[] block = new byte[head[9] | (head[10] << 8)];
				if (!header || !ReceiveExact(_s.socket, block)) {
					break;
				}
				lock (m_lock) {
					Handle(_s, head[6], head[7], block);
				}
			}
			lock (m_lock) {
				Disconnect(_s);
			}
			_s.socket.Close();
		}

		private static bool ReceiveExact(Socket _socket, byte[] _buf)
		{
			int got = 0;
			try {
				while (got < _buf.Length) {
					int n = _socket.Receive(_buf, got, _buf.Length - got, SocketFlags.None);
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

		/// <summary>Sends a packet; code 0 = push.</summary>
		private static void Send(Session _s, byte _cmd, byte _data, byte _code, byte[] _block)
		{
			byte[] packet = new byte[11 + _block.Length];
			Array.Copy(Tables.Header, packet, 6);
			packet[6] = _cmd;
			packet[7] = _data;
			packet[8] = _code;
			packet[9] = (byte)_block.Length;
			packet[10] = (byte)(_block.Length >> 8);
			Array.Copy(_block, 0, packet, 11, _block.Length);
			try {
				lock (_s.sendLock) {
					int sent = 0;
					while (sent < packet.Length) {
						sent += _s.socket.Send(packet, sent, packet.Length - sent, SocketFlags.None);
					}
				}
			} catch (SocketException) {
			} catch (ObjectDisposedException) {
			}
		}

		private static readonly byte[] None = new byte[0];

		private void Handle(Session _s, byte _cmd, byte _data, byte[] _block)
		{
			if (_cmd == 0) {
				return;							// Nop
			}
			if (_cmd == 1) {
				Login(_s, _block);
				return;
			}
			if (_cmd == 2) {
				CheckIn(_s, _block);
				return;
			}
			if (!_s.loggedIn) {
				Send(_s, _cmd, _data, Tables.NOT_LOGIN, None);
				return;
			}
			if (_cmd == 128) {
				Chat(_s, _block);
				return;
			}
			byte code;
			byte[] reply = None;
			switch (_cmd) {
			case 3: code = RoomSelect(_s, _data, out reply); break;
			case 12: code = CharReset(_s); break;
			case 16: code = GetStatus(_s, _data, out reply); break;
			case 18: code = Categories(_s, out reply, Tables.MONEY, Tables.GROWTH_POINT, Tables.MAXHP, Tables.HEAL, Tables.AGILITY,
				Tables.ACTION, Tables.ITEM_ELEMENT); break;
			case 19: code = GetRoom(_data, out reply); break;
			case 20: code = GetMembers(_s, _data, out reply); break;
			case 22: code = MemberList(out reply); break;
			case 32: code = ShopList(out reply); break;
			case 35: code = BuyItem(_s, _block); break;
			case 36: code = BuyArms(_s, _block); break;
			case 37: code = BuyRecipe(_s, _block); break;
			case 38: code = TutorialFlag(_s, _block); break;
			case 48: code = ItemReload(_s, _data, out reply); break;
			case 49: code = ArmsReload(_s, _data, out reply); break;
			case 64: code = SortItem(_s, _block); break;
			case 65: code = SortArms(_s, _block); break;
			case 66: code = PostItem(_s, _data); break;
			case 67: code = PostArms(_s, _data); break;
			case 68: code = MakeCharacter(_s, _block); break;
			case 130: code = CheckOut(_s, out reply); break;
			case 131: code = MissionCheckIn(_s); break;
			case 144: code = SetStatus(_s, _data, _block); break;
			case 145: code = AddResult(_s, _block); break;
			case 146: code = Growth(_s, _data); break;
			case 147: code = SetRoom(_s, _block); break;
			case 149: code = ArmsStrengthen(_s, _block); break;
			case 150: code = HiScore(_s, _data, out reply); break;
			case 152: code = Blacksmith(_s, _block); break;
			case 153: code = Inquiry(_s, out reply); break;
			case 154: code = Receipt(_s); break;
			case 167: code = SellItem(_s, _data, _block); break;
			case 168: code = SellArms(_s, _data, _block); break;
			default: code = Tables.UNKNOWNCMD; break;
			}
			Send(_s, _cmd, _data, code, reply);
			AfterReply(_s, _cmd, code);
		}

		// ------------------------------------------------------------------ login / check-in

		private void Login(Session _s, byte[] _block)
		{
			if (_block.Length < 36) {
				Send(_s, 1, 0, Tables.OUTOFRANGE, None);
				return;
			}
			string key = Convert.ToHexString(_block, 0, 32);
			if (key.Trim('0').Length == 0) {
				Send(_s, 1, 0, Tables.GARNOREX_ATT, None);
				return;
			}
			Account account;
			if (!m_accounts.TryGetValue(key, out account)) {
				account = new Account(key);
				m_accounts[key] = account;
			}
			_s.account = account;
			_s.charNo = 0;
			int online = 0;
			foreach (Session o in m_sessions) {
				online += o.loggedIn ? 1 : 0;
			}
			string info = string.Format("Server {0}.{1}.{2}.{3} (client {4}.{5}.{6}.{7}): {8} player(s) online, {9} account(s).",
				Tables.Version[0], Tables.Version[1], Tables.Version[2], Tables.Version[3],
				_block[32], _block[33], _block[34], _block[35], online, m_accounts.Count);
			byte[] text = Encoding.Unicode.GetBytes(info);
			byte[] reply = new byte[5 + text.Length];
			Array.Copy(Tables.Version, reply, 4);
			text.CopyTo(reply, 5);
			Send(_s, 1, 0, Tables.SUCCESS, reply);
		}

		private void CheckIn(Session _s, byte[] _block)
		{
			Ticket ticket;
			string key = _block.Length >= Tables.PWsize ? Convert.ToHexString(_block, 0, Tables.PWsize) : string.Empty;
			if (!m_tickets.TryGetValue(key, out ticket) || (ticket.mission != null) != _s.game) {
				Send(_s, 2, 0, Tables.NO_ID, None);
				return;
			}
			m_tickets.Remove(key);
			_s.account = ticket.account;
			_s.charNo = ticket.charNo;
			byte no = 0;
			if (ticket.mission != null) {
				_s.mission = ticket.mission;
				_s.slot = ticket.slot;
				ticket.mission.CheckIn(ticket.slot, _s, Convert.FromHexString(key));
				no = (byte)(255 - ticket.slot);
			}
			Send(_s, 2, 0, Tables.SUCCESS, new byte[] { no, 0 });
			if (_s.mission != null) {
				PushMissionMembers(_s.mission);
			}
		}

		/// <summary>Makes a ticket and the redirect block (port, checkInNo, pass, host).</summary>
		private byte[] Redirect(Account _account, int _charNo, Mission _mission, int _slot)
		{
			byte[] pass = new byte[Tables.PWsize];
			m_random.NextBytes(pass);
			m_tickets[Convert.ToHexString(pass)] = new Ticket { account = _account, charNo = _charNo, mission = _mission, slot = _slot };
			byte[] host = Encoding.ASCII.GetBytes(m_host);
			byte[] block = new byte[3 + Tables.PWsize + host.Length];
			int port = _mission != null ? m_gamePort : m_lobbyPort;
			block[0] = (byte)port;
			block[1] = (byte)(port >> 8);
			block[2] = (byte)(_mission != null ? 255 - _slot : 0);
			pass.CopyTo(block, 3);
			host.CopyTo(block, 3 + Tables.PWsize);
			return block;
		}

		private void Disconnect(Session _s)
		{
			m_sessions.Remove(_s);
			if (_s.room >= 0) {
				LeaveRoom(_s);
			}
			if (_s.mission != null) {
				LeaveMission(_s);
			}
		}

		// ------------------------------------------------------------------ chat

		private void Chat(Session _s, byte[] _block)
		{
			foreach (Session o in m_sessions) {
				if (o.loggedIn && o.game == _s.game && o.room == _s.room && o.mission == _s.mission) {
					Send(o, 128, 0, 0, _block);
				}
			}
		}

		// ------------------------------------------------------------------ status blocks

		private static void AppendCategory(List<byte> _out, Session _s, int _category)
		{
			byte[] b = _category == Tables.MAKE_ID ? _s.account.makeId
				: _category == Tables.CHAR_NO ? BitConverter.GetBytes(_s.charNo)
				: _s.character.Block(_category);
			_out.Add((byte)_category);
			_out.Add((byte)b.Length);
			_out.Add((byte)(b.Length >> 8));
			_out.AddRange(b);
		}

		private byte Categories(Session _s, out byte[] _reply, params int[] _categories)
		{
			List<byte> list = new List<byte>();
			foreach (int c in _categories) {
				AppendCategory(list, _s, c);
			}
			_reply = list.ToArray();
			return Tables.SUCCESS;
		}

		private byte GetStatus(Session _s, byte _category, out byte[] _reply)
		{
			_reply = None;
			if (_category < 1 || _category > Tables.CategorySize.Length) {
				return Tables.OUTOFRANGE;
			}
			return Categories(_s, out _reply, _category);
		}

		private byte SetStatus(Session _s, byte _category, byte[] _block)
		{
			if (_category < 1 || _category > Tables.CategorySize.Length) {
				return Tables.OUTOFRANGE;
			}
			if (_category == Tables.CHAR_NO) {
				int no = BitConverter.ToInt32(_block, 0);
				if (no < 0 || no >= _s.account.chars.Length) {
					return Tables.NO_CHAR_NO;
				}
				_s.charNo = no;
				return Tables.SUCCESS;
			}
			byte[] dest = _category == Tables.MAKE_ID ? _s.account.makeId : _s.character.Block(_category);
			Array.Clear(dest, 0, dest.Length);
			Array.Copy(_block, dest, Math.Min(dest.Length, _block.Length));
			return Tables.SUCCESS;
		}

		private byte ItemReload(Session _s, byte _data, out byte[] _reply)
		{
			_reply = None;
			if (_data == 1) {
				return Categories(_s, out _reply, Tables.ITEMBOX0, Tables.ITEMBOX0 + 1, Tables.ITEMBOX0 + 2, Tables.ITEMBOX0 + 3,
					Tables.ITEMBOX0 + 4, Tables.ITEMBOX0 + 5, Tables.ITEMBOX0 + 6, Tables.ITEMBOX0 + 7, Tables.ITEMBOX0 + 8,
					Tables.ITEMBOX0 + 9, Tables.ITEMBAG, Tables.ITEM_ELEMENT, Tables.MONEY);
			}
			if (_data >= Tables.ITEMBOX0 && _data < Tables.ITEMBOX0 + 10) {
				return Categories(_s, out _reply, _data);
			}
			return Tables.OUTOFRANGE;
		}

		private byte ArmsReload(Session _s, byte _data, out byte[] _reply)
		{
			_reply = None;
			if (_data == 1) {
				List<int> all = new List<int>();
				for (int i = 0; i < 10; i++) {
					all.Add(Tables.ARMSBOX0 + i);
					all.Add(Tables.PARAMBOX0 + i);
				}
				all.Add(Tables.ARMSBAG);
				all.Add(Tables.PARAMBAG);
				return Categories(_s, out _reply, all.ToArray());
			}
			if (_data >= Tables.ARMSBOX0 && _data < Tables.ARMSBOX0 + 10) {
				return Categories(_s, out _reply, _data, _data + 10);
			}
			return Tables.OUTOFRANGE;
		}

		// ------------------------------------------------------------------ characters

		private byte MakeCharacter(Session _s, byte[] _block)
		{
			Character c = _s.character;
			if (c.exists) {
				return Tables.NOT_EMPTYCHAR;
			}
			int job = BitConverter.ToInt32(_block, 32);
			if (job < 1 || job > Tables.StarterWeapon.Length) {
				return Tables.NO_JOB;
			}
			string name = Encoding.Unicode.GetString(_block, 0, 32).TrimEnd('\0');
			if (name.Length == 0) {
				return Tables.OUTOFRANGE;
			}
			foreach (Account a in m_accounts.Values) {
				foreach (Character other in a.chars) {
					if (other.exists && other.name == name) {
						return Tables.DUPLICATE;
					}
				}
			}
			c.Clear();
			Array.Copy(_block, 0, c.Block(Tables.CNAME), 0, 32);
			int[] avatar = { Tables.JOB, Tables.SEI, Tables.HEAD, Tables.BODY, Tables.LEGS, Tables.FACE, Tables.COLOR };
			for (int i = 0; i < avatar.Length; i++) {
				Array.Copy(_block, 32 + i * 4, c.Block(avatar[i]), 0, 4);
			}
			Slot weapon = Slot.Arms(c, 255, 0);
			weapon.block[0] = (byte)Tables.StarterWeapon[job - 1];
			for (int i = 0; i < Tables.FirstStatusCategory.Length; i++) {
				c.SetInt(Tables.FirstStatusCategory[i], Tables.FirstStatus[job - 1, i]);
			}
			c.SetInt(Tables.ITEM_ELEMENT, 3000);		// a starter can buy one more weapon at the client's prices and reinforce it
			c.SetInt(Tables.MONEY, 1000);
			int count = BitConverter.ToInt32(_s.account.makeId, 0);
			BitConverter.GetBytes(count + 1).CopyTo(_s.account.makeId, 0);
			return Tables.SUCCESS;
		}

		private byte CharReset(Session _s)
		{
			if (!_s.character.exists) {
				return Tables.NO_CHARACTER;
			}
			_s.character.Clear();
			return Tables.SUCCESS;
		}

		// ------------------------------------------------------------------ results, growth, ranking

		private byte AddResult(Session _s, byte[] _block)
		{
			int growth = BitConverter.ToInt32(_block, 0);
			int ie = BitConverter.ToInt32(_block, 4);
			if (growth < 0 || ie < 0) {
				return Tables.OUTOFRANGE;
			}
			Character c = _s.character;
			c.SetInt(Tables.GROWTH_POINT, c.GetInt(Tables.GROWTH_POINT) + growth);
			c.SetInt(Tables.ITEM_ELEMENT, c.GetInt(Tables.ITEM_ELEMENT) + ie);
			c.score += growth;
			Mission m = _s.mission;
			if (m != null && m.result == 1 && Array.IndexOf(Tables.IeCountMissions, m.missionNo) >= 0) {
				AddMissionPoint(c, m.missionNo, ie);		// an IE_COUNT mission's point: the item element earned in it
			}
			Slot post = new Slot { block = c.Block(Tables.ITEMPOST), offset = 0 };
			if (post.itemId == 0 && post.itemCount == 0) {
				post.SetItem(0, 1);				// the post answered: nothing here (ResultComm reads id 0 with a count so)
			}
			return Tables.SUCCESS;
		}

		/// <summary>0x92: data = parameter category (MAXHP..ACTION) | enumGROWTH flags; success answers the category.
		/// The cost and the rate are the param screen's (MyRoomParamScene), from the stored level.</summary>
		private byte Growth(Session _s, byte _data)
		{
			int category = _data & 0x3f;
			int flags = _data & 0xc0;
			if (category < Tables.MAXHP || category > Tables.ACTION) {
				return Tables.OUTOFRANGE;
			}
			Character c = _s.character;
			int level = c.GetInt(category);
			if (level < 1) {
				return Tables.OUTOFRANGE;
			}
			if (level >= 999) {
				return Tables.MAXIMUM;
			}
			int points = c.GetInt(Tables.GROWTH_POINT);
			int need = GrowthCost(level, category - Tables.MAXHP, c.GetInt(Tables.JOB));
			if (points < need) {
				return Tables.LESSPOINT;
			}
			c.SetInt(Tables.GROWTH_POINT, points - need);
			float rate = 100.0f - level * 0.1f;
			bool success = flags == 0xc0 || flags == 0x40 || (flags == 0 && m_random.NextDouble() * 100.0 < rate);
			if (!success) {
				return Tables.GR_FAILED;
			}
			c.SetInt(category, level + 1);
			return (byte)category;
		}

		/// <summary>Growth points raising a parameter from _level cost (MyRoomParamScene.GetNeedGrowthPoint, in its float
		/// steps); _kind is the category's index from MAXHP.</summary>
		private static int GrowthCost(int _level, int _kind, int _job)
		{
			int before = _level - 1;
			float p1 = (float)before + 1.0f;
			float p3 = 1.0f + ((0.02f * (float)before) + (0.001f * p1));
			float p4 = 0.0f;
			float p5 = 0.002f;
			for (int i = 2; i <= before; i++) {
				p4 = p4 + p5;
				p5 = p5 + 0.001f;
			}
			p3 = p3 + p4;
			return (int)(uint)(p1 * Tables.GrowthRatio[_job - 1, _kind] * p3);
		}

		/// <summary>150: data = job filter (28 all, 4/8/12/16 one job) + 2 for the page around the asking character.</summary>
		private byte HiScore(Session _s, byte _data, out byte[] _reply)
		{
			_reply = None;
			int job = (_data & 28) == 28 ? 0 : (_data & 28) / 4;
			List<Character> list = new List<Character>();
			foreach (Account a in m_accounts.Values) {
				foreach (Character c in a.chars) {
					if (c.exists && c.score > 0 && (job == 0 || c.GetInt(Tables.JOB) == job)) {
						list.Add(c);
					}
				}
			}
			list.Sort((x, y) => y.score.CompareTo(x.score));
			int start = 0;
			if ((_data & 2) != 0) {
				int mine = list.IndexOf(_s.character);
				if (mine < 0) {
					return Tables.NO_SCORE;
				}
				start = Math.Max(0, mine - 4);
			}
			if (list.Count == 0) {
				return Tables.NO_SCORE;
			}
			List<byte> reply = new List<byte>(BitConverter.GetBytes(start + 1));
			int count = Math.Min(10, list.Count - start);
			reply.Add((byte)count);
			for (int i = start; i < start + count; i++) {
				Character c = list[i];
				byte[] name = c.NameBytes();
				reply.Add((byte)c.GetInt(Tables.JOB));
				reply.Add((byte)c.GetInt(Tables.SEI));
				reply.AddRange(BitConverter.GetBytes(c.score));
				reply.Add((byte)name.Length);
				reply.AddRange(name);
			}
			_reply = reply.ToArray();
			return Tables.SUCCESS;
		}

		/// <summary>Pushes that follow a reply.</summary>
		private void AfterReply(Session _s, byte _cmd, byte _code)
		{
			if (_code != Tables.SUCCESS) {
				return;
			}
			if (_cmd == 3 || _cmd == 147) {
				PushRoomMembers(_s.room);
			}
		}
	}
}
