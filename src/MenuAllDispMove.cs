/*
 * Collects every SpriteObject and TextMesh under this object once in Awake, then shows, hides or
 * shifts all of them together so that a group of menu items acts as one.
 */
using UnityEngine;

/// <summary>
/// MenuAllDispMove.cs
/// 以下の中にある表示を、全部移動させたい場合スプライトを全部移動させる
/// </summary>
[AddComponentMenu("Scripts/Menu/MenuAllDispMove")]
public sealed class MenuAllDispMove : MonoBehaviour {
	SpriteObject[] m_spriteAll = null;
	TextMesh[]	 m_fontAll = null;

	// 操作用ボタン
	MenuDragButton		   m_button = null;

	/// <summary>
	/// The child lists are captured only here, so children added later are not shown, hidden or
	/// moved.
	/// </summary>
	void Awake() {
		m_spriteAll	= transform.GetComponentsInChildren<SpriteObject>();
		m_fontAll	= transform.GetComponentsInChildren<TextMesh>();
	}
	
	/// <summary>
	/// 表示・非表示
	/// </summary>
	public bool visible { set {
		foreach(SpriteObject s in m_spriteAll) {
			s.visible = value;
		}
		if(m_fontAll != null) {
			foreach(TextMesh t in m_fontAll) {
				t.renderer.enabled = value;
			}
		}
	}}

	public void Move(Vector3 _offset) {
		foreach (SpriteObject s in m_spriteAll) {
			s.position = s.position + _offset;
		}

		if (m_fontAll != null) {
			foreach(TextMesh t in m_fontAll) {
				t.transform.position = t.transform.position + _offset;
			}
		}
	}
}
