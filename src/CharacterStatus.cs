/*
 * Stores six player stats as plain integers behind properties, adds item armour bonuses to five of
 * them, and looks up four of them by parameter kind.
 */
using UnityEngine;

public sealed class CharacterStatus
{
    private int m_maxHP;
    private int m_heal;
    private int m_reload;
    private int m_criticalHit;
    private int m_overBoost;
    private int m_agility;

    public CharacterStatus()
    {
    }

    public int maxHP
    {
        get { return m_maxHP; }
        set { m_maxHP = value; }
    }
    public int heal
    {
        get { return m_heal; }
        set { m_heal = value; }
    }
    public int reload
    {
        get { return m_reload; }
        set { m_reload = value; }
    }
    public int criticalHit
    {
        get { return m_criticalHit; }
        set { m_criticalHit = value; }
    }
    public int overBoost
    {
        get { return m_overBoost; }
        set { m_overBoost = value; }
    }
    public int agility
    {
        get { return m_agility; }
        // Every assignment is also logged with the new value.
        set
        {
            DebugUtil.LogIxravio("SetAgility " + value);
            m_agility = value;
        }
    }
    /// <summary>
    /// Adds to the current values, so applying the same item twice doubles its bonus; agility is
    /// not affected.
    /// </summary>
    public void AddItemParamChange( ItemParam _param )
    {
        m_maxHP		+= _param.armorMaxHP;
        m_heal		+= _param.armorHeal;
        m_reload	+= _param.armorReload;
        m_criticalHit	+= _param.armorCritical;
        m_overBoost	+= _param.armorOverBoost;
    }
    /// <summary>
    /// Only MaxHP, Heal, OverBoost and Agility are mapped; any other kind logs an error and returns
    /// 0.
    /// </summary>
    public int GetParam( GameConst.PlayerParamKind _kind )
    {
        switch (_kind)
        {
            case GameConst.PlayerParamKind.MaxHP:
                return this.maxHP;
            case GameConst.PlayerParamKind.Heal:
                return this.heal;
            case GameConst.PlayerParamKind.OverBoost:
                return this.overBoost;
            case GameConst.PlayerParamKind.Agility:
                return this.agility;
            default:
                break;
        }
        DebugUtil.LogError("無効なパラメータ取得");
        return 0;
    }
}
