/*
 * A breakable target that registers with TargetObjectManager, loses life by each hit's attack
 * power, and unregisters and destroys itself at zero or below. The manager toggles enableNoDamage
 * to enforce break order, and that setter deactivates the lock-on object while the target is
 * invulnerable.
 */
using UnityEngine;



public sealed class TargetObject : MonoBehaviour
{

	public	int		m_targetOrder;		//	ターゲットの破壊順番
	public int m_maxLife;				//  耐久力
	public GameObject m_lockObject;		//	ロックオンオブジェクト（無敵の時に無効化）

	private bool m_enableNoDamage;		//	無敵
	

	private int m_life;					//  残り

	public	int		targetOrder
	{
		get
		{
			return m_targetOrder;
		}
	}

	public	bool	enableNoDamage
	{
		get
		{
			return m_enableNoDamage;
		}
		set
		{
			m_enableNoDamage = value;
			m_lockObject.gameObject.active = !value;
		}
	}




    // Use this for initialization
    void Start()
    {
		//	現在のオブジェクト一覧に登録
		TargetObjectManager.instance.AddTarget(this);
		m_life = m_maxLife;
    }
	//	攻撃を食らった
	public	void	OnAttackHit( ShotHitInfo _shotInfo )
	{
		if (m_enableNoDamage)
		{
			return;
		}
		// E.g. life 10 and hit power 4 leaves 6, then 2, and the third hit reaches -2 and breaks
		// it.
		m_life -= _shotInfo.attackPower;
		if (m_life <= 0)
		{
			Break();
		}
	}

	void	Break()
	{
		//	オブジェクトの一覧から削除
		TargetObjectManager.instance.EraseTarget( this );
		Destroy( this.gameObject );
	}

}
