using UnityEngine;

/// <summary>
/// ボス移動経路のノード1つ. 名前がノード番号で, つながっているノードを持つ.
/// </summary>
public class BossNodeLeaf : MonoBehaviour
{
	public BossNodeLeaf[] m_LinkNodes;		//!< つながっているノード(Inspector).

	/// <summary>つながっているノード.</summary>
	public BossNodeLeaf[] LinkNodes
	{
		get { return m_LinkNodes; }
	}
}
