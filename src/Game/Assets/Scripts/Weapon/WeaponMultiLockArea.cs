/*
 * Holds the serializable settings for a multi-lock area: angle, distance, shot count, lock count
 * and attack time. The properties scale the distance and clamp the counts, while the angle and
 * time pass through unchanged.
 */
using UnityEngine;
using System;

//============================================================================
/// <summary>
/// WeaponMultiLockArea:MultiLock, クラス
/// </summary>
[Serializable]
public class WeaponMultiLockArea
{
    //--------------------------------------
    // メンバー
    public float        m_angle         = 0.0f;
    public float        m_distance      = 0.0f;
    public int          m_fireCount     = 0;
    public int          m_multiLockCount = 0;
    public float        m_attackTime    = 0.0f;

    //--------------------------------------
    // プロパティ

    public float angle
    {
        get{ return m_angle; }
    }
    public float distance
    {
        // The stored value is scaled by ten, so an m_distance of 3.5 is read as 35.
        get{ return m_distance * 10.0f; }
    }
    public int multiLockCount
    {
        // Zero or negative stored counts read as 1, so callers always get at least one lock;
        // fireCount below follows the same rule.
        get{ return m_multiLockCount <= 0 ? 1 : m_multiLockCount; }
    }
    public int fireCount
    {
        get{ return m_fireCount <= 0 ? 1 : m_fireCount; }
    }
    public float attackTime
    {
        get{ return m_attackTime; }
    }
}
