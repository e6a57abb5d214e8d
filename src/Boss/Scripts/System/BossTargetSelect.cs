/*
 * Chooses a boss target among the stage's living players. StorageDamage adds each hit's
 * attackPower to a per-player running total, and MaxDamage1 selection uses that total as its main
 * key. Both public queries go through Select, which scans StageStatic's player collection. Select
 * skips null, dead and omitted players, keeps only those inside a distance band, and holds on to
 * the best candidate seen so far.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// ボスの攻撃対象の選択.
/// 受けたダメージをプレイヤー毎に溜めておき, 距離かダメージ量で生きているプレイヤーを選ぶ.
/// </summary>
public class BossTargetSelect : MonoBehaviour
{
	/// <summary>
	/// 選び方.
	/// </summary>
	public enum SelectType
	{
		MinDist,		//!< 一番近いプレイヤー.
		MaxDamage1,		//!< 一番ダメージを与えたプレイヤー(同じなら近い方).
	}

	/// <summary>
	/// Keyed by PlayerControl reference; entries are never removed in this component.
	/// </summary>
	private Dictionary<PlayerControl, int> m_Damage = new Dictionary<PlayerControl, int>();

	/// <summary>
	/// 受けたダメージを攻撃したプレイヤー毎に溜める.
	/// </summary>
	public void StorageDamage( ShotHitInfo _info )
	{
		PlayerControl player = _info.ownerPlayer;
		if( player == null ){
			return;
		}
		int damage = 0;
		// TryGetValue leaves damage at 0 for a new player, so the first hit simply inserts its own
		// power.
		m_Damage.TryGetValue( player, out damage );
		m_Damage[player] = damage + _info.attackPower;
	}

	/// <summary>
	/// _omit 以外の生きているプレイヤーから選ぶ. _omit しかいなければ _omit.
	/// </summary>
	public PlayerControl GetTargetOmitPlayer( Vector3 _pos, SelectType _type, PlayerControl _omit )
	{
		// A band from 0 to float.MaxValue admits every finite distance, so only death and _omit
		// filter players here.
		PlayerControl target = Select( _pos, 0.0f, float.MaxValue, _type, _omit );
		if( target == null && _omit != null && !_omit.isDead ){
			target = _omit;
		}
		return target;
	}

	/// <summary>
	/// _min 以上 _max 未満の距離にいる, _omit 以外の生きているプレイヤーから選ぶ.
	/// </summary>
	public PlayerControl GetDistTarget( Vector3 _pos, float _min, float _max, SelectType _type, PlayerControl _omit )
	{
		return Select( _pos, _min, _max, _type, _omit );
	}

	//------------------------------------------------------------------------

	private PlayerControl Select( Vector3 _pos, float _min, float _max, SelectType _type, PlayerControl _omit )
	{
		if( StageStatic.instance == null ){
			return null;
		}

		PlayerControl target = null;
		float target_dist = 0.0f;
		int target_damage = 0;
		foreach( PlayerControl player in StageStatic.instance.playerCollection ){
			// ReferenceEquals compares object identity, bypassing any overloaded == on the player
			// type.
			if( player == null || player.isDead || object.ReferenceEquals( player, _omit ) ){
				continue;
			}
			float dist = MathUtil.GetCircleDistance( _pos, player.transform.position );
			// The band is half-open [_min, _max): a player exactly at _max is excluded.
			if( dist < _min || dist >= _max ){
				continue;
			}
			int damage = 0;
			m_Damage.TryGetValue( player, out damage );

			bool better = ( target == null );
			if( !better ){
				// Under MaxDamage1 a higher total wins and equal totals fall back to distance. For
				// example, A (50 damage, 10 m) versus B (50 damage, 5 m) gives B, and C (80
				// damage, 20 m) beats both. Strict < keeps the earlier player on equal distance.
				if( _type == SelectType.MaxDamage1 && damage != target_damage ){
					better = ( damage > target_damage );
				}
				else{
					better = ( dist < target_dist );
				}
			}
			if( better ){
				target			= player;
				target_dist		= dist;
				target_damage	= damage;
			}
		}
		return target;
	}
}
