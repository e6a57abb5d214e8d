/*
 * Draws the boss's life as two gauge sprites, scaled along X, and shows the boss name. Static
 * calls forward to the instance set in Awake and do nothing until it exists. UpdateLife stores the
 * current life and a heal-max value. Update moves the displayed values toward them and sizes each
 * sprite as displayed value over m_lifeMax, times the main gauge's starting X scale. A displayed
 * value of -1 means it is not set yet, so the first UpdateLife copies the real values straight in.
 */
using UnityEngine;

/// <summary>
/// ボスのライフゲージと名前
/// </summary>
public sealed class BossLifeGauge : MonoBehaviour {

	public SystemFont	m_fontBossName;
	public UISprite	m_spriteGauge;
	public UISprite	m_spriteGaugeHealMax;

	/// <summary>
	/// Read from the main gauge in Start, and used for both sprites, so they share one full length.
	/// </summary>
	private float	m_spriteFirstScale;

	private int		m_lifeMax		= 1;	//!< ライフ最大値.

	private int		m_life			= 1;	//!< 現在のライフ値.
	private float	m_healMaxLife	= -1;

	private float	m_disp_life		= -1;	//!< 表示ライフ値.
	private float	m_disp_max_life	= -1;	//!< 表示ライフ値.

	private static BossLifeGauge s_instance;	//!< インスタンス.

	private bool	m_debugDisp	= false;

	public static void SetDebugDisp( bool _enable ){
		if( s_instance != null ){
			s_instance.m_debugDisp = _enable;
		}
	}

	public static void InitLifeMax(int _max){
		if( s_instance != null ){
			s_instance.m_lifeMax = _max;
		}
	}
	public static void InitDispLife(int _life, int _max){
		if( s_instance != null ){
			s_instance.m_disp_life = _life;
			s_instance.m_disp_max_life = _max;
		}
	}

	/// <summary>
	/// ライフ情報を更新.
	/// </summary>
	/// <param name="_life">Life.</param>
	public static void UpdateLife(int _life, int _max)
	{
		if( s_instance != null ){
			s_instance.m_life = _life;
			// The -1 marker makes the first update copy life directly instead of easing toward it.
			if( s_instance.m_disp_life == -1 ){
				s_instance.m_disp_life = _life;
			}
			if( s_instance.m_disp_max_life == -1 ){
				s_instance.m_disp_max_life = _max;
			}
			s_instance.m_healMaxLife = _max;
		}
	}

	/// <summary>
	/// 初期化.
	/// </summary>
	private void Awake()
	{
		s_instance	= this;
		m_lifeMax = 1;
		m_life = 1;
		m_disp_life = -1;
		m_disp_max_life = -1;
		m_healMaxLife = -1;
	}

	/// <summary>
	/// Each boss type maps to a fixed index in the boss-name text group. Unknown types log a
	/// warning and use index 0.
	/// </summary>
	public static string GetBossName( GameConst.BossType _bossType ){
		switch (_bossType)
		{
		case GameConst.BossType.GORILLA:
			return TextResourceManager.instance.GetString(TextResourceManager.TextGroup.BOSS_NAME, 0);
		case GameConst.BossType.WORM:
			return TextResourceManager.instance.GetString(TextResourceManager.TextGroup.BOSS_NAME, 1);
		case GameConst.BossType.TIGER:
			return TextResourceManager.instance.GetString(TextResourceManager.TextGroup.BOSS_NAME, 2);
		case GameConst.BossType.BEE:
			return TextResourceManager.instance.GetString(TextResourceManager.TextGroup.BOSS_NAME, 7);
		case GameConst.BossType.EAGLE:
			return TextResourceManager.instance.GetString(TextResourceManager.TextGroup.BOSS_NAME, 6);
		case GameConst.BossType.DINOSAUR:
			return TextResourceManager.instance.GetString(TextResourceManager.TextGroup.BOSS_NAME, 4);
		default:
			DebugUtil.LogWarning("未知のボス" + _bossType);
			return TextResourceManager.instance.GetString(TextResourceManager.TextGroup.BOSS_NAME,0);
		}
	}
	// Use this for initialization
	void Start () {
		m_spriteFirstScale = m_spriteGauge.transform.localScale.x;

		// 名前を表示.
		MissionList.MissionInfo _info = MissionRoomComm.selectMission;
		// The name comes from the mission currently selected in MissionRoomComm.
		m_fontBossName.text = GetBossName( _info.bossType );
	}

	// Update is called once per frame
	void Update () {
		// A life maximum of 0 or less skips the frame, so no ratio is computed.
		if( m_lifeMax <= 0 ){ return; }


		if( m_disp_life < m_life ){
			// The step is 10 percent of the maximum per second, in integer arithmetic: a maximum
			// of 5000 gives 500, and 9 gives 0. The next assignment sets the value straight to
			// m_life anyway, so a rise shows in one frame.
			float _speed = Time.deltaTime * (m_lifeMax * 10 / 100);
			m_disp_life = Mathf.Clamp( m_disp_life + _speed, m_disp_life, m_life);
			m_disp_life = m_life;
		}
		// Drops in life are shown at once.
		if( m_disp_life > m_life ){
			m_disp_life = m_life;
		}

		// The heal-max gauge grows at 10 percent of the maximum per second. With a maximum of 5000
		// and a 0.02 s frame, that is 10 units, clamped at the target.
		if( m_disp_max_life < m_healMaxLife ){
			float _speed = Time.deltaTime * (m_lifeMax * 10 / 100);
			m_disp_max_life = Mathf.Clamp( m_disp_max_life + _speed, m_disp_max_life, m_healMaxLife);
		}
		if( m_disp_max_life > m_healMaxLife ){
			m_disp_max_life = m_healMaxLife;
		}

		UpdateGaugeLength(m_disp_life, m_spriteGauge);
		UpdateGaugeLength(m_disp_max_life, m_spriteGaugeHealMax);
	}

	//--------------------------------------------------
	private void UpdateGaugeLength( float _dispLife, UISprite _sprite ){
		// A displayed 2500 of 5000 gives 0.5, so the sprite is half its first width. Values
		// outside the range are held to 0 to 1.
		float _rate = _dispLife / (float)m_lifeMax;
		_rate = Mathf.Clamp( _rate, 0.0f, 1.0f );
		// The Y and Z scale come from the main gauge, so both sprites share them.
		Vector3 _scale = m_spriteGauge.transform.localScale;
		_scale.x = m_spriteFirstScale * _rate;
		_sprite.transform.localScale = _scale;
	}
}
