using UnityEngine;

/// <summary>
/// プレイヤー(クライアント)行動クラス
/// </summary>
public class PlayerBehaviour : MonoBehaviour {

	// Use this for initialization
	void Start () {
        // Start only loads the title scene directly, and Update does nothing.
        SceneManager.LoadLevelTitleDirect();
	}
	
	// Update is called once per frame
	void Update () {
			
	}
}
