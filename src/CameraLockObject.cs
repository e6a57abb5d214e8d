/*
 * Registers itself with StageStatic on Start and estimates a velocity each frame from its change
 * in position. It exposes its type, target number and lock flags to lock-on code.
 */
using UnityEngine;

/// <summary>
/// カメラのロック対象になる.
/// </summary>
public sealed class CameraLockObject : MonoBehaviour
{
	//! 敵かプレイヤー.
	public enum Type
	{
		Enemy,
		Player,
	}

	//=========================================================================
	// public変数
	//=========================================================================

	//! 起動中かどうか.
	public bool m_enableAutoLock = true;
	public bool stepAfterLockTarget{ get{ return m_stepAfterLockTarget; } }
	public int targetNo { get { return m_targetNo; } }

	//=========================================================================
	// private変数
	//=========================================================================

	//! 自分のトランスフォーム(高速化の為).
	private Transform m_transform = null;
	
	// 速度
	[HideInInspector]
	public Vector3 m_speed = Vector3.zero;

	//! 速度.
	public Vector3 speed { get { return m_speed; } }

	//! 速度計算の為に保存する前のポジ.
	[HideInInspector]
	public Vector3 m_beforePosition = Vector3.zero;

	//! 最終的に何秒かかったか(二重での呼び出しを回避する).
	[HideInInspector]
	public float m_lastTime = 0;

	//! ロック番号.
	public int m_targetNo;

	//! オートロックするかどうか.
	public bool enableAutoLock { get { return m_enableAutoLock; } }

	//! 操作範囲外であっても、ロックの対象になる.
	public bool m_stepAfterLockTarget = false;

	//! 敵かプレイヤー.
	public Type m_type;

	//! 高速化の為のトランスフォーム.
	public Transform attachTransform { get { return m_transform; } }

	//! 敵かプレイヤーか.
	public Type type { get { return m_type; } }


	/// <summary>
	/// 開始関数.
	/// </summary>
	void Start ()
	{
		// 高速化のために、Transform取得.
		m_transform = gameObject.transform;
		// Seeding the previous position here makes the first Update measure zero movement instead
		// of the distance from the origin.
		m_beforePosition = m_transform.position;
		
		//　シーンコンポーネントが一つしかない...
		StageStatic.instance.AddLockObject( this );
	}

	public void InitCommTargetNo( int _no )
	{
		// Replaces any number assigned in the Inspector.
		m_targetNo = _no;
	}
	
	// Update is called once per frame
	void Update ()
	{
		// 速度ベクトル.
		m_speed = ( m_transform.position - m_beforePosition ) / Time.deltaTime;
		// Stored for the next frame's difference. Example: moving 0.5 units in 0.02 seconds gives
		// a speed of 25 units per second.
		m_beforePosition = m_transform.position;

		m_lastTime = Time.deltaTime;
	}
	
	
}
