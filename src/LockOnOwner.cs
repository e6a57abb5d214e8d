/*
 * Exposes a fire-point transform, falling back in Awake to this object's own transform when none
 * was assigned.
 */
using UnityEngine;

public sealed class LockOnOwner : MonoBehaviour
{
    Transform m_firePoint;
    public Transform firePoint { get { return m_firePoint; } set { m_firePoint = value; } }

    void Awake()
    {
        if (m_firePoint == null)
        {
            m_firePoint = gameObject.transform;
        }
    }
}
