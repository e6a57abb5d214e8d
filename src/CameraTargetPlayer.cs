/*
 * Moves this object to the player's animation position plus an offset. While the player is down or
 * dead it slides back away from the main camera's horizontal facing, and down, over
 * m_downChangeTime, and it slides back once the player recovers.
 */
using UnityEngine;

/// <summary>
/// カメラの熱源Target用.
/// </summary>
public sealed class CameraTargetPlayer : MonoBehaviour
{
	//=========================================================================
	// public変数
	//=========================================================================
	public Camera m_mainCamera;
	public Vector3 m_defaultOffsetPosition;
	public float m_downChangeTime = 0.5f;
	public float m_downChangeLength = 18f;
	/// <summary>
	/// Full displacements at lerp 1: backward along the camera's flat forward, and vertical.
	/// </summary>
	public float m_downChangeOffsetY = -9f;
	
	//! プレイヤーコンポネント.
	public PlayerControl playerControl { set{ m_playerControl = value; } }

	//=========================================================================
	// private変数
	//=========================================================================
	//! プレイヤー.
	private PlayerControl m_playerControl;

	//! 時間.
	private float m_timer = 0;

	private Transform m_transform;

	// Use this for initialization
	void Start ()
	{
		m_transform = this.gameObject.transform;
	}
	
	// Update is called once per frame
	void Update ()
	{
		if( m_playerControl == null )
			return;
		
		if( m_playerControl.isDown ||
		    m_playerControl.isDead ){
			// The timer rises while down or dead and falls otherwise, and is clamped to
			// 0..m_downChangeTime. Example: 0.25 of 0.5 gives lerp 0.5, which is 9 units back and
			// 4.5 down.
			m_timer += m_playerControl.deltaTime;
		}
		else
		{
			m_timer -= m_playerControl.deltaTime;
		}
		
		m_timer = Mathf.Clamp( m_timer , 0f , m_downChangeTime );
		
		// 時間が経過していたら、カメラの方向に調整を入れる.
		float lerp = m_timer / m_downChangeTime;
			
		// カメラの角度を取得.
		Vector3 camForward = Vector3.zero;
		// Without a main camera the horizontal shift is zero and only the height changes.
		if( m_mainCamera != null )
		{
			camForward = m_mainCamera.transform.forward;
			camForward.y = 0f;
			camForward = camForward.normalized;
		}
		
		// ベクトルから求めた、実際の座標.
		Vector3 downPos = -camForward * ( m_downChangeLength * lerp );

		// キャラクター座標.
		Vector3 pos = m_playerControl.attachAnimation.transform.position + m_defaultOffsetPosition + downPos;
			
		// 配置.
		pos.y += m_downChangeOffsetY * lerp;
		m_transform.position = pos;
	}
}
