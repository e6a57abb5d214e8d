/*
 * Forwards an NGUI click as a Unity SendMessage call.
 */
using UnityEngine;

/// <summary>
/// 押されたら（NGUIのOnClick）対象へ自分を引数にしてメッセージを送るボタン.
/// </summary>
public sealed class MenuSpriteButton : MonoBehaviour
{
	public GameObject m_target = null;				// 送り先（なければ自分）
	public string m_functionName = string.Empty;	// 送るメッセージ名

	void OnClick()
	{
		GameObject target = ( m_target != null ) ? m_target : gameObject;
		// With DontRequireReceiver, a target that has no matching method is skipped rather than
		// raising an error.
		target.SendMessage( m_functionName, this, SendMessageOptions.DontRequireReceiver );
	}
}
