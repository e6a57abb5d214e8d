/*
 * Builds a WeaponParam array from the WeaponListParamCollection rows when the component wakes,
 * exposes itself through a static instance, and answers lookups by id and action type. The prefab
 * and effect getters map small integer codes onto inspector-assigned GameObjects and fall back to
 * the first slot for unknown codes. GetData needs Awake to have filled m_param and m_errorEnd
 * first.
 */
using UnityEngine;

/// <summary>
/// 武器のパラメータテーブルへのアクセスなどのコレクションクラス
/// </summary>
public sealed class WeaponParamCollection : MonoBehaviour
{
	public const int INVALID_NO = 0; // 無効な武器ID

	/// <summary>
	/// 種別
	/// </summary>
	public enum WeaponType
	{
		INVALID = 0,	// 非存在

		ASLT_RIFLE = 1, // アサルトライフル
	}

	/// <summary>
	/// Assigned in Awake, so the component that wakes last is the one exposed.
	/// </summary>
	private static WeaponParamCollection s_instance;

	public WeaponParam[] m_param; // パラメータ群

	public GameObject m_bulletPrefabNormal;
	public GameObject m_bulletPrefabNormal1;
	public GameObject m_bulletPrefabNormal2;
	public GameObject m_bulletPrefabNormal3;
	public GameObject m_bulletPrefabNormal4;
	public GameObject m_bulletPrefabNormal5;
	public GameObject m_bulletPrefabNormal6;
	public GameObject m_bulletPrefabNormal7;

	public GameObject m_muzzlePrefab1;
	public GameObject m_muzzlePrefab2;
	public GameObject m_muzzlePrefab3;
	public GameObject m_muzzlePrefab4;

	public GameObject m_hitEffect1;
	public GameObject m_hitEffect2;
	public GameObject m_hitEffect3;
	public GameObject m_hitEffect4;

	/// <summary>
	/// One flag per id from 0 to 998, set after the first not-found warning so later misses stay
	/// quiet.
	/// </summary>
	private bool[] m_errorEnd;

	public static WeaponParamCollection instance
	{
		get { return s_instance; }
	}

	/// <summary>
	/// 全武器パラメータ群を返す
	/// ゲーム開始時に取得して使うこと
	/// </summary>
	public WeaponParam[] collection { get { return m_param; } }

	/// <summary>
	/// 武器に設定された SE番号から SoundID を取得
	/// </summary>
	public static SoundID GetSoundID( int _param )
	{
		if( _param == 0 ){ return SoundID.INVALID; }

		int start = 29;
		int end = 90;
		// A setting of 1 maps to 29 and 62 maps to 90; 63 gives 91, and negative values give less
		// than 29, so both return INVALID.
		int si = start + _param-1;
		if( si < start || si > end )
		{
			return SoundID.INVALID;
		}
		return (SoundID)si;
	}

	public GameObject GetBulletPrefab( int _type )
	{
		switch( _type )
		{			
			case 0: return m_bulletPrefabNormal;
			case 1: return m_bulletPrefabNormal1;
			case 2: return m_bulletPrefabNormal2;
			case 3: return m_bulletPrefabNormal3;
			case 4: return m_bulletPrefabNormal4;
			case 5: return m_bulletPrefabNormal5;
			case 6: return m_bulletPrefabNormal6;
		}
		// Code 0 and any code outside 1–6 both return m_bulletPrefabNormal.
		return m_bulletPrefabNormal;
	}

	public GameObject GetMuzzlePrefab( int _type )
	{
		switch( _type )
		{
		case 0: return m_muzzlePrefab1;
		case 1: return m_muzzlePrefab1;
		case 2: return m_muzzlePrefab2;
		case 3: return m_muzzlePrefab3;
		case 4: return m_muzzlePrefab4;
		}
		// Codes 0 and 1 share the first prefab, and unknown codes fall back to it as well.
		return m_muzzlePrefab1;
	}

	public GameObject GetHitEffect( int _type )
	{
		switch( _type )
		{
		case 0: return m_hitEffect1;
		case 1: return m_hitEffect1;
		case 2: return m_hitEffect2;
		case 3: return m_hitEffect3;
		case 4: return m_hitEffect4;
		}
		// Uses the same mapping as the muzzle prefabs.
		return m_hitEffect1;
	}
	private void InitList()
	{
		// The array length equals the list count, and each entry wraps the row at the same index.
		m_param = new WeaponParam[ WeaponListParamCollection.GetCount() ];
		for( int i=0; i < WeaponListParamCollection.GetCount(); i++ )
		{
			m_param[i] = new WeaponParam( WeaponListParamCollection.Get(i) );
		}
	}

	public void Awake()
	{
		m_errorEnd = new bool[999];


		s_instance = this;

		InitList();
	}


	/// <summary>
	/// パラメータ取得
	/// </summary>
	/// <param name="uniqueNo">固有ナンバー</param>
	/// <returns>パラメータ</returns>
	public WeaponParam GetData( int uniqueNo, WeaponData.ActionType _actionType )
	{
		// Id 0 returns null without searching or logging.
		if( uniqueNo == INVALID_NO ){ return null; } // 無

		// Linear scan in which the first entry that matches both the action type and the id wins.
		foreach( WeaponParam param in m_param )
		{
			if( param.actionType == _actionType )
			{
				if( param.uniqueNo == uniqueNo )
				{
					return param;
				}
			}
		}

		// Ids outside 0–998 have no flag, so they warn on every miss.
		if (uniqueNo >= m_errorEnd.Length || uniqueNo<0) 
		{
			DebugUtil.LogWarning ("actionType:" + _actionType + " unitNo " + uniqueNo + " Not Found");
		} 
		else 
		{
			if (m_errorEnd[uniqueNo] == false) 
			{
				m_errorEnd[uniqueNo] = true;
				DebugUtil.LogWarning ("actionType:" + _actionType + " unitNo " + uniqueNo + " Not Found");
			}
		}

		// A missing ACT1 id retries with id 2. For example, if ACT1 id 7 is absent, the call
		// becomes GetData(2, ACT1), and that retry cannot recurse again.
		if (_actionType == WeaponData.ActionType.ACT1 && uniqueNo != 2) 
		{
			return GetData (2, _actionType);
		}

		// Reached for ACT1 only when id 2 itself is missing.
		if( _actionType == WeaponData.ActionType.ACT1 )
		{
			DebugUtil.LogWarningIxravio( "Act1 id = "+uniqueNo+" は存在しません" );
		}
		return null;
	}

}
