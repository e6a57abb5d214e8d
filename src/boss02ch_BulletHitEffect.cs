/*
 * Keeps one timed hit effect per parent under a player: on Start it finds the PlayerControl two
 * levels up, destroys any effect already registered under the same parent, and registers itself
 * with the boss02chCollection singleton. Update counts the timer down and destroys the object when
 * it runs out, and OnDestroy removes it from the collection again.
 */
using UnityEngine;

public class boss02chBulletHitEffect : MonoBehaviour {
	private Transform			m_Transform;
	public float				m_Time = 40.0f;
	private float				m_timer;
	private PlayerControl		m_AttachPlayer;
	private	boss02chCollection	m_boss02Collection;
	
	public PlayerControl				AttachPlayer	{ get { return m_AttachPlayer; } }

	void	Start()
	{
		m_Transform = transform;
		// The countdown copies m_Time here, so SetWormChEffectTime only changes the lifetime if it
		// runs before Start.
		m_timer = m_Time;
		// The effect must sit exactly two levels below the object that holds PlayerControl.
		Transform topTransform = this.transform.parent.parent;
		m_AttachPlayer	  = topTransform.GetComponent<PlayerControl>();
		m_boss02Collection = boss02chCollection.instance;
		if (m_boss02Collection != null && m_AttachPlayer != null) {
			FlexArray<boss02chBulletHitEffect> eraseObjArray = new FlexArray<boss02chBulletHitEffect>();
			foreach(var instance in m_boss02Collection.boss02chBulletHitObjAll) {
				// This object is not yet in the list, so only older effects under the same parent
				// are matched and removed.
				if (object.ReferenceEquals(instance.transform.parent, m_Transform.parent)) {
					eraseObjArray.PushBack(instance);
				}
			}
			foreach(var instance in eraseObjArray) {
				GameObject.Destroy(instance.gameObject);
			}
			m_boss02Collection.AddBoss02BulletHitEffect(this);
		} else {
			// Without a collection or a player, the effect removes itself at once.
			Destroy(this.gameObject);
		}
	}
	
	void	Update()
	{
		m_timer -= Time.deltaTime;
		if (m_timer < 0.0f) {
			Destroy(gameObject);
		}
	}

	void	OnDestroy()
	{
		if (m_boss02Collection != null) {
			m_boss02Collection.DelBoss02BulletHitEffect(this);
		}
	}

	void	SetWormChEffectTime(WeaponParam _param)
	{
		m_Time = _param.HealStopTime;
	}
}
