/*
 * Holds the per-map camera near and far clip values behind a static instance that is set in Awake
 * and cleared in OnDestroy. Callers must check instance for null when no map object exists.
 */
using UnityEngine;

public class MapSetting : MonoBehaviour {

	private static MapSetting s_instance = null;

	public bool m_enableCameraNearFar = false;
	public float m_cameraNear;
	public float m_cameraFar;

	public static MapSetting instance {
		get {
			return s_instance;
		}
	}

	public bool enableCameraNearFar { get { return m_enableCameraNearFar;} }
	public float cameraNear { get { return m_cameraNear;} }
	public float cameraFar { get { return m_cameraFar;} }

	// インスタンス化
	void Awake() {
		s_instance = this;
	}

	// 撤去
	void OnDestroy() {
		s_instance = null;
	}
}
