/*
 * When this object is destroyed, m_prefab, if set, is spawned through PrefabCreate.Create at this
 * object's transform.
 */
using UnityEngine;

public class DestroyPrefabCreate : MonoBehaviour {
	public GameObject m_prefab;

	void OnDestroy()
	{
		if( m_prefab!=null )
		{
			PrefabCreate.Create( m_prefab, gameObject.transform, false );
		}
	}
}
