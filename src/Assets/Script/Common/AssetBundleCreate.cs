/*
 * Loads a prefab from the asset bundle at m_path plus ".unity3d" and places the instance at this
 * object's position, rotation and scale. The load starts in Start when m_delay is zero or less, or
 * otherwise in Update once m_delay seconds have passed. m_initEnd makes sure the coroutine starts
 * only once. createObject stays null until the load succeeds and its result is a GameObject.
 */
using UnityEngine;
using System.Collections;

public sealed class AssetBundleCreate : MonoBehaviour {
	bool m_initEnd = false;
	public string m_path;
	public float m_delay;
	public bool  m_setLayer = true;
	GameObject m_createObject = null;
	float m_timer = 0;
	public GameObject createObject{
		get{return m_createObject;}
	}
	void Start(){
		
		// 即時起動
		if ( m_delay <= 0 ) {
			StartCoroutine( LoadAssetBundle( m_path + ".unity3d" ) );
			// Marks the load as started so Update neither counts the delay nor starts a second
			// load.
			m_initEnd = true;
		}
	}
	
	void Awake () {
	}
	
	// Update is called once per frame
	void Update () {
		if( m_initEnd==false ) {
			m_timer += Time.deltaTime;
			if( m_timer >= m_delay ) {
				StartCoroutine( LoadAssetBundle( m_path + ".unity3d" ) );
				m_initEnd = true;
			}
		}
	}


	IEnumerator LoadAssetBundle(string _path ){
		if(!AssetBundleManager.versionDataGetEnd) {
			AssetBundleManager.LoadRevisionListStart();
		}
		// 割愛
		if ( _path == null ) {
			yield break;
		}
		if ( _path == string.Empty ) {
			yield break;
		}

		// アセットバンドルロード

		string _error = null;
		DebugUtil.LogIxravio( "Load AssetBundleData..." + _path );
		yield return AssetBundleManager.LoadResource(
			( string e, AssetBundle b ) => {
				_error = e;
			},
			_path
		);
		// On an error only a log line is written, and createObject stays null.
		if ( _error != null )
		{
				DebugUtil.LogIxravio( "load Error " + _error );
		}
		else {
			Object _clone = AssetBundleManager.InstantiateResource( _path );
			GameObject _gameObject = _clone as GameObject;
			
			if ( _gameObject != null ) {
				
				// ステージの位置と回転をセットする
				_gameObject.transform.position = transform.position;
				_gameObject.transform.rotation = transform.rotation;
				_gameObject.transform.localScale = transform.localScale;
				
				// レイヤーを親からセットする
				if( m_setLayer ) {
					UnityUtil.SetLayerRelativeGameObject( _gameObject, gameObject.layer );
				}
				
				// レイヤーモデル保存
				m_createObject = _gameObject;
			
			}
		}
	}
	

}
