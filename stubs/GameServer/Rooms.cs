// Stand-in for the lobby's mission rooms and the game server's mission sessions (check-in, UDP relay, boss state).
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace GameServer
{
	public sealed partial class Server
	{
		/// <summary>A lobby room: 4 member slots, the room data the leader wrote, and its mission once launched.</summary>
		private sealed class Room
		{
			public readonly byte[] data = new byte[Tables.RoomDataSize];
			public readonly Session[] members = new Session[4];
			public readonly bool[] ready = new bool[4];
			public Mission mission;

			public int count
			{
				get {
					if (mission != null) {
						return mission.count;
					}
					int n = 0;
					foreach (Session s in members) {
						n += s != null ? 1 : 0;
					}
					return n;
				}
			}
		}

		/// <summary>Draws the bosses' last attacks.</summary>
		private static readonly Random s_random = new Random();

		/// <summary>Milliseconds between two server infos to a member.</summary>
		private const long ServerInfoInterval = 100;

		/// <summary>The mission a room launched, on the game-server port.</summary>
		private sealed partial class Mission
		{
			public int room;
			public int bossType;
			public int rank;
			public int missionNo;
			public readonly byte[] roomData = new byte[Tables.RoomDataSize];
			public readonly bool[] invited = new bool[4];
			public readonly Session[] members = new Session[4];
			public readonly byte[][] keys = new byte[4][];
			public readonly EndPoint[] endPoints = new EndPoint[4];
			public readonly bool[] started = new bool[4];
			public readonly float[] playerHp = { -2f, -2f, -2f, -2f };
			public readonly long[] infoSent = new long[4];
			public readonly int[] damage = new int[4];
			public readonly bool[] bindPending = new bool[4];
			public readonly bool[] downPending = new bool[4];
			public readonly bool[] rewarded = new bool[4];
			public readonly HashSet<int> damageIds = new HashSet<int>();
			public int maxLife;
			public int lifeDamage;
			public int lastAttack = -1;
			public float bindTime;
			public int initPos;
			public float[] position = new float[3];
			public int result;
			public int action;
			public int actionCount;
			public readonly bool[] actionUpdate = new bool[4];

			public int count
			{
				get {
					int n = 0;
					for (int i = 0; i < 4; i++) {
						n += (members[i] != null || invited[i]) ? 1 : 0;
					}
					return n;
				}
			}

			public int totalDamage
			{
				get { return damage[0] + damage[1] + damage[2] + damage[3]; }
			}

			public void CheckIn(int _slot, Session _s, byte[] _pass)
			{
				members[_slot] = _s;
				invited[_slot] = false;
				keys[_slot] = new byte[] { _pass[0], _pass[1], _pass[2], _pass[3] };
			}

			/// <summary>The member the boss aims at: the first one checked in and not dead.</summary>
			public int target
			{
				get {
					for (int i = 0; i < 4; i++) {
						if (members[i] != null && playerHp[i] != -1f) {
							return 255 - i;
						}
					}
					return -1;
				}
			}
		}

		// ------------------------------------------------------------------ lobby rooms

		private byte RoomSelect(Session _s, byte _data, out byte[] _reply)
		{
			_reply = new byte[] { 0, 255 };
			if (_s.game) {
				return Tables.OUTOFRANGE;
			}
			if (_data == 0 || _data == 127) {
				if (_s.room >= 0) {
					LeaveRoom(_s);
				}
				return Tables.SUCCESS;
			}
			int n = (byte)~_data;
			bool create = n >= Tables.RoomMax;
			if (create) {
				n -= Tables.RoomMax;
			}
			if (n >= Tables.RoomMax) {
				return Tables.OUTOFRANGE;
			}
			if (!_s.character.exists) {
				return Tables.NO_CHARACTER;
			}
			Room room = m_rooms[n];
			if (room.mission != null) {
				return Tables.ROOM_LOCK;
			}
			int slot = -1;
			if (create) {
				if (room.count > 0) {
					return Tables.ROOM_FULL;
				}
				Array.Clear(room.data, 0, room.data.Length);
				slot = 0;
			} else {
				if (room.count == 0) {
					return Tables.EMPTY;
				}
				slot = Array.IndexOf(room.members, null);
				if (slot < 0) {
					return Tables.ROOM_FULL;
				}
			}
			if (_s.room >= 0) {
				LeaveRoom(_s);
			}
			room.members[slot] = _s;
			room.ready[slot] = false;
			_s.room = n;
			_s.slot = slot;
			_reply = new byte[] { (byte)(255 - slot), (byte)n };
			return Tables.SUCCESS;
		}

		private void LeaveRoom(Session _s)
		{
			Room room = m_rooms[_s.room];
			if (room.members[_s.slot] == _s) {
				room.members[_s.slot] = null;
				room.ready[_s.slot] = false;
			}
			if (room.count == 0) {
				Array.Clear(room.data, 0, room.data.Length);
			}
			int n = _s.room;
			_s.room = -1;
			_s.slot = -1;
			PushRoomMembers(n);
		}

		private byte SetRoom(Session _s, byte[] _block)
		{
			if (_s.room < 0 || m_rooms[_s.room].mission != null) {
				return Tables.OUTOFRANGE;
			}
			Room room = m_rooms[_s.room];
			Array.Copy(_block, 0, room.data, 0, Math.Min(_block.Length, room.data.Length));
			room.data[0] = 1;					// rule decided
			return Tables.SUCCESS;
		}

		private byte[] RoomData(int _n)
		{
			Room room = m_rooms[_n];
			byte[] data = (byte[])room.data.Clone();
			int count = room.count;
			data[1] = count == 0 ? (byte)0 : (byte)((count << 4) | (room.data[1] & 0x0f));
			return data;
		}

		private byte GetRoom(byte _data, out byte[] _reply)
		{
			_reply = None;
			int n = (byte)~_data;
			if (n >= Tables.RoomMax) {
				return Tables.OUTOFRANGE;
			}
			_reply = RoomData(n);
			return Tables.SUCCESS;
		}

		/// <summary>Member block: ownRoom, then per slot present, flags (1 ready, 2 GM), name, avatar.</summary>
		private static byte[] MemberBlock(Session[] _members, bool[] _ready, bool _own)
		{
			List<byte> block = new List<byte>();
			block.Add((byte)(_own ? 1 : 0));
			for (int i = 0; i < 4; i++) {
				Session m = _members[i];
				if (m == null) {
					block.AddRange(new byte[3 + Tables.AvatarSize]);
					continue;
				}
				byte[] name = m.character.NameBytes();
				block.Add(1);
				block.Add((byte)(_ready[i] ? 1 : 0));
				block.Add((byte)name.Length);
				block.AddRange(name);
				block.AddRange(m.character.Avatar());
			}
			return block.ToArray();
		}

		private byte GetMembers(Session _s, byte _data, out byte[] _reply)
		{
			_reply = None;
			int n = (byte)~_data;
			if (n >= Tables.RoomMax) {
				return Tables.OUTOFRANGE;
			}
			Room room = m_rooms[n];
			if (room.mission != null) {
				_reply = MemberBlock(room.mission.members, room.mission.started, false);
			} else {
				_reply = MemberBlock(room.members, room.ready, _s.room == n);
			}
			return Tables.SUCCESS;
		}

		private void PushRoomMembers(int _n)
		{
			if (_n < 0) {
				return;
			}
			Room room = m_rooms[_n];
			foreach (Session m in room.members) {
				if (m != null) {
					Send(m, 20, (byte)~_n, 0, MemberBlock(room.members, room.ready, true));
				}
			}
		}

		private void PushMissionMembers(Mission _m)
		{
			bool[] checkedIn = new bool[4];
			for (int i = 0; i < 4; i++) {
				checkedIn[i] = _m.members[i] != null;
			}
			foreach (Session m in _m.members) {
				if (m != null) {
					Send(m, 20, (byte)~_m.room, 0, MemberBlock(_m.members, checkedIn, true));
				}
			}
		}

		/// <summary>22: every logged-in character; room = lobby room, 255 in the lobby, 128 out of the lobby.</summary>
		private byte MemberList(out byte[] _reply)
		{
			List<byte> block = new List<byte>();
			int count = 0;
			block.Add(0);
			foreach (Session s in m_sessions) {
				if (!s.loggedIn || !s.character.exists || count >= 112) {
					continue;
				}
				byte[] name = s.character.NameBytes();
				block.Add(s.game ? (byte)128 : s.room >= 0 ? (byte)s.room : (byte)255);
				block.Add((byte)name.Length);
				block.AddRange(name);
				count++;
			}
			block[0] = (byte)count;
			_reply = block.ToArray();
			return Tables.SUCCESS;
		}

		// ------------------------------------------------------------------ mission check-in / check-out

		/// <summary>131 in a room: marks the member ready; the room's mission starts and every member is redirected.</summary>
		private byte MissionCheckIn(Session _s)
		{
			if (_s.game || _s.room < 0) {
				return Tables.OUTOFRANGE;
			}
			Room room = m_rooms[_s.room];
			if (room.data[0] == 0) {
				return Tables.INCOMPLETE;		// the leader has not set the mission yet
			}
			room.ready[_s.slot] = true;
			PushRoomMembers(_s.room);
			Mission m = new Mission();
			m.room = _s.room;
			room.data.CopyTo(m.roomData, 0);
			m.bossType = room.data[16];
			m.rank = room.data[17];
			m.missionNo = room.data[18];
			m.maxLife = Tables.BossMaxLife(m.bossType, m.rank);
			for (int i = 0; i < 4; i++) {
				Session member = room.members[i];
				if (member == null) {
					continue;
				}
				m.invited[i] = true;
				Send(member, 131, 0, 0, Redirect(member.account, member.charNo, m, i));
				room.members[i] = null;
				room.ready[i] = false;
				member.room = -1;
				member.slot = -1;
			}
			room.mission = m;
			return Tables.SUCCESS;
		}

		/// <summary>130 on the game server: leaves the mission; the reply redirects back to the lobby.</summary>
		private byte CheckOut(Session _s, out byte[] _reply)
		{
			_reply = None;
			if (!_s.game || _s.mission == null) {
				return Tables.EMPTY;
			}
			_reply = Redirect(_s.account, _s.charNo, null, 0);
			LeaveMission(_s);
			return Tables.SUCCESS;
		}

		private void LeaveMission(Session _s)
		{
			Mission m = _s.mission;
			m.members[_s.slot] = null;
			m.endPoints[_s.slot] = null;
			_s.mission = null;
			_s.slot = -1;
			if (m.count == 0) {
				Room room = m_rooms[m.room];
				if (room.mission == m) {
					room.mission = null;
					Array.Clear(room.data, 0, room.data.Length);
				}
			} else {
				PushMissionMembers(m);
			}
		}

		// ------------------------------------------------------------------ UDP (game server)

		private void UdpLoop()
		{
			byte[] buf = new byte[8 + 256];
			while (m_running) {
				EndPoint from = new IPEndPoint(IPAddress.Any, 0);
				int size;
				try {
					size = m_udp.ReceiveFrom(buf, ref from);
				} catch (SocketException) {
					if (!m_running) {
						return;
					}
					continue;
				} catch (ObjectDisposedException) {
					return;
				}
				if (size < 8) {
					continue;
				}
				lock (m_lock) {
					Datagram(buf, size, from);
				}
			}
		}

		private void SendUdp(EndPoint _to, byte _sender, int _kind, byte[] _payload, int _size)
		{
			if (_to == null) {
				return;
			}
			byte[] d = new byte[8 + _size];
			d[0] = _sender;
			d[1] = (byte)((1 << 4) | _kind);
			d[2] = (byte)_size;
			d[3] = (byte)(_size >> 8);
			Array.Copy(_payload, 0, d, 8, _size);
			try {
				m_udp.SendTo(d, _to);
			} catch (SocketException) {
			} catch (ObjectDisposedException) {
			}
		}

		private void Datagram(byte[] _buf, int _size, EndPoint _from)
		{
			int sender = _buf[0];
			int kind = _buf[1] & 0x0f;
			int size = Math.Min(_buf[2] | (_buf[3] << 8), _size - 8);
			if (sender < 252) {
				return;
			}
			int slot = 255 - sender;
			Mission m = null;
			foreach (Session s in m_sessions) {
				if (s.mission != null && s.slot == slot && s.mission.keys[slot] != null
					&& s.mission.keys[slot][0] == _buf[4] && s.mission.keys[slot][1] == _buf[5]
					&& s.mission.keys[slot][2] == _buf[6] && s.mission.keys[slot][3] == _buf[7]) {
					m = s.mission;
					break;
				}
			}
			if (m == null) {
				return;
			}
			m.endPoints[slot] = _from;
			byte[] payload = new byte[size];
			Array.Copy(_buf, 8, payload, 0, size);
			switch (kind) {
			case 1:
				for (int i = 0; i < 4; i++) {
					if (i != slot && m.members[i] != null) {
						SendUdp(m.endPoints[i], (byte)sender, 1, payload, size);
					}
				}
				GameInfo(m, slot, payload);
				// the server info goes out at a pace the client's UDP thread reads (one datagram per 35 ms), not once
				// per packet, which would queue up and come later and later
				if (Environment.TickCount64 - m.infoSent[slot] >= ServerInfoInterval) {
					m.infoSent[slot] = Environment.TickCount64;
					byte[] info = ServerInfo(m, slot);
					SendUdp(_from, 0, 1, info, info.Length);
				}
				break;
			case 4:
				m.started[slot] = true;
				bool all = true;
				for (int i = 0; i < 4; i++) {
					all &= m.members[i] == null || m.started[i];
				}
				if (all) {
					for (int i = 0; i < 4; i++) {
						if (m.members[i] != null) {
							SendUdp(m.endPoints[i], 0, 4, payload, 0);
						}
					}
				}
				break;
			}
		}

		/// <summary>Reads the game-info payloads of SendGameInfo (service 1) and PlayerAttackSendComm (service 2).</summary>
		private void GameInfo(Mission _m, int _slot, byte[] _p)
		{
			if (_p.Length < 4) {
				return;
			}
			int service = BitConverter.ToInt32(_p, 0);
			if (service == 1 && _p.Length >= 136) {
				int pos = 4;
				int id = Int(_p, ref pos), damage = Int(_p, ref pos), lifeDamage = Int(_p, ref pos);
				float x = Float(_p, ref pos), y = Float(_p, ref pos), z = Float(_p, ref pos);
				bool actionRequest = Int(_p, ref pos) == Tables.ActionRequestCode;
				float distance = Float(_p, ref pos);
				float hp = Float(_p, ref pos);
				float lastAttack = Float(_p, ref pos);
				int unique = Int(_p, ref pos);
				int result = Int(_p, ref pos);
				float bind = Float(_p, ref pos);
				int down = Int(_p, ref pos);
				pos += 9 * 4 * 2;				// area info
				int initPos = Int(_p, ref pos);
				ReadUnique(_m, _slot, unique, _p, pos);
				AddDamage(_m, _slot, id, damage, lifeDamage);
				if (hp != -2f) {
					_m.playerHp[_slot] = hp;
				}
				if (255 - _slot == _m.target) {
					if (x != 0f || y != 0f || z != 0f) {
						_m.position[0] = x;
						_m.position[1] = y;
						_m.position[2] = z;
					}
					// the rate is the boss's chance (percent) of its last attack: drawn once, so every member sees the same
					if (lastAttack >= 0f && _m.lastAttack < 0) {
						_m.lastAttack = s_random.Next(100) < lastAttack ? 1 : 0;
					}
					_m.initPos = initPos;
					// the target's request for the boss's next action: the next of the boss's actions at the target's
					// distance, to every member
					int[][][] actions = Tables.BossActions[Math.Min(Math.Max(_m.bossType, 0), Tables.BossActions.Length - 1)];
					if (actionRequest && actions != null) {
						int state = Tables.BossLifeState(_m.maxLife - _m.totalDamage, _m.maxLife);
						int[][] bands = actions[state];
						int[] band = bands[Math.Min(Tables.BossActionRange(_m.bossType, distance), bands.Length - 1)];
						// the worm sets its child units whenever none is out, before its tables (boss02StateDecide's ChildSet)
						bool childSet = _m.bossType == WORM && !Array.Exists(_m.wormChildren, c => c.alive);
						_m.action = childSet ? WormChildSet : band[_m.actionCount++ % band.Length];
						for (int i = 0; i < 4; i++) {
							_m.actionUpdate[i] = true;
						}
					}
				}
				if (bind > 0f || down != 0) {
					_m.bindTime = bind;
					for (int i = 0; i < 4; i++) {
						_m.bindPending[i] |= bind > 0f;
						_m.downPending[i] |= down != 0;
					}
				}
				if (result != 0 && _m.result == 0) {
					_m.result = result;
					foreach (Session s in _m.members) {
						if (s != null) {
							Array.Clear(s.character.Block(Tables.RECIPEPOST), 0, 4);	// the post: only what this result won
						}
					}
					if (result == 1) {
						Reward(_m);
					}
				}
			} else if (service == 2 && _p.Length >= 8) {
				int pos = 4;
				int count = Int(_p, ref pos);
				for (int i = 0; i < count && pos + 12 <= _p.Length; i++) {
					int id = Int(_p, ref pos), damage = Int(_p, ref pos), lifeDamage = Int(_p, ref pos);
					AddDamage(_m, _slot, id, damage, lifeDamage);
				}
			}
		}

		private static int Int(byte[] _p, ref int _pos) { int v = BitConverter.ToInt32(_p, _pos); _pos += 4; return v; }

		private static float Float(byte[] _p, ref int _pos) { float v = BitConverter.ToSingle(_p, _pos); _pos += 4; return v; }

		private static void AddDamage(Mission _m, int _slot, int _id, int _damage, int _lifeDamage)
		{
			if ((_damage <= 0 && _lifeDamage <= 0) || !_m.damageIds.Add(_id)) {
				return;
			}
			_m.damage[_slot] += Math.Max(0, _damage);
			_m.lifeDamage += Math.Max(0, _lifeDamage);
		}

		/// <summary>Mission success: a material of the boss into every member's item post, its recipe into the recipe
		/// post and, where not yet held, the recipe box, one point for a DESTROY mission in OPE_GROUP (an IE_COUNT
		/// mission's point comes with Add_result).</summary>
		private void Reward(Mission _m)
		{
			for (int i = 0; i < 4; i++) {
				Session s = _m.members[i];
				if (s == null || _m.rewarded[i]) {
					continue;
				}
				_m.rewarded[i] = true;
				Character c = s.character;
				int boss = Math.Max(1, _m.bossType) - 1;
				Slot post = new Slot { block = c.Block(Tables.ITEMPOST), offset = 0 };
				post.SetItem(30 + boss % 4, 1 + _m.rank);
				int recipe = Tables.Recipes[boss % Tables.Recipes.Length].id;
				c.Block(Tables.RECIPEPOST)[0] = (byte)recipe;
				if (c.GetState2(Tables.RECIPEBOX0, recipe) == 0) {
					c.SetState2(Tables.RECIPEBOX0, recipe, 2);		// held from now on, bought and new (as BuyRecipe)
				}
				if (Array.IndexOf(Tables.IeCountMissions, _m.missionNo) < 0) {
					AddMissionPoint(c, _m.missionNo, 1);
				}
			}
		}

		/// <summary>Adds _point to mission _missionNo's point in OPE_GROUP.</summary>
		private static void AddMissionPoint(Character _c, int _missionNo, int _point)
		{
			if (_missionNo >= 1 && _missionNo <= 120) {
				byte[] points = _c.Block(Tables.OPE_GROUP);
				int p = BitConverter.ToUInt16(points, (_missionNo - 1) * 2) + _point;
				points[(_missionNo - 1) * 2] = (byte)p;
				points[(_missionNo - 1) * 2 + 1] = (byte)(p >> 8);
			}
		}

		/// <summary>
		/// Server info for one member (kind 1, sender 0), read by GameComm:
		/// int 16 | members: n, id[4], damage[4], boss type, rank, max life | boss: hp, max, current life max, target,
		/// last attack, down, init pos, action; float bind; float x,y,z; byte action update | result: int result, factor |
		/// boss unique info (WriteUnique).
		/// </summary>
		private byte[] ServerInfo(Mission _m, int _slot)
		{
			List<byte> p = new List<byte>();
			Action<int> i32 = v => p.AddRange(BitConverter.GetBytes(v));
			Action<float> f32 = v => p.AddRange(BitConverter.GetBytes(v));
			int n = 0;
			for (int i = 0; i < 4; i++) {
				n += _m.members[i] != null ? 1 : 0;
			}
			i32(16);
			i32(n);
			for (int i = 0; i < 4; i++) {
				i32(_m.members[i] != null ? 255 - i : -1);
			}
			for (int i = 0; i < 4; i++) {
				i32(_m.damage[i]);
			}
			i32(_m.bossType);
			i32(_m.rank);
			i32(_m.maxLife);
			i32(Math.Max(0, _m.maxLife - _m.totalDamage));
			i32(_m.maxLife);
			i32(Math.Max(0, _m.maxLife - _m.lifeDamage));
			i32(_m.target);
			i32(Math.Max(0, _m.lastAttack));
			i32(_m.downPending[_slot] ? 1 : 0);
			i32(_m.initPos);
			i32(_m.action);
			f32(_m.bindPending[_slot] ? _m.bindTime : 0f);
			f32(_m.position[0]);
			f32(_m.position[1]);
			f32(_m.position[2]);
			p.Add((byte)(_m.actionUpdate[_slot] ? 1 : 0));
			_m.actionUpdate[_slot] = false;
			_m.bindPending[_slot] = false;
			_m.downPending[_slot] = false;
			i32(_m.result);
			i32(0);
			WriteUnique(_m, _slot, p);
			return p.ToArray();
		}
	}
}
