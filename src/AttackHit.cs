/*
 * Handles an OnAttackHit message carrying a ShotHitInfo. It spawns the attack's effect prefab at
 * the hit point and, if either flag is set, recomputes the damage with a forced critical or with
 * full life-max damage. It then sends the info as ApplyDamage to m_HitObj.
 */
using UnityEngine;

/// <summary>
/// 攻撃手段にコンポーネントとしてアタッチしてください。
/// </summary>
public sealed class AttackHit : MonoBehaviour
{
    /// <summary>
    /// 攻撃で殴った際に表示する
    /// エフェクトのプレハブを指定します。
    /// </summary>
    public GameObject m_HitObj = null;
    private bool m_forceCritical = false;
    private bool m_lifeMaxFullDmgEnable = false;

    public bool ForceCritical
    {
        set { m_forceCritical = value; }
    }

    public bool LifeMaxFullDmgEnable
    {
        set { m_lifeMaxFullDmgEnable = value; }
    }

    private void OnAttackHit(ShotHitInfo _shotInfo)
    {
        if (_shotInfo.attackInfo.effectPrefab != null)
        {
            Instantiate(_shotInfo.attackInfo.effectPrefab,
                _shotInfo.hitPoint, Quaternion.identity);
        }

        // ShotHitInfo has already computed damage in its constructor without these options, so it
        // is recomputed only when one of them applies. The new values overwrite the old ones.
        if (m_forceCritical || m_lifeMaxFullDmgEnable)
        {
            _shotInfo.DamageCalc(m_forceCritical, m_lifeMaxFullDmgEnable);
        }

        if (m_HitObj != null)
        {
            // DontRequireReceiver means nothing fails when m_HitObj has no ApplyDamage method.
            m_HitObj.SendMessage("ApplyDamage", _shotInfo, SendMessageOptions.DontRequireReceiver);
        }
    }
}
