/*
 * Loads a boss model from an asset bundle when the scene starts. Outside the lobby it first starts
 * loading the revision list if that has not finished. It then loads the bundle at m_path, places
 * the instance at this transform, creates m_BossPrefab under this transform and sends it the
 * loaded object through a BunbleInit message.
 */
using UnityEngine;
using System.Collections;

public class BossBundleInitialize : MonoBehaviour {
	public GameObject m_BossPrefab;
	public string m_path;
	private OnlineBehaviour m_onlineBehaviour = null;

	// Use this for initialization
	void Start () {
		var obj = GameObject.Find("COMMObject");
		if(obj != null)
			m_onlineBehaviour = obj.GetComponent<OnlineBehaviour>();

		if(!BossUtil.isLobby(m_onlineBehaviour))
		{
			if(!AssetBundleManager.versionDataGetEnd)
			{
				AssetBundleManager.LoadRevisionListStart();
			}
		}
		// An empty path skips loading completely.
		if(m_path != string.Empty) {
			StartCoroutine(LoadInstantiate());
		}
	}

	IEnumerator LoadInstantiate() {
		var path = m_path + ".unity3d";
		string error = null;
		DebugUtil.LogZalvolio("loadResource... start:" + path);
		// The callback only records the error; the coroutine waits for the load to finish before
		// checking it.
		yield return AssetBundleManager.LoadResource((e, b) => {error = e;}, path);
		DebugUtil.LogZalvolio("loadResource... end:" + path);

		if(error != null) {
			DebugUtil.LogZalvolio("load Error " + error);
		} else {
			var res = AssetBundleManager.InstantiateResource(path) as GameObject;
			if(res != null) {
				res.transform.position = transform.position;
				res.transform.rotation = transform.rotation;
				// The boss prefab is created only after the model loads, so BunbleInit always
				// receives a loaded instance.
				var obj = PrefabCreate.Create(m_BossPrefab, transform, false);
				if(obj != null) {
					obj.SendMessage("BunbleInit", res, SendMessageOptions.DontRequireReceiver);
				}
			}
		}
	}
}
