/*
 * Tracks which GameObjects are currently inside this object's trigger collider, in a FlexArray
 * that Trap reads when it fires. Entering pushes the object; leaving removes one matching
 * reference. An object that enters through two colliders is listed twice and needs two exits to be
 * fully removed.
 */
using UnityEngine;
using System.Collections.Generic;      // List

//============================================================================
/// <summary>
/// TrapHit: 罠の当たり判定用判定オブジェクト
/// </summary>
public sealed class TrapHit : MonoBehaviour
{
    private const int ALLOC_DEFAULT = 8;

    private FlexArray<GameObject> m_target = null;   // FlexArray版

    //============================================================================
    /// <summary>
    /// target: 当たっている対象を取得するためのプロパティ
    /// </summary>
    public FlexArray<GameObject> target
    {
        get { return m_target; }
    }

    //============================================================================
    /// <summary>
    /// Awake: 初期化
    /// </summary>
    void Awake()
    {
        // Created in Awake so the list exists before any trigger callback or Trap read; 8 is only
        // the starting capacity.
        m_target = new FlexArray<GameObject>( ALLOC_DEFAULT );
    }

    //============================================================================
    /// <summary>
    /// OnTriggerEnter: 他のコライダーに接触した際に呼ばれます。
    /// </summary>
    /// <param name="other">相手のコライダー</param>
    void OnTriggerEnter( Collider other )
    {
        GameObject hit = other.gameObject;
        if( hit != null )
        {
            m_target.PushBack( hit );
        }
    }

    //============================================================================
    /// <summary>
    /// OnTriggerExit: 他のコライダーが離れた際に呼ばれます。
    /// </summary>
    /// <param name="other">相手のコライダー</param>
    void OnTriggerExit( Collider other )
    {
        GameObject hit = other.gameObject;
        for( int ii = 0; ii < m_target.Length; ii++ )
        {
            // Matching is by reference identity, and the break removes only the first match, so
            // the index shift caused by EraseIndex never affects the loop.
            if( ReferenceEquals( hit, m_target[ii] ) )
            {
                m_target.EraseIndex( ii );
                break;
            }
        }
    }
}
