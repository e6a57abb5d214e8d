// Stand-in for the game server's shop, warehouse and blacksmith: buy, sell, sort, post, reinforce, create.
using System;
using System.Collections.Generic;

namespace GameServer
{
	public sealed partial class Server
	{
		/// <summary>32: the shop list (iid = row + 1, item slot bytes, price).</summary>
		private byte ShopList(out byte[] _reply)
		{
			List<byte> block = new List<byte>();
			block.Add(0);
			int count = 0;
			for (int i = 0; i < Tables.Shop.Length && count < 16; i++) {
				Tables.ShopRow row = Tables.Shop[i];
				if (row.price <= 0) {
					continue;
				}
				block.AddRange(BitConverter.GetBytes((uint)(i + 1)));
				block.Add((byte)row.id);
				block.Add((byte)(row.id >> 8));
				block.Add((byte)(row.kind == 0 ? 1 : 0));
				block.Add(0);
				block.Add(0);
				block.AddRange(BitConverter.GetBytes((uint)row.price));
				count++;
			}
			block[0] = (byte)count;
			_reply = block.ToArray();
			return Tables.SUCCESS;
		}

		private static bool Pay(Character _c, int _category, int _price)
		{
			int have = _c.GetInt(_category);
			if (have < _price) {
				return false;
			}
			_c.SetInt(_category, have - _price);
			return true;
		}

		/// <summary>35: block = item id (ushort), count, ..., container (255 = bag); paid in item element.</summary>
		private byte BuyItem(Session _s, byte[] _block)
		{
			int id = _block[0] | (_block[1] << 8);
			int count = Math.Max(1, (int)_block[2]);
			int row = Tables.FindShop(0, id);
			if (row < 0 || Tables.Shop[row].price <= 0) {
				return Tables.NO_TABLE;
			}
			Character c = _s.character;
			Slot place = Slot.ItemPlace(c, _block[5], id, count);
			if (!place.valid) {
				return Tables.BAG_FULL;
			}
			if (!Pay(c, Tables.ITEM_ELEMENT, Tables.Shop[row].price * count)) {
				return Tables.LESSMONEY;
			}
			place.SetItem(id, place.itemCount + count);
			return Tables.SUCCESS;
		}

		/// <summary>36: block = weapon id (id_A), container; into the container's first empty slot.</summary>
		private byte BuyArms(Session _s, byte[] _block)
		{
			int id = _block[0] | (_block[1] << 8);
			int row = Tables.FindShop(1, id);
			if (row < 0 || Tables.Shop[row].price <= 0) {
				return Tables.NO_TABLE;
			}
			Character c = _s.character;
			Slot place = Slot.ArmsEmpty(c, _block[5]);
			if (!place.valid) {
				return Tables.BAG_FULL;
			}
			if (!Pay(c, Tables.ITEM_ELEMENT, Tables.Shop[row].price)) {
				return Tables.LESSMONEY;
			}
			place.block[place.offset] = (byte)id;
			place.block[place.offset + 1] = (byte)(id >> 8);
			Array.Clear(place.block, place.offset + 2, 3);
			Array.Clear(place.param, place.offset, 5);
			return Tables.SUCCESS;
		}

		/// <summary>37: block = recipe no (uint); the recipe becomes "bought, new" (2) in RECIPEBOX0.</summary>
		private byte BuyRecipe(Session _s, byte[] _block)
		{
			int no = BitConverter.ToInt32(_block, 0);
			int row = Tables.FindRecipe(no);
			if (row < 0) {
				return Tables.NO_TABLE;
			}
			Character c = _s.character;
			if (c.GetState2(Tables.RECIPEBOX0, no) != 0) {
				return Tables.ALREADYBOUGHT;
			}
			if (!Pay(c, Tables.ITEM_ELEMENT, Tables.Recipes[row].price)) {
				return Tables.LESSMONEY;
			}
			c.SetState2(Tables.RECIPEBOX0, no, 2);
			return Tables.SUCCESS;
		}

		/// <summary>38: block = tutorial no (uint); marks it seen (3) in TUTORIAL.</summary>
		private byte TutorialFlag(Session _s, byte[] _block)
		{
			int no = BitConverter.ToInt32(_block, 0);
			if (no < 0 || no >= Tables.CategorySize[Tables.TUTORIAL - 1] * 4) {
				return Tables.OUTOFRANGE;
			}
			_s.character.SetState2(Tables.TUTORIAL, no, 3);
			return Tables.SUCCESS;
		}

		/// <summary>167: data = position, block = container; the whole stack is sold for item element.</summary>
		private byte SellItem(Session _s, byte _data, byte[] _block)
		{
			Character c = _s.character;
			Slot slot = Slot.Item(c, _block[0], _data);
			if (!slot.valid || slot.itemCount == 0) {
				return Tables.EMPTY;
			}
			int row = Tables.FindShop(0, slot.itemId);
			if (row < 0 || Tables.Shop[row].sell <= 0) {
				return Tables.PRICELESS;
			}
			c.SetInt(Tables.ITEM_ELEMENT, c.GetInt(Tables.ITEM_ELEMENT) + Tables.Shop[row].sell * slot.itemCount);
			slot.SetItem(0, 0);
			return Tables.SUCCESS;
		}

		/// <summary>168: data = position, block = container.</summary>
		private byte SellArms(Session _s, byte _data, byte[] _block)
		{
			Character c = _s.character;
			Slot slot = Slot.Arms(c, _block[0], _data);
			if (!slot.valid || slot.armsEmpty) {
				return Tables.EMPTY;
			}
			int row = Tables.FindShop(1, slot.armsId);
			if (row < 0 || Tables.Shop[row].sell <= 0) {
				return Tables.PRICELESS;
			}
			c.SetInt(Tables.ITEM_ELEMENT, c.GetInt(Tables.ITEM_ELEMENT) + Tables.Shop[row].sell);
			Array.Clear(slot.block, slot.offset, 5);
			Array.Clear(slot.param, slot.offset, 5);
			return Tables.SUCCESS;
		}

		/// <summary>64: Var_Item_Sort; itemnum 255 swaps the two slots, otherwise moves that many from a to b.</summary>
		private byte SortItem(Session _s, byte[] _block)
		{
			Character c = _s.character;
			Slot a = Slot.Item(c, _block[2], _block[1]);
			Slot b = Slot.Item(c, _block[4], _block[3]);
			if (!a.valid || !b.valid) {
				return Tables.OUTOFRANGE;
			}
			int num = _block[0];
			if (num == 255) {
				a.SwapWith(b, 3);
				return Tables.SUCCESS;
			}
			if (a.itemCount < num || (b.itemCount > 0 && b.itemId != a.itemId) || b.itemCount + num > 99) {
				return Tables.OUTOFRANGE;
			}
			int id = a.itemId;
			b.SetItem(id, b.itemCount + num);
			a.itemCount = a.itemCount - num;
			if (a.itemCount == 0) {
				a.SetItem(0, 0);
			}
			return Tables.SUCCESS;
		}

		/// <summary>65: swaps two arms slots with their params.</summary>
		private byte SortArms(Session _s, byte[] _block)
		{
			Character c = _s.character;
			Slot a = Slot.Arms(c, _block[2], _block[1]);
			Slot b = Slot.Arms(c, _block[4], _block[3]);
			if (!a.valid || !b.valid) {
				return Tables.OUTOFRANGE;
			}
			a.SwapWith(b, 5);
			return Tables.SUCCESS;
		}

		/// <summary>66: moves ITEMPOST slot _data into the warehouse.</summary>
		private byte PostItem(Session _s, byte _data)
		{
			Character c = _s.character;
			if (_data >= 21) {
				return Tables.OUTOFRANGE;
			}
			Slot post = new Slot { block = c.Block(Tables.ITEMPOST), offset = _data * 3 };
			if (post.itemCount == 0) {
				return Tables.EMPTY;
			}
			for (int box = 0; box < 20; box++) {
				Slot place = Slot.ItemPlace(c, box, post.itemId, post.itemCount);
				if (place.valid) {
					place.SetItem(post.itemId, place.itemCount + post.itemCount);
					post.SetItem(0, 0);
					return Tables.SUCCESS;
				}
			}
			return Tables.BAG_FULL;
		}

		/// <summary>67: moves ARMSPOST slot _data into the first empty warehouse slot.</summary>
		private byte PostArms(Session _s, byte _data)
		{
			Character c = _s.character;
			if (_data >= 4) {
				return Tables.OUTOFRANGE;
			}
			byte[] post = c.Block(Tables.ARMSPOST);
			if (post[_data * 5] == 0 && post[_data * 5 + 1] == 0) {
				return Tables.EMPTY;
			}
			for (int box = 0; box < 20; box++) {
				Slot place = Slot.ArmsEmpty(c, box);
				if (place.valid) {
					Array.Copy(post, _data * 5, place.block, place.offset, 5);
					Array.Clear(place.param, place.offset, 5);
					Array.Clear(post, _data * 5, 5);
					return Tables.SUCCESS;
				}
			}
			return Tables.BAG_FULL;
		}

		/// <summary>
		/// 149: kind = 128 + parameter (0..8) | enumARMSSTR flags; as the client's ShopReinforceParam (MECHA: no weapon
		/// of the client's table is a bleed one): costs (level + 1) * 100 item element, succeeds at max(30, 100 - 5 level) %.
		/// </summary>
		private byte ArmsStrengthen(Session _s, byte[] _block)
		{
			int param = (_block[0] & 0x9f) - 128;
			int flags = _block[0] & 0x60;
			if (param < 0 || param > 8) {
				return Tables.OUTOFRANGE;
			}
			Character c = _s.character;
			Slot weapon = Slot.Arms(c, _block[2], _block[1]);
			if (!weapon.valid || weapon.armsEmpty) {
				return Tables.STR_NO_ARMS;
			}
			int level = weapon.GetParam(param);
			if (level >= 15) {
				return Tables.MAXIMUM;
			}
			if (!Pay(c, Tables.ITEM_ELEMENT, (level + 1) * 100)) {
				return Tables.STR_NO_GOLD;
			}
			bool success = flags == 0x60 || flags == 0x40 || (flags == 0 && m_random.Next(100) < Math.Max(30, 100 - 5 * level));
			if (!success) {
				return Tables.GR_FAILED;
			}
			weapon.SetParam(param, level + 1);
			return Tables.STR_RE_ARMS;
		}

		/// <summary>
		/// 152: recipeno, a, box a, b, box b.  recipeno &gt;&gt; 24 = enumCOMBINE: custom of weapon a with parts of b
		/// (both used up); otherwise a bought recipe (material weapons a/b used up when given).
		/// </summary>
		private byte Blacksmith(Session _s, byte[] _block)
		{
			Character c = _s.character;
			if (c.createRecipe != 0) {
				return Tables.MAXIMUM;
			}
			int recipeNo = BitConverter.ToInt32(_block, 0);
			Slot a = Slot.Arms(c, _block[5], _block[4]);
			Slot b = Slot.Arms(c, _block[7], _block[6]);
			int combine = (recipeNo >> 24) & 0xff;
			if (combine >= 0xfd) {
				if (!a.valid || !b.valid || a.armsEmpty || b.armsEmpty) {
					return Tables.OUTOFRANGE;
				}
				byte[] arms = new byte[5];
				Array.Copy(a.block, a.offset, arms, 0, 5);
				int aB = arms[2] | ((arms[3] & 0x0f) << 8), aC = (arms[3] >> 4) | (arms[4] << 4);
				int idB = combine == 0xff ? aB : Part(b, 2);		// e_a_xbc, e_ac_xb take b's part B
				int idC = combine == 0xfe ? aC : Part(b, 3);		// e_a_xbc, e_ab_xc take b's part C
				arms[2] = (byte)idB;
				arms[3] = (byte)(((idB >> 8) & 0x0f) | ((idC & 0x0f) << 4));
				arms[4] = (byte)(idC >> 4);
				c.createArms = arms;
				c.createParams = new byte[5];
				Array.Copy(a.param, a.offset, c.createParams, 0, 5);
				c.createRecipe = -1;
				c.createEnd = DateTime.Now.AddSeconds(Tables.CombineTime);
			} else {
				int row = Tables.FindRecipe(recipeNo);
				if (row < 0 || c.GetState2(Tables.RECIPEBOX0, recipeNo) == 0) {
					return Tables.NO_TABLE;
				}
				if (!Pay(c, Tables.ITEM_ELEMENT, Tables.Recipes[row].createPrice)) {
					return Tables.LESSMONEY;
				}
				c.createArms = new byte[5];
				c.createArms[0] = (byte)Tables.Recipes[row].weaponID;
				c.createArms[1] = (byte)(Tables.Recipes[row].weaponID >> 8);
				c.createParams = new byte[5];
				c.createRecipe = recipeNo;
				c.createEnd = DateTime.Now.AddSeconds(Tables.Recipes[row].makeTime);
			}
			c.SetInt(Tables.RECIPE_NO, c.createRecipe);
			foreach (Slot used in new Slot[] { a, b }) {
				if (used.valid && !used.armsEmpty) {
					Array.Clear(used.block, used.offset, 5);
					Array.Clear(used.param, used.offset, 5);
				}
			}
			return Tables.SUCCESS;
		}

		/// <summary>Part id (_at 2 = B, 3 = C) of a weapon; a weapon with its own parts (0) gives its body id.</summary>
		private static int Part(Slot _w, int _at)
		{
			int b = _w.block[_w.offset + 2] | ((_w.block[_w.offset + 3] & 0x0f) << 8);
			int c = (_w.block[_w.offset + 3] >> 4) | (_w.block[_w.offset + 4] << 4);
			int part = _at == 2 ? b : c;
			return part != 0 ? part : _w.armsId & 0xfff;
		}

		/// <summary>153: what is in the making: RECIPE_NO, seconds left, the weapon and its params.</summary>
		private byte Inquiry(Session _s, out byte[] _reply)
		{
			_reply = None;
			Character c = _s.character;
			if (c.createRecipe == 0) {
				return Tables.EMPTY;
			}
			int left = Math.Max(0, (int)Math.Ceiling((c.createEnd - DateTime.Now).TotalSeconds));
			List<byte> block = new List<byte>();
			block.AddRange(BitConverter.GetBytes(c.createRecipe));
			block.AddRange(BitConverter.GetBytes(left));
			block.AddRange(c.createArms);
			block.AddRange(c.createParams);
			_reply = block.ToArray();
			return left > 0 ? Tables.INCOMPLETE : Tables.SUCCESS;
		}

		/// <summary>154: takes the finished weapon into the first empty warehouse slot.</summary>
		private byte Receipt(Session _s)
		{
			Character c = _s.character;
			if (c.createRecipe == 0) {
				return Tables.EMPTY;
			}
			if (c.createEnd > DateTime.Now) {
				return Tables.INCOMPLETE;
			}
			for (int box = 0; box < 20; box++) {
				Slot place = Slot.ArmsEmpty(c, box);
				if (place.valid) {
					Array.Copy(c.createArms, 0, place.block, place.offset, 5);
					Array.Copy(c.createParams, 0, place.param, place.offset, 5);
					c.createRecipe = 0;
					c.SetInt(Tables.RECIPE_NO, 0);
					return Tables.SUCCESS;
				}
			}
			return Tables.BAG_FULL;
		}

		/// <summary>
		/// For tests only (no server command does this): every create or custom in the making is finished now,
		/// so a test can receive it without waiting for its make time.
		/// </summary>
		public void FinishCreationsNow()
		{
			lock (m_lock) {
				foreach (Account a in m_accounts.Values) {
					foreach (Character c in a.chars) {
						if (c.createRecipe != 0) {
							c.createEnd = DateTime.Now;
						}
					}
				}
			}
		}
	}
}
