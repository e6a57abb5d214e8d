/*
 * Holds the serializable settings for a wipe-style continuous attack: the layout type, range,
 * duration, a reverse flag and a start-from-tail flag. The public fields are edited in the
 * Inspector, and each read-only property returns its field unchanged.
 */
using UnityEngine;
using System;

//============================================================================
/// <summary>
/// WeaponContinueParam クラス
/// </summary>
[Serializable]
public class WeaponContinueParam
{
    //--------------------------------------
    // 静的メンバー

    public enum WipeType
    {
        /// <summary>
        /// INVALID is the default, so a newly created instance has no wipe layout until a type is
        /// chosen.
        /// </summary>
        INVALID = 0,

        // 横並び
        S_LINE  = 1,

        // 横並び全方位
        S_WAY   = 2,
    }

    //--------------------------------------
    // メンバー

    public WipeType     m_type      = WipeType.INVALID;
    public float        m_range     = 0.0f;
    public float        m_time      = 0.0f;
    public bool         m_reverse   = false;
    public bool         m_startTail = false;

    //--------------------------------------
    // プロパティ

    public WipeType type
    {
        get{ return m_type; }
    }
    public float range
    {
        get{ return m_range; }
    }
    public float time
    {
        get{ return m_time; }
    }
    public bool reverse
    {
        get{ return m_reverse; }
    }
    public bool startTail
    {
        get{ return m_startTail; }
    }
}
