/*
 * Hides the assigned target object when the scene starts. DebugFunction flips its active state on
 * each call and always returns true, whether or not a target is assigned.
 */
using UnityEngine;

/// <summary>
/// LocalPlayerの描画フィルター
/// シェーダーの確認に使用
/// </summary>
public class TestLocalPlayerFilter : MonoBehaviour {

	private const string DEBUG_MENU_NAME = "CameraLightTest";

	/// <summary>
	/// フィルタリングするプレハブ
	/// </summary>
	public GameObject m_target = null;

	void Start() {
		if (m_target != null) {
			m_target.active = false;
		}
	}
	/// <summary>
	/// デバッグメニュー
	/// </summary>
	private bool DebugFunction(int _param, Object _paramObject) {
		if (m_target != null) {
			m_target.active = !m_target.active;
		}
		return true;
	}
}
