/*
 * UpdateBoost moves the gauge through three mutually exclusive states: draining while active,
 * counting down while overheated, and otherwise refilling after a delay. Init must supply the
 * player before UpdateBoost runs, because the heal delay and rates are read from it. Items add to
 * the gauge through HealRate, and actions spend it through UseActionGauge.
 */
using UnityEngine;

/// <summary>
/// オーバーブースト（B.R.O.）のゲージ管理
/// ゲージ(gaugeRate 0～1)はステップなどのアクションで減り、最後に使ってから actionHealStartTime 経つと毎秒 actionGageHealSecond ずつ回復する。
/// 満タンの時にオーバーブースト操作をすると発動できる(isWakeupTime)。
/// 発動中はゲージが maxTime 秒で空になり、空になるとオーバーヒートして m_overHeatTime 秒動けなくなる。
/// boostTime はゲージが満タンになるまでの残り（maxTime を満タンとする秒数）。
/// </summary>
public sealed class PlayerOverBoost : MonoBehaviour
{
	/// <summary>
	/// オーバーヒートしている時間
	/// </summary>
	public float m_overHeatTime = 3.0f;

	/// <summary>
	/// ミッション開始時のゲージ量
	/// </summary>
	public float m_missionStartGaugeRate = 0.0f;

	private PlayerControl	m_player;
	private float			m_gauge;
	private float			m_maxTime;
	private bool			m_isActive;
	private bool			m_overHeat;
	private float			m_overHeatTimer;
	private bool			m_wakeupTime;
	private float			m_healWaitTimer;

	public void Init( PlayerControl _player )
	{
		m_player = _player;
	}

	/// <summary>
	/// ゲージの量(0～1)
	/// </summary>
	public float gaugeRate
	{
		get	{ return m_gauge; }
	}

	/// <summary>
	/// オーバーブーストを使える時間
	/// </summary>
	public float maxTime
	{
		get	{ return m_maxTime; }
		set	{ m_maxTime = value; }
	}

	/// <summary>
	/// ゲージが満タンになるまでの残り時間
	/// </summary>
	public float boostTime
	{
		// Example: gauge 0.25 with maxTime 10 gives 7.5.
		get	{ return ( 1f - m_gauge ) * m_maxTime; }
	}

	/// <summary>
	/// オーバーブースト中か
	/// </summary>
	public bool isActive
	{
		get	{ return m_isActive; }
	}

	/// <summary>
	/// オーバーヒート中か
	/// </summary>
	public bool overHeat
	{
		get	{ return m_overHeat; }
	}

	/// <summary>
	/// オーバーブーストを発動する時か
	/// </summary>
	public bool isWakeupTime
	{
		get	{ return m_wakeupTime; }
	}

	/// <summary>
	/// ミッション開始時のゲージにする
	/// </summary>
	public void SetMissionStartBoostGauge()
	{
		m_gauge			= Mathf.Clamp( m_missionStartGaugeRate, 0f, 1f );
		m_isActive		= false;
		m_overHeat		= false;
		m_wakeupTime	= false;
		m_healWaitTimer	= 0f;
	}

	/// <summary>
	/// アクションでゲージを使う
	/// </summary>
	public void UseActionGauge( float _rate )
	{
		m_gauge			= Mathf.Max( m_gauge - _rate, 0f );
		// Any action spend restarts the heal delay.
		m_healWaitTimer	= 0f;
	}

	/// <summary>
	/// ゲージを割合で回復する
	/// </summary>
	public void HealRate( float _rate )
	{
		m_gauge = Mathf.Min( m_gauge + _rate, 1f );
	}

	/// <summary>
	/// ゲージを秒数で回復する
	/// </summary>
	public void Heal( float _time )
	{
		if( m_maxTime > 0f )
		{
			// Seconds become a fraction of maxTime: 2 seconds with maxTime 10 adds 0.2. A maxTime
			// of zero or less ignores the call.
			HealRate( _time / m_maxTime );
		}
	}

	/// <summary>
	/// オーバーブーストを発動する
	/// </summary>
	public void StartOverBoost()
	{
		m_isActive		= true;
		m_wakeupTime	= false;
		m_gauge			= 1f;
	}

	/// <summary>
	/// オーバーブーストを終わらせる
	/// </summary>
	public void ExitOverBoost()
	{
		if( !m_isActive )
		{
			return;
		}

		m_isActive		= false;
		m_gauge			= 0f;
		m_healWaitTimer	= 0f;
	}

	/// <summary>
	/// 毎フレームの更新
	/// </summary>
	public void UpdateBoost( PlayerControl.PlayerControlInfo _info, float _deltaTime )
	{
		if( m_isActive )
		{
			if( m_maxTime > 0f )
			{
				// Example: maxTime 10 and deltaTime 0.5 remove 0.05 per frame, emptying a full
				// gauge in 20 frames.
				m_gauge -= _deltaTime / m_maxTime;
			}
			else
			{
				m_gauge = 0f;
			}

			if( m_gauge <= 0f )
			{
				// ExitOverBoost runs while still active, so it zeroes the gauge and heal timer.
				// Overheat then blocks the heal branch, so the heal delay only starts counting
				// once overheat ends.
				ExitOverBoost();

				m_overHeat		= true;
				m_overHeatTimer	= m_overHeatTime;
			}
		}
		else if( m_overHeat )
		{
			m_overHeatTimer -= _deltaTime;
			if( m_overHeatTimer <= 0f )
			{
				m_overHeat = false;
			}
		}
		else
		{
			m_healWaitTimer += _deltaTime;
			if( m_healWaitTimer >= m_player.actionHealStartTime )
			{
				// The gain per frame is actionGageHealSecond times actionGageTutorialHealRate
				// times deltaTime, capped at 1 by HealRate.
				HealRate( m_player.actionGageHealSecond * m_player.actionGageTutorialHealRate * _deltaTime );
			}
		}

		// The flag stays set while the gauge remains full, even after the button is released. It
		// is cleared once boost starts, overheat begins or the gauge drops below 1.
		if( _info.overBoost && m_gauge >= 1f && !m_isActive && !m_overHeat )
		{
			m_wakeupTime = true;
		}

		if( m_isActive || m_overHeat || m_gauge < 1f )
		{
			m_wakeupTime = false;
		}
	}
}
