using UnityEngine;

/// <summary>
/// 迫撃砲弾生成
/// </summary>
public class boss05MortarBlt : MonoBehaviour {

	// モデルパス
	private const string MODEL_PATH = "Effect/Boss/Boss005/efe_bs005_mortar_blt";

	/// <summary>
	/// Awake is called when the script instance is being loaded.
	/// </summary>
	void Awake() {
		ResourceLoadUtil.Create( MODEL_PATH , transform , true );
	}
}
