/*
 * Forwards each OnAttackHit call to whatever handler is set on onHit, passing itself as sender;
 * with none set, hits are ignored.
 */
using UnityEngine;

public sealed class TutorialTargetHit : MonoBehaviour	// class TutorialTargetHit
{
	public delegate void HitEvent( TutorialTargetHit _sender, ShotHitInfo _shotInfo );
	//弾が当たった時の処理
	private HitEvent m_onHit = null;

	public HitEvent onHit {
		get { return m_onHit; }
		set { m_onHit = value; }
	}

	public void OnAttackHit( ShotHitInfo _shotInfo )
	{
		if ( m_onHit != null )
		{
			m_onHit( this, _shotInfo );
		}
	}
}
