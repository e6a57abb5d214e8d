/*
 * Holds the target GameObject of the attack this object belongs to and answers whether a given
 * object is that target. On Start it inspects its parent. If a ShotBullet is found there, it takes
 * that bullet and its target. Otherwise, if a BossAttackBase is found, the target becomes the
 * CameraLockObject under the player that BossUtil.GetCommNoPlayer returns. The boss lookup runs
 * only while no target is set, so a bullet's target takes precedence.
 */
using UnityEngine;
public sealed class DangerObject : MonoBehaviour
{
    public GameObject m_target;
    Transform m_transform;
    ShotBullet m_bullet;
    
    public Transform attachTransform
    {
        get { return m_transform; }
    }

    public ShotBullet bullet
    {
        get { return m_bullet;}
    }

    /// <summary>
    /// そのオブジェクトが狙いであるか
    /// </summary>
    /// <returns><c>true</c>, if target was ised, <c>false</c> otherwise.</returns>
    /// <param name="_object">Object.</param>
    public bool IsTarget(GameObject _object)
    {
        // This is a reference comparison, so a null target matches a null argument.
        if (m_target == _object)
        {
            return true;
        }
        return false;
    }

	// Use this for initialization
	void Start()
	{
	    m_transform = gameObject.transform;
        InitFromShotBullet();
        InitFromBossAttackBase();
	}

	// Update is called once per frame
	void Update()
	{
	
	}

    /// <summary>
    /// このオブジェクトが弾のサブオブジェクトであるならば
    /// 親を見に行って ShotBullet から target を
    /// 取得します。
    /// </summary>
    void InitFromShotBullet()
    {
        if (m_transform.parent == null)
        {
            return;
        }
        // GetComponentInChildren also checks the parent object itself, so the bullet can sit on
        // the parent or on any of its children, including siblings of this object.
        ShotBullet bullet = m_transform.parent.gameObject.GetComponentInChildren<ShotBullet>();
        if (bullet == null)
        {
            return;
        }
        m_target = bullet.target;
        m_bullet = bullet;
    }

    void InitFromBossAttackBase()
    {
        // Skips the lookup when a target already came from a ShotBullet or was assigned in the
        // inspector, since m_target is public.
        if (m_transform.parent == null || m_target != null)
        {
            return;
        }
        BossAttackBase bossAttackBase = m_transform.parent.gameObject.GetComponentInChildren<BossAttackBase>();

        if (bossAttackBase == null)
        {
            return;
        }

        OnlineBehaviour online = OnlineBehaviour.Instance();
        // The boss attack is aimed at the camera lock point of the chosen player. If there is no
        // such player or lock object, m_target stays null.
        PlayerControl ownerPlayer = BossUtil.GetCommNoPlayer(online.isLobby());
        if (ownerPlayer != null)
        {
            CameraLockObject cameraLockObject =
                ownerPlayer.gameObject.GetComponentInChildren<CameraLockObject>();
            if (cameraLockObject != null)
            {
                m_target = cameraLockObject.gameObject;
            }
        }
    }
}
