/*
 * A scene-wide tuning table for boss item drops, reached through a static instance set in Awake.
 * It maps a rank to the damage needed for a release and to a weighted random item type, and a
 * weapon class with a trap flag to a release time. It also maps an item type from 0 to 2 to one of
 * three prefabs. Unknown ranks and classes fall back to rank-1 values, except in GetItemType,
 * which uses the cheap rate table.
 */
using UnityEngine;

/// <summary>
/// ボスアイテムの放出パラメータ
/// </summary>
public sealed class BossItemReleaseParam : MonoBehaviour {
	private static BossItemReleaseParam	m_instance = null;
	public static BossItemReleaseParam instance{ get{ return m_instance; } }
	//=============================================================
	// ランクごとのアイテムの放出数
	public UnityEngine.Object m_item1Prefab;
	public UnityEngine.Object m_item2Prefab;
	public UnityEngine.Object m_item3Prefab;

	/// <summary>
	/// Serializable, so each rank's weights can be edited in the Inspector. The three values are
	/// percentages for item types 0, 1 and 2.
	/// </summary>
	[System.Serializable]
	public class ItemRate {
		public float m_Item1Rate;
		public float m_Item2Rate;
		public float m_Item3Rate;
		public ItemRate( float _item1rate, float _item2rate, float _item3rate ){
			m_Item1Rate = _item1rate;
			m_Item2Rate = _item2rate;
			m_Item3Rate = _item3rate;
		}

		/// <summary>
		/// Draws a number from 0 to 100 and walks the running totals. With (50, 45, 5), 97 passes
		/// 50 and 95 and lands below 100, giving type 2, while 40 gives type 0. A draw beyond the
		/// total falls through to type 0.
		/// </summary>
		public int GetItemType(){
			int _ret = 0;
			float _rand = Random.value * 100.0f;
			float _totalRart = 0;
			for( int i_item=0; i_item<3; i_item++ ){
				_totalRart += GetRate( i_item );
				if( _rand < _totalRart ){
					_ret = i_item;
					break;
				}
			}
			return _ret;
		}

		/// <summary>
		/// Indexes outside 0 to 2 return the first item's rate.
		/// </summary>
		float GetRate( int _type ){
			float _ret = m_Item1Rate;
			switch( _type ){
			case 0: _ret = m_Item1Rate; break;
			case 1: _ret = m_Item2Rate; break;
			case 2: _ret = m_Item3Rate; break;
			}
			return _ret;
		}
	}

	public float m_ReleaseAngle = 45.0f;

	public int m_Rank1ReleaseDmg = 50;
	public int m_Rank2ReleaseDmg = 80;
	public int m_Rank3ReleaseDmg = 110;
	public int m_Rank4ReleaseDmg = 140;
	public int m_Rank5ReleaseDmg = 170;
	public int m_Rank6ReleaseDmg = 200;
	public ItemRate m_Rank1Rate = new ItemRate( 50, 50, 00 );
	public ItemRate m_Rank2Rate = new ItemRate( 50, 49, 01 );
	public ItemRate m_Rank3Rate = new ItemRate( 50, 45, 05 );
	public ItemRate m_Rank4Rate = new ItemRate( 50, 40, 10 );
	public ItemRate m_Rank5Rate = new ItemRate( 50, 35, 15 );
	public ItemRate m_Rank6Rate = new ItemRate( 50, 30, 20 );
	/// <summary>
	/// All weight sits on the first item, so this table yields only type 0 unless it is edited.
	/// </summary>
	public ItemRate m_RankCheapRate = new ItemRate( 100, 0, 0 );

	// ランクごとの武器のアイテム放出の時間
	public float m_WeaponRank1ReleaseTime = 1.0f;
	public float m_WeaponRank2ReleaseTime = 1.5f;
	public float m_WeaponRank3ReleaseTime = 2.0f;
	public float m_WeaponRank4ReleaseTime = 2.0f;
	public float m_WeaponRank5ReleaseTime = 2.5f;

	// ランクごとのトラップのアイテム放出の時間
	public float m_TrapRank1ReleaseTime = 3.0f;
	public float m_TrapRank2ReleaseTime = 3.5f;
	public float m_TrapRank3ReleaseTime = 4.0f;
	public float m_TrapRank4ReleaseTime = 4.0f;
	public float m_TrapRank5ReleaseTime = 4.5f;
	//=============================================================
	public float ReleaseAngle{ get{ return m_ReleaseAngle; } }


	void Awake(){
		m_instance = this;
	}

	/// <summary>
	/// 放出に必要なダメージ量を取得
	/// </summary>
	/// <returns>The need release dmg.</returns>
	/// <param name="_rank">Rank.</param>
	public int GetNeedReleaseDmg( int _rank )
	{
		// Ranks outside 1 to 6 use the rank-1 damage.
		int _ret = m_Rank1ReleaseDmg;
		switch ( _rank )
		{
		case 1: _ret = m_Rank1ReleaseDmg; break;
		case 2: _ret = m_Rank2ReleaseDmg; break;
		case 3: _ret = m_Rank3ReleaseDmg; break;
		case 4: _ret = m_Rank4ReleaseDmg; break;
		case 5: _ret = m_Rank5ReleaseDmg; break;
		case 6: _ret = m_Rank6ReleaseDmg; break;
		}
		return _ret;
	}
	/// <summary>
	/// アイテム放出時間を取得
	/// </summary>
	/// <returns>The item release time.</returns>
	/// <param name="_class">Weapon class.</param>
	/// <param name="_isTrap">Is trap.</param>
	public float GetItemReleaseTime( WeaponParam.WeaponClass _class, bool _isTrap )
	{
		// A class outside the five cases returns the rank-1 weapon time, even when _isTrap is
		// true.
		float _ret = m_WeaponRank1ReleaseTime;
		switch ( _class )
		{
		case WeaponParam.WeaponClass.ENTRY		: _ret = _isTrap == false ? m_WeaponRank1ReleaseTime : m_TrapRank1ReleaseTime; break;
		case WeaponParam.WeaponClass.MIDDLE		: _ret = _isTrap == false ? m_WeaponRank2ReleaseTime : m_TrapRank2ReleaseTime; break;
		case WeaponParam.WeaponClass.HIGH_END	: _ret = _isTrap == false ? m_WeaponRank3ReleaseTime : m_TrapRank3ReleaseTime; break;
		case WeaponParam.WeaponClass.RARE		: _ret = _isTrap == false ? m_WeaponRank4ReleaseTime : m_TrapRank4ReleaseTime; break;
		case WeaponParam.WeaponClass.SUPER_RARE	: _ret = _isTrap == false ? m_WeaponRank5ReleaseTime : m_TrapRank5ReleaseTime; break;
		}
		return _ret;
	}

	/// <summary>
	/// 獲得アイテムタイプを取得
	/// </summary>
	/// <returns>The item type.</returns>
	/// <param name="_rank">Rank.</param>
	public int GetItemType( int _rank )
	{
		// Rank 0, negative ranks and ranks above 6 all fall to the cheap table.
		int _type = 0;
		switch ( _rank )
		{
		case 1: _type = m_Rank1Rate.GetItemType(); break;
		case 2: _type = m_Rank2Rate.GetItemType(); break;
		case 3: _type = m_Rank3Rate.GetItemType(); break;
		case 4: _type = m_Rank4Rate.GetItemType(); break;
		case 5: _type = m_Rank5Rate.GetItemType(); break;
		case 6: _type = m_Rank6Rate.GetItemType(); break;
		default :
			_type = m_RankCheapRate.GetItemType(); break;
		}
		return _type;
	}

	/// <summary>
	/// 獲得アイテムプレハブを取得
	/// </summary>
	/// <returns></returns>
	/// <param name="_type">Item type.</param>
	public UnityEngine.Object GetItemPrefab( int _type )
	{
		// Types outside 0 to 2 get the first prefab.
		UnityEngine.Object _obj = m_item1Prefab;
		switch ( _type )
		{
		case 0: _obj = m_item1Prefab; break;
		case 1: _obj = m_item2Prefab; break;
		case 2: _obj = m_item3Prefab; break;
		}
		return _obj;
	}
}
