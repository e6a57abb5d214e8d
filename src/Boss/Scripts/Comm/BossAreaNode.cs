/*
 * Marks a map area by its own transform. Each read of PlayerCnt counts the living players whose
 * circle distance to it is under m_Radius; with no StageStatic the count is 0.
 */
using UnityEngine;

/// <summary>
/// マップの区画1つ. 区画の中心と, その半径の中にいる生きているプレイヤー数.
/// </summary>
public class BossAreaNode : MonoBehaviour
{
	public float m_Radius = 200.0f;		//!< 区画の半径(cm).

	/// <summary>区画の中心.</summary>
	public Transform AreaTransform
	{
		get { return transform; }
	}

	/// <summary>区画の中にいる生きているプレイヤー数.</summary>
	public int PlayerCnt
	{
		get
		{
			int count = 0;
			if( StageStatic.instance != null ){
				foreach( PlayerControl player in StageStatic.instance.playerCollection ){
					if( player == null || player.isDead ){
						continue;
					}
					if( MathUtil.GetCircleDistance( transform.position, player.transform.position ) < m_Radius ){
						count++;
					}
				}
			}
			return count;
		}
	}
}
