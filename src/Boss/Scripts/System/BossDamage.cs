/*
 * Turns hits on the boss into effects. ApplyDamage handles normal damage, trap bombs and trap
 * binds separately: it updates status and target-selection data, rolls item drops, reports to the
 * server through BossComm in a lobby, and finally calls a replaceable damage delegate. Down and
 * bind events are held in flags that the isDown and isBind getters clear when read. A one-second
 * window blocks repeated bomb hits.
 */
using UnityEngine;

public class BossDamage : MonoBehaviour {

    const float     TRAP_DOWN_TIME = 3.0f;  // ハードコーディング
    public BossTargetSelect m_targetSelect; //Ｈｐのメモリ変わるやつ
	public BossStatus       m_Status;       //デフォルトのステータス全部
    public BossComm         m_BossComm;     //BossComm 実行は通信チェックのタイム

    public BossItemGenerator m_ItemGenerater;//ちっさいやつ
    public bool BombSendEnable { get { return m_BombSendEnable; } set { m_BombSendEnable = value; } }
    public bool BindSendEnable { get { return m_BindSendEnable; } set { m_BindSendEnable = value; } }

    bool m_BombSendEnable = true;
    bool m_BindSendEnable = true;


    bool m_isDown;
    bool m_isBind;

    BossBindTime m_Bind;
    float        m_bind_time;

    bool    m_atkPower_enable = true;
    public bool    AttackPowerEnable {get{ return m_atkPower_enable; } set{ m_atkPower_enable = value; } } 
    
    bool    m_lifeMaxDmg_enable = true;
    public  bool    LifeMaxDmgEnable {get{ return m_lifeMaxDmg_enable; } set{ m_lifeMaxDmg_enable = value; } } 

    public bool isLobby
    {
        get
        {
            if ( m_BossComm !=  null )
            {
            return m_BossComm.isLobby;
            }
            return false;
        }
    }
    /// <summary>
    /// Read-once: the getter returns the flag and clears it, so only one reader sees each down.
    /// Clearing it also lets the next bomb hit send a down again.
    /// </summary>
    public bool isDown
    {
        get{
            bool flg = m_isDown;
            m_isDown = false;
            return flg;
        }
    }
    /// <summary>
    /// Read-once like isDown; until it is read, further bind hits are ignored.
    /// </summary>
    public bool isBind
    {
        get
        {
            bool flg = m_isBind;
            m_isBind = false;
            return flg;
        }
    }

    public float DownTime { 
        get{return TRAP_DOWN_TIME; }
    }
    public float BindTime {
        get{ return m_bind_time; }
    }
    public BossStatus.LifeState LifeState
    {
        get{
            if ( m_Status != null )
            {
                return m_Status.NowState;
            }

	        return BossStatus.LifeState.First;
        }
    }

    public delegate void DamageProc(ShotHitInfo _info);
    DamageProc m_damageProc;
	public DamageProc  DelegateProc { set{ m_damageProc = value; } }

    float m_bomb_hit_time;

	void Start(){
		
		m_Bind = new BossBindTime();
		// A no-op default, so ApplyDamage can call the delegate without a null check when no
		// handler was set before Start.
		if( m_damageProc == null ){ m_damageProc = DefaultDamageProc;}
        SetUpCritReleaseData((int)BossWepParamCollection.BossID, BossWepParamCollection.BossRank);
	}

    void Update()
    {
        if (m_bomb_hit_time > 0.0f )
        {
            m_bomb_hit_time -= Time.deltaTime;
            // Counts the bomb window down to 0 and clamps it there.
            m_bomb_hit_time = (m_bomb_hit_time <= 0.0f) ? 0.0f : m_bomb_hit_time;
        }
    }


    /// <summary>
    /// 攻撃情報を格納
    /// </summary>
    void ApplyDamage( ShotHitInfo _info )
    {
        // Status damage uses the AttackPowerEnable and LifeMaxDmgEnable switches, while the report
        // to the server uses SendBossDamage's default arguments.
        if ( _info.damageType == WeaponParam.DamageType.DAMAGE ) {

			// 情報を格納しておく
			if( m_targetSelect != null ){
            	m_targetSelect.StorageDamage(_info);
			}

			if( m_Status != null ){
                m_Status.Damage( _info , m_atkPower_enable , m_lifeMaxDmg_enable );
                // 必殺技解放判定を呼ぶ
                if (m_Status.EnableRelease)
                {
                    // A release due from status takes priority; the critical-hit roll happens only
                    // when none is due.
                    ItemRelease(_info.attackPower, _info.ownerPlayer);
                }
                else if(isCriticalRelease(_info))
                {
                    CritItemRelease(_info.attackPower, _info.ownerPlayer);
                }
			}

            // Boss側に設置したダメージ受付メソッド
            if (isLobby)
            {
                m_BossComm.SendBossDamage(_info);
            }

            // デリゲート呼び出し
            m_damageProc(_info);

        }
        else if( _info.damageType == WeaponParam.DamageType.TRAP_BOMB ){

            // Bomb hits within one second of the previous counted bomb are dropped entirely.
            if( m_bomb_hit_time > 0.0f ) return;
            DebugUtil.LogZalvolio( "爆弾ダメージ" );

            // 爆弾はCP溜まらないように無敵時間では吹っ飛ばないように
            m_bomb_hit_time = 1.0f;
            if (m_targetSelect != null)
            {
                m_targetSelect.StorageDamage(_info);
            }

            if (m_Status != null)
            {
                m_Status.Damage(_info , true , true);
                if (m_Status.EnableRelease)
                {
                    ItemRelease(_info.attackPower, _info.ownerPlayer);
                }
                else if (isCriticalRelease(_info))
                {
                    CritItemRelease(_info.attackPower, _info.ownerPlayer);
                }
            }
			// A down is sent only on the first bomb since isDown was last read.
			if( !m_isDown ){
				m_isDown = true;
				if( isLobby ){
                    if(m_BombSendEnable)
                    {
					    DebugUtil.LogZalvolio( "ダウン送信" );
					    m_BossComm.SendBossDown();
                    }
				}
			}
            if (isLobby)
            {
	            m_BossComm.SendBossDamage(_info);
            }

            // デリゲート呼び出し
            m_damageProc(_info);
			
        }
        else if( _info.damageType == WeaponParam.DamageType.TRAP_BIND ){
            if( m_isBind ) return;
			m_isBind = true;
			if( isLobby ){

                if( m_BindSendEnable ){
					DebugUtil.LogZalvolio( "バインド送信" );
					m_BossComm.SendBossBind(_info);
				}
			}
			// 拘束も滞在状態に応じて時間をプラスする仕様だったが
			// 捉え方を変えて滞在状態に応じて時間を短くしていく方針にした

			float bindTime = _info.trapBindTime;
			if( m_Bind != null ){
				// BossBindTime adjusts the trap's bind time for the current life state; before
				// Start creates it, the raw trap time is used.
				bindTime = m_Bind.GetBindTime( _info.trapBindTime , LifeState );
			}
			m_bind_time = bindTime;

            // デリゲート呼び出し
            m_damageProc(_info);

        }
    }
	
	void ItemRelease(int _attackPower , PlayerControl _player){
		
		float release_angle = 45.0f;
		if( BossItemReleaseParam.instance != null ){
			release_angle = BossItemReleaseParam.instance.ReleaseAngle;
		}
		// The drop angle defaults to 45 degrees unless BossItemReleaseParam provides one.
		BossUtil.ItemDrop( m_ItemGenerater , 1,release_angle , 100.0f , 0.0f , _attackPower , _player );
	}

    void CritItemRelease(int _attackPower, PlayerControl _player)
    {
        // とりあえずアイテムの飛ぶ角度は総体抽選解放と同じにしておく
        float release_angle = 45.0f;
        if (BossItemReleaseParam.instance != null)
        {
            release_angle = BossItemReleaseParam.instance.ReleaseAngle;
        }
        BossUtil.CritItemDrop(m_ItemGenerater, 1, release_angle, 100.0f, 0.0f, _attackPower, _player ,0);
    }

    BossCritReleaseData     m_critData;
    /// <summary>
    /// クリティカルによるアイテムドロップの設定値をグローバルから引っ張ってくる
    /// </summary>
    void SetUpCritReleaseData(int _boss_id , int _boss_rank )
    {
        // The first entry that matches both the boss id and the rank wins.
        for (int data_idx = 0; data_idx < BossCritReleaseDataCollection.GetCount(); data_idx++)
        {
            BossCritReleaseData data = BossCritReleaseDataCollection.Get(data_idx);
            if( (data.boss_id == _boss_id)&&( data.boss_rank == _boss_rank ) )
            {
                m_critData = data;
                break;
            }
        }
    }
    bool isCriticalRelease(ShotHitInfo _info)
    {
        // Random.value times 100 gives a value from 0 to 100, so a crit_release_rate of 20 drops
        // on roughly 20% of critical hits. Non-critical hits never drop here.
        float rand  = UnityEngine.Random.value * 100;
        bool  rate  = (rand < m_critData.crit_release_rate);
        return _info.isCritical && rate;
    }

    void DefaultDamageProc(ShotHitInfo _info)
    {
    }

}
