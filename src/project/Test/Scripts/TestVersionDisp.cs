/*
 * On start, writes the debug version string into a TextMesh only when development debug is
 * enabled.
 */
using UnityEngine;

/// <summary>
/// テスト用バージョン表示クラス.
/// </summary> 
public sealed class TestVersionDisp : MonoBehaviour 
{
	public TextMesh m_font = null;
	
	/// <summary>開始.</summary>
	private void Start () 
	{
		if (DebugVersionStr.Enable) {
			m_font.text = DebugVersionStr.VersionStr;				
		}
	}
}
