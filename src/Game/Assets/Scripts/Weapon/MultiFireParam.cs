/*
 * Holds the serializable settings for a multi-shot: the layout type, the number of shots, the
 * spacing range, how the shots are released and a delay. The fields are public so the Inspector
 * can edit them, and each read-only property returns its field unchanged. Unlike the lock-area
 * counts, fireCount is not clamped here, so a stored 0 is returned as 0.
 */
using UnityEngine;
using System;

//============================================================================
/// <summary>
/// MultiFireParam クラス
/// </summary>
[Serializable]
public class MultiFireParam
{
    //--------------------------------------
    // 静的メンバー

    /// <summary>
    /// MultiFireType 列挙
    /// </summary>
    public enum MultiFireType
    {
        // 通常
        SINGLE  = 0,

        // 横並び
        S_LINE  = 1,

        // 横並び全方位
        S_WAY   = 2,

        // 縦並び
        V_LINE  = 3,

        // 縦並び全方位
        V_WAY   = 4,
    }

    /// <summary>
    /// FireMethod 列挙
    /// </summary>
    public enum FireMethod
    {
        /// <summary>
        /// ALL is the only fire method defined, so every instance uses the default.
        /// </summary>
        ALL = 0,        // 一斉に撃つ
    }

    //--------------------------------------
    // メンバー

    public MultiFireType  m_multiFireType   = MultiFireType.SINGLE;
    public int            m_fireCount       = 0;
    public float          m_multiRange      = 0.0f;
    public FireMethod     m_fireMethod      = FireMethod.ALL;
    public float          m_delayTime       = 0.0f;

    //--------------------------------------
    // プロパティ

    public MultiFireType multiFireType
    {
        get{ return m_multiFireType; }
    }
    public int fireCount
    {
        get{ return m_fireCount; }
    }
    public float multiRange
    {
        get{ return m_multiRange; }
    }
    public FireMethod fireMethod
    {
        get{ return m_fireMethod; }
    }
    public float delayTime
    {
        get{ return m_delayTime; }
    }
}
