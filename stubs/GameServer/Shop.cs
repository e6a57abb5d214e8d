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
		/// (both used up) for the price and time the client's custom screen shows; otherwise a bought recipe made from
		/// its base weapon a and its materials in the warehouse (all used up).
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
			int seconds;
			if (combine >= 0xfd) {
				if (!a.valid || !b.valid || a.armsEmpty || b.armsEmpty) {
					return Tables.OUTOFRANGE;
				}
				byte[] arms = new byte[5];
				Array.Copy(a.block, a.offset, arms, 0, 5);
				int idB = Stored(a, 2), idC = Stored(a, 3), price = 0, minutes = 0;
				if (combine != 0xff) {		// e_a_xbc, e_ac_xb take b's part B
					idB = Part(b, 2);
					CustomCost(b, 1, ref price, ref minutes);
				}
				if (combine != 0xfe) {		// e_a_xbc, e_ab_xc take b's part C
					idC = Part(b, 3);
					CustomCost(b, 2, ref price, ref minutes);
				}
				if (!Pay(c, Tables.ITEM_ELEMENT, price)) {
					return Tables.LESSMONEY;
				}
				arms[2] = (byte)idB;
				arms[3] = (byte)(((idB >> 8) & 0x0f) | ((idC & 0x0f) << 4));
				arms[4] = (byte)(idC >> 4);
				c.createArms = arms;
				c.createParams = new byte[5];
				Array.Copy(a.param, a.offset, c.createParams, 0, 5);
				c.createRecipe = -1;
				seconds = minutes * 60;
			} else {
				int row = Tables.FindRecipe(recipeNo);
				if (row < 0 || c.GetState2(Tables.RECIPEBOX0, recipeNo) == 0) {
					return Tables.NO_TABLE;
				}
				Tables.Recipe recipe = Tables.Recipes[row];
				if (!a.valid || a.armsId != recipe.baseWeaponID || !Materials(c, recipe.materials, false)) {
					return Tables.INSUFFICIENT;
				}
				if (!Pay(c, Tables.ITEM_ELEMENT, recipe.createPrice)) {
					return Tables.LESSMONEY;
				}
				Materials(c, recipe.materials, true);
				c.createArms = new byte[5];
				c.createArms[0] = (byte)recipe.weaponID;
				c.createArms[1] = (byte)(recipe.weaponID >> 8);
				c.createParams = new byte[5];
				c.createRecipe = recipeNo;
				seconds = recipe.makeTime;
			}
			c.createEnd = DateTime.Now.AddSeconds(seconds);
			c.SetInt(Tables.RECIPE_NO, c.createRecipe);
			foreach (Slot used in new Slot[] { a, b }) {
				if (used.valid && !used.armsEmpty) {
					Array.Clear(used.block, used.offset, 5);
					Array.Clear(used.param, used.offset, 5);
				}
			}
			return Tables.SUCCESS;
		}

		/// <summary>Whether the warehouse holds the _materials (item id, count, ...); _take uses them up.</summary>
		private static bool Materials(Character _c, int[] _materials, bool _take)
		{
			for (int m = 0; m + 1 < _materials.Length; m += 2) {
				int need = _materials[m + 1];
				for (int box = 0; box < 20 && need > 0; box++) {
					for (int i = 0; i < 24 && need > 0; i++) {
						Slot slot = Slot.Item(_c, box, i);
						if (slot.itemCount == 0 || slot.itemId != _materials[m]) {
							continue;
						}
						int used = Math.Min(need, slot.itemCount);
						need -= used;
						if (_take) {
							slot.SetItem(slot.itemCount == used ? 0 : slot.itemId, slot.itemCount - used);
						}
					}
				}
				if (need > 0) {
					return false;
				}
			}
			return true;
		}

		/// <summary>Part field (_at 2 = B, 3 = C) of a weapon as stored: 0 = the body's own part, 0xFFF = none.</summary>
		private static int Stored(Slot _w, int _at)
		{
			byte[] k = _w.block;
			int o = _w.offset;
			return _at == 2 ? k[o + 2] | ((k[o + 3] & 0x0f) << 8) : (k[o + 3] >> 4) | (k[o + 4] << 4);
		}

		/// <summary>
		/// Part id (_at 2 = B, 3 = C) of a weapon as the client's OnlineBehaviour.ID_hokan reads it: stored 0 is the
		/// body's default part of the weapon table, 0xFFF none. Given to another body it is stored as that id (none
		/// as 0xFFF), which the client reads as a custom.
		/// </summary>
		private static int Part(Slot _w, int _at)
		{
			int part = Stored(_w, _at);
			int row = Tables.FindWeapon(_w.armsId);
			if (part == 0 && row >= 0) {
				part = _at == 2 ? Tables.Weapons[row].partsB : Tables.Weapons[row].partsC;
			}
			return part == 0 ? 0xfff : part;
		}

		/// <summary>
		/// Adds the price and minutes of taking part _act (1 = B, 2 = C) of weapon _w, as the client's
		/// ShopWeaponCustom.GetChengePartsCost/GetChengePartsTime compute them: from the levels of the part's two
		/// parameters of its kind, after the weapon's reinforcements of that part (their order by the body's kind).
		/// </summary>
		private static void CustomCost(Slot _w, int _act, ref int _price, ref int _minutes)
		{
			int body = Tables.FindWeapon(_w.armsId);
			int part = Tables.FindWeapon(Part(_w, _act + 1));
			if (body < 0 || part < 0) {
				return;
			}
			Tables.WeaponRow p = Tables.Weapons[part];
			// reinforce counts of the part: the body's kind orders its three parameters (ItemBoxWeaponSingle.GetParamUpCount)
			// (parameters: reload, response, critical, critical damage, attack, life damage)
			int[][] order = { new int[] { 0, 1, 2, -1, -1, -1 }, new int[] { -1, -1, 0, 1, 2, -1 }, new int[] { 2, -1, -1, -1, 0, 1 } };
			int kind = Tables.Weapons[body].kind;
			Func<int, int> count = (param) => {
				int at = kind >= 1 && kind <= 3 ? order[kind - 1][param] : -1;
				return at < 0 ? 0 : _w.GetParam(_act * 3 + at);
			};
			int level1, level2;
			switch (p.kind) {
			case 1:
				level1 = (int)Math.Floor((2.00f - (p.reload - p.reloadStep * count(0))) / 0.02f);
				level2 = (int)Math.Floor((1.00f - (p.response - p.responseStep * count(1))) / 0.01f);
				_price += CostCalc(level1, 100f, 3f) + CostCalc(level2, 100f, 3f);
				_minutes += TimeCalc(level1, 1f, 0.25f) + TimeCalc(level2, 1f, 0.25f);
				break;
			case 2:
				float critical = Math.Min(1.0f, p.critical * 0.01f + p.criticalStep * 0.01f * count(2));
				level1 = (int)((int)Math.Ceiling(critical * 10000f / 0.1f) / 100f);
				level2 = (int)((int)Math.Ceiling((p.criticalDamage * 0.01f + p.criticalDamageStep * 0.01f * count(3)) * 10000f) / 100f);
				_price += CostCalc(level1, 50f, 0.1f) + CostCalc(level2, 50f, 0.1f);
				_minutes += TimeCalc(level1, 1f, 0.01f) + TimeCalc(level2, 1f, 0.01f);
				break;
			case 3:
				level1 = p.attack + p.attackStep * count(4);
				level2 = p.life + p.lifeStep * count(5);
				_price += CostCalc(level1, 50f, 0.1f) + CostCalc(level2, 100f, 3f);
				_minutes += TimeCalc(level1, 1f, 0.01f) + TimeCalc(level2, 1f, 0.25f);
				break;
			}
		}

		/// <summary>ShopWeaponCustom.CostCalc.</summary>
		private static int CostCalc(int _level, float _costBase, float _costAdd)
		{
			float total = _costBase;
			for (int j = 0; j <= _level; ++j) {
				total += (float)Math.Ceiling(_costAdd * j);
			}
			return (int)Math.Ceiling(total);
		}

		/// <summary>ShopWeaponCustom.TimeCalc.</summary>
		private static int TimeCalc(int _level, float _timeBase, float _timeAdd)
		{
			float level = 1.0f;
			if (_level > 1) {
				float first = 1.0f + 0.02f * (_level - 1);
				float second = 1.0f + 0.01f * (_level - 1);
				for (int i = 2; i <= _level; i++) {
					first += 0.001f * i;
					second += 0.0001f * i;
				}
				level = first / second;
			}
			return (int)(_timeBase + _timeAdd * _level * level);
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
