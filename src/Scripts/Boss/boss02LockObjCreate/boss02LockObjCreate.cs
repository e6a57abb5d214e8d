/*
 * Spawns a camera lock object under the parent when the position trigger's Update returns true
 * with yPosFlg Up, and erases and destroys it when the flag is Down. InitWatchTransform binds the
 * trigger to a node, reparents this object under that node and makes it the spawn parent.
 */
using UnityEngine;

public class boss02LockObjCreate : MonoBehaviour
{
	public PosTrigger	m_posTrigger;
	public GameObject	m_LockObjPrefab;
	
	public GameObject	m_ParentObj;
	
	private GameObject	m_object;

	public PosTrigger Trigger
	{
		get { return m_posTrigger; }
	}

	public GameObject Parent
	{
		set { m_ParentObj = value; }
	}

	public static void InitWatchTransform(GameObject _node,boss02LockObjCreate _object)
	{

		if (_object != null && _node != null) {
			PosTrigger.SetWatchTransform(_object.Trigger,_node.transform);
			AttachObject.SetParent(_object.gameObject.transform,_node.transform);
			_object.Parent = _node;
		}
	}

	void Update()
	{
		if (m_posTrigger != null) {
			if (m_posTrigger.Update()) {
				if (m_posTrigger.yPosFlg == PosTrigger.PosFlg.Up) {
					// The null check keeps at most one lock object alive; m_ParentObj must be set
					// before the first spawn.
					if (m_LockObjPrefab != null && m_object == null) {
						m_object = PrefabCreate.Create(m_LockObjPrefab,Vector3.zero,Quaternion.identity,true,m_ParentObj.transform);
						if(m_object != null){
							CameraLockObject cameraLockObject = m_object.GetComponent<CameraLockObject>();
							if (cameraLockObject != null) {
								cameraLockObject.m_enableAutoLock = true;
								cameraLockObject.m_stepAfterLockTarget = true;
							}
						}
					}
				}
				else if (m_posTrigger.yPosFlg == PosTrigger.PosFlg.Down) {
					if (m_object != null) {
						BossUtil.EraseCameraLockObject(m_object);
						Destroy(m_object);
					}
				}
			}
		}
	}
}
