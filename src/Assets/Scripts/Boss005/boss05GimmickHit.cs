/*
 * When a collider tagged "DinoGimmickHit" enters this trigger, it sends "GimmickDown" to m_HitObj
 * and raises no error if nothing there receives it.
 */
using UnityEngine;

/// <summary>
/// ギミックの当たり判定
/// </summary>
public class boss05GimmickHit : MonoBehaviour {
	// タグ定数
	private const string HIT_TAG = "DinoGimmickHit";
	// ヒットオブジェクト
	public GameObject m_HitObj = null;
	
	/// <summary>トリガーに触れた際の処理</summary>
	void OnTriggerEnter( Collider other ) {
		// タグが一致したら通知を送る
		if ( other.tag == HIT_TAG ) {
			if ( m_HitObj != null ) {
				m_HitObj.SendMessage( "GimmickDown", SendMessageOptions.DontRequireReceiver );
			}
		}
	}
}
