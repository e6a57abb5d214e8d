/*
 * Moves a map object along a fixed direction at constant speed, and keeps pulling it back toward
 * its start point so it covers the same stretch of m_EndDistance over and over.
 */
using UnityEngine;

public class TestMapObjectScroll : MonoBehaviour
{
	// Inspectorの為 public
	// スクロールさせるオブジェクト
	public GameObject m_MapObject;
	
	// 移動する方向
	public Vector3 m_MoveDir = Vector3.zero;
	
	// 移動速度
	public float m_Speed = 0.0f;
	
	// 始点から終点までスクロールするのに使う距離
	public float m_EndDistance;
	
	// 内部で使う
	private Transform m_trMapObject;
	private Vector3 m_InitPos;
	
	// 初期設定
	void Start ()
	{
		// スクロールさせるオブジェクトが登録されていない場合は無効化
		if(m_MapObject == null)
		{
			// Turns off the whole object, so Update never runs without a transform to move.
			gameObject.active = false;
			return;
		}
		m_trMapObject = m_MapObject.transform;
		m_InitPos = m_trMapObject.position;
		// Normalizing the direction makes m_Speed a distance per second. A zero direction stays
		// zero.
		m_MoveDir.Normalize();
	}
	
	// 毎フレーム事に呼ばれる
	void Update ()
	{
		m_trMapObject.position += m_MoveDir * (Time.deltaTime * m_Speed);
		
		// 始点から終点までの移動距離
		float fPositionToInitPos = Vector3.Distance(m_trMapObject.position, m_InitPos);
		// 始点から終点に到着したら移動距離から、
		// EndDistanceの移動距離分減らして移動位置を補正する
		if(m_EndDistance <= fPositionToInitPos)
		{
			if(0 < m_EndDistance)
			{
				// Removes whole lengths of m_EndDistance. With an end distance of 10 and a
				// distance of 23, the object is placed 23 - 2 * 10 = 3 units from the start.
				fPositionToInitPos -= (int)(fPositionToInitPos/m_EndDistance) * m_EndDistance;
			}
			
			// 座標を再設定
			m_trMapObject.position = m_InitPos + m_MoveDir*fPositionToInitPos;
		}
	}
}
