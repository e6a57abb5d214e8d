/*
 * Keeps a chosen set of danger-alert directions switched on for the local player for a fixed time,
 * then clears them and destroys its own GameObject. Init supplies the four flags and the duration.
 * Update writes the flags to the player every frame until the elapsed time reaches the duration.
 * Finish then sets all four to false. If Start finds no local player, the first Update finishes at
 * once.
 */
using UnityEngine;

/// <summary>
/// 一時的にDANGER表示延長
/// </summary>
public class BossForceAlert : MonoBehaviour {
	private PlayerControl m_local_Player;
	private bool m_top;
	private bool m_bottom;
	private bool m_left;
	private bool m_right;
	private float m_time = 0;
	private float m_max_time;
	private bool m_finish;

	//--------------------------------------------------

	// Use this for initialization
	void Start () {
		if( StageStatic.instance != null ){
			m_local_Player = StageStatic.instance.GetLocalPlayer();
		}
	}
	
	// Update is called once per frame
	void Update () {
		// Destroy only takes effect at the end of the frame, so this flag stops Finish from
		// running again in the meantime.
		if( m_finish ){ return; }

		if( m_local_Player != null ){
			m_time += Time.deltaTime;
			// With a duration of 0 the first frame already fails this test, and the object
			// finishes without showing anything.
			if( m_time < m_max_time ){
				m_local_Player.ForceDangerAlertTop = m_top;
				m_local_Player.ForceDangerAlertBottom = m_bottom;
				m_local_Player.ForceDangerAlertLeft = m_left;
				m_local_Player.ForceDangerAlertRight = m_right;
			} else {
				Finish();
			}
		} else {
			Finish();
		}
	}

	//--------------------------------------------------
	private void Finish(){
		m_finish = true;
		if( m_local_Player != null ){
			m_local_Player.ForceDangerAlertTop = false;
			m_local_Player.ForceDangerAlertBottom = false;
			m_local_Player.ForceDangerAlertLeft = false;
			m_local_Player.ForceDangerAlertRight = false;
		}

		GameObject.Destroy( this.gameObject );
	}

	//--------------------------------------------------
	public void Init( bool _top, bool _bottom, bool _left, bool _right, float _max_time ){
		m_top = _top;
		m_bottom = _bottom;
		m_left = _left;
		m_right = _right;
		// The sign is dropped, so a duration of -3 behaves as 3 seconds.
		m_max_time = Mathf.Abs( _max_time );
	}
}
