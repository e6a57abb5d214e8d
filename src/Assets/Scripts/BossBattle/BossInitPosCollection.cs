/*
 * Holds the scene's list of boss start-position transforms behind a static instance, which is set
 * in Awake. Callers can index it, read its length, and check that every slot is assigned. In the
 * editor it draws a gizmo cube at each assigned position.
 */
using UnityEngine;

public class BossInitPosCollection : MonoBehaviour {
	private static BossInitPosCollection m_instance = null;
	public static BossInitPosCollection instance{
		get{ return m_instance; }
	}

	public Transform[] m_InitPos;
	public Color m_GizmoColor = Color.red;

	public Transform[] InitPosArray{
		get{ return m_InitPos; }
	}

	public Transform this[int _i]{
		get{ return m_InitPos[ _i ]; }
	}

	public int Length{
		get{ return  m_InitPos.Length; }
	}

	void Awake(){
		// If several exist, the last one to run Awake becomes the instance.
		m_instance = this;
	}

	/// <summary>
	/// 配置が完了しているか
	/// </summary>
	/// <returns><c>true</c>, if enable was ised, <c>false</c> otherwise.</returns>
	public bool isEnable(){
		// An empty array gives false. Otherwise the result is true only when no slot is null, and
		// the first null ends the scan.
		bool _ret = false;
		if( Length > 0 ){
			bool _all_ok = true;
			for( int i=0; i<Length; i++ ){
				if( m_InitPos[i] == null ){
					_all_ok = false;
					break;
				}
			}
			_ret = _all_ok;
		}
		return _ret;
	}

	void OnDrawGizmos(){
		if( m_InitPos != null ){
			Gizmos.color = m_GizmoColor;
			for( int i=0; i<Length; i++ ){
				if( m_InitPos[i] != null ){
					// Unassigned slots are skipped, so a half-filled list still draws the cubes it
					// can.
					Gizmos.DrawCube( m_InitPos[i].position, new Vector3( 6, 6, 6 ) );
				}
			}
		}
	}
}
