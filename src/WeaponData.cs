using UnityEngine;

/// <summary>
/// 武器データ
/// </summary>
[System.Serializable]
public sealed class WeaponData {

    // アクション種類enum
    public enum ActionType
    {
        /// <summary>
        /// Master data casts its action number straight into this enum, so ACT1 must stay 0 and the
        /// order must stay fixed.
        /// </summary>
        ACT1 = 0,   // アクション１
        ACT2,       // アクション２
        ACT3,       // アクション３

        /// <summary>
        /// A count, not an action. GetParam treats it like ACT1.
        /// </summary>
        ACT_MAX,    // アクション数
    };
    public enum WNO { WNO_1, WNO_2, WNO_3 }; // ボス武器パラメータの番号

    #region メンバ変数
    public string m_name;       // 名前.
    public WeaponParam m_act1;  // アクション１の情報.
    public WeaponParam m_act2;  // アクション２の情報.
    public WeaponParam m_act3;  // アクション３の情報.
    #endregion

    #region プロパティ
    /// <summary>
    /// 名前.
    /// </summary>
    public string name
    {
        get { return m_name; }
    }
    /// <summary>
    /// アクション１.
    /// </summary>
    public WeaponParam act1
    {
        get { return m_act1; }
    }
    /// <summary>
    /// アクション２.
    /// </summary>
    public WeaponParam act2
    {
        get { return m_act2; }
    }
    /// <summary>
    /// アクション３.
    /// </summary>
    public WeaponParam act3
    {
        get { return m_act3; }
    }
    #endregion

    /// <summary>
    /// 指定アクションのパラメータを取得.
    /// </summary>
    public WeaponParam GetParam( ActionType _type )
    {
        switch( _type )
        {
        // Any value other than ACT2 or ACT3, including ACT_MAX, falls through to the ACT1
        // parameter.
        default:
        case ActionType.ACT1: return m_act1;
        case ActionType.ACT2: return m_act2;
        case ActionType.ACT3: return m_act3;
        }
    }

    
};
