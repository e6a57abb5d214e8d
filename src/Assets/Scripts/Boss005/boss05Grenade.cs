using UnityEngine;

/// <summary>
/// 手榴弾生成
/// </summary>
public class boss05Grenade : MonoBehaviour {

	// モデルパス
	private const string MODEL_PATH = "Effect/Boss/Boss005/efe_bs005_grenade_blt";

	/// <summary>
	/// Awake is called when the script instance is being loaded.
	/// </summary>
	void Awake() {
		// Creates the grenade model under this object as soon as it wakes.
		ResourceLoadUtil.Create( MODEL_PATH , transform , true );
	}
}
