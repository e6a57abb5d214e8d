/*
 * Acts as a one-shot trap. Init registers the trap with its weapon, builds the hit data it will
 * deliver and picks which effect to spawn. TrapRun only raises a flag. On the next Update after
 * that, the trap sends that hit data to every object listed by the TrapHit found on m_hitObject,
 * spawns the chosen effect at its own position, unregisters from the weapon and destroys itself.
 * Init must have run before the trap fires, because Update calls back into the weapon stored
 * there.
 */
using UnityEngine;

//============================================================================
/// <summary>
/// 罠クラス
/// </summary>
public sealed class Trap : MonoBehaviour
{
    public GameObject   m_hitObject     = null;     // ヒットさせるオブジェクト

    public Object       m_effectBomb    = null;     // 爆弾エフェクト
    public Object       m_effectBind    = null;     // 束縛エフェクト

    /// <summary>
    /// Taken from m_hitObject in Start; it stays null when m_hitObject is unset, and then firing
    /// hits nothing but still spawns the effect and removes the trap.
    /// </summary>
    private TrapHit     m_hit           = null;     // 当たり判定のコリジョン
    private AttackInfo  m_attackInfo    = null;     // 攻撃情報
    private ShotHitInfo m_shotHitInfo   = null;     // 攻撃が当たったときのデータ
    private PlayerWeapon m_weapon       = null;     // 武器
    /// <summary>
    /// Fire request flag; the trap acts on it in Update rather than inside TrapRun.
    /// </summary>
    private bool        m_run           = false;    // 作動
    private Object     m_effect        = null;     // 生成するエフェクト

    //============================================================================
    /// <summary>
    /// EffectType: 作動時に生成するエフェクトの種類
    /// </summary>
    public enum EffectType
    {
        Bomb,
        Bind,
    }

    //============================================================================
    /// <summary>
    /// Start: 開始
    /// </summary>
    void Start()
    {
        m_run = false;
        if( m_hitObject != null )
        {
            m_hit = m_hitObject.GetComponent<TrapHit>();
            if( m_hit == null )
            {
                Debug.LogError( "TrapHit Not Found" );
            }
        }
    }

    //============================================================================
    /// <summary>
    /// Init: 初期化
    /// </summary>
    /// <param name="_player">親プレイヤー</param>
    public void Init( PlayerControl _player, PlayerWeapon _weapon, WeaponParam _param, EffectType _effectType )
    {
        float sec = 1.0f;
        m_weapon = _weapon;
        _weapon.AddTrap( this );
        m_attackInfo = new AttackInfo( _player, null, _param );
        // The position recorded here is the trap's position at Init time, so moving the trap
        // afterwards does not change the hit data sent in Update.
        m_shotHitInfo = new ShotHitInfo( m_attackInfo, transform.position, sec, false );
        // An unlisted EffectType value leaves m_effect unchanged, so normally no effect is spawned
        // on firing.
        switch( _effectType )
        {
        case EffectType.Bomb: m_effect = m_effectBomb; break;
        case EffectType.Bind: m_effect = m_effectBind; break;
        }
    }

    //============================================================================
    /// <summary>
    /// Update: 毎フレーム更新
    /// </summary>
    void Update()
    {
        if( m_run == true )
        {
            if( m_hit != null )
            {
                // Targets are the objects currently inside TrapHit's trigger; with
                // DontRequireReceiver, objects lacking an OnAttackHit handler are passed over
                // without an error.
                foreach( var obj in m_hit.target )
                {
                    // A listed object may have been destroyed since it entered the trigger;
                    // Unity's null comparison skips such objects.
                    if( obj != null )
                    {
                        obj.SendMessage( "OnAttackHit", m_shotHitInfo,
                            UnityEngine.SendMessageOptions.DontRequireReceiver );
                    }
                }
            }

            if( m_effect != null )
            {
                Object obj = Instantiate( m_effect );
                GameObject go = obj as GameObject;
                go.transform.position = transform.position;
            }
            // Unregistering before Destroy keeps the weapon's trap list from holding a trap that
            // is about to disappear.
            m_weapon.EraseTrap( this );
            Destroy( gameObject );
        }
    }

    //============================================================================
    /// <summary>
    /// TrapRun: 罠を作動させる
    /// </summary>
    public void TrapRun()
    {
        // Firing happens in this object's next Update, which may be later in the same frame if
        // that Update has not run yet.
        m_run = true;
    }
}
