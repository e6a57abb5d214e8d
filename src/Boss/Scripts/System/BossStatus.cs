/*
 * Tracks a boss's life and a one-way life phase derived from it. Damage lowers current life and
 * the recovery cap only when isLobby is false; otherwise NowLife is written from outside. Damage
 * also adds positive attack power to a release counter whenever BossItemReleaseParam exists. The
 * phase is recomputed from NowLife/MaxLife only when NowState or IsChangeState is read, so it
 * advances on those reads. While DispGauge is set, Update pushes max, current and cap life to
 * BossLifeGauge every frame.
 */
using UnityEngine;

/// <summary>
/// ボスのライフとライフ状態.
/// ローカルでは受けたダメージでライフを減らし, 通信中はコントローラーがサーバーのライフを書き込む.
/// ダメージの累計で必殺技(アイテム)解放を決め, DispGauge ならボスのライフゲージを更新する.
/// </summary>
public class BossStatus : MonoBehaviour
{
	/// <summary>
	/// ライフ状態. HP50 はライフ半分の境目(初期とそれ以降の比較に使う).
	/// </summary>
	public enum LifeState
	{
		First,		//!< 初期 (ライフ 50% より上).
		/// <summary>
		/// UpdateLifeState never yields HP50; it only returns First, Middle or Pinch, so HP50
		/// serves purely as an ordering point between First and Middle.
		/// </summary>
		HP50,		//!< ライフ 50% の境目.
		Middle,		//!< 中期 (ライフ 50% 以下).
		Pinch,		//!< 瀕死 (ライフ 25% 以下).
	}

	public const float MIDDLE_RATE	= 0.50f;	//!< 中期になるライフ割合.
	public const float PINCH_RATE	= 0.25f;	//!< 瀕死になるライフ割合.

	public int		m_MaxLife = 1000;			//!< 最大ライフ(Inspector). 通信中はサーバーの値.

	private int		m_NowLife;					//!< 現在のライフ.
	/// <summary>
	/// Damage lowers this by lifeMaxDamage, separately from NowLife, and the gauge draws it
	/// alongside the current life.
	/// </summary>
	private int		m_TempLife;					//!< 回復できる上限のライフ.
	private bool	m_isSetupLife = false;		//!< SetupLife で初期化したか.
	private LifeState m_NowState = LifeState.First;
	private bool	m_isChangeState = false;
	private bool	m_DispGauge = false;
	private bool	m_isLobby = false;
	private bool	m_EnableRelease = false;
	private int		m_ReleaseDamage = 0;		//!< 解放判定用のダメージ累計.

	public int MaxLife { get { return m_MaxLife; } }
	public int NowLife { get { return m_NowLife; } set { m_NowLife = value; } }
	public int TempLife { get { return m_TempLife; } set { m_TempLife = value; } }

	/// <summary>ボスのライフゲージに表示するか.</summary>
	public bool DispGauge { get { return m_DispGauge; } set { m_DispGauge = value; } }

	/// <summary>通信中か(ライフはサーバーが減らす).</summary>
	public bool isLobby { get { return m_isLobby; } set { m_isLobby = value; } }

	/// <summary>直前の Damage で解放に必要なダメージを超えたか.</summary>
	public bool EnableRelease { get { return m_EnableRelease; } }

	/// <summary>現在のライフ状態.</summary>
	public LifeState NowState
	{
		get
		{
			// Reading this property recomputes the phase, so a plain read can also raise the flag
			// that IsChangeState returns later.
			UpdateLifeState();
			return m_NowState;
		}
	}

	void Awake()
	{
		// Uses the Inspector value; the first valid SetupLife call later refills both fields to
		// its own maximum.
		m_NowLife	= m_MaxLife;
		m_TempLife	= m_MaxLife;
	}

	void Update()
	{
		if( m_DispGauge ){
			BossLifeGauge.InitLifeMax( m_MaxLife );
			BossLifeGauge.UpdateLife( m_NowLife, m_TempLife );
		}
	}

	/// <summary>
	/// 最大ライフを設定する. 最初の設定ではライフも満タンにする.
	/// </summary>
	public void SetupLife( int _max )
	{
		if( _max <= 0 ){
			return;
		}
		// Only the first valid call refills life; later calls change only the maximum. For
		// example, at 600 of 1000, SetupLife(2000) leaves NowLife at 600, giving rate 0.3
		// (Middle).
		if( !m_isSetupLife ){
			m_isSetupLife	= true;
			m_NowLife		= _max;
			m_TempLife		= _max;
		}
		m_MaxLife = _max;
	}

	/// <summary>
	/// ライフ状態が変わったか(一度読むと戻る).
	/// </summary>
	public bool IsChangeState()
	{
		UpdateLifeState();
		// Read-and-clear: a second call returns false until the phase advances again.
		bool ret = m_isChangeState;
		m_isChangeState = false;
		return ret;
	}

	/// <summary>
	/// ダメージを受ける.
	/// </summary>
	/// <param name="_info">攻撃情報.</param>
	/// <param name="_atk_power_enable">ライフを減らすか.</param>
	/// <param name="_life_max_dmg_enable">回復上限を減らすか.</param>
	public void Damage( ShotHitInfo _info, bool _atk_power_enable, bool _life_max_dmg_enable )
	{
		int power = _atk_power_enable ? _info.attackPower : 0;

		if( !m_isLobby ){
			// Clamped at zero, so overkill never makes life negative.
			m_NowLife = Mathf.Max( m_NowLife - power, 0 );
			if( _life_max_dmg_enable ){
				m_TempLife = Mathf.Max( m_TempLife - _info.lifeMaxDamage, 0 );
			}
		}

		// 解放判定.
		m_EnableRelease = false;
		// Zero power is ignored, whether it comes from _atk_power_enable being false or from a 0
		// attack. The counter still grows while isLobby is set, even though life itself is not
		// lowered then.
		if( BossItemReleaseParam.instance != null && power > 0 ){
			int need = BossItemReleaseParam.instance.GetNeedReleaseDmg( BossWepParamCollection.BossRank );
			m_ReleaseDamage += power;
			if( need > 0 && m_ReleaseDamage >= need ){
				// Subtracting the threshold rather than resetting it keeps the overflow. With need
				// 100 and a total of 250, this call releases and leaves 150, so the next positive
				// hit releases again. A single call releases at most once.
				m_ReleaseDamage -= need;
				m_EnableRelease = true;
			}
		}
	}

	//------------------------------------------------------------------------

	private void UpdateLifeState()
	{
		// Avoids dividing by zero and leaves the phase unchanged when life is invalid.
		if( m_MaxLife <= 0 || m_NowLife < 0 ){
			return;
		}
		// 250/1000 = 0.25 gives Pinch because the test is <=. 500/1000 = 0.5 gives Middle.
		float rate = (float)m_NowLife / (float)m_MaxLife;
		LifeState state = LifeState.First;
		if( rate <= PINCH_RATE ){
			state = LifeState.Pinch;
		}
		else if( rate <= MIDDLE_RATE ){
			state = LifeState.Middle;
		}
		// 形態は戻らない.
		if( state > m_NowState ){
			m_NowState = state;
			m_isChangeState = true;
		}
	}
}
