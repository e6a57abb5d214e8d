/*
 * Forwards hits this object receives to its parent TargetObject; hits are ignored when no parent
 * is set.
 */
using UnityEngine;

public sealed class TargetObjectHit : MonoBehaviour {

	public	TargetObject	m_parent;		//	親のターゲット

    // Use this for initialization
    void Start()
    {

    }
	public	void	OnAttackHit(ShotHitInfo _shotInfo)
	{
		if (m_parent != null)
		{
			m_parent.OnAttackHit(_shotInfo);

		}
	}

}
