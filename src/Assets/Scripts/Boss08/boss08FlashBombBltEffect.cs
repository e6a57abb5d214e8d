/*
 * On Start, spawns a hit effect at this position and plays a matching 3D sound. A stored hit
 * object tagged "PlayerHit" selects the object-hit prefab and explosion sound; otherwise the
 * ground prefab and no-hit sound play.
 */
using UnityEngine;

public class boss08FlashBombBltEffect : MonoBehaviour
{
	public GameObject m_GroundHitPrefab;
	public GameObject m_ObjHitPrefab;
	private GameObject m_hitObject;
	
	// Use this for initialization
	private void Start()
	{
		// 地面？
		GameObject prefab = m_GroundHitPrefab;
		SoundID seid = SoundID.SE_BS008_FLASH_BOMB_NOHIT;
		if(m_hitObject != null &&
		   m_hitObject.tag == "PlayerHit") {
			seid = SoundID.SE_BS008_FLASH_BOMB_EXP;
			prefab = m_ObjHitPrefab;
		}

		PrefabCreate.Create(prefab, transform.position, Quaternion.identity);
		SoundManager.instance.Play3D(seid, transform.position);
	}
	
	// Update is called once per frame
	private void Update ()
	{
	}
	
	/// <summary>
	/// Must run before Start for the object-hit variant to be chosen.
	/// </summary>
	private void SetHitObject(GameObject _obj)
	{
		m_hitObject = _obj;
	}
}
