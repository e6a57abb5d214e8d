// Stand-in for the game server's per-boss unique info: the bee's generator instruction, the worm's child units, the eagle's blast and cyclone.
using System;
using System.Collections.Generic;

namespace GameServer
{
	public sealed partial class Server
	{
		/// <summary>The bosses (GameConst.BossType) whose unique info the stand-in keeps.</summary>
		private const int WORM = 2, EAGLE = 7, BEE = 8;

		/// <summary>The bee's generators (BossSendInfo_Bee / BossUnqBeeRecv GENERATOR_MAX).</summary>
		private const int BeeGenerators = 5;

		/// <summary>The bee's formations by life state, from (inclusive) to (exclusive): boss08Control's offline branch
		/// (FIRST_FORMATION_MIN/MAX_NO in the first state, MIDDLE_FORMATION_MIN/MAX_NO after it).</summary>
		private static readonly int[][] BeeFormations = { new[] { 0, 3 }, new[] { 2, 5 } };

		/// <summary>The worm's child units (BossSendInfo_Worm / BossUnqWormRecv CHILD_MAX).</summary>
		private const int WormChildren = 3;

		/// <summary>The worm's action that sets its child units (boss02StateDecide.ActionState.ChildSet).</summary>
		private const int WormChildSet = 10;

		/// <summary>A child unit's life: the BossStatus life of the map's child prefab (its inspector value).</summary>
		private const int WormChildLife = 1000;

		/// <summary>How near a child unit finds a player: boss02chControl.StateSeach (150 while it moves, 200 while it waits).</summary>
		private const float WormChildSearch = 150f, WormChildSearchWait = 200f;

		/// <summary>
		/// A child unit's actions per life state and distance band (Tables.BossActionRange), most likely first: the client's
		/// Boss002chStateParamCollection, the same at every rank (boss02chStateDecide.ActionState: 1 Bullet1, 2 Bullet2,
		/// 3 Approach, 4 ChangeTarget).
		/// </summary>
		private static readonly int[][][] WormChildActions = {
			new[] { new[] { 1, 2, 4 }, new[] { 3, 1, 2 }, new[] { 3, 4 } },
			new[] { new[] { 1, 2, 4 }, new[] { 3, 1, 2 }, new[] { 3, 4 } },
			new[] { new[] { 2, 1, 4 }, new[] { 2, 3, 1 }, new[] { 3, 4 } },
		};

		/// <summary>A worm's child unit as the members report it.</summary>
		private sealed class WormChild
		{
			public bool alive;
			public int damage;
			public bool searchWait;
			public readonly float[] position = new float[3];
			public readonly float[] distance = { -1f, -1f, -1f, -1f };
			public int action;
			public int actionCount;
		}

		private sealed partial class Mission
		{
			public bool beeGenerators;
			public int beeFormation = -1;
			public readonly WormChild[] wormChildren = { new WormChild(), new WormChild(), new WormChild() };
			public float eagleBlastRotY;
			public int eagleCycloneCount;
			public readonly bool[] eagleCycloneFall = new bool[4];

			/// <summary>The member (its slot) that judges the mission, as GameComm.IsHost: the first one checked in.</summary>
			public int host
			{
				get { return Array.FindIndex(members, s => s != null); }
			}

			public int lifeState
			{
				get { return Tables.BossLifeState(maxLife - totalDamage, maxLife); }
			}

			/// <summary>The member a child unit goes for: the nearest living one by the distances the members report
			/// (boss02chControl's search, the nearest first), else the boss's target.</summary>
			public int ChildTarget(WormChild _child)
			{
				int near = -1;
				for (int i = 0; i < 4; i++) {
					if (members[i] != null && playerHp[i] != -1f && _child.distance[i] >= 0f
						&& (near < 0 || _child.distance[i] < _child.distance[near])) {
						near = i;
					}
				}
				return near < 0 ? target : 255 - near;
			}
		}

		/// <summary>
		/// Reads the unique send block (BossSendInfo_&lt;boss&gt;.CommSerialize) that follows a member's game info, by its
		/// boss unique info id, at _pos.
		/// </summary>
		private static void ReadUnique(Mission _m, int _slot, int _id, byte[] _p, int _pos)
		{
			bool target = 255 - _slot == _m.target;
			if (_id == BEE && _p.Length >= _pos + (2 + BeeGenerators * 2) * 4) {
				// comm id, then each generator's damage (the stand-in's generators take none) and life: the host reports
				// each one standing (1); once none stands, the next formation is drawn. The formation report that follows
				// is not needed for it.
				_pos += 4;
				bool stand = false;
				for (int i = 0; i < BeeGenerators; i++) {
					Int(_p, ref _pos);
					stand |= Int(_p, ref _pos) == 1;
				}
				if (_slot == _m.host) {
					_m.beeFormation = _m.beeGenerators && !stand ? -1 : _m.beeFormation;
					_m.beeGenerators = stand;
				}
			} else if (_id == WORM && _p.Length >= _pos + (2 + WormChildren * 7) * 4) {
				_pos += 2 * 4;					// comm id, combi attack
				foreach (WormChild c in _m.wormChildren) {
					float x = Float(_p, ref _pos), y = Float(_p, ref _pos), z = Float(_p, ref _pos);
					c.distance[_slot] = Float(_p, ref _pos);
					c.damage += Math.Max(0, Int(_p, ref _pos));
					int alive = Int(_p, ref _pos), search = Int(_p, ref _pos);
					// the host reports each unit alive (1) or not there (0); a unit set anew starts at full life
					if (_slot == _m.host) {
						c.alive = alive == 1;
						c.damage = c.alive ? c.damage : 0;
						c.searchWait = search == 1;
					}
					// the unit's target reports where it is and draws its next action at its distance
					if (255 - _slot == _m.ChildTarget(c)) {
						c.position[0] = x;
						c.position[1] = y;
						c.position[2] = z;
						int[] band = WormChildActions[Tables.BossLifeState(WormChildLife - c.damage, WormChildLife)][Tables.BossActionRange(WORM, c.distance[_slot])];
						c.action = band[c.actionCount++ % band.Length];
					}
				}
			} else if (_id == EAGLE && _p.Length >= _pos + 4 * 4) {
				Int(_p, ref _pos);				// comm id
				float blastRotY = Float(_p, ref _pos);
				int cycloneFall = Int(_p, ref _pos);
				_m.eagleCycloneCount = Math.Max(_m.eagleCycloneCount, Int(_p, ref _pos));
				if (target) {
					_m.eagleBlastRotY = blastRotY;
				}
				for (int i = 0; i < 4; i++) {
					_m.eagleCycloneFall[i] |= cycloneFall != 0;
				}
			}
		}

		/// <summary>
		/// Appends the boss's unique info for one member: the boss type, then the block of its BossUnq&lt;boss&gt;Recv.Serialize
		/// (0 and none for a boss the stand-in keeps none for).
		/// </summary>
		private static void WriteUnique(Mission _m, int _slot, List<byte> _p)
		{
			Action<int> i32 = v => _p.AddRange(BitConverter.GetBytes(v));
			Action<float> f32 = v => _p.AddRange(BitConverter.GetBytes(v));
			switch (_m.bossType) {
			case BEE:
				// the instruction to set generators while none stand, in a formation drawn by the life state
				if (_m.beeFormation < 0) {
					int[] range = BeeFormations[Math.Min(_m.lifeState, BeeFormations.Length - 1)];
					_m.beeFormation = s_random.Next(range[0], range[1]);
				}
				i32(BEE);
				for (int i = 0; i < BeeGenerators; i++) {	// the generators' life: they have none
					i32(-1);
					i32(-1);
				}
				i32(_m.beeFormation);
				i32(0);							// charge down: each member counts the hits on its own charge
				i32(_m.beeGenerators ? 0 : 1);
				break;
			case WORM:
				i32(WORM);
				i32(0);							// search, set area, collect no, combi target: the clients read none of them
				i32(0);
				i32(0);
				i32(0);
				// each unit: its target, where the target sees it, its life (none while it is not there), whether its
				// target is within its search, its action
				foreach (WormChild c in _m.wormChildren) {
					int target = _m.ChildTarget(c), slot = 255 - target;
					i32(target);
					f32(c.position[0]);
					f32(c.position[1]);
					f32(c.position[2]);
					i32(c.alive ? Math.Max(0, WormChildLife - c.damage) : -1);
					bool found = slot >= 0 && slot < 4 && c.distance[slot] >= 0f
						&& c.distance[slot] < (c.searchWait ? WormChildSearchWait : WormChildSearch);
					i32(found ? 1 : 0);
					i32(c.action);
				}
				break;
			case EAGLE:
				i32(EAGLE);
				f32(_m.eagleBlastRotY);
				i32(_m.eagleCycloneFall[_slot] ? 1 : 0);
				i32(_m.eagleCycloneCount);
				_m.eagleCycloneFall[_slot] = false;
				break;
			default:
				i32(0);
				break;
			}
		}
	}
}
