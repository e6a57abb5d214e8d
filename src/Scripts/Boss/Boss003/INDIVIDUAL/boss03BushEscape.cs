/*
 * Provides a hiding escape point that falls back to this object's own transform when none is
 * assigned, and draws a gray 5-unit cube there in the editor.
 */
using UnityEngine;

public class boss03BushEscape : MonoBehaviour
{
	//--パラメータ--
	/// <summary>
	/// 隠れ脱出場所（指定してない場合はこのオブジェクトの位置が脱出場所になる）
	/// </summary>
	public Transform m_EscapePoint;
	
	private Transform m_Transform;
	
	public Transform EscapePoint
	{
		get
		{
			return m_EscapePoint==null? m_Transform: m_EscapePoint;
		}
	}
	
	// Use this for initialization
	void Start()
	{
		m_Transform = transform;
	}
	
	void OnDrawGizmos()
	{
		Gizmos.color = Color.gray;
		Gizmos.DrawCube( EscapePoint.position, new Vector3(5, 5, 5) );
	}
}
