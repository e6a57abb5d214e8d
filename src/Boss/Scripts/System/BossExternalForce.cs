using UnityEngine;

/// <summary>
/// ボスが攻撃される際に一定時間与えられる外力を表すクラス。
/// </summary>
public class BossExternalForce {
	/// <summary>
	/// Holds only the force vector. This class keeps no duration.
	/// </summary>
	public Vector3 m_vecForce;
}
