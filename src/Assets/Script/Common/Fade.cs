/*
 * Fades the screen out to black or back in by drawing a full-screen black texture in OnGUI,
 * through one shared instance that survives scene loads. BlackOut and BlackIn only record a
 * request. Update takes a request up only while the state is Idle, waits out the delay, then
 * advances the timer. m_fadeT holds the 0 to 1 opacity that OnGUI draws with. A finished BlackIn
 * destroys the object and clears the instance, so the next access to instance creates a new one.
 */
using UnityEngine;

/// <summary>
/// 画面フェインイン・アウト処理
/// </summary>
public class Fade : MonoBehaviour {

	public enum State {
		Idle,
		BlackOut,
		BlackIn,
	}
	
	public const float FADETIME_SCENE_CHANGE = 0.5f;
	public const float FADETIME__SCENE_CHANGE = 0.5f;

	public Texture m_blackTexture;
	
	float m_fadeTime;
	float m_delayTime;
	float m_timerDelay;
	float m_timer;
	/// <summary>
	/// Pending request. A later BlackOut or BlackIn call made before Update takes it up replaces
	/// it.
	/// </summary>
	public State m_request = State.Idle;
	public State m_state = State.Idle;
	public float m_fadeT;

	// リクエスト引数
	float	m_requestFadeTime;
	float	m_requestDelayTime;
	
	static Fade s_instance;	

	/// <summary>
	/// 描画しているか
	/// </summary>
	static public bool isActive { get {
		if ( s_instance != null ) {
			return s_instance.isActiveImpl;
		}
		return false;
	}}
		
	/// <summary>
	/// インスタンス取得
	/// </summary>
	static public Fade instance {get{
		if ( s_instance != null ) {
			return s_instance;
		}
		GameObject _gameObject = new GameObject("Fade");
		s_instance = _gameObject.AddComponent(typeof(Fade)) as Fade;
		return s_instance;
	}}

	/// <summary>
	/// 暗転中か
	/// </summary>
	bool isActiveImpl { get {
		// A pending request counts as active. So does the delay period, because m_timer stays 0
		// until the delay has passed.
		if ( m_request != State.Idle ) {
			return true;
		}
		switch ( m_state ) {
		case State.Idle:
			return false;
		case State.BlackOut:
		case State.BlackIn:
			return (m_timer < m_fadeTime);
		}
		return false;
	}}

	/// <summary>
	/// 暗転開始
	/// </summary>
	public void BlackOut( float _fadeTime, float _delayTime = 0.0f ) {
		
		DebugUtil.LogIxravio( "BlackOut Time=" + _fadeTime + " State = " + m_state + " Time = " + Time.time );
		
		m_request = State.BlackOut;
		m_requestFadeTime = _fadeTime;
		m_requestDelayTime = _delayTime;

	}

	/// <summary>
	/// 暗転解除
	/// </summary>
	public void BlackIn( float _fadeTime, float _delayTime = 0.0f ) {

		DebugUtil.LogIxravio( "BlackIn Time=" + _fadeTime + " State = " + m_state + " Time = " + Time.time );

		m_request = State.BlackIn;
		m_requestFadeTime = _fadeTime;
		m_requestDelayTime = _delayTime;

	}

	void Awake () {
		// Only the first instance is kept, and any later Fade object destroys itself.
		if ( s_instance == null ) {
			DontDestroyOnLoad(this);
		} else {
			Destroy( gameObject );
			return;
		}
		
		if ( m_blackTexture == null ) {
			m_blackTexture = Resources.Load( "common/black", typeof(Texture)) as Texture;
		}
		
		s_instance = this;
		
	}
	
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	
		switch ( m_state ) {
		case State.Idle:
			if ( m_request != State.Idle ) {
				m_state = m_request;
				m_request = State.Idle;
				m_fadeTime = m_requestFadeTime;
				m_delayTime = m_requestDelayTime;
				m_timer = 0;
				m_timerDelay = 0;
				m_fadeT = 0;
			}
			break;
		case State.BlackOut:
		case State.BlackIn:
			if ( Time.deltaTime > (1.0f/5.0f)) {
				DebugUtil.LogWarningIxravio( "Time.deltaTime = " + Time.deltaTime.ToString( "F3" ) );
			}
			m_timerDelay += Time.deltaTime;
			if ( m_timerDelay <= m_delayTime ) {
				break;
			}
			m_timer += Time.deltaTime;
			if ( m_timer >= m_fadeTime ) {
				m_timer = m_fadeTime;
				if ( m_state == State.BlackIn ) {
					Destroy( gameObject );
					s_instance = null;
					return;
				} else {
					m_state = State.Idle;
				}
			}
			// Example: BlackOut(0.5, 0.2) leaves m_fadeT at 0 for 0.2 s, then raises it to 1 over
			// 0.5 s. A zero fade time jumps straight to 1, and BlackIn uses 1 minus this value.
			float _t = 1.0f;
			if ( m_fadeTime > 0 ) {
				_t = m_timer / m_fadeTime;
			}
			m_fadeT = _t;
			if ( m_state == State.BlackIn ) {
				m_fadeT = 1.0f - m_fadeT;
			}
			break;
		}
	}
	
	void OnGUI() {
		if ( m_blackTexture == null || m_state == State.Idle ) {
			return;
		}
		
		Color _c = GUI.color;
		GUI.color = new Color( 0,0,0, m_fadeT );
		GUI.DrawTexture( new Rect( 0,0,Screen.width,Screen.height ), m_blackTexture);
		GUI.color = _c;
	}
}
