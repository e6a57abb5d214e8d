/*
 * Serializable weapon choice holding one unique number per action type plus an item-box weapon.
 */
using System;
using UnityEngine;

[System.Serializable]
public class PlayerWeaponSetting
{
    /// <summary>
    /// PlayerWeapon.InitParam treats unique numbers at or below this value as an empty slot.
    /// </summary>
    public const int        INVALID_WEAPON_NO = 0;

    public ItemBoxWeaponSingle itemBoxWeapon;
    public int[]            uniqueNo = new int[(int)WeaponData.ActionType.ACT_MAX];    
}
