/// <summary>
/// プレイヤーのステータス変更
/// isStaticでtrueが帰ってくるものは永続的な変更を行うので
/// ゲーム開始時に一回しか変更しない計算を行う
/// </summary>
public sealed class PlayerStatusChange
{
    //
    //閉じた変数
    //
    PlayerControl m_player;             /// プレイヤー本体

    ChangeType m_changeType;            /// 変更するステータスの種類
    float m_changeValue;                /// 変更する値
    float m_changeTime;                 /// 変更にかかる時間
    float m_timer;                      /// タイマー
    
    //
    //公開変数
    //

    /// <summary>
    /// 変更するステータスの種類
    /// </summary>
    public enum ChangeType
    {
        INVALID = 0,            /// 無効

        ITEM_ELEMENT_AREA,      /// アイテムを回収できる距離
        ATTACK_POWER,           /// 攻撃力(武器)
        DEFENCE_POWER,          /// 防御力(装備品)

        EQUIP_MAX_LIFE,         /// 装備補正：最大HP
        EQUIP_HEAL,             /// 装備補正：HP回復力
        EQUIP_RELOAD,           /// 装備補正：リロード
        EQUIP_CRITICAL_HIT,     /// 装備補正：クリティカルヒット率
        EQUIP_OVER_BOOST,       /// 装備補正：オーバーブースト時間

        /// チュートリアルのプレイヤーブースト速度変更
        TUTORIAL_BOOST,         
    }


    /// <summary>
    /// Registers itself with the player on construction, so creating the object is what applies the
    /// change; there is no separate start call.
    /// </summary>
    public PlayerStatusChange(PlayerControl _player, ChangeType _type, float _value, float _time)
    {
        m_player = _player;

        m_changeType = _type;
        m_changeValue = _value;
        m_changeTime = _time;

        m_player.AddStatusChange(this);
    }

    /// <summary>
    /// 恒久的な変化か。
    /// </summary>
    public bool isStatic
    {
        // A time of zero or less marks a permanent change, which Update never removes.
        get { return m_changeTime <= 0.0f; }
    }

    /// <summary>
    /// 変更の種類を取得
    /// </summary>
    public ChangeType type
    {
        get { return m_changeType; }
    }

    /// <summary>
    /// 変更する値を取得
    /// </summary>
    public float changeValue
    {
        get { return m_changeValue; }
    }


    /// <summary>
    /// Adds the player's deltaTime on each call and asks the player to drop this change once the
    /// total reaches m_changeTime. With a time of 2, it is removed on the first call where the sum
    /// is at least 2.
    /// </summary>
    public void Update()
    {
        //永続的な計算は出来ない
        if (m_changeTime > 0.0f)
        {
            m_timer += m_player.deltaTime;

            if (m_timer >= m_changeTime)
            {
                m_player.ErasetatusChange(this);
            }
        }
    }
}
