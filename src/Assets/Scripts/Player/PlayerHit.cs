/*
 * Forwards hits and boss damage to the owning PlayerControl when one is set. It also buffers boss
 * external forces so they show through enableForce and force for one frame.
 */
using UnityEngine;

public sealed class PlayerHit:MonoBehaviour {

    [HideInInspector]
    public PlayerControl m_playerInfo; // プレイヤー情報
    [HideInInspector]
    public bool m_enableForce;
    [HideInInspector]
    public bool m_enableForceGet;
    public Vector3 m_force;
    public Vector3 m_forceGet;

    public bool enableForce
    {
        get
        {
            return m_enableForce;
        }
    }

    public Vector3 force
    {
        get
        {
            return m_force;
        }
    }

    public void OnAttackHit( ShotHitInfo _shotInfo )
    {
        if( m_playerInfo != null )
        {
            m_playerInfo.OnAttackHit( _shotInfo );
        }
    }

    /// <summary>
    /// Only the latest force received before the next Update is kept.
    /// </summary>
    public void ExternalForce( BossExternalForce _force )
    {
        m_forceGet = _force.m_vecForce;
        m_enableForceGet = true;
    }

    /// <summary>
    /// A force received since the last Update is published for this frame. Otherwise enableForce
    /// drops to false and force to zero, so each ExternalForce call lasts for one Update.
    /// </summary>
    void Update()
    {
        if( m_enableForceGet )
        {
            m_enableForce = true;
            m_force = m_forceGet;
            m_enableForceGet = false;
        }
        else
        {
            m_enableForce = false;
            m_force = Vector3.zero;
        }
    }

    public void Damage(BossAttackInfo _info)
    {
        if( m_playerInfo != null )
        {
            m_playerInfo.Damage( _info );
        }
    }

    public bool enableCollision
    {
        set
        {
            this.gameObject.active = value;
        }
    }
}
