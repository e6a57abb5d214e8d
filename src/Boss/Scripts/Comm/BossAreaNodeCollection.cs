/*
 * Keeps the scene's area list reachable through a static instance set in Awake, and picks a
 * destination area for a boss.
 */
using UnityEngine;

/// <summary>
/// マップの区画の一覧.
/// </summary>
public class BossAreaNodeCollection : MonoBehaviour
{
	private static BossAreaNodeCollection m_instance = null;
	public static BossAreaNodeCollection instance
	{
		get { return m_instance; }
	}

	public BossAreaNode[] m_AreaNodeArray;		//!< 区画(Inspector).

	/// <summary>区画.</summary>
	public BossAreaNode[] AreaNodeArray
	{
		get { return m_AreaNodeArray; }
	}

	void Awake()
	{
		m_instance = this;
	}

	/// <summary>
	/// プレイヤーのいない区画のうち _transform に一番近い区画の番号.
	/// どの区画にもプレイヤーがいれば一番近い区画.
	/// </summary>
	public int GetMinAreaNo_NotPlayer( Transform _transform )
	{
		// Empty areas beat occupied ones, and among equals the nearer one wins. Example: an
		// occupied area at 100 and an empty one at 300 give the empty one, and if all are occupied
		// the nearest is taken. Null areas are skipped, and with none usable the result is 0.
		int near_no = 0;
		float near_dist = float.MaxValue;
		bool near_empty = false;
		for( int i = 0; i < m_AreaNodeArray.Length; i++ ){
			BossAreaNode area = m_AreaNodeArray[i];
			if( area == null ){
				continue;
			}
			bool empty = ( area.PlayerCnt == 0 );
			float dist = MathUtil.GetCircleDistance( _transform.position, area.AreaTransform.position );
			if( ( empty && !near_empty ) || ( empty == near_empty && dist < near_dist ) ){
				near_no = i;
				near_dist = dist;
				near_empty = empty;
			}
		}
		return near_no;
	}
}
