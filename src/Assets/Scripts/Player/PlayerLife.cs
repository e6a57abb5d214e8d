/*
 * Holds the player's life, the cap that natural recovery may not exceed, and the maximum, and
 * regenerates life over time for the local player only. Init(PlayerControl) must run before Update
 * or Damage, since both read the player. Init(PlayerParam, PlayerBaseParam) sets life and both
 * caps from the parameters and loads the recovery settings. Damage lowers life and restarts the
 * regeneration delay; shot damage also lowers the recovery cap. HealRate, HealMaxHp and Revive
 * raise these values again.
 */
using UnityEngine;

public sealed class PlayerLife : MonoBehaviour {

    // 現在の体力
    TrickFloat m_life = new TrickFloat();
    // 現在可能体力回復上限
    TrickFloat m_lifeHealMax = new TrickFloat();
    // 最大体力
    TrickFloat m_lifeMax = new TrickFloat();
    // 体力回復量（1回ごと）
    TrickFloat m_lifeHealOnce = new TrickFloat();
    // 体力回復開始時間
    TrickFloat m_lifehealStartTime = new TrickFloat();
    // 体力回復インターバル時間
    TrickFloat m_lifeHealInterval = new TrickFloat();
    // 回復時間
    TrickFloat m_healTimer = new TrickFloat();
    // 回復ストップ時間
    TrickFloat m_healStopTimer;
    // インターバルタイマー
    float m_intervalTimer;
    // プレイヤー制御
    PlayerControl m_player;

    /// <summary>
    /// 体力ゲッター
    /// </summary>
    public float life
    {
        get
        {
            return (float)m_life;
        }
    }
    /// <summary>
    /// 体力最大量ゲッター
    /// </summary>
    public float lifeMax
    {
        get
        {
            return (float)m_lifeMax;
        }
    }
    /// <summary>
    /// 体力回復最大量ゲッター
    /// </summary>
    public float lifeHealMax
    {
        // The recovery cap is where natural regeneration stops. Shot damage lowers it; HealRate,
        // HealMaxHp and Revive raise or reset it.
        get
        {
            return (float)m_lifeHealMax;
        }
    }

    // 通信による更新
    public void UpdateComm( float _life )
    {
        m_life = ( TrickFloat )_life;
    }

    /// <summary>
    /// 復活
    /// </summary>
    public void Revive(float _rate)
    {
        // Has no effect on a living player. For example, lifeMax 1000 and rate 0.5 give 500 life
        // and set the recovery cap to 500 as well.
        if (m_life <= (TrickFloat)0.0f)
        {
            m_life = m_lifeMax * _rate;
            m_lifeHealMax = m_lifeMax * _rate;
            DebugUtil.LogIxravio("Life Revive " + m_life);
        }
    }

    /// <summary>
    /// 体力を回復する
    /// </summary>
    /// <param name="_rate">体力割合</param>
    public void HealRate(float _rate)
    {
        float lifeHealRate;

        // The amount is a fraction of the maximum: lifeMax 1000 and rate 0.25 add 250, clamped to
        // lifeMax. The recovery cap is then raised to the new life if it was below it.
        lifeHealRate = (float)(m_lifeMax * _rate);
        m_life = m_life + lifeHealRate;
        if (m_life > m_lifeMax)
        {
            m_life = m_lifeMax;
        }
        if (m_life > m_lifeHealMax)
        {
            m_lifeHealMax = m_life;
        }
        DebugUtil.LogIxravio("Life Heal " + m_life);
    }

    // 体力回復最大量を回復する

    public void HealMaxHp(float _rate)
    {
        float lifeHealRate = (float)(m_lifeMax * _rate);
        m_lifeHealMax += lifeHealRate;
        if (m_lifeHealMax >= m_lifeMax)
        {
            m_lifeHealMax = m_lifeMax;
        }
    }

    // 体力回復をしばらくストップ
    public void NotRecoverTime(float _time)
    {
        DebugUtil.LogIxravio("自然回復停止 " + _time);
        // Update counts this down first; while it is positive the heal delay timer does not
        // advance.
        m_healStopTimer = (TrickFloat)_time;
    }

    /// <summary>
    /// ダメージを受ける
    /// </summary>
    /// <param name="_damage">ダメージ</param>
    public void Damage(float _damage)
    {
        // Defence reduces damage proportionally: 100 damage with defenceAddRate 0.2 becomes 80.
        _damage = _damage - _damage * m_player.defenceAddRate;

        if (m_player.isLocalPlayer)
        {
            StageStatic.instance.OnLocalPlayerDamage(_damage);
        }
        m_life = m_life - _damage;
        if (m_life < (TrickFloat)0.0f)
        {
            m_life = (TrickFloat)0.0f;
        }

        // ダメージを受けたら自然回復をリセットする
        m_healTimer = (TrickFloat)0.0f;
    }

    /// <summary>
    /// ダメージを受ける
    /// </summary>
    /// <param name="_shot">被弾情報</param>
    public void Damage(ShotHitInfo _shot)
    {
        // The defence-reduced pow and max here feed only the recovery cap and the log. Life itself
        // is lowered through Damage(float), which is given the raw attack power and applies the
        // defence reduction itself.
        float pow = _shot.attackPower;
        float max = _shot.lifeMaxDamage;

        pow = pow - pow * m_player.defenceAddRate;
        max = max - max * m_player.defenceAddRate;

        if (m_player.defenceAddRate > 0.0f)
        {
            DebugUtil.Log("oldDamage = " + _shot.attackPower + " new Damage = " + pow);
        }

        Damage(_shot.attackPower);

        bool isBoot = false;
        if (m_player != null)
        {
            isBoot = m_player.overBoost.isActive;
        }

        // B.R.O.オーバーブーストでは最大HPは減らさない
        if (isBoot)
        {
            // With over boost active, the cap drops by the reduced attack power instead of the
            // reduced lifeMaxDamage.
            m_lifeHealMax -= pow;
        }
        else
        {
            m_lifeHealMax -= max;
        }
    }

    public void Init(PlayerControl _player)
    {
        // プレイヤーを保存
        m_player = _player;
    }

    public void Init(PlayerParam _total, PlayerBaseParam _base)
    {
        m_life = (TrickFloat)PlayerParam.GetPlayerLife(_total, _base);
        m_lifeMax = m_life;
        m_lifeHealMax = m_lifeMax;
        UpdateStatus( _total, _base );
        DebugUtil.LogIxravio("lifeMax = " + m_lifeMax);
    }

    public void UpdateStatus( PlayerParam _total, PlayerBaseParam _base )
    {
        m_lifeHealOnce = (TrickFloat)PlayerParam.GetPlayerLifeHeal(_total, _base);
        m_lifehealStartTime = (TrickFloat)PlayerParam.GetPlayerLifeHealStartTime(_total, _base);
        m_lifeHealInterval = (TrickFloat)PlayerParam.GetPlayerLifeHealInterval(_base);
        DebugUtil.LogIxravio("lifeHealOnce = " + m_lifeHealOnce.ToString("F2") + " lifehealStartTime = " + m_lifehealStartTime.ToString("F2") );
    }

    // Use this for initialization
    void Start ()
    {
        // m_healStopTimer has no field initializer, so it first gets a value here before Update
        // reads it.
        m_lifeHealMax = m_lifeMax;
        m_healStopTimer = (TrickFloat)0.0f;
    }
	
	// Update is called once per frame
	void Update () {
        // ローカルプレイヤーのみ制御
        if (!m_player.isLocalPlayer)
        {
            // なにもしない
            return;
        }

        // 死んでるには回復なし
        if (m_life <= (TrickFloat)0.0f)
        {
            // リセットしておく
            m_healTimer = (TrickFloat)0.0f;
            return;
        }

        // 回復停止タイマー
        if (m_healStopTimer > (TrickFloat)0.0f)
        {
            m_healStopTimer -= Time.deltaTime;
            return;
        }

        // 自然回復時間を超えたら徐々に回復させる
        m_healTimer += Time.deltaTime;
        // Regeneration begins once m_healTimer reaches the start time; each Damage call resets
        // m_healTimer to zero and restarts the wait.
        if (m_healTimer >= m_lifehealStartTime)
        {
            m_intervalTimer += Time.deltaTime;
            if ((TrickFloat)m_intervalTimer >= m_lifeHealInterval)
            {
                // The overshoot carries into the next interval: with an interval of 0.5 and a
                // timer of 0.53, one heal is applied and 0.03 remains. At most one heal happens
                // per frame.
                m_intervalTimer = (float)((TrickFloat)m_intervalTimer - m_lifeHealInterval);
                m_life = m_life + m_lifeHealOnce;
                if (m_life > m_lifeHealMax)
                {
                    // Regeneration stops at the recovery cap, not at lifeMax.
                    m_life = m_lifeHealMax;
                }
            }
        }
        else
        {
            m_intervalTimer = 0.0f;
        }
    }
}
