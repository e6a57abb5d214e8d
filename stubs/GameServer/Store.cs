// Stand-in for the game server's character database: accounts, their characters' data blocks, slot helpers.
using System;
using System.Collections.Generic;
using System.Text;

namespace GameServer
{
	/// <summary>One character: its 64 GameDataB blocks, plus what the server keeps beside them.</summary>
	public sealed class Character
	{
		public readonly byte[][] blocks;
		public int score;						// ranking score: growth points earned in missions
		public int createRecipe;				// blacksmith: recipe no (-1 = weapon custom), 0 = nothing in the making
		public DateTime createEnd;
		public byte[] createArms = new byte[5];
		public byte[] createParams = new byte[5];

		public Character()
		{
			blocks = new byte[Tables.CategorySize.Length][];
			for (int i = 0; i < blocks.Length; i++) {
				blocks[i] = new byte[Tables.CategorySize[i]];
			}
		}

		public byte[] Block(int _category) { return blocks[_category - 1]; }

		public int GetInt(int _category) { return BitConverter.ToInt32(Block(_category), 0); }

		public void SetInt(int _category, int _value) { BitConverter.GetBytes(_value).CopyTo(Block(_category), 0); }

		public bool exists { get { return GetInt(Tables.JOB) != 0; } }

		public string name
		{
			get { return Encoding.Unicode.GetString(Block(Tables.CNAME)).TrimEnd('\0'); }
		}

		public byte[] NameBytes()
		{
			return Encoding.Unicode.GetBytes(name);
		}

		public void Clear()
		{
			foreach (byte[] b in blocks) {
				Array.Clear(b, 0, b.Length);
			}
			score = 0;
			createRecipe = 0;
		}

		// 2-bit states, most significant pair first (OnlineBehaviour.Get_state_recipe)
		public int GetState2(int _category, int _no)
		{
			return (Block(_category)[_no / 4] >> ((3 - _no % 4) * 2)) & 3;
		}

		public void SetState2(int _category, int _no, int _state)
		{
			int shift = (3 - _no % 4) * 2;
			byte[] b = Block(_category);
			b[_no / 4] = (byte)((b[_no / 4] & ~(3 << shift)) | (_state << shift));
		}

		/// <summary>Avatar block of the member lists (OnlineBehaviour.getMember_avatar).</summary>
		public byte[] Avatar()
		{
			byte[] a = new byte[Tables.AvatarSize];
			BitConverter.GetBytes(GetInt(Tables.JOB)).CopyTo(a, 0);
			BitConverter.GetBytes((ushort)GetInt(Tables.SEI)).CopyTo(a, 4);
			BitConverter.GetBytes((ushort)GetInt(Tables.HEAD)).CopyTo(a, 6);
			BitConverter.GetBytes((ushort)GetInt(Tables.BODY)).CopyTo(a, 8);
			BitConverter.GetBytes((ushort)GetInt(Tables.LEGS)).CopyTo(a, 10);
			BitConverter.GetBytes((ushort)GetInt(Tables.FACE)).CopyTo(a, 12);
			BitConverter.GetBytes((ushort)GetInt(Tables.COLOR)).CopyTo(a, 14);
			byte[] bag = Block(Tables.ARMSBAG);
			for (int i = 0; i < 4; i++) {
				a[17 + i * 2] = bag[i * 5];
				a[18 + i * 2] = bag[i * 5 + 1];
			}
			return a;
		}
	}

	/// <summary>An account (identified by the 32-byte host id) with its character slots.</summary>
	public sealed class Account
	{
		public readonly string key;
		public readonly Character[] chars = new Character[4];
		public readonly byte[] makeId = new byte[Tables.CategorySize[Tables.MAKE_ID - 1]];

		public Account(string _key)
		{
			key = _key;
			for (int i = 0; i < chars.Length; i++) {
				chars[i] = new Character();
			}
		}
	}

	/// <summary>A slot reference into a block: item slots are 3 bytes, arms slots 5 bytes with 5 bytes of params.</summary>
	public struct Slot
	{
		public byte[] block;
		public int offset;
		public byte[] param;					// arms only
		public bool valid { get { return block != null; } }

		public int itemId { get { return block[offset] | (block[offset + 1] << 8); } }
		public int itemCount { get { return block[offset + 2]; } set { block[offset + 2] = (byte)value; } }
		public void SetItem(int _id, int _count)
		{
			block[offset] = (byte)_id;
			block[offset + 1] = (byte)(_id >> 8);
			block[offset + 2] = (byte)_count;
		}

		public int armsId { get { return block[offset] | (block[offset + 1] << 8); } }
		public bool armsEmpty { get { return armsId == 0; } }

		// nibble-packed params: power_A, chambers_A, rapid_A, power_B ... (Bytecalc.get4bit)
		public int GetParam(int _i) { return (param[offset + _i / 2] >> ((_i % 2) * 4)) & 15; }
		public void SetParam(int _i, int _v)
		{
			int shift = (_i % 2) * 4;
			param[offset + _i / 2] = (byte)((param[offset + _i / 2] & ~(15 << shift)) | ((_v & 15) << shift));
		}

		public void SwapWith(Slot _other, int _size)
		{
			for (int i = 0; i < _size; i++) {
				byte t = block[offset + i];
				block[offset + i] = _other.block[_other.offset + i];
				_other.block[_other.offset + i] = t;
				if (param != null) {
					t = param[offset + i];
					param[offset + i] = _other.param[_other.offset + i];
					_other.param[_other.offset + i] = t;
				}
			}
		}

		/// <summary>Item slot: container 255 = bag (21 slots), else ITEMBOX (container/2), half container%2 of 24.</summary>
		public static Slot Item(Character _c, int _container, int _index)
		{
			Slot s = new Slot();
			if (_container == 255) {
				if (_index < 21) {
					s.block = _c.Block(Tables.ITEMBAG);
					s.offset = _index * 3;
				}
			} else if (_container < 20 && _index < 24) {
				s.block = _c.Block(Tables.ITEMBOX0 + _container / 2);
				s.offset = ((_container % 2) * 24 + _index) * 3;
			}
			return s;
		}

		/// <summary>Arms slot: container 255 = bag (4 slots), else ARMSBOX/PARAMBOX (container/2), half container%2.</summary>
		public static Slot Arms(Character _c, int _container, int _index)
		{
			Slot s = new Slot();
			if (_container == 255) {
				if (_index < 4) {
					s.block = _c.Block(Tables.ARMSBAG);
					s.param = _c.Block(Tables.PARAMBAG);
					s.offset = _index * 5;
				}
			} else if (_container < 20 && _index < 24) {
				s.block = _c.Block(Tables.ARMSBOX0 + _container / 2);
				s.param = _c.Block(Tables.PARAMBOX0 + _container / 2);
				s.offset = ((_container % 2) * 24 + _index) * 5;
			}
			return s;
		}

		/// <summary>Slot of the given container where _id can be stacked (count + _count &lt;= 99), else its first empty slot.</summary>
		public static Slot ItemPlace(Character _c, int _container, int _id, int _count)
		{
			int n = (_container == 255) ? 21 : 24;
			Slot empty = new Slot();
			for (int i = 0; i < n; i++) {
				Slot s = Item(_c, _container, i);
				if (s.itemCount > 0 && s.itemId == _id && s.itemCount + _count <= 99) {
					return s;
				}
				if (s.itemCount == 0 && !empty.valid) {
					empty = s;
				}
			}
			return empty;
		}

		public static Slot ArmsEmpty(Character _c, int _container)
		{
			int n = (_container == 255) ? 4 : 24;
			for (int i = 0; i < n; i++) {
				Slot s = Arms(_c, _container, i);
				if (s.armsEmpty) {
					return s;
				}
			}
			return new Slot();
		}
	}
}
