using UnityEngine;

/// <summary>
/// ギミック 当たり判定用オブジェクト(子オブジェクト)
/// </summary>
public class boss05GimmickHitTrgger : MonoBehaviour {

	private const float	ACTIVE_TIME		= 1.0f;		// アクティブ時間

	private float		m_time			= 0.0f;		// 経過時間
	private bool		m_active		= false;	// アクティブ状態

	// Update is called once per frame
	void Update () {
		if ( m_active ) {
			m_time += Time.deltaTime;

			// Switches off ACTIVE_TIME (1 s) after the last Activate; calling Activate again
			// restarts that second.
			if ( m_time > ACTIVE_TIME ) {
				Deactivate();
			}
		}
	}

	/// <summary>アクティブ化</summary>
	public void Activate() {
		this.gameObject.active = true;
		
		m_active = true;
		m_time = 0.0f;
	}

	/// <summary>非アクティブ化</summary>
	public void Deactivate() {
		this.gameObject.active = false;

		m_active = false;
	}
}
